/*
 * Maps a slash-separated folder path onto an Outlook data file's folder tree, and works out free
 * output names for an exported message and its PDF copy. GetOrCreatePstFolderPath walks the path one segment at a time
 * from a starting FolderInfo, reusing or creating each subfolder and handing the deepest one back
 * through its ref parameter. PrepareHtmlAndPdfFileNames empties or creates a working folder under the system temp path.
 * It then probes candidate names under DFP by creating and deleting an empty file, and falls back
 * to shorter names when that probe fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;
using Aspose.Email.Mime;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;
using Aspose.Email;
using Syncfusion.Pdf;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.XlsIORenderer;
using Syncfusion.Presentation;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// folderInfo_Write is reassigned at every level, so on return the caller's variable points
        /// at the folder for the last segment; for "Inbox/Work/2" it ends at "2", creating
        /// whichever of the three folders are absent.
        /// </summary>
        public void GetOrCreatePstFolderPath(string str, ref FolderInfo folderInfo_Write, bool blContactEntry)
        {
            string remainingPath = str;
            int separatorIndex = 0;
            // separatorIndex starts at 0 only so the loop is entered; the last segment always
            // leaves through a return in the else branch.
            while (separatorIndex != -1)
            {
                separatorIndex = remainingPath.IndexOf('/');
                if (separatorIndex != -1)
                {
                    string folderName = remainingPath.Substring(0, separatorIndex);
                    string folderNameToCheck = folderName;
                    FolderInfo folderInfo_Read = folderInfo_Write.GetSubFolder(folderName);
                    if (folderInfo_Read == null)
                    {
                        // A new folder becomes a Contact container when its lowercased name ends
                        // with SERVERCONTACT or the caller flagged a contact entry; an
                        // intermediate segment exactly equal to TWOCONTACTS stays ordinary, and
                        // this exclusion is not applied to the final segment.
                        if ((folderNameToCheck.ToLower().EndsWith(Constants.SERVERCONTACT) || blContactEntry) && folderName != Constants.TWOCONTACTS)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(folderName, ContainerClass.Contact);
                        }
                        else
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(folderName);
                        }
                    }
                    else
                    {
                        // An existing subfolder is reused as it is, so its container class is
                        // never changed here even if the contact rules would pick Contact.
                        folderInfo_Write = folderInfo_Read;

                    }
                    // Drops the consumed segment through separatorIndex + Constants.ONE, so the
                    // next pass looks only at the rest of the path.
                    remainingPath = remainingPath.Remove(0, separatorIndex + Constants.ONE);
                }
                else
                {
                    string lastFolderName = remainingPath;
                    FolderInfo folderInfo_Read = folderInfo_Write.GetSubFolder(remainingPath);
                    if (folderInfo_Read == null)
                    {
                        if (lastFolderName.ToLower().EndsWith(Constants.SERVERCONTACT) || blContactEntry)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(remainingPath, ContainerClass.Contact);
                            return;
                        }
                        folderInfo_Write = folderInfo_Write.AddSubFolder(remainingPath);
                        return;
                    }
                    folderInfo_Write = folderInfo_Read;
                    return;
                }
            }
        }

        /// <summary>
        /// str is a subfolder placed between DFP and the file name, and index selects the
        /// ConvertedEMailsPerFolderCountList entry used for PDF names; strAttPath receives the
        /// working folder.
        /// </summary>
        public int PrepareHtmlAndPdfFileNames(ref string strAttPath, ref string strActualName,
            string strFileSavingName, string DFP, string str, ref string strActualPDFName, int index)
        {
            strAttPath = System.IO.Path.GetTempPath();
            // Makes sure the temp path ends with ConstantsDll.SLASH before the product folder is
            // appended.
            if (strAttPath.Substring(strAttPath.Length - 1, 1) != ConstantsDll.SLASH)
                strAttPath = strAttPath + ConstantsDll.SLASH;
            try
            {
                strAttPath = strAttPath + ConstantsDll.PRODUCTROOTDIR + Constants.PERIODSATMPDIR_;
                if (!System.IO.Directory.Exists(strAttPath))
                {
                    System.IO.Directory.CreateDirectory(strAttPath);
                }
                else
                {
                    // Deletes every file in the working folder and its subfolders but keeps the
                    // subfolders; any error is only logged, and naming continues regardless.
                    foreach (var filePath in System.IO.Directory.EnumerateFiles(strAttPath, Constants.STAR, System.IO.SearchOption.AllDirectories))
                    {
                        System.IO.File.Delete(filePath);
                    }

                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bLog = LogDll.WriteErrorLog("Five: " + errorMessage + "  Unable to delete existing files in the folder  ");
            }
            strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + Constants.ENDSWITH;

            var fileIndex = 2;
            // Numbering starts at 2: if the plain name exists, the loop tries the name with UNDERSCORE
            // and "2", then "3", until no file has that name.
            while (System.IO.File.Exists(strActualName))
            {
                strActualName = string.Empty;
                strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + fileIndex
                    .ToString() + Constants.ENDSWITH;
                fileIndex = fileIndex + 1;

            }

            try
            {
                // For a 260-character name, the 7 characters from index 243 are removed, keeping
                // the first 243 and the last 10; ENDSWITH is appended, and a counter from 1
                // settles clashes.
                if (strActualName.Length > 243)
                {
                    string s = "";
                    s = strActualName.Remove(243, Math.Max(0, strActualName.Length - 253));
                    strActualName = s;
                    strActualName = strActualName + Constants.ENDSWITH;
                    int i = 1;
                    while (System.IO.File.Exists(strActualName))
                    {

                        strActualName = s + ConstantsDll.UNDERSCORE + i.ToString() + Constants.ENDSWITH;
                        i = i + 1;
                    }
                }

                // Creating and closing an empty file tests whether the name can be written; if
                // that throws, the exception is logged and no file is left.
                System.IO.File.Create(strActualName).Close();
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bLog = LogDll.WriteErrorLog("Five: " + errorMessage + "  Unable to create empty file to check the file name ");
            }
            if (System.IO.File.Exists(strActualName))
            {
                System.IO.File.Delete(strActualName);
            }
            else
            {
                // When the probe file is absent, the name falls back to strFileSavingName directly
                // under DFP, with neither the str subfolder nor a suffix.
                strActualName = DFP + ConstantsDll.SLASH + strFileSavingName.ToString() + Constants.ENDSWITH;
            }
            strActualPDFName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + Constants.TXTPDF;
            // Unlike the message name, a clash here is settled first with the folder's
            // converted-email count, then with a counter from 1 if that name is also taken.
            if (System.IO.File.Exists(strActualPDFName))
            {
                strActualPDFName = string.Empty;
                strActualPDFName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + ConvertedEMailsPerFolderCountList[index].ToString() + Constants.TXTPDF;
                int j = 1;
                while (System.IO.File.Exists(strActualPDFName))
                {
                    strActualPDFName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + ConvertedEMailsPerFolderCountList[index].ToString() + ConstantsDll.UNDERSCORE + j.ToString() + Constants.TXTPDF;
                    j = j + 1;
                }

            }
            try
            {
                if (strActualPDFName.Length > 243)
                {
                    string s = "";
                    s = strActualPDFName.Remove(243, Math.Max(0, strActualPDFName.Length - 253));
                    strActualPDFName = s;
                    strActualPDFName = strActualPDFName + Constants.TXTPDF;
                    int i = 1;
                    while (System.IO.File.Exists(strActualPDFName))
                    {

                        strActualPDFName = s + ConstantsDll.UNDERSCORE + i.ToString() + Constants.TXTPDF;
                        i = i + 1;
                    }
                }

                System.IO.File.Create(strActualPDFName).Close();
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bLog = LogDll.WriteErrorLog("Five: " + errorMessage + "  Unable to create empty file to check the file name ");
            }

            if (System.IO.File.Exists(strActualPDFName))
            {
                System.IO.File.Delete(strActualPDFName);
            }
            else
            {
                // This fallback uses only the count from ConvertedEMailsPerFolderCountList[index]
                // as the PDF name, directly under DFP.
                strActualPDFName = DFP + ConstantsDll.SLASH + ConvertedEMailsPerFolderCountList[index].ToString() + Constants.TXTPDF;
            }

            // Always 0, even after logged failures; the results travel only through the ref
            // parameters.
            return 0;
        }

    }
}
