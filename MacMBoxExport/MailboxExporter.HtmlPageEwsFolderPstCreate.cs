/*
 * Turns an exported message file into an HTML page and saves its attachments, and also holds
 * helpers for moving mail: loading an address list from CSV, building nested Exchange folders,
 * splitting folder paths and starting a new PST store. WrapMessageFileAsHtmlPage reads the file at str first and
 * overwrites that same path at the end, so the header it builds wraps the file's original bytes.
 * mapiMessage supplies the attachments and delivery time, while mailMessage supplies the sender,
 * recipients and subject. Each step catches and logs its own exceptions through LogDll, so one
 * failing field or attachment does not stop the rest. CreateEWSFolder and CreatePstStore report results
 * as RetValue codes and hand back the last folder or store through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using NReco.Csv;

namespace MacMBoxExport
{
    public partial class MailboxExporter

    {
        //convert MSGs 
        public void WrapMessageFileAsHtmlPage(string str, MapiMessage mapiMessage, MailMessage mailMessage, string strAttDir)
        {
            // The whole file is read up front because the same path is overwritten at the end of
            // WrapMessageFileAsHtmlPage; these bytes become the body placed inside the pre block.
            byte[] testByte = File.ReadAllBytes(str);
            // Collects each attachment name followed by "; " for the Attachments header line; it
            // stays empty when there are no attachments, and then that line is left out.
            string strAttachments = String.Empty;

            try
            {
                foreach (MapiAttachment attachment in mapiMessage.Attachments)
                {
                    try
                    {
                        string strAttachmentFileName = string.Empty;

                        // The first non-null of LongFileName, DisplayName and FileName is used;
                        // when all three are null the literal placeholder still gives the
                        // attachment a name to save under.
                        if (attachment.LongFileName != null)
                        {
                            strAttachmentFileName = attachment.LongFileName;
                        }
                        else if (attachment.DisplayName != null)
                        {
                            strAttachmentFileName = attachment.DisplayName;
                        }
                        else if (attachment.FileName != null)
                        {
                            strAttachmentFileName = attachment.FileName;
                        }
                        else
                        {
                            strAttachmentFileName = "NoLongFileName";
                        }

                        // A non-null but empty name is left out of the header list.
                        if (strAttachmentFileName.Length > 0)
                        {
                            strAttachments = strAttachments + strAttachmentFileName;
                            strAttachments = strAttachments + "; ";

                        }


                        strAttachmentFileName = strAttachmentFileName.Trim();

                        // Path separators, characters Windows forbids in file names, quotes, the
                        // backtick and the control characters 10 and 13 become underscores, so the
                        // name can be joined onto the directory; for example "a/b:c.txt" becomes
                        // "a_b_c.txt".
                        strAttachmentFileName = strAttachmentFileName.Replace('/', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('\\', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('<', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('>', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('|', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('`', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace(':', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('*', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('?', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('\'', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace('\"', '_');
                        strAttachmentFileName = strAttachmentFileName.Replace((char)10, '_');
                        strAttachmentFileName = strAttachmentFileName.Replace((char)13, '_');


                        String attachmentFileName = strAttDir + ConstantsDll.SLASH + strAttachmentFileName;



                        // strTemp keeps the first candidate path, so every retry is built from the
                        // original base name and extension, not from the previous retry.
                        string strTemp = attachmentFileName;

                        // The counter goes after ConstantsDll.UNDERSCORE. For report.pdf the tries are
                        // report + UNDERSCORE + "0" + ".pdf", then "1", and so on until a free path is
                        // found, so an existing file is never overwritten.
                        int i = 0;
                        while (File.Exists(attachmentFileName))
                        {
                            FileInfo fi = new FileInfo(strTemp);
                            string directoryName = fi.DirectoryName;

                            string strFileName = fi.Name;
                            string strFileExt = fi.Extension;

                            // Cuts the extension off the end of the name. When the name has no
                            // extension, strFileExt is empty and the name stays whole.
                            string fileNameWithoutExt = strFileName.Remove(strFileName.Length - strFileExt.Length, strFileExt.Length);
                            attachmentFileName = strAttDir + ConstantsDll.SLASH + fileNameWithoutExt + ConstantsDll.UNDERSCORE + i.ToString() + strFileExt;

                            i = i + 1;
                        }

                        attachment.Save(attachmentFileName);
                    }
                    catch (Exception exc)
                    {
                        // A failing attachment is logged and skipped, and the loop goes on with
                        // the next one.
                        string strMsg = String.Format(ConstantsDll.ERROR_FORMAT, exc);

                        LogDll.WriteErrorLog("Line2729: " + strMsg + " -- reading attachment fails");
                    }
                }


            }
            catch (Exception e)
            {
                // Catches failures in walking the attachment collection itself; building the page
                // still goes ahead with whatever names were gathered.
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading attachment fails");
            }


            //meta data

            string strHead;
            string strSent;


            strHead = String.Empty;
            strSent = String.Empty;


            try
            {

                // strSent holds the fixed text DateUnknown, which opens the h4 block ahead of the
                // Date line.
                strSent = "DateUnknown";


            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);

                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }
            //AddContent
            strHead = String.Empty + "<!DOCTYPE html>" + "<html><head>" + "<h4 class=MsoNormal>" + strSent + "<br/>";


            try
            {
                // The MAPI DeliveryTime is tried first; mailMessage.Date is used only when that
                // time is not set.
                if (mapiMessage.DeliveryTime != DateTime.MinValue)
                {
                    strHead = strHead + "Date: " + mapiMessage.DeliveryTime.ToString() + "<br/>" + "\n";
                }
                else if (mailMessage.Date.ToString().Length > 0)
                {
                    strHead = strHead + "Date: " + mailMessage.Date.ToString() + "<br/>" + "\n";
                }


            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }
            try
            {
                if (mailMessage.From.ToString().Length > 0)
                {
                    string strFrom = mailMessage.From.ToString();
                    strFrom = strFrom.Replace("<", "");
                    strFrom = strFrom.Replace(">", "");

                    strHead = strHead + "From: " + strFrom + "<br/>" + "\n";
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }


            try
            {
                // To is tested by the length of its text, while CC and Bcc below are tested by
                // their Count.
                if (mailMessage.To.ToString().Length > 0)
                {
                    string strTo = mailMessage.To.ToString();
                    strTo = strTo.Replace("<", "");
                    strTo = strTo.Replace(">", "");

                    strHead = strHead + "To: " + strTo + "<br/>" + "\n";
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }

            try
            {
                // The Cc line appears only when the collection has entries, with angle brackets
                // removed as for From.
                if (mailMessage.CC.Count > 0)
                {
                    string strCc = mailMessage.CC.ToString();
                    strCc = strCc.Replace("<", "");
                    strCc = strCc.Replace(">", "");

                    strHead = strHead + "Cc: " + strCc + "<br/>" + "\n";
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }

            try
            {
                // Same handling as Cc: the line appears only when there is at least one Bcc entry.
                if (mailMessage.Bcc.Count > 0)
                {
                    string strBcc = mailMessage.Bcc.ToString();
                    strBcc = strBcc.Replace("<", "");
                    strBcc = strBcc.Replace(">", "");

                    strHead = strHead + "Bcc: " + strBcc + "<br/>" + "\n";
                }

            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }

            try
            {
                // A null Subject throws here and is only logged, so the page is still written
                // without a Subject line.
                if (mailMessage.Subject.ToString().Length > 0)
                {
                    strHead = strHead + "Subject: " + System.Net.WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + "<br/>" + "\n";

                    string strSubject = mailMessage.Subject.ToString();
                    strSubject.Trim();

                    strSubject.Replace((char)10, '_');
                    strSubject.Replace((char)13, '_');


                }
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);

                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- reading time sent fails");
            }
            //attachments

            if (strAttachments.Length > 0)
            {
                strHead = strHead + "Attachments: " + System.Net.WebUtility.HtmlEncode(strAttachments.ToString()) + "<br/>" + "\n";
            }

            //AddContent

            strHead = strHead + "</h4>" + "</head><body>" + "<p>" + "<pre>";
            // The original bytes are decoded as UTF-8 inside pre, and the whole page is re-encoded
            // as UTF-8 and written over the source file. Running WrapMessageFileAsHtmlPage twice on one file
            // therefore wraps a second header around the first page.
            strHead = strHead + System.Net.WebUtility.HtmlEncode(System.Text.Encoding.UTF8.GetString(testByte));
            strHead = strHead + "</pre>" + "</p>" + "</body></html>";
            File.WriteAllBytes(str, System.Text.Encoding.UTF8.GetBytes(strHead));



        }
        /// <summary>
        /// Fills OfficeAdminUserList with the first field of each record after the header line
        /// (Email, First Name, Last Name). It returns false
        /// after logging when the file cannot be opened or read, and in that case the list may hold
        /// only the records read before the failure.
        /// </summary>
        public bool readCSV(string file)
        {
            //read user list
            try
            {
                // The list is cleared first so a second load does not keep entries from an earlier
                // file.
                OfficeAdminUserList.Clear();
                using (var streamReader = new System.IO.StreamReader(file))
                {
                    var csvReader = new CsvReader(streamReader, ",");
                    {
                        csvReader.Read();
                        while (csvReader.Read())
                        {
                            String strVal = csvReader[0];

                            OfficeAdminUserList.Add(strVal);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.THIRTEEN.ToString(), e);
                bool b = LogDll.WriteErrorLog("Line2729: " + msg + " -- read CSV file failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建EWS文件夹
        /// </summary>
        public int CreateEWSFolder(ref IEWSClient client, string folder, string rootURI, ref ExchangeFolderInfo exchangeFolderInfoTemp)
        {
            try
            {
                // i starts non-zero only so that the loop is entered; each pass then overwrites it
                // with the position of the next slash.
                int i = 100;
                //新文件夹都会被创建一序列文件夹中
                while (i != -1)
                {
                    // Each pass takes the segment before the first '/', opens it under rootURI or
                    // creates it there, then descends into it. For "A/B/C" the loop handles A,
                    // then B, and C falls to the else branch.
                    i = folder.IndexOf('/');//文件夹发生跳转
                    if (i != -1)
                    {
                        String temp = folder.Substring(0, i);
                        if (client.FolderExists(rootURI, temp, out exchangeFolderInfoTemp))
                        {
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        else
                        {
                            exchangeFolderInfoTemp = client.CreateFolder(rootURI, temp);
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        // Drops the handled segment and its slash, so the next pass sees only the
                        // rest of the path.
                        folder = folder.Remove(0, i + 1);
                    }
                    else
                    {
                        //创建Exchange服务器文件夹
                        if (client.FolderExists(rootURI, folder, out exchangeFolderInfoTemp))
                        {
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        else
                        {
                            exchangeFolderInfoTemp = client.CreateFolder(rootURI, folder);
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        // After the last segment, exchangeFolderInfoTemp holds the deepest folder,
                        // which reaches the caller through the ref parameter.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                //错误检测代码
                String msg = String.Format(ConstantsDll.THIRTEEN.ToString(), e);
                LogDll.WriteErrorLog("Line2729: " + msg + " -- EWS folder failed");
                // The exception text is searched for "already exists" to tell an existing folder
                // apart from other failures; any other message maps to ADD_NEW_FOLDER_FAIL.
                if (msg.IndexOf("already exists") != -1)
                {
                    return RetValue.ADD_NEW_FOLDER_EXISTS;
                }
                else
                {
                    return RetValue.ADD_NEW_FOLDER_FAIL;
                }
            }
            return RetValue.ADD_NEW_FOLDER_SUCCESS;
        }

        public string[] getSubDirInfoTree(string root, string file, string MailBeeDelimeter)
        {
            try
            {
                String strSubDir = file;
                // Splits only on the first character of MailBeeDelimeter. An empty delimiter or a
                // null file throws, is logged, and makes the method return null.
                return strSubDir.Split(MailBeeDelimeter[0]);
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.THIRTEEN.ToString(), e);
                LogDll.WriteErrorLog("Line2729: " + msg + " -- getSubDirInfotree failed");
                return null;
            }
        }


        public string[] getSubDirInfo(string dir)
        {
            try
            {
                string strSubDir = dir;
                // Splits on the single character (char)47. A null dir throws here and yields null
                // after logging; an empty dir gives a one-element array holding an empty string.
                return strSubDir.Split((char)(47));
            }
            catch (Exception e)
            {
                string msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog("Line2729: " + msg + " -- getSubDirInfo failed");
                return null;
            }
        }



        //创建PST文件
        public int CreatePstStore(ref PersonalStorage PSObject, String strDestFile, ref FolderInfo folderInfo_Write, String strDateTime)
        {
            try
            {
                // Creates a Unicode-format PST at strDestFile and hands the store and its root
                // folder back through the ref parameters. It names the store strDateTime +
                // ConstantsDll.UNDERSCORE + ConstantsDll.PRODUCTROOTDIR. If any step throws,
                // MSGTOPST_FAIL is returned and the ref parameters may already hold what the
                // earlier steps set.
                PSObject = PersonalStorage.Create(strDestFile, FileFormatVersion.Unicode);
                folderInfo_Write = PSObject.RootFolder;
                PSObject.Store.ChangeDisplayName(strDateTime + ConstantsDll.UNDERSCORE + ConstantsDll.PRODUCTROOTDIR);
                return RetValue.MSGTOPST_SUCCESS;
            }
            catch (Exception e)
            {
                String msg = String.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b2 = LogDll.WriteErrorLog("Line2729: " + msg + " -- 创建PST文件失败");

                return RetValue.MSGTOPST_FAIL;
            }
        }
    }
}
