/*
 * Uploads exported files from a local folder to Google Drive and mirrors their folder layout under
 * a root folder named for the product. GetAuth loads OAuth client secrets from a desktop folder,
 * authorizes the user (caching the token on disk) and builds a DriveService that it stores in
 * ConstantsDll.driveServiceG. upload, createFolderToDrive and uploadFile all call the API through
 * that shared field, so GetAuth must succeed first. upload takes its file list from ConstantsDll,
 * resolves the Drive folder once per run through createFolderToDrive, and sends each file with
 * uploadFile; it then deletes the local copy or renames it, depending on the result. Failures are
 * written to LogDll with numeric codes rather than thrown.
 */
using System;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Google.Apis.Drive.v3;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using Google.Apis.Services;
using MacMBoxExport;
using NReco.Csv;
using HeyRed.Mime;
using Google.Apis.Upload;
using Google.Apis.Util;
using MailBee.ImapMail;
using MailBee.Mime;
using Google.Apis.Requests;

namespace MacMBoxExport
{

    /// <summary>
    /// Every member is static, so the connection and the per-run counter are shared by all callers
    /// in the process.
    /// </summary>
    public class GoogleDriveAPIV3Dll
    {
        
        /// <summary>
        /// upload raises this event with "GD_UploadedFile" after each successful upload when it
        /// works from ConstantsDll.lUploadFiles, so the subscriber can track progress.
        /// </summary>
        public delegate void MessageToService1(string Status);
        public static event MessageToService1 UpdateStatusMessageToMainApp1;

        /// <summary>
        /// DriveFile limits the grant to files and folders this app creates or opens, so the folder
        /// lookups in createFolderToDrive see only those items.
        /// </summary>
        static string[] Scopes = { DriveService.Scope.DriveFile };

        static DriveService service;
        /// <summary>
        /// GoogleDriveConnection sets this credential, and it is passed to the DriveService as its
        /// HTTP initializer, which attaches the access token to every request.
        /// </summary>
        static UserCredential credential;
        static string ApplicationName = ConstantsDll.PRODUCTNAMEFORIMAGE1;
        /// <summary>
        /// Counts files that got past the upload step in the current run. upload resets it to 0,
        /// and while it is 0 the Drive folder is resolved again for the next file.
        /// </summary>
        static int iNumBytesUploadedTill = 0;

        public static void Start()
        {
            
        }

        public static bool GetAuth()
        {
            // Returns false when the secrets file is missing or when authorization or service
            // creation fails; the details of those failures go to the error log.
            return GoogleDriveConnection();
        }

        static bool GoogleDriveConnection()
        {
            try
            {
                // Build a full path for the file.    
                string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                // Client secrets are read from Desktop/PRODUCTNAMEDIR/CredFile. If that file is
                // absent, the method returns false without logging anything.
                string filename = folderPath + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CredFile;

                if (File.Exists(filename))
                {
                    try
                    {
                        using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                        {
                            // Token cache location under the user profile. Passing true to
                            // FileDataStore treats credPath as a full path, so after the first
                            // consent later runs reuse the stored token.
                            string credPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + ConstantsDll.TokFile;
                            // Authorization, including any wait for browser consent, is cancelled
                            // after one minute.
                            CancellationTokenSource cts = new CancellationTokenSource(new TimeSpan(0, 1, 0));
                            // .Result blocks until the async flow finishes. A cancellation or
                            // OAuth error surfaces as an exception wrapped in AggregateException
                            // and is logged below with code 15011.
                            credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                            GoogleClientSecrets.FromStream(stream).Secrets, Scopes,
                            "user", cts.Token, new FileDataStore(credPath, true)).Result;

                        }
                        // The secrets stream is closed before the service is built; the return
                        // value reports whether building the service succeeded.
                        return addDreiveService();
                    }
                    catch (Exception exc)
                    {
                        string Message = string.Format(ErrDesc.GDGoogleConnect_F + "{0}", exc);
                        Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15011"));
                        return false;
                    }
                }
                else {  return false; }
            }
            catch (Exception exc)
            {
                string Message = string.Format(ErrDesc.GDGoogleConnect_F + "{0}", exc);

                Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15011"));
                return false;
            }
        }

        static bool addDreiveService()
        {

            try
            {
                // BaseUri comes from the MACMBOX_DRIVE_URL environment variable, so the endpoint
                // can be changed at run time without rebuilding.
                service = new DriveService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = ApplicationName,
                    BaseUri = Environment.GetEnvironmentVariable("MACMBOX_DRIVE_URL"),
                });
                // Publishing the service here is what makes createFolderToDrive and uploadFile
                // usable, because they read ConstantsDll.driveServiceG rather than the private
                // field.
                ConstantsDll.driveServiceG = service;
                return true;
            }
            catch (Exception exc)
            {
                string Message = string.Format(ErrDesc.GDaddDreiveService_F + "{0}", exc);
                Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15018"));
                return false;
            }
        }

        /// <summary>
        /// Always returns true; each per-file failure is logged and the loop moves on. A file whose
        /// upload returns null is renamed with an "_error" suffix and kept, and a file that uploads
        /// successfully is deleted locally.
        /// </summary>
        public static bool upload()
        {


                string parent2 = "";
                // When iLastUpload is 0, every file under ConstantsDll.PathForDropBox is uploaded,
                // recursively; any other value uploads only the paths in
                // ConstantsDll.lUploadFiles.
                if (ConstantsDll.iLastUpload == 0)//NotLast
                {

                    IEnumerable<string> allFiles = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox,
                "*.*", System.IO.SearchOption.AllDirectories);

                    // Resetting the counter for each run makes the first file trigger folder
                    // resolution.
                    iNumBytesUploadedTill = 0;
                    ConstantsDll.dProgress = (double)0.0;
                    string __parent = "";
                    int iCountUploaded = 0;
                    foreach (string filePath in allFiles)
                    {
                        // The progress index goes up for every file, including ones later skipped
                        // or stopped by the cap, and it is not reset here, so it keeps counting
                        // across calls.
                        ConstantsDll.iFileIndexForProgress = ConstantsDll.iFileIndexForProgress + 1;
                        // When the product type equals ConstantsDll.WT1, the run stops once
                        // iWT1spaceF files have uploaded successfully; failed files don't count
                        // toward that cap.
                        if ((ConstantsDll.strProdTypeG == ConstantsDll.WT1) && (iCountUploaded >= ConstantsDll.iWT1spaceF))
                        {
                            break;
                        }
                        try
                        {


                            {
                                // Only the first file, or the next one after a failed resolution,
                                // decides the Drive folder. Every later file in the run goes into
                                // that same folder id, whatever its own local subdirectory.
                                if ((iNumBytesUploadedTill == 0))
                                    try
                                    {
                                        FileInfo fInfo = new FileInfo(filePath);
                                        // Strips the strDestRoot prefix from the file's directory,
                                        // then prepends the product folder. For example,
                                        // strDestRoot "/data/out" and a file in "/data/out/Inbox"
                                        // give "/Inbox", and the product folder name is then put
                                        // in front. If the directory is shorter than strDestRoot,
                                        // Remove throws and the catch below skips the file.
                                        parent2 = fInfo.DirectoryName.Remove(0, ConstantsDll.strDestRoot.Length);
                                        if (ConstantsDll.PRODUCTROOTDIR == ConstantsDll.FolderDSGP)
                                            parent2 = "/Mac_Clean_Assistant" + parent2;
                                        else
                                            parent2 = "/TalsaTix" + parent2;

                                        // A null result means the lookup or the create failed. The
                                        // file is skipped, and because the counter stays 0 the
                                        // next file retries resolution.
                                        __parent = createFolderToDrive(parent2);

                                        if (__parent == null) { continue; }

                                    }
                                    catch (Exception excF)
                                    {
                                        string MessageF = string.Format(ErrDesc.uIsnull + "{0}", excF);
                                        Boolean bF = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(MessageF, "15025"));
                                        continue;
                                    }
                                try
                                {
                                    if (ConstantsDll.PRODUCTROOTDIR == ConstantsDll.FolderDSGP)
                                    {
                                        // A null result (missing file, request error or incomplete
                                        // upload) keeps the data by renaming it with "_error".
                                        // Success deletes the local copy and counts toward the
                                        // cap.
                                        if ((uploadFile(filePath, __parent, "Uploaded by Mac Clean Assistant")) == null)
                                        { System.IO.File.Move(filePath, filePath + "_error"); }
                                        else
                                        {
                                            iCountUploaded = iCountUploaded + 1;
                                            File.Delete(filePath);
                                        }
                                    }
                                    else
                                    {
                                        if ((uploadFile(filePath, __parent, "Uploaded by TalsaTix")) == null)
                                        { System.IO.File.Move(filePath, filePath + "_error"); }
                                        else
                                        {
                                            iCountUploaded = iCountUploaded + 1;
                                            File.Delete(filePath);
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // Exceptions from the rename or the delete land here. continue
                                    // skips the counter increment, so if no file has got this far
                                    // yet, the next file resolves the folder again.
                                    string Message = string.Format(ErrDesc.GDupload_F + "{0}", exc);
                                    Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "13641"));
                                    continue;
                                }

                                // The counter also goes up when the file was renamed to "_error",
                                // so a single attempted upload is enough to fix the folder for the
                                // rest of the run.
                                iNumBytesUploadedTill = iNumBytesUploadedTill + 1;

                            }
                        }

                        catch (Exception exc)
                        {
                            // Catches anything not handled above, so one bad path cannot end the
                            // whole run.
                            string Message = string.Format(ErrDesc.GDfilePath + "{0}", exc);
                            Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15026"));
                        }

                    }

                }
                else
                {
                    // Same per-file flow as above but over the explicit list, with no WT1 cap and
                    // with the event raised after each success.
                    iNumBytesUploadedTill = 0;
                    ConstantsDll.dProgress = (double)0.0;
                    string __parent = "";
                    foreach (string filePath in ConstantsDll.lUploadFiles)
                    {
                        ConstantsDll.iFileIndexForProgress = ConstantsDll.iFileIndexForProgress + 1;
                        try
                        {

                            {
                                if ((iNumBytesUploadedTill == 0))
                                    try
                                    {
                                        FileInfo fInfo = new FileInfo(filePath);
                                        parent2 = fInfo.DirectoryName.Remove(0, ConstantsDll.strDestRoot.Length);
                                        if (ConstantsDll.PRODUCTROOTDIR == ConstantsDll.FolderDSGP)
                                            parent2 = "/Mac_Clean_Assistant" + parent2;
                                        else
                                            parent2 = "/TalsaTix" + parent2;

                                        __parent = createFolderToDrive(parent2);

                                        if (__parent == null) { continue; }

                                    }
                                    catch (Exception excF)
                                    {
                                        string MessageF = string.Format(ErrDesc.uIsnull + "{0}", excF);
                                        Boolean bF = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(MessageF, "15038"));
                                        continue;
                                    }
                                try
                                {
                                    if (ConstantsDll.PRODUCTROOTDIR == ConstantsDll.FolderDSGP)
                                    {
                                        if ((uploadFile(filePath, __parent, "Uploaded by Mac Clean Assistant")) == null)
                                        { System.IO.File.Move(filePath, filePath + "_error"); }
                                        else
                                        {
                                            // The event is raised only after the local delete has
                                            // succeeded.
                                            File.Delete(filePath); UpdateStatusMessageToMainApp1("GD_UploadedFile");
                                        }
                                    }
                                    else
                                    {
                                        if ((uploadFile(filePath, __parent, "Uploaded by TalsaTix")) == null)
                                        { System.IO.File.Move(filePath, filePath + "_error"); }
                                        else
                                        {
                                            File.Delete(filePath); UpdateStatusMessageToMainApp1("GD_UploadedFile");
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    string Message = string.Format(ErrDesc.GDupload_F + "{0}", exc);
                                    Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "13641"));
                                    continue;
                                }

                                File.Delete(filePath);
                                iNumBytesUploadedTill = iNumBytesUploadedTill + 1;

                            }
                        }

                        catch (Exception exc)
                        {
                            string Message = string.Format(ErrDesc.GDfilePath + "{0}", exc);
                            Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15039"));
                        }
                    }
                }

            return true;
        }

        /// <summary>
        /// Walks a slash-separated path such as "/Root/A" down from Drive's root. At each level it
        /// reuses a child with the same name or creates a folder there, and it returns the id of
        /// the last level, or null if a list or create fails. For example, "/Root/A" becomes
        /// "Root/A"; the first pass resolves "Root" and leaves "A", which has no '/' and is handled
        /// as the final level.
        /// </summary>
        public static string createFolderToDrive(string folderName)
        {

            try
            {
                // Holds the id of the folder resolved so far. The literal "root" is Drive's alias
                // for the user's top-level folder.
                string previousParentId = "root";
                string str1 = folderName;
                // Expects a leading '/'. An empty string makes Remove throw, and the outer catch
                // then returns null.
                str1 = str1.Remove(0, 1);//To remove first /
                int indOf = 0;
                while (indOf != -1)
                {
                    // If a '/' is still present, the current segment is an intermediate folder; if
                    // there is none, str1 is the last segment.
                    indOf = str1.IndexOf('/');
                    if (indOf != -1)
                    {
                        string str = str1.Substring(0, indOf);//This gets folder name

                        FilesResource.ListRequest re = ConstantsDll.driveServiceG.Files.List();
                        bool boolToBreak = false;
                        try
                        {
                            // 1000 is the largest page size files.list accepts; any further pages
                            // are followed through nextPageToken.
                            re.PageSize = 1000;

                            // Lists every child of the current parent, folders and files alike, so
                            // matching is by name only and the first item with that exact name
                            // wins.
                            if (previousParentId == "root")
                                re.Q = string.Format("'root' in parents");
                            else
                                re.Q = string.Format("'{0}' in parents", previousParentId);
                            // Only id and name are requested, plus the token needed for paging.
                            re.Fields = "nextPageToken, files(id, name)";

                        }
                        catch (Exception excF)
                        {
                            string MessageF = string.Format(ErrDesc.uIsnull + "{0}", excF);
                            Boolean bF = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(MessageF, "15042"));

                        }
                        IList<Google.Apis.Drive.v3.Data.File> files2 = null;

                        try
                        {
                            do
                            {
                                var result2 = re.Execute();
                                files2 = result2.Files;
                                // Storing the token on the request makes the next Execute fetch
                                // the following page. The loop ends when a match is found or no
                                // token remains.
                                re.PageToken = result2.NextPageToken;

                                if (files2 != null && files2.Count > 0)
                                {
                                    foreach (var file1 in files2)
                                    {
                                        if (file1.Name == str)
                                        {
                                            previousParentId = file1.Id;
                                            boolToBreak = true;
                                            break;
                                        }
                                    }

                                }
                            } while (!boolToBreak && !string.IsNullOrEmpty(re.PageToken));
                        }
                        catch (Exception excF)
                        {
                            string MessageF = string.Format(ErrDesc.uIsnull + "{0}", excF);
                            Boolean bF = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(MessageF, "15043"));
                            // A failed listing stops the walk and returns null; no folder is
                            // created in that case.
                            return null;
                        }

                        // No child matched, so a folder named after the segment is created under
                        // the current parent.
                        if (!boolToBreak)
                        {
                            try
                            {

                                var fileMetadata = new Google.Apis.Drive.v3.Data.File()
                                {
                                    Name = str,
                                    Description = "File uploaded by TalsaTix",
                                    MimeType = "application/vnd.google-apps.folder"
                                };
                                if (ConstantsDll.PRODUCTROOTDIR == ConstantsDll.FolderDSGP)
                                    fileMetadata.Description = "File uploaded by Mac Clean Assistant";

                                // At root level no Parents are set, so Drive places the new folder
                                // in the user's top-level folder.
                                if (previousParentId != "root")
                                {
                                    fileMetadata.Parents = new List<string>
                                    {
                                        previousParentId
                                    };
                            }

                            var request33 = ConstantsDll.driveServiceG.Files.Create(fileMetadata);
                            request33.Fields = "id";
                            // The new folder's id becomes the parent for the next segment.
                            previousParentId = request33.Execute().Id;

                            }
                            catch (Exception exc)
                            {
                                string Message = string.Format(ErrDesc.GDFolderstr + "{0}", exc);
                                Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "14980"));
                                return null;
                            }
                        }

                        // Drops the resolved segment and its '/', so the next pass sees the rest;
                        // for example, "Root/A" becomes "A".
                        str1 = str1.Remove(0, indOf + 1);

                    }
                    else
                    {

                        // Final segment: the same lookup-or-create as above, but either outcome
                        // ends the walk with break.
                        FilesResource.ListRequest re = ConstantsDll.driveServiceG.Files.List();
                        bool boolToBreak = false;
                        IList<Google.Apis.Drive.v3.Data.File> files2 = null;
                        try
                        {
                            re.PageSize = 1000;
                            if (previousParentId == "root")
                                re.Q = string.Format("'root' in parents");
                            else
                                re.Q = string.Format("'{0}' in parents", previousParentId);
                            re.Fields = "nextPageToken, files(id, name)";

                        }
                        catch (Exception excF)
                        {
                            string MessageF = string.Format(ErrDesc.uIsnull + "{0}", excF);
                            Boolean bF = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(MessageF, "15045"));

                        }
                        // This Execute sits outside the inner try, so a failed page request falls
                        // through to the outer catch (code 13842) and yields null.
                        do
                        {
                            var result2 = re.Execute();
                            files2 = result2.Files;
                            re.PageToken = result2.NextPageToken;

                            try
                            {
                                if (files2 != null && files2.Count > 0)
                                {
                                    foreach (var file1 in files2)
                                    {
                                        if (file1.Name == str1)
                                        {
                                            previousParentId = file1.Id;
                                            boolToBreak = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                string Message = string.Format(ErrDesc.GDFolderstr + "{0}", exc);
                                Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15044"));
                            }
                        } while (!boolToBreak && !string.IsNullOrEmpty(re.PageToken));

                        // An existing folder was found, and its id is already in previousParentId.
                        if (boolToBreak) { break; }

                        try
                        {
                            var fileMetadata = new Google.Apis.Drive.v3.Data.File()
                            {
                                Name = str1,
                                Description = "File uploaded by TalsaTix",
                                MimeType = "application/vnd.google-apps.folder"
                            };

                            if (ConstantsDll.PRODUCTROOTDIR == ConstantsDll.FolderDSGP)
                                fileMetadata.Description = "File uploaded by Mac Clean Assistant";

                            if (previousParentId != "root")
                            {
                                fileMetadata.Parents = new List<string>
                                {
                                    previousParentId
                                };
                            }

                        var request33 = ConstantsDll.driveServiceG.Files.Create(fileMetadata);
                        request33.Fields = "id";
                        previousParentId = request33.Execute().Id;

                            // Leaves the while loop so that the id of the newly created folder is
                            // returned.
                            break;
                        }
                        catch (Exception exc)
                        {
                            string Message = string.Format(ErrDesc.GDFolderstr + "{0}", exc);
                            Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15046"));
                            return null;
                        }
                    }
                }

                // Reached only through one of the breaks above, so it holds the id of the deepest
                // folder in the path.
                return previousParentId;
            }

            catch (Exception exc)
            {
                // The requested path is included in the log, showing which folder chain failed.
                string Message = string.Format(ErrDesc.GDFolder + "folder = "+ folderName + "{0}", exc);
                Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "13842"));
                return null;
            }

        }

        /// <summary>
        /// Uploads one local file into the Drive folder whose id is parent. Returns the created
        /// file's metadata (only its id is requested), or null if the file is missing or the upload
        /// fails.
        /// </summary>
        public static Google.Apis.Drive.v3.Data.File uploadFile(string uploadFile, string parent, string _descrp = "Uploaded by TalsaTix")
        {
            if (System.IO.File.Exists(uploadFile))
            {
                try
                {
                    var body = new Google.Apis.Drive.v3.Data.File();
                    // The Drive name is the bare file name; the local directory structure is
                    // expressed only through parent.
                    body.Name = System.IO.Path.GetFileName(uploadFile);
                    body.Description = _descrp;
                    // MimeTypesMap looks up the MIME type from the file's extension.
                    body.MimeType = MimeTypesMap.GetMimeType(uploadFile);
                    

                    body.Parents = new List<string> { parent };


                    // The whole file is read into memory before it is sent, so memory use grows
                    // with the file's size.
                    var stream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(uploadFile));
                    try {
                        FilesResource.CreateMediaUpload request = ConstantsDll.driveServiceG.Files.Create(
                        body, stream, MimeTypesMap.GetMimeType(uploadFile));
                        // SupportsTeamDrives allows parent to be a folder on a shared drive.
                        request.SupportsTeamDrives = true;
                        request.Fields = "id";
                        // Upload() reports failure through the returned progress object instead of
                        // throwing. ResponseBody is set only when the upload completes, so a
                        // failed upload returns null here.
                        var progress = request.Upload();
                    return request.ResponseBody;
                    }
                    catch (Exception exc)
                    {
                        string Message = string.Format(ErrDesc.GDupload_request + "{0}", exc);
                        Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "13143"));
                        return null;
                    }
                }
                catch (Exception exc) {
                    string Message = string.Format(ErrDesc.GDupload_body + "{0}", exc);
                    Boolean bChk = LogDll.WriteErrorLog(LogDll.setErrorLogE_F_M(Message, "15169"));
                    return null; 
                }
            }
            else
            {
                // A path that doesn't exist returns null without logging anything.
                return null;
            }
        }
    }
}
