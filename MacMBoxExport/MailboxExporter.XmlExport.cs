/*
 * Fills in an email metadata XML document for one message by copying a template and splicing
 * values into it as plain text. CreateXMLFile holds the whole document in one string. For each
 * field it finds a tag with IndexOf from character 55 on, removes the template's element and
 * inserts a rebuilt one at the same position, so each step sees the text as earlier steps left it.
 * Attachments from both message objects are saved into an email_attachments folder, each path
 * checked first by IsInsideFolder, and described in an entities block. Each section has its own
 * try/catch that logs and moves on, and the string is written back to disk only at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;
using Aspose.Email;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Google.Apis.Download;
using Google.Apis.Util.Store;
using System.Security.Policy;
using System.IO;
using Microsoft.Graph;
using Microsoft.Graph.Drives.Item.Items.Item.CreateLink;
using GModel = Google.Apis.Drive.v3.Data;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;
using Syncfusion.Presentation;
using Syncfusion.DocIORenderer;
using Syncfusion.XlsIORenderer;
using NReco.Csv;
using System.Data;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Attachments come from both mailMessage and mapiMessage, recipients from mailMessage, and
        /// subject, body and delivery time from mapiMessage. strFolderPath is the parent of the
        /// attachment folder, and only DFP's length is used, to cut characters out of each
        /// attachment path. Nothing is returned: all errors are written to LogDll.
        /// </summary>
        public void CreateXMLFile(MailMessage mailMessage, MapiMessage mapiMessage, string strXMLPath, string strFolderPath, string DFP)
        {
            try
            {
                // The template name is relative, so it resolves against the process's current
                // directory. The copy overwrites strXMLPath, so each call starts from a fresh
                // template rather than editing an earlier result.
                File.Copy(@"Email_XML.xml", strXMLPath, true);
                byte[] byteArray = File.ReadAllBytes(strXMLPath);
                // The file is decoded as UTF-8 and re-encoded as UTF-8 on write, so all edits in
                // between are string edits on the full text.
                string strXMLFileData = System.Text.Encoding.UTF8.GetString(byteArray);
                try
                {
                    string strAttachmentMetaData = string.Empty;
                    // The folder path is joined with a backslash, so every path built below uses
                    // Windows separators.
                    string strAttachmentFolder = strFolderPath + @"\" + "email_attachments";
                    // The folder is created and the opening "<entities>" tag set only when at
                    // least one collection has attachments. The same test before the insert keeps
                    // the block balanced.
                    if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
                    {
                        if (!System.IO.Directory.Exists(strAttachmentFolder))
                        {
                            DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(strAttachmentFolder);
                        }
                        try
                        {
                            strAttachmentMetaData = @"<entities>";
                        }
                        catch (Exception ErrX)
                        {
                            string strErr2 = string.Format("Error: {0}", ErrX);
                            bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Message]");
                        }

                    }

                    // MAPI attachments are handled first, so their entries come before those of
                    // mailMessage in the entities block.
                    MapiAttachmentCollection mapiAttachments = mapiMessage.Attachments;
                    for (int imapi = 0; imapi < mapiAttachments.Count; imapi++)
                    {
                        MapiAttachment mAtt = mapiAttachments[imapi];

                        // Only attachments whose display name appears somewhere in the HTML body
                        // are saved and listed. This check is outside the per-attachment try, so
                        // an exception here is caught by the enclosing handler and ends the whole
                        // attachment section.
                        if (mapiMessage.BodyHtml.Contains(mAtt.DisplayName))
                        {
                            try
                            {
                                string strcontentId = string.Empty;
                                try
                                {
                                    if (mAtt.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) || mAtt.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                    {
                                        // When both content-ID properties exist, the
                                        // PR_ATTACH_CONTENT_ID value wins over the _W one. A
                                        // failure here is logged, and the attachment is still
                                        // saved with an empty content ID.
                                        strcontentId = mAtt.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ? (mAtt.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID]).GetString() : (mAtt.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W]).GetString();
                                    }
                                }
                                catch (Exception ErrX)
                                {
                                    string strErr2 = string.Format("Error: {0}", ErrX);
                                    bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Line_158]");
                                }
                                // Name fallback order is LongFileName, then DisplayName, then
                                // FileName. If all three are null the name stays empty.
                                string filename = string.Empty;
                                if (mAtt.LongFileName != null)
                                {
                                    filename = mAtt.LongFileName;
                                }
                                else if (mAtt.DisplayName != null)
                                {
                                    filename = mAtt.DisplayName;
                                }
                                else if (mAtt.FileName != null)
                                {
                                    filename = mAtt.FileName;
                                }

                                string strFilenameMapi = strAttachmentFolder + @"\" + filename;
                                // The check runs before Save, so a name with parent-directory
                                // segments is never written. The IOException thrown here is caught
                                // by the per-attachment handler, which logs it and skips only this
                                // attachment.
                                if (!IsInsideFolder(strAttachmentFolder, strFilenameMapi))
                                {
                                    throw new IOException("Attachment name resolves outside the attachment folder: " + filename);
                                }
                                mAtt.Save(strFilenameMapi);

                                // The entry is built only if the file exists after saving. Its
                                // size comes from the file on disk, not from the attachment
                                // object.
                                if (File.Exists(strFilenameMapi))
                                {
                                    long filesize = new FileInfo(strFilenameMapi).Length;
                                    string strAtt = @"<entity>" + @"<entityname>";
                                    string extension = string.Empty;
                                    if (mAtt.Extension != null)
                                    {
                                        extension = mAtt.Extension;
                                    }
                                    else
                                    {
                                        // Without a MAPI extension, the text after the last dot is
                                        // used: "report.final.pdf" gives "pdf", and a name with no
                                        // dot gives an empty extension.
                                        int index = filename.LastIndexOf(@".");
                                        if (index != -1)
                                        {
                                            extension = filename.Substring(index + 1);
                                        }
                                    }
                                    // The extension is folded into the _domain attribute. For
                                    // example, "pdf" gives "Email_attachmentnames_pdf", and an
                                    // empty extension leaves a trailing underscore.
                                    strAtt += @"<file _domain='" + "Email" + @"_" + "attachmentnames" + @"_" + extension + @"'>";

                                    string strFilesize = @"<file_size>";
                                    // "N0" formats with the current culture's group separator and
                                    // no decimals. Under en-US, 1234567 bytes becomes "1,234,567".
                                    string strFSize = filesize.ToString("N0");
                                    strAtt = strAtt + strFilesize + @"<value>" + strFSize + @"</value>" + @"</file_size>";

                                    // The display-content element is written only when a content
                                    // ID was found, so attachments without one have no such
                                    // element.
                                    if (strcontentId.Length > 0)
                                    {
                                        strAtt = strAtt + @"<file_display_content>" + @"<value>" + strcontentId + @"</value>" + @"</file_display_content>";
                                    }

                                    strAtt = strAtt + @"<file_content_type>" + @"<value>" + mAtt.MimeTag.ToString() + @"</value>" + @"</file_content_type>";
                                    strAtt = strAtt + @"<file_name>" + @"<value>" + filename + @"</value>" + @"</file_name>";
                                    string str_fstremap = string.Empty;
                                    // This removes DFP.Length + 1 characters starting at character
                                    // 55 of the saved path. For example, with a DFP of 10
                                    // characters, characters 55 to 65 are dropped. A path too
                                    // short for this throws, and the catch drops the whole entry.
                                    // The remaining backslashes then become forward slashes.
                                    str_fstremap = strFilenameMapi.Remove(55, DFP.Length + 1);
                                    str_fstremap = str_fstremap.Replace("\\", @"/");
                                    strAtt = strAtt + @"<file_location>" + @"<value>" + str_fstremap + @"</value>" + @"</file_location>" + @"</file>";

                                    // Entries are added one after another to the block begun with
                                    // "<entities>". Nothing is closed per entry other than the
                                    // file element.
                                    strAttachmentMetaData += strAtt;
                                }

                            }
                            catch (Exception ErrX)
                            {
                                string strErr2 = string.Format("Error: {0}", ErrX);
                                bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [1095]");
                            }
                        }
                    }

                    // Unlike the MAPI loop, every mailMessage attachment is handled, with no
                    // body-content check.
                    foreach (Attachment attachment in mailMessage.Attachments)
                    {
                        try
                        {
                            // The name is used exactly as the attachment reports it and checked
                            // against the folder before anything is saved.
                            string strFilenameMM = strAttachmentFolder + @"\" + attachment.Name;
                            if (!IsInsideFolder(strAttachmentFolder, strFilenameMM))
                            {
                                throw new IOException("Attachment name resolves outside the attachment folder: " + attachment.Name);
                            }

                            attachment.Save(strFilenameMM);
                            if (File.Exists(strFilenameMM))
                            {
                                long filesize = new FileInfo(strFilenameMM).Length;
                                string strAtt = @"<entity>" + @"<entityname>";
                                string extension = string.Empty;
                                // The extension always comes from the name here. For example,
                                // "a.tar.gz" gives "gz".
                                int index = attachment.Name.LastIndexOf(@".");
                                if (index != -1)
                                {
                                    extension = attachment.Name.Substring(index + 1);
                                }
                                strAtt += @"<file _domain='" + "Email" + @"_" + "attachmentnames" + @"_" + extension + @"'>";

                                string strFilesize = @"<file_size>";
                                string strFSize = filesize.ToString("N0");
                                strAtt = strAtt + strFilesize + @"<value>" + strFSize + @"</value>" + @"</file_size>";

                                // The content type comes from the attachment's MIME media type
                                // rather than a MAPI tag, and no content-ID element is written in
                                // this loop.
                                strAtt = strAtt + @"<file_content_type>" + @"<value>" + attachment.ContentType.MediaType.ToString() + @"</value>" + @"</file_content_type>";
                                strAtt = strAtt + @"<file_name>" + @"<value>" + attachment.Name + @"</value>" + @"</file_name>";
                                string str_fstremm = string.Empty;
                                // The location is trimmed the same way as for MAPI attachments:
                                // characters removed from index 55 on, then slashes flipped.
                                str_fstremm = strFilenameMM.Remove(55, DFP.Length + 1);
                                str_fstremm = str_fstremm.Replace("\\", @"/");
                                strAtt = strAtt + @"<file_location>" + @"<value>" + str_fstremm + @"</value>" + @"</file_location>" + @"</file>";

                                strAttachmentMetaData += strAtt;
                            }
                        }
                        catch (Exception ErrX)
                        {
                            string strErr2 = string.Format("Error: {0}", ErrX);
                            bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [1141]");
                        }
                    }
                    if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
                    {
                        // The block is closed and then inserted just before the template's first
                        // "</entity></entities>" found from character 55 on. If that marker is
                        // missing, IndexOf gives -1, Insert throws, and the attachment metadata is
                        // dropped from the XML, though the files stay saved.
                        strAttachmentMetaData += @"</entities>";
                        string strS = @"</entity>" + @"</entities>";
                        int len = strXMLFileData.IndexOf(strS, 55);
                        strXMLFileData = strXMLFileData.Insert(len, strAttachmentMetaData);
                    }

                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [1160]");
                }

                try
                {
                    string strStart = string.Empty;
                    string strEnd = string.Empty;
                    // Only PlainText bodies use the mail_body element. Every other body type takes
                    // the second branch, whose span runs from the first "</entities>" to
                    // "</cdoc>".
                    if (mapiMessage.BodyType == BodyContentType.PlainText)
                    {
                        strStart = @"<mail_body>";
                        strEnd = @"</mail_body>";
                    }
                    else
                    {
                        // This runs after the attachment insert, so the first "</entities>" found
                        // may be the one the attachment block just added. Everything from there
                        // through "</cdoc>" is replaced.
                        strStart = @"</entities>";
                        strEnd = @"</cdoc>";
                    }
                    int indexS = strXMLFileData.IndexOf(strStart, 55);
                    // The end is searched from the start position, and its length is added so the
                    // removed span includes the closing tag.
                    int indexE = strXMLFileData.IndexOf(strEnd, indexS) + strEnd.Length;
                    strXMLFileData = strXMLFileData.Remove(indexS, indexE - indexS);
                    string strMailBody = string.Empty;
                    string mailBody = string.Empty;
                    // Only an Html body type reads BodyHtml. All other types, including the ones
                    // routed to the "</entities>" branch, use the plain Body text.
                    if (mapiMessage.BodyType == BodyContentType.Html)
                    {
                        mailBody = mapiMessage.BodyHtml;
                    }
                    else
                    {
                        mailBody = mapiMessage.Body;
                    }
                    // Escaping both angle brackets also turns any "]]>" in the body into "]]&gt;",
                    // so body text cannot end the CDATA section early.
                    mailBody = mailBody.Replace(@"<", @"&lt;");
                    mailBody = mailBody.Replace(@">", @"&gt;");
                    strMailBody = strStart + @"<field_values><![CDATA[" + mailBody + @"]]></field_values>" + strEnd;
                    // The rebuilt element goes back at the same index, so it sits where the
                    // removed span was, with the start and end markers restored around the new
                    // field_values.
                    strXMLFileData = strXMLFileData.Insert(indexS, strMailBody);
                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-Body]");
                }

                try
                {
                    string strccdisplay = string.Empty;
                    // Each CC address becomes one entity with its address and User value. The
                    // wrapper tags are added only when the CC list is non-empty.
                    if (mailMessage.CC.Count > 0)
                    {
                        strccdisplay = "<cccolumns>";
                    }
                    for (int iaddresslists = 0; iaddresslists < mailMessage.CC.Count; iaddresslists++)
                    {
                        string name = mailMessage.CC[iaddresslists].User;
                        string address = mailMessage.CC[iaddresslists].Address;
                        strccdisplay += @"<entity>";
                        strccdisplay = strccdisplay + @"<address>" + @"<value>" + address + @"</value>" + @"</address>";
                        strccdisplay = strccdisplay + @"<name>" + @"<value>" + name + @"</value>" + @"</name>";
                        strccdisplay += @"</entity>";
                    }
                    if (mailMessage.CC.Count > 0)
                    {
                        strccdisplay += @"</cccolumns>";
                    }


                    if (mailMessage.CC.Count > 0)
                    {
                        if (strccdisplay.Length > 0)
                        {
                            // Nothing is removed here, unlike the From and To sections. The built
                            // block is inserted in front of the template's first "<cccolumns>",
                            // and the template's own element stays right after it.
                            string strS = @"<cccolumns>";
                            int len = strXMLFileData.IndexOf(strS, 55);
                            strXMLFileData = strXMLFileData.Insert(len, strccdisplay);
                        }

                    }
                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-cccolumns]");
                }
                try
                {
                    string sStart = @"<fromcolumns>";
                    string sEnd = @"</fromcolumns>";
                    // If either tag is missing, IndexOf yields -1 and the next call throws. The
                    // catch then leaves the template's fromcolumns untouched.
                    int isStart = strXMLFileData.IndexOf(sStart, 55);
                    int iStart = strXMLFileData.IndexOf(sEnd, isStart);
                    iStart += sEnd.Length;
                    strXMLFileData = strXMLFileData.Remove(isStart, iStart - isStart);
                    string strreceivedby1 = @"<fromcolumns>";

                    // An empty From list still writes an empty "<fromcolumns></fromcolumns>",
                    // because the template element is removed before the loop.
                    for (int ifrom = 0; ifrom < mailMessage.From.Count; ifrom++)
                    {
                        string name = mailMessage.From[ifrom].User;
                        string address = mailMessage.From[ifrom].Address;
                        strreceivedby1 += @"<entity>";
                        strreceivedby1 = strreceivedby1 + @"<address>" + @"<value>" + address + @"</value>" + @"</address>";
                        strreceivedby1 = strreceivedby1 + @"<name>" + @"<value>" + name + @"</value>" + @"</name>";
                        strreceivedby1 += @"</entity>";
                    }
                    strreceivedby1 += @"</fromcolumns>";
                    strXMLFileData = strXMLFileData.Insert(isStart, strreceivedby1);
                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-fromcolumns]");
                }

                try
                {
                    string strStr = @"<senttocolumns>";
                    string strEn = @"</senttocolumns>";
                    // The To section follows the same remove-then-insert pattern as From. An empty
                    // To list leaves an empty senttocolumns element.
                    int istrStart = strXMLFileData.IndexOf(strStr, 55);
                    int istrEnd = strXMLFileData.IndexOf(strEn, istrStart);
                    istrEnd += strEn.Length;
                    strXMLFileData = strXMLFileData.Remove(istrStart, istrEnd - istrStart);
                    string strreceivedby = @"<senttocolumns>";


                    for (int itol = 0; itol < mailMessage.To.Count; itol++)
                    {
                        string name = mailMessage.To[itol].User;
                        string address = mailMessage.To[itol].Address;
                        strreceivedby += @"<entity>";
                        strreceivedby = strreceivedby + @"<address>" + @"<value>" + address + @"</value>" + @"</address>";
                        strreceivedby = strreceivedby + @"<name>" + @"<value>" + name + @"</value>" + @"</name>";
                        strreceivedby += @"</entity>";
                    }
                    strreceivedby += @"</senttocolumns>";
                    strXMLFileData = strXMLFileData.Insert(istrStart, strreceivedby);
                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-senttocolumns]");
                }

                try
                {
                    string strSTR = @"<subject>";
                    string strEND = @"</subject>";
                    int iSTR = strXMLFileData.IndexOf(strSTR, 55);
                    int iEND = strXMLFileData.IndexOf(strEND, iSTR);
                    iEND += strEND.Length;
                    strXMLFileData = strXMLFileData.Remove(iSTR, iEND - iSTR);

                    string strSubject = string.Empty;
                    // The subject is spliced in as raw text between value tags.
                    strSubject = strSTR + @"<value>" + mapiMessage.Subject + @"</value>" + strEND;
                    strXMLFileData = strXMLFileData.Insert(iSTR, strSubject);

                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-Subject]");
                }

                try
                {
                    // The tags "sentTime", "senttime" and "arrived" are matched case-sensitively
                    // as distinct elements. All three get the same DeliveryTime value.
                    string strStr = @"<sentTime>";
                    string strEn = @"</sentTime>";
                    int istrStart = strXMLFileData.IndexOf(strStr, 55);
                    int istrEnd = strXMLFileData.IndexOf(strEn, istrStart);
                    istrEnd += strEn.Length;
                    strXMLFileData = strXMLFileData.Remove(istrStart, istrEnd - istrStart);

                    string strSendtime = string.Empty;
                    // Components are not zero-padded, so month 3 is written as "3" rather than
                    // "03". The result has the shape year-month-dayThour:minute:second with no
                    // time zone.
                    string strSt = mapiMessage.DeliveryTime.Year.ToString() + @"-" + mapiMessage.DeliveryTime.Month.ToString() + @"-"
                        + mapiMessage.DeliveryTime.Day.ToString() + @"T" + mapiMessage.DeliveryTime.Hour.ToString() + @":" + mapiMessage.DeliveryTime.Minute.ToString()
                        + @":" + mapiMessage.DeliveryTime.Second.ToString();
                    strSendtime = strStr + @"<value>" + strSt + @"</value>" + strEn;
                    strXMLFileData = strXMLFileData.Insert(istrStart, strSendtime);

                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-Email_sentTime]");
                }

                try
                {
                    // This section differs from the previous one only in the lowercase tag name
                    // and the log label.
                    string strSend = @"<senttime>";
                    string strSendend = @"</senttime>";
                    int istrSendStart = strXMLFileData.IndexOf(strSend, 55);
                    int istrSendEnd = strXMLFileData.IndexOf(strSendend, istrSendStart);
                    istrSendEnd += strSendend.Length;
                    strXMLFileData = strXMLFileData.Remove(istrSendStart, istrSendEnd - istrSendStart);

                    string strSendtime = string.Empty;
                    string Str = mapiMessage.DeliveryTime.Year.ToString() + @"-" + mapiMessage.DeliveryTime.Month.ToString() + @"-"
                        + mapiMessage.DeliveryTime.Day.ToString() + @"T" + mapiMessage.DeliveryTime.Hour.ToString() + @":" + mapiMessage.DeliveryTime.Minute.ToString()
                        + @":" + mapiMessage.DeliveryTime.Second.ToString();
                    strSendtime = strSend + @"<value>" + Str + @"</value>" + strSendend;
                    strXMLFileData = strXMLFileData.Insert(istrSendStart, strSendtime);

                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-Calender_sentTime]");
                }

                try
                {
                    string strarrived = @"<arrived>";
                    string strarriveend = @"</arrived>";
                    // The arrived element is also filled from DeliveryTime, not from a separate
                    // receive time.
                    int istrarriveStart = strXMLFileData.IndexOf(strarrived, 55);
                    int istrarriveEnd = strXMLFileData.IndexOf(strarriveend, istrarriveStart);
                    istrarriveEnd += strarriveend.Length;
                    strXMLFileData = strXMLFileData.Remove(istrarriveStart, istrarriveEnd - istrarriveStart);

                    string strarrivetime = string.Empty;
                    string strr = mapiMessage.DeliveryTime.Year.ToString() + @"-" + mapiMessage.DeliveryTime.Month.ToString() + @"-"
                        + mapiMessage.DeliveryTime.Day.ToString() + @"T" + mapiMessage.DeliveryTime.Hour.ToString() + @":" + mapiMessage.DeliveryTime.Minute.ToString()
                        + @":" + mapiMessage.DeliveryTime.Second.ToString();
                    strarrivetime = strarrived + @"<value>" + strr + @"</value>" + strarriveend;
                    strXMLFileData = strXMLFileData.Insert(istrarriveStart, strarrivetime);

                }
                catch (Exception ErrX)
                {
                    string strErr2 = string.Format("Error: {0}", ErrX);
                    LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-Calender_arrivedTime]");
                }

                // For HTML messages the messagebody element is emptied, leaving just its opening
                // and closing tags, since the HTML body was already written in the body section
                // above.
                if (mapiMessage.BodyType == BodyContentType.Html)
                {
                    try
                    {
                        string strMessageBody = @"<messagebody>";
                        string strMessageBodyend = @"</messagebody>";
                        int istrMessageBodyStart = strXMLFileData.IndexOf(strMessageBody, 55);
                        int istrMessageBodyEnd = strXMLFileData.IndexOf(strMessageBodyend, istrMessageBodyStart);
                        istrMessageBodyEnd += strMessageBodyend.Length;
                        strXMLFileData = strXMLFileData.Remove(istrMessageBodyStart, istrMessageBodyEnd - istrMessageBodyStart);
                        string strmsgbody = strMessageBody + strMessageBodyend;
                        strXMLFileData = strXMLFileData.Insert(istrMessageBodyStart, strmsgbody);
                    }
                    catch (Exception ErrX)
                    {
                        string strErr2 = string.Format("Error: {0}", ErrX);
                        bool boolErr2 = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr2 + " [Metadata-messagebody]");
                    }
                }

                // Writing happens once, after all sections. Sections that failed leave their part
                // of the template text as it was.
                File.WriteAllBytes(strXMLPath, System.Text.Encoding.UTF8.GetBytes(strXMLFileData));
            }
            catch (Exception Err)
            {
                // This catch covers the template copy, the first read and the final write. If any
                // of these fail, the output file is missing, partly copied, or left as the bare
                // template.
                string strErr = string.Format("Error: {0}", Err);
                bool boolErr = LogDll.WriteErrorLog("[Email_ItemMetaDataUpdate] " + strErr + " [Line_609]");
            }
        }

        /// <summary>
        /// Returns true only when path, after full resolution, lies beneath folder.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // Trailing separators are trimmed and exactly one is added back. Without it, a sibling
            // such as "email_attachments2" would pass the prefix test against "email_attachments".
            string baseFull = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments. For example, folder + "\..\x.txt" resolves to
            // the parent folder, which fails the test below.
            string full = Path.GetFullPath(path);
            // The comparison ignores case, matching Windows path rules. For example,
            // "EMAIL_ATTACHMENTS\a.txt" still counts as inside.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
