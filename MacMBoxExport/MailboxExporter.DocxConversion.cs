/*
 * Builds a Word document from one saved e-mail and saves that message's attachments to disk, and
 * builds a free output file name for a converted message. ExportMessageAsDocx first saves every attachment
 * under a name not yet used in strAttDir. It then builds an HTML header with date, sender,
 * recipients, subject and attachment list, adds the raw text of the message file and loads the
 * result with Aspose.Words to save it as DOCX. BuildUniqueHtmlFileName fills its ref argument with a name ending
 * in ConstantsDll.DOT_WEB that does not yet exist, trying numbered variants. Both methods write
 * every error to LogDll and report their outcome as a ConstantsDll status code rather than by
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Function for converting .EML to Word document
        /// </summary>
        /// <param name="mapiMessage">MapiMessage Object</param>
        /// <param name="strAttDir">EML Attachments Directory</param>
        /// <param name="mailMessage">MailMessage Object</param>
        /// <param name="str">EML filename</param>
        /// <param name="strDOCFileName">word Document filename</param>
        public int ExportMessageAsDocx(Aspose.Email.Mapi.MapiMessage mapiMessage, string strAttDir, Aspose.Email.MailMessage mailMessage, string str, string strDOCFileName)
        {
            // Collects the listed attachment names, each followed by ConstantsDll.COMMA_SPACE, so
            // a non-empty list always ends with a separator; the list is shown later in the
            // header.
            string attFNames = string.Empty;
            string MailData = string.Empty;
            //Extracting Attachmetns from EML File
            try
            {
                //Getting attachments in the EML Message
                foreach (Aspose.Email.Mapi.MapiAttachment attachment in mapiMessage.Attachments)
                {
                    // Each attachment has its own try, so one failing attachment is logged and the
                    // loop goes on with the next one.
                    try
                    {
                        //getting attachment filename
                        string strAttFileName = string.Empty;
                        // The name comes from LongFileName, then DisplayName, then FileName, and
                        // is "NoName" only when all three are null.
                        if (attachment.LongFileName != null)
                        {
                            strAttFileName = attachment.LongFileName;
                        }
                        else if (attachment.DisplayName != null)
                        {
                            strAttFileName = attachment.DisplayName;
                        }
                        else if (attachment.FileName != null)
                        {
                            strAttFileName = attachment.FileName;
                        }
                        else { strAttFileName = "NoName"; }
                        //checking attachment filename empty
                        if (strAttFileName.Length > 0)
                        {
                            // The header lists the name as read from the message, before any
                            // characters are stripped from it, so listed and saved names can
                            // differ.
                            attFNames += strAttFileName;
                            attFNames += ConstantsDll.COMMA_SPACE;
                        }
                        string strAttFileName1 = strAttFileName.Trim();
                        // Strips these punctuation characters from the name used on disk, so
                        // "(a)!.txt" is saved as "a.txt".
                        strAttFileName = strAttFileName.Replace("!", "");
                        strAttFileName = strAttFileName.Replace("@", "");
                        strAttFileName = strAttFileName.Replace("$", "");
                        strAttFileName = strAttFileName.Replace("%", "");
                        strAttFileName = strAttFileName.Replace("^", "");
                        strAttFileName = strAttFileName.Replace("&", "");
                        strAttFileName = strAttFileName.Replace("(", "");
                        strAttFileName = strAttFileName.Replace(")", "");
                        strAttFileName = strAttFileName.Replace("|", "");
                        strAttFileName = strAttFileName.Replace(",", "");
                        // Backslashes become forward slashes so GetFileName drops any folder part,
                        // keeping the file inside strAttDir; for example "dir\\r(1).pdf" becomes
                        // "dir/r1.pdf" and then "r1.pdf".
                        strAttFileName = System.IO.Path.GetFileName(strAttFileName.Replace('\\', '/'));
                        // A name left empty, blank or made only of dots and spaces would give no
                        // usable file, so it falls back to "NoName".
                        if (string.IsNullOrWhiteSpace(strAttFileName) || strAttFileName.Trim('.', ' ').Length == 0)
                        {
                            strAttFileName = "NoName";
                        }
                        string strNewPath = strAttDir + ConstantsDll.SLASH + strAttFileName;
                        // tempFileName keeps the first candidate path, so every numbered retry is
                        // built from the original base name rather than from the last retry.
                        string tempFileName = strNewPath;
                        //checking for existing filename
                        int i = 1;
                        // Tries numbered names until one is free: if "report.pdf" exists, the next
                        // try is "report" + ConstantsDll.UNDERSCORE + "1" + ".pdf", then the same with
                        // "2", and so on.
                        while (System.IO.File.Exists(strNewPath))
                        {
                            System.IO.FileInfo fIO = new System.IO.FileInfo(tempFileName);
                            string dirLoc = fIO.DirectoryName;
                            string filenameINOnly = fIO.Name;
                            string ext1 = fIO.Extension;
                            // Cuts the extension off the end of the file name, so "report.pdf"
                            // with extension ".pdf" leaves "report"; a name with no extension
                            // stays whole.
                            string lastfilename = filenameINOnly.Remove(filenameINOnly.Length - ext1.Length, ext1.Length);
                            strNewPath = strAttDir + ConstantsDll.SLASH + lastfilename + ConstantsDll.UNDERSCORE + i.ToString() + ext1;
                            i += ConstantsDll.ONE;
                        }
                        attachment.Save(strNewPath);
                    }
                    catch (Exception aex)
                    {
                        string error = string.Format(ConstantsDll.ERROR_FORMAT, aex);
                        bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.EXTRACT_EML_ATTACHMNETS);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when the attachment loop itself fails, not for a single attachment,
                // and the conversion then goes on without the rest of the attachments.
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.EXTRACT_EML_ATTACHMNETS_2);
            }
            //converting EML to Word Document
            byte[] FileByteArray = System.IO.File.ReadAllBytes(str);
            // The HTML text opens with ConstantsDll.HTML_TAG, and each header line below ends with
            // ConstantsDll.BR.
            MailData = ConstantsDll.HTML_TAG;
            // getting date of the email
            try
            {
                // The MAPI delivery time is used first; mailMessage.Date is taken only when that
                // first string is empty.
                if (mapiMessage.DeliveryTime.ToString().Length > ConstantsDll.ZERO)
                    MailData = MailData + ConstantsDll.DATE + mapiMessage.DeliveryTime.ToString() + ConstantsDll.BR;
                else if (mailMessage.Date.ToString().Length > ConstantsDll.ZERO)
                    MailData = MailData + ConstantsDll.DATE + mailMessage.Date.ToString() + ConstantsDll.BR;
            }
            catch (Exception ex)
            {
                string errorform = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + errorform + ConstantsDll.EXTRACT_EML_DATE);
            }
            // getting from address of the email
            try
            {
                // ConstantsDll.LESS_THAN and ConstantsDll.GREATER_THAN are removed from the
                // address text before it goes into the HTML.
                if (mailMessage.From.ToString().Length > ConstantsDll.ZERO)
                {
                    string mailfrom = mailMessage.From.ToString();
                    mailfrom = mailfrom.Replace(ConstantsDll.LESS_THAN, "");
                    mailfrom = mailfrom.Replace(ConstantsDll.GREATER_THAN, "");
                    MailData = MailData + ConstantsDll.FROM + mailfrom + ConstantsDll.BR;
                }
            }
            catch (Exception ex)
            {
                string errorform = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + errorform + ConstantsDll.EXTRACT_EML_FROM);
            }
            // getting to address of the email
            try
            {
                // Each header block has its own try, so a failure while reading one field is
                // logged and leaves out only that line of the header.
                if (mailMessage.To.ToString().Length > ConstantsDll.ZERO)
                {
                    string mailto = mailMessage.To.ToString();
                    mailto = mailto.Replace(ConstantsDll.LESS_THAN, "");
                    mailto = mailto.Replace(ConstantsDll.GREATER_THAN, "");
                    MailData = MailData + ConstantsDll.TO + mailto + ConstantsDll.BR;
                }
            }
            catch (Exception ex)
            {
                string errorform = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + errorform + ConstantsDll.EXTRACT_EML_TO);
            }
            // getting cc address of the email
            try
            {
                // CC and BCC lines are written only when the collection has at least one address.
                if (mailMessage.CC.Count > ConstantsDll.ZERO)
                {
                    string mailcc = mailMessage.CC.ToString();
                    mailcc = mailcc.Replace(ConstantsDll.LESS_THAN, "");
                    mailcc = mailcc.Replace(ConstantsDll.GREATER_THAN, "");
                    MailData = MailData + ConstantsDll.CC + mailcc + ConstantsDll.BR;
                }
            }
            catch (Exception ex)
            {
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.EXTRACT_EML_CC);
            }
            // getting bcc address of the email
            try
            {
                if (mailMessage.Bcc.Count > ConstantsDll.ZERO)
                {
                    string mailBCC = mailMessage.Bcc.ToString();
                    mailBCC = mailBCC.Replace(ConstantsDll.LESS_THAN, "");
                    mailBCC = mailBCC.Replace(ConstantsDll.GREATER_THAN, "");
                    MailData = MailData + ConstantsDll.BCC + mailBCC + ConstantsDll.BR;
                }
            }
            catch (Exception ex)
            {
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.EXTRACT_EML_BCC);
            }
            // getting subject of the email
            try
            {
                string mailSubject = string.Empty;
                if (mailMessage.Subject.ToString().Length > ConstantsDll.ZERO)
                {
                    MailData = MailData + ConstantsDll.SUBJECT + mailMessage.Subject.ToString() + ConstantsDll.BR;
                    string s1 = mailMessage.Subject.ToString();
                    string s2 = s1.Trim();
                    s1.Replace("!", "").Replace("@", "").Replace("$", "").Replace("%", "").Replace("^", "").Replace("&", "").Replace("(", "").Replace(")", "").Replace("|", "");
                }
            }
            catch (Exception ex)
            {
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.EXTRACT_EML_SUBJECT);
            }
            //check the attachment filenames exist
            if (attFNames.Length > ConstantsDll.ZERO)
            {
                // Written only when at least one attachment had a non-empty name.
                MailData = MailData + ConstantsDll.ATTACHMENTS + attFNames.ToString() + ConstantsDll.BR;
            }
            //getting message body
            MailData = MailData + ConstantsDll.HR;
            // Appends the whole input file, read as UTF-8, after the header and ConstantsDll.HR,
            // and Aspose.Words later loads this text as HTML.
            MailData = MailData + Encoding.UTF8.GetString(FileByteArray);
            MailData = MailData + ConstantsDll.HTML;
            // The stream holds the full HTML text and is the input that Aspose.Words loads further
            // down.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(MailData));
            try
            {
                string strWebInputFile = "";
                // strWebInputFile is strDOCFileName without its first character and is the base
                // for the numbered names tried below.
                strWebInputFile = strDOCFileName.Substring(ConstantsDll.ONE, strDOCFileName.Length - ConstantsDll.ONE);
                int fileCounter = 1;
                // While the target exists, tries strWebInputFile + ConstantsDll.UNDERSCORE + counter +
                // ConstantsDll.DOT_WEB with counter 1, 2, and so on, so the saved document does
                // not overwrite an existing file.
                while (System.IO.File.Exists(strDOCFileName))
                {
                    strDOCFileName = strWebInputFile + ConstantsDll.UNDERSCORE + fileCounter.ToString() + ConstantsDll.DOT_WEB;
                    fileCounter = fileCounter + ConstantsDll.ONE;
                }
                System.IO.StreamWriter writer = new System.IO.StreamWriter(ms);
                writer.Write(MailData);
                writer.Flush();
            }
            catch (Exception aex)
            {
                string error = string.Format(ConstantsDll.ERROR_FORMAT, aex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.EXTRACT_EML_ATTACHMNETS_2);
                // Failures while choosing the name return ConstantsDll.ZERO, and no document is
                // saved.
                return ConstantsDll.ZERO;
            }
            // Uses the name chosen by the loop above, which may differ from the strDOCFileName
            // passed in.
            string strDocFilePath_F = @strDOCFileName;
            try
            {
                Aspose.Words.Loading.HtmlLoadOptions loadOption = new Aspose.Words.Loading.HtmlLoadOptions();
                // HTMLCallBack is set on the load options so it is used while the HTML is being
                // loaded, and it is also set on the loaded document.
                loadOption.ResourceLoadingCallback = new HTMLCallBack();
                Aspose.Words.Document pHostDoc = new Aspose.Words.Document(ms, loadOption);
                pHostDoc.ResourceLoadingCallback = new HTMLCallBack();
                Aspose.Words.Saving.SaveOutputParameters bRet = pHostDoc.Save(strDocFilePath_F, Aspose.Words.SaveFormat.Docx);
            }
            catch (Exception exf)
            {
                string errorform = string.Format(ConstantsDll.ERROR_FORMAT, exf);
                bool bRetF1 = LogDll.WriteErrorLog(ConstantsDll.ERROR + errorform + ConstantsDll.EXTRACT_EML_ATTACHMNETS_2);
                // A failure while loading or saving the document returns 4; the
                // attachments saved earlier stay on disk.
                return 4;
            }
            // ConstantsDll.NINE_THREE is returned only after the DOCX has been saved.
            return ConstantsDll.NINE_THREE;
        }

        /// <summary>
        /// Function for building a unique Word document filename for a .msg file
        /// </summary>
        /// <param name="strDOCFileName">Word Document filename</param>
        /// <param name="strActualName">MSG Filename</param>
        public int BuildUniqueHtmlFileName(ref string strDOCFileName, string strActualName)
        {
            // strActualName must have at least one character, because Substring below starts at
            // index ConstantsDll.ONE and takes length minus ConstantsDll.ONE characters.
            int length = strActualName.Length;
            // building the word document filename
            try
            {
                strDOCFileName = strActualName.Substring(ConstantsDll.ONE, length - ConstantsDll.ONE);
                strDOCFileName = strDOCFileName + ConstantsDll.DOT_DOCX;
                if (strDOCFileName.Length > ConstantsDll.ZERO)
                {
                    string docname = "";
                    // The base name docname is kept apart from strDOCFileName, so each numbered
                    // try is built from the same base and not from the previous try.
                    docname = strActualName.Substring(ConstantsDll.ONE, strActualName.Length - ConstantsDll.ONE);
                    strDOCFileName = docname;
                    strDOCFileName = strDOCFileName + ConstantsDll.DOT_WEB;
                    int i = ConstantsDll.ONE;
                    // Same numbering as in ExportMessageAsDocx: docname + ConstantsDll.DOT_WEB first, then
                    // docname + ConstantsDll.UNDERSCORE + "1" + ConstantsDll.DOT_WEB, and so on, until a
                    // name is free.
                    while (System.IO.File.Exists(strDOCFileName))
                    {
                        strDOCFileName = docname + ConstantsDll.UNDERSCORE + i.ToString() + ConstantsDll.DOT_WEB;
                        i += ConstantsDll.ONE;
                    }
                }
            }
            catch (Exception ex)
            {
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(ConstantsDll.ERROR + error + ConstantsDll.MSG_2_WORD);
                // On failure the name falls back to strActualName without its first character plus
                // ConstantsDll.DOT_DOCX, with no check for an existing file.
                strDOCFileName = strActualName.Substring(ConstantsDll.ONE, length - ConstantsDll.ONE);
                strDOCFileName = strDOCFileName + ConstantsDll.DOT_DOCX;
            }
            // ConstantsDll.ONE_THREE is returned whether or not the catch ran, so callers see the
            // outcome only in strDOCFileName.
            return ConstantsDll.ONE_THREE;
        }
    }
}
