/*
 * Builds one CSV row from an archived message by appending eight quoted, comma-terminated fields
 * in fixed order: delivery time, subject, body, sender, recipients, copy recipients, a pipe-joined
 * list of attachment names, and the folder path. Each field is read in its own try block, so a
 * property that throws leaves an empty quoted field and the later columns keep their positions.
 * While listing attachments, the method also writes each one into the given folder, with
 * characters unsafe for file names replaced and a numbered suffix so no existing file is
 * overwritten. Failures are written through LogDll, and whatever row text was built is still
 * returned.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace MacMBoxExport
{
    /// <summary>
    /// Holds no state; each call works only from its arguments and the file system.
    /// </summary>
    public partial class MailboxExporter
    {
        public string GetCSVStringFromEmail(MapiMessage mapiMessageObj, MailMessage mailMessageObj, string strFolderPath)
        {
            string strCSVString = string.Empty;
            try
            {
                // Every field is wrapped in this quote and followed by this comma, so the row text
                // ends with a comma and carries no line break.
                char strQuote = '"';
                char strComma = ',';
                try
                {
                    // The date is written with DateTime.ToString(), so its format follows the
                    // current culture of the running thread.
                    DateTime oDateTime = mapiMessageObj.DeliveryTime;

                    strCSVString = strCSVString + strQuote + oDateTime.ToString() + strQuote + strComma;
                }
                catch
                {
                    // Blank date if not found
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                }
                try
                {
                    // The subject has its double quotes removed; commas are kept inside the quotes.
                    strCSVString = strCSVString + strQuote + mapiMessageObj.Subject.Replace(@"""", "") + strQuote + strComma;

                }
                catch
                {
                    // Blank subject if not found
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                }
                try
                {
                    string strMsgText = mapiMessageObj.Body;
                    // Remove double-quote
                    strMsgText = strMsgText.Replace(@"""", "");
                    // Quotes are stripped so the body cannot end its quoted field early, while
                    // commas are kept because they sit inside the quotes. Remove(30600) keeps
                    // indexes 0 to 29999 plus the rest up to 30599, so a 40000-character body is
                    // cut to 30600 characters.
                    if (strMsgText.Length > 30600)
                    {
                        strMsgText = strMsgText.Remove(30600);
                    }
                    strCSVString = strCSVString + strQuote + strMsgText + strQuote + strComma;
                }
                catch
                {
                    // Blank body if not found
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                }
                try
                {
                    string strFrom = mapiMessageObj.SenderEmailAddress;
                    // Remove double-quote
                    strFrom = strFrom.Replace(@"""", "");
                    strFrom = strFrom.Replace(@",", " ");

                    strCSVString = strCSVString + strQuote + strFrom + strQuote + strComma;

                }
                catch
                {
                    // Blank sender if not found
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                }
                try
                {
                    string strSentTo = mapiMessageObj.DisplayTo;
                    // Remove double-quote
                    strSentTo = strSentTo.Replace(@"""", "");
                    // Same quote and comma handling as the sender field.
                    strSentTo = strSentTo.Replace(@",", " ");

                    strCSVString = strCSVString + strQuote + strSentTo + strQuote + strComma;

                }
                catch
                {
                    // Blank recipients if not found
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                }
                try
                {
                    string strCC = mapiMessageObj.DisplayCc;
                    // Remove double-quote
                    strCC = strCC.Replace(@"""", "");
                    // Same quote and comma handling as the sender field.
                    strCC = strCC.Replace(@",", " ");

                    strCSVString = strCSVString + strQuote + strCC + strQuote + strComma;

                }
                catch
                {
                    // Blank CC if not found
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                }

                // Collects "name|" for each attachment, e.g. "a.pdf|b.doc|", and stays empty when
                // there are none.
                string strAttachments = string.Empty;
                try
                {
                    // Iterate through message attachments
                    foreach (MapiAttachment attachment in mapiMessageObj.Attachments)
                    {
                        // Each attachment has its own try, so one failing attachment is logged and
                        // the loop moves on to the next.
                        try
                        {

                            // Getting attachment display name
                            string strAttachmentName = string.Empty;
                            // The listed name is the first non-null of LongFileName, DisplayName
                            // and FileName, falling back to "Blank"; an empty string from one of
                            // these is kept and then skipped by the length check below.
                            if (attachment.LongFileName != null)
                            {
                                strAttachmentName = attachment.LongFileName;
                            }
                            else if (attachment.DisplayName != null)
                            {
                                strAttachmentName = attachment.DisplayName;
                            }
                            else if (attachment.FileName != null)
                            {
                                strAttachmentName = attachment.FileName;
                            }
                            else
                            {
                                strAttachmentName = @"Blank";
                            }

                            // Saving attachments
                            if (strAttachmentName.Length > 0)
                            {
                                // The name goes into the row before the substitutions below, so
                                // the list shows it as read, less any double quotes, while the
                                // saved file uses the altered name.
                                strAttachments = strAttachments + strAttachmentName.Replace(@"""", "");
                                strAttachments = strAttachments + "|";

                                try
                                {
                                    // Quotes, commas, colons, spaces, apostrophes, hyphens,
                                    // ampersands, slashes, backslashes, question marks and
                                    // asterisks all become underscores, so "Q1 report: draft.pdf"
                                    // is saved as "Q1_report__draft.pdf".
                                    strAttachmentName = strAttachmentName.Replace(@"""", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@",", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@":", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@" ", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"'", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"-", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"&", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"/", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"\", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"?", @"_");
                                    strAttachmentName = strAttachmentName.Replace(@"*", @"_");

                                    string sPathAppName = strFolderPath + @"/" + strAttachmentName;
                                    // sPathAppName2 keeps the first path, so every candidate is
                                    // built from the original stem instead of stacking suffixes.
                                    string sPathAppName2 = sPathAppName;
                                    int iCountDup = 1;

                                    // Loops until a free name is found: if "report.pdf" exists it
                                    // tries "report_Duplicate1.pdf", then "report_Duplicate2.pdf",
                                    // and so on. FileInfo.Extension includes its dot and is cut
                                    // from the name to give the stem.
                                    while (File.Exists(sPathAppName) == true)
                                    {
                                        FileInfo oFileInfo = new FileInfo(sPathAppName2);
                                        string oName = oFileInfo.Name;
                                        string oExt = oFileInfo.Extension;
                                        string orgName = oName.Remove(oName.Length - oExt.Length, oExt.Length);
                                        sPathAppName = strFolderPath + @"/" + orgName + @"_Duplicate" + iCountDup + oExt;
                                        iCountDup = iCountDup + 1;
                                    }

                                    // A failed save is only logged, and the name already added to
                                    // the list stays in the row.
                                    attachment.Save(sPathAppName);

                                }
                                catch (Exception exSaveAttachment)
                                {
                                    var strEx = string.Format("{0}", exSaveAttachment);
                                    LogDll.WriteErrorLog("Inside GetCSVStringFromEmail - SaveAttachment (String)-> " + strEx + "");
                                }

                            }

                        }
                        catch (Exception exLoop)
                        {
                            var strEx = string.Format("{0}", exLoop);
                            LogDll.WriteErrorLog("Inside GetCSVStringFromEmail - Attachment Foreach Loop (String)-> " + strEx + "");

                        }
                    }

                    // Add Attachment Names
                    strCSVString = strCSVString + strQuote + strAttachments + strQuote + strComma;
                }
                catch (Exception exBO)
                {
                    // If reading the attachment collection throws, an empty field stands in for
                    // the list so the column count holds.
                    strCSVString = strCSVString + strQuote + strQuote + strComma;
                    var strEx = string.Format("{0}", exBO);
                    LogDll.WriteErrorLog("Inside GetCSVStringFromEmail - Attachment General Catch Block (String)-> " + strEx + "");

                }

                try
                {
                    // The folder path is always appended, so every row has eight fields.
                    // All done with row
                    strCSVString = strCSVString + strQuote + strFolderPath + strQuote + strComma;
                }
                catch (Exception exCall)
                {
                    var strEx = string.Format("{0}", exCall);
                    LogDll.WriteErrorLog("Inside GetCSVStringFromEmail - strCSVString.Length (String)-> " + strEx + "");

                }

            }
            catch (Exception ex)
            {
                // On any failure outside the per-field blocks, the error is logged and the partly
                // built row is returned.
                var strEx = string.Format("{0}", ex);
                LogDll.WriteErrorLog("Inside GetCSVStringFromEmail (String)-> " + strEx + "");
            }
            return strCSVString;
        }


    }
}
