/*
 * Signs in to Dropbox through an OAuth PKCE flow that uses a loopback HTTP listener, then uploads
 * local files and deletes or renames each one depending on the result. The two static entry points
 * each build a fresh instance and block on a background task. The access token from authorization
 * therefore reaches a later save only through ConstantsDll.DAccessCode, not through instance
 * fields, so authorization must run first. Save walks either a directory tree or a prepared file
 * list and uploads each file under a remote folder taken from its local directory. It reports
 * progress through shared ConstantsDll counters and the status event.
 */
using System;
using System.IO;
using Dropbox.Api;
using System.Net;
using System.Net.Http;
using System.Diagnostics;
using Dropbox.Api.Files;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace MacMBoxExport
{
    public class DropBoxImplDll
    {
        /// <summary>
        /// Signature of the status callback; Save and UploadLargeFile pass it the text "Success".
        /// </summary>
        public delegate void MessageToService(string Status);

        /// <summary>
        /// Raised after each file is handled, whatever the upload result. It may fire on a
        /// thread-pool thread, because the callers run Save through Task.Run.
        /// </summary>
        public event MessageToService UpdateStatusMessageToMainApp;
        /// <summary>
        /// Weight of one file in ConstantsDll.dProgress; it is multiplied by flOne in
        /// UploadLargeFile.
        /// </summary>
        private double flTotal = 0;
        /// <summary>
        /// Files handled so far in the current Save pass, missing files included. It is not
        /// incremented when an upload throws, because that path continues before the increment.
        /// </summary>
        private int flOne = 0;

        /// <summary>
        /// Blocks the caller until Authorize finishes and returns its status code. A failure
        /// surfaced by Wait arrives wrapped in an AggregateException and is logged here.
        /// </summary>
        public static int GetDropBoxAuth()
        {
            DropBoxImplDll _objConf = new DropBoxImplDll();
            try
            {
                // Running Authorize through Task.Run keeps its continuations off the caller's
                // synchronization context, so the blocking Wait below cannot deadlock a UI thread.
                Task<int> _objTask = Task.Run(() => _objConf.Authorize());
                _objTask.Wait();
                int intCheck= _objTask.Result;
                return intCheck;
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " GetDropBoxAuth()");
                return (int)OStatus.DropBBoxStaus.Auth_iFileError;
            }
        }

        public static int StartDropBoxSaving()
        {
            // The instance is local, so no handler can be attached to its status event; progress
            // reaches the app only through the ConstantsDll values Save updates.
            DropBoxImplDll _objConf = new DropBoxImplDll();
            try
            {
                Task<int> _objTask = Task.Run(() => _objConf.Save());
                _objTask.Wait();
                int intCheck= _objTask.Result;
                return intCheck;
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " StartDropBoxSaving()");
                return (int)OStatus.DropBBoxStaus.Auth_SucessHere;
            }
        }

        //------------------------------------------------------------------------------------------

        private readonly Uri RedirectUri = new Uri(String.Format(@"{0}authorize", ConstantsDll.LoopbackHost));
        /// <summary>
        /// Second loopback path; its request carries the callback URL that WaitForCallbackUri hands
        /// to the token exchange.
        /// </summary>
        private readonly Uri JSRedirectUri = new Uri(String.Format(@"{0}token", ConstantsDll.LoopbackHost));

        /// <summary>
        /// Per-instance token copies, cleared at the start of every authorization attempt.
        /// </summary>
        private string AccessToken = "";
        private string RefreshToken = "";

        /// <summary>
        /// Counts authorization as successful only when a non-empty user id comes back; a null
        /// result and an exception both map to Auth_iFileError.
        /// </summary>
        private async Task<int> Authorize()
        {
            // Pinning is set up before any Dropbox request is made in the PKCE flow below.
            DropboxCertHelper.InitializeCertPinning();
            try
            {
                string uid = await AuthorizeWithPkce(null, IncludeGrantedScopes.None);
                if (string.IsNullOrEmpty(uid))
                    return (int)OStatus.DropBBoxStaus.Auth_iFileError;
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " Authorize()");
                return (int)OStatus.DropBBoxStaus.Auth_iFileError;
            }
            return (int)OStatus.DropBBoxStaus.Auth_SucessHere;
        }

        /// <summary>
        /// Builds the authorize URL, starts the loopback listener, and opens the browser. It serves
        /// the landing page, waits for the callback URL, and exchanges it for tokens. Any exception
        /// is logged and the listener stopped, and the result is null.
        /// </summary>
        private async Task<string> AuthorizeWithPkce(string[] scopes, IncludeGrantedScopes includeGrantedScopes)
        {
            AccessToken = "";
            RefreshToken = "";
            HttpListener http = null;
            try
            {
                // Random state value, checked by ProcessCodeFlowAsync against the callback so that
                // only the reply to this request is accepted.
                var oauth2State = Guid.NewGuid().ToString("D");
                var pkce = new PKCEOAuthFlow();
                // Offline access type asks for a refresh token as well. A null scope list leaves
                // the scopes to the app's configuration.
                var authorizeUri = pkce.GetAuthorizeUri(OAuthResponseType.Code,
                    ConstantsDll.DApiKey, RedirectUri.ToString(), state: oauth2State, tokenAccessType: TokenAccessType.Offline, scopeList: scopes, includeGrantedScopes: includeGrantedScopes);

                // The listener is started before the browser opens, so the redirect cannot arrive
                // with nothing listening.
                http = new HttpListener();
                http.Prefixes.Add(ConstantsDll.LoopbackHost);
                http.Start();

                // Hands the authorize URL to the system "open" command, which shows it in the
                // default browser.
                System.Diagnostics.Process.Start("open", authorizeUri.ToString());

                // The order matters: the first request, to /authorize, receives the HTML page.
                // Only after that does the listener wait for the /token request that carries the
                // URL to exchange.
                await ServeSuccessPage(http); 

                // The Uri handed to ProcessCodeFlowAsync is built from the query string of the
                // /token request. The served page must therefore forward the redirect URL in the
                // parameter that WaitForCallbackUri reads.
                Uri callbackResult = await WaitForCallbackUri(http);

                var tokenResult = pkce.ProcessCodeFlowAsync(callbackResult, ConstantsDll.DApiKey, RedirectUri.ToString(), oauth2State);

                Dropbox.Api.OAuth2Response response = await tokenResult;

                AccessToken = response.AccessToken;
                // Save reads the token from this shared value, not from the instance field.
                ConstantsDll.DAccessCode = AccessToken;
                RefreshToken = response.RefreshToken;
                string what = response.Uid;
                // On success the listener is stopped here; on the error path it is stopped in the
                // catch block.
                http.Stop();

                if (response.AccessToken == null)
                    return null;
                return what;
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " StartDropBoxAccessSetting()");
                http?.Stop();
                return null;
            }
        }

        /// <summary>
        /// Answers the first request whose path matches RedirectUri with assets/index.html and then
        /// returns. Requests to other paths are skipped without a reply.
        /// </summary>
        private async Task ServeSuccessPage(HttpListener http)
        {
            try
            {
                while (true)
                {
                    var context = await http.GetContextAsync();

                    if (context.Request.Url.AbsolutePath != RedirectUri.AbsolutePath)
                    {
                        continue;
                    }

                    context.Response.ContentType = "text/html";
                    // The relative path resolves against the process's current working directory.
                    using (var file = File.OpenRead("assets/index.html"))
                    {
                        file.CopyTo(context.Response.OutputStream);
                    }
                    // Closing the output stream completes the response the browser is waiting for.
                    context.Response.OutputStream.Close();
                    break;
                }
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " ListenAppAccess");
                // The exception is rethrown so that AuthorizeWithPkce's catch block stops the
                // listener and returns null.
                throw;
            }
        }

        /// <summary>
        /// Waits for a request to the /token path and turns one query parameter into a Uri. If that
        /// parameter is missing or not an absolute URI, the Uri constructor throws, and the
        /// exception is logged and rethrown.
        /// </summary>
        private async Task<Uri> WaitForCallbackUri(HttpListener http)
        {
            try
            {
                while (true)
                {
                    var context = await http.GetContextAsync();

                    if (context.Request.Url.AbsolutePath != JSRedirectUri.AbsolutePath)
                    {
                        continue;
                    }

                    return new Uri(context.Request.QueryString["error"]);
                }
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " ListenAccessToken");
                throw;
            }
        }

        /// <summary>
        /// Uploads every pending file, with a 20-minute timeout per request to allow for large
        /// bodies. It returns Auth_SucessHere, or Auth_iFileError when an exception escapes the
        /// per-file handlers. The HttpClient is disposed in the finally block on every path.
        /// </summary>
        public async Task<int> Save()
        {
            int iUploaded = 0;
            var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(20) };

            try
            {
                var config = new DropboxClientConfig("DROPBOX_CLIENT_PLACEHOLDER")
                {
                    HttpClient = httpClient
                };
                var _objDBoxClient = new DropboxClient(ConstantsDll.DAccessCode, config);
                string strSecretCode = "";

                // Cal_No selects a full scan of PathForDropBox; any other value uploads only the
                // paths listed in ConstantsDll.lUploadFiles.
                if (ConstantsDll.iLastUpload == (int)OStatus.WolIDSearch.Cal_No)
                {
                    // Enumeration is lazy and covers all subdirectories.
                    var _objditEntries = Directory.EnumerateFiles(ConstantsDll.PathForDropBox, "*.*", System.IO.SearchOption.AllDirectories);

                    flOne = 0;
                    ConstantsDll.dProgress = 0.0F;
                    foreach (var _oItem in _objditEntries)
                    {
                        string fileName = _oItem;
                        // The shared index is advanced before the limit check and the existence
                        // check, so it also counts the entry that triggers the break and any
                        // entries that are missing.
                        ConstantsDll.iFileIndexForProgress += 1;

                        // For the strProdCma product type, the scan stops once 100 files have
                        // uploaded successfully. Failed uploads do not count toward the cap.
                        if (ConstantsDll.strProdTypeG == ConstantsDll.strProdCma && iUploaded >= 100)
                            break;

                        try
                        {
                            var _objFileInfo = new System.IO.FileInfo(fileName);
                            // The remote folder is the local directory with the strDestRoot prefix
                            // cut off. For example, DirectoryName "/data/Export/Mail/Inbox" with
                            // strDestRoot "/data/Export" gives "/Mail/Inbox". If Remove throws,
                            // the value from the previous file is kept.
                            strSecretCode = _objFileInfo.DirectoryName.Remove(0, ConstantsDll.strDestRoot.Length);
                        }
                        catch (Exception e)
                        {
                            string _message = string.Format("{0}", e);
                            bool _success = LogDll.WriteErrorLog(":" + _message + " Save() 2");
                        }

                        // A file that has vanished still counts as handled for progress.
                        if (!File.Exists(fileName))
                        {
                            flOne = flOne + 1;
                            continue;
                        }

                        try
                        {
                            // A null id means the upload failed. The file is kept locally but
                            // renamed with the configured suffix; a successful upload deletes the
                            // local copy.
                            string strUploadedId = await UploadFile(_objDBoxClient, fileName, strSecretCode);
                            if (strUploadedId == null)
                            {
                                System.IO.File.Move(fileName, fileName + ConstantsDll.varerr_no_folder_in_dropbox);
                            }
                            else
                            {
                                iUploaded = iUploaded + 1;

                                System.IO.File.Delete(fileName);
                            }
                            UpdateStatusMessageToMainApp?.Invoke("Success");
                        }
                        catch (Exception e)
                        {
                            string _message = string.Format("{0}", e);
                            bool _success = LogDll.WriteErrorLog(":" + _message + " Save() 4");
                            continue;
                        }

                        flOne = flOne + 1;
                    }
                }
                else
                {
                    flOne = 0;
                    ConstantsDll.dProgress = 0.0F;

                    // The list branch has no 100-file cap and does not update iUploaded.
                    foreach (var _oItem in ConstantsDll.lUploadFiles)
                    {
                        string fileName = _oItem;
                        ConstantsDll.iFileIndexForProgress += 1;
                        try
                        {
                            var _objFileInfo = new System.IO.FileInfo(fileName);
                            strSecretCode = _objFileInfo.DirectoryName.Remove(0, ConstantsDll.strDestRoot.Length);
                        }
                        catch (Exception e)
                        {
                            string _message = string.Format("{0}", e);
                            bool _success = LogDll.WriteErrorLog(":" + _message + " Save() 5");
                        }

                        if (!File.Exists(fileName))
                        {
                            flOne = flOne + 1;
                            continue;
                        }

                        try
                        {
                            string strUploadedId = await UploadFile(_objDBoxClient, fileName, strSecretCode);
                            if (strUploadedId == null)
                            {
                                System.IO.File.Move(fileName, fileName + ConstantsDll.varerr_no_folder_in_dropbox);
                            }
                            else
                            {
                                System.IO.File.Delete(fileName);
                            }
                            UpdateStatusMessageToMainApp?.Invoke("Success");
                        }
                        catch (Exception e)
                        {
                            string _message = string.Format("{0}", e);
                            LogDll.WriteErrorLog(":" + _message + " Save() 6");
                            continue;
                        }
                        flOne = flOne + 1;
                    }
                }
                // The success value in iThUpdateFlag is switched to the error value once the loops
                // finish; any other value is left unchanged.
                if (ConstantsDll.iThUpdateFlag == (int)OStatus.DropBBoxStaus.Auth_SucessHere)
                    ConstantsDll.iThUpdateFlag = (int)OStatus.DropBBoxStaus.Auth_iFileError;
            }
            catch (HttpException e)
            {
                // When the Dropbox HttpException carries the request URI, it is included in the
                // log entry.
                if (e.RequestUri != null)
                {
                    string _message = string.Format("HTTP Check your connection: {0} - {1}", e, e.RequestUri);
                    bool _success = LogDll.WriteErrorLog(":" + _message + " Save() 7");
                }
                else
                {
                    string _message = string.Format("{0}", e);
                    bool _success = LogDll.WriteErrorLog(":" + _message + " Save() 8");
                }
                return (int)OStatus.DropBBoxStaus.Auth_iFileError;
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " Save() 9");
                return (int)OStatus.DropBBoxStaus.Auth_iFileError;
            }
            finally
            {
                httpClient.Dispose();
            }

            return (int)OStatus.DropBBoxStaus.Auth_SucessHere;
        }


        //-----------------------------------------------------------
        private async Task<string> UploadFile(DropboxClient client, string localFile, string fileName)
        {
            try
            {
                var _objFileInfo = new System.IO.FileInfo(localFile);
                var _objMyfile = File.ReadAllBytes(localFile);
                using (var mem = new MemoryStream(_objMyfile))
                {
                    var updated = await client.Files.UploadAsync(
                        fileName + '/' + _objFileInfo.Name,
                        WriteMode.Overwrite.Instance,
                        body: mem);
                    return updated.Id;
                }
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " UploadMyFile() 1");
                return null;
            }
        }

        /// <summary>
        /// Uploads a file in 128 KiB upload-session chunks to RootPathForDropBox, updating
        /// dProgress after each chunk. For example, a 300 KiB file gives 3 chunks: a start with 128
        /// KiB, an append at offset 131072, and a finish at offset 262144 with the remaining 44
        /// KiB. An empty file gives zero chunks, so nothing is sent. Errors are logged and
        /// swallowed.
        /// </summary>
        private async Task UploadLargeFile(DropboxClient client, string localFile)
        {
            try
            {
                const int ChunkSize = 128 * 1024;
                int iCnt;
                double _Share = 0;

                var _objFileInfo = new System.IO.FileInfo(localFile);
                var fileBody = File.ReadAllBytes(localFile);
                using (var contentStream = new MemoryStream(fileBody))
                {
                    double _Total = Math.Ceiling(contentStream.Length / (double)ChunkSize);
                    iCnt = (int)_Total;

                    // A file with a single chunk gets no per-chunk share, so its progress value
                    // stays at flTotal * flOne.
                    if (iCnt > 1)
                        _Share = this.flTotal / iCnt;

                    // One buffer is reused for every chunk. Each MemoryStream wraps only
                    // numBytesRead bytes, so a short last chunk sends no stale data.
                    var _body = new byte[ChunkSize];
                    string sessionId = null;
                    for (var idx = 0; idx < iCnt; idx++)
                    {
                        Console.WriteLine("Count: {0}", idx);
                        var numBytesRead = contentStream.Read(_body, 0, ChunkSize);
                        using (var memStream = new MemoryStream(_body, 0, numBytesRead))
                        {
                            if (idx == 0)
                            {
                                var start = await client.Files.UploadSessionStartAsync(false, null, memStream);
                                sessionId = start.SessionId;
                                // With a single chunk, the session is started with all the data
                                // and then finished with an empty body at offset numBytesRead.
                                if (iCnt == 1)
                                {
                                    await client.Files.UploadSessionFinishAsync(
                                            new UploadSessionCursor(sessionId, (ulong)numBytesRead),
                                            new CommitInfo("/" + ConstantsDll.RootPathForDropBox + "/" + _objFileInfo.Name, null, false, null, false, null, false),
                                            new MemoryStream());
                                }
                            }
                            else
                            {
                                // The offset ChunkSize * idx is correct because every earlier read
                                // from the MemoryStream returned a full chunk.
                                var cursor = new UploadSessionCursor(sessionId, (ulong)(ChunkSize * idx));
                                if (idx == (iCnt - 1))
                                {
                                    var finish = await client.Files.UploadSessionFinishAsync(
                                            cursor,
                                            new CommitInfo("/" + ConstantsDll.RootPathForDropBox + "/" + _objFileInfo.Name, null, false, null, false, null, false),
                                            memStream);
                                }
                                else
                                {
                                    await client.Files.UploadSessionAppendV2Async(
                                            cursor,
                                            false,
                                            memStream);
                                }
                            }

                            // Progress equals the finished files' weight plus the chunks sent so
                            // far. For example, flTotal 0.1, flOne 2 and three chunks (_Share ≈
                            // 0.0333) give ≈ 0.2667 after the second chunk.
                            ConstantsDll.dProgress = ((this.flTotal * this.flOne) + (_Share * (idx + 1)));
                            UpdateStatusMessageToMainApp?.Invoke("Success");
                        }
                    }
                    _body = null;
                    sessionId = null;
                }
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " CommitInfoMyFile() 1");
            }
        }

        /// <summary>
        /// Creates a folder with autorename off and returns its metadata. Any error, such as a
        /// folder that already exists, is logged and turned into null.
        /// </summary>
        private async Task<FolderMetadata> CreateFolder(DropboxClient client, string NewFolderName)
        {
            try
            {
                var args = new CreateFolderArg(NewFolderName, false);
                var folder = await client.Files.CreateFolderV2Async(args);
                return folder.Metadata;
            }
            catch (Exception e)
            {
                string _message = string.Format("{0}", e);
                bool _success = LogDll.WriteErrorLog(":" + _message + " CreateFolder() 1");
                return null;
            }
        }

    }//End of class
}//End of namespace
