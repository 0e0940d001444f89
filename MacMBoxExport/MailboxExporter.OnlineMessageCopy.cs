/*
 * Copies an Aspose.Email MailMessage into a Microsoft Graph Message, posts it into the mail folder
 * whose key is given, and then uploads the message's linked resources as separate attachments on
 * the new item. Each source field (body, recipient lists, date parts, attachments, linked-resource
 * flags, sender) is read in its own try/catch. A failure in one field is therefore logged and
 * leaves that field empty or defaulted instead of stopping the copy. The built Message goes out in
 * one PostAsync on the shared ConstantsDll.graphClientTar. If the error text matches an
 * authentication pattern, RefreshOTar is called and the request is retried once; a false refresh
 * result ends the method with null. Linked resources are posted only after the message exists,
 * because each request needs the new message's Id.
 */
using System;
using System.Collections.Generic;
using Microsoft.Graph;
using Aspose.Email;
using System.Threading.Tasks;
using Microsoft.Graph.Models;
using System.IO;
using System.Linq;
using LinkedResource = Aspose.Email.LinkedResource;
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the Message created by the server, or null when building, posting or refreshing
        /// failed. arrDestRefs is used as the mail folder key in every request, and isRead is
        /// copied unchanged onto the new item. A failed linked-resource post is logged but does not
        /// change the returned value, unless a refresh during it returns false.
        /// </summary>
        public async Task<Message> doOnlineCopyMsg(string arrDestRefs, Aspose.Email.MailMessage msg, bool isRead)  //createMessageWithAttachments
        {
            // Declared outside the outer try so both scanning blocks below can set it; it later
            // decides whether the second upload phase runs at all.
            bool hasLinkedRes = false;
            try
            {

                // If BodyType matches none of the three branches, or reading it throws, the body
                // stays empty with type Text.
                string body = string.Empty;

                BodyType currItemBodyType = BodyType.Text;

                try
                {
                    // Plain text and HTML map directly to Graph's Text and Html body types; HTML
                    // takes its content from HtmlBody, not Body.
                    if (msg.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
                    {
                        body = msg.Body;
                        currItemBodyType = BodyType.Text;
                    }
                    else if (msg.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                    {
                        body = msg.HtmlBody;
                        currItemBodyType = BodyType.Html;
                    }
                    else if (msg.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
                    {
                        // RTF has no Graph body type here, so the Body text is sent as a plain
                        // Text body.
                        body = msg.Body;
                        currItemBodyType = BodyType.Text;
                    }
                }
                catch (Exception ex)
                {
                    // Logged through the ConstantsDll.ERROR_FORMAT format; the copy continues with
                    // whatever body and type were set before the exception.
                    string err = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // The recipient lists are always non-null even when the source throws, because
                // each is created before its try; entries added before an exception are kept.
                List<Recipient> toRecipientsList = new List<Recipient>();
                try
                {
                    // Each address keeps both its address and its display name; the Cc, Bcc and
                    // reply-to blocks below repeat this mapping.
                    foreach (Aspose.Email.MailAddress address in msg.To)
                    {
                        string emailAddress1 = address.Address;
                        toRecipientsList.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = emailAddress1,
                                Name = address.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // Cc recipients are built the same way as To; a failure here does not affect the
                // To list already built.
                List<Recipient> ccRecipientsList = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in msg.CC)
                    {
                        string emailAddress1 = address.Address;
                        ccRecipientsList.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = emailAddress1,
                                Name = address.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // Bcc recipients, built independently so a bad entry in one list cannot empty
                // another.
                List<Recipient> bccRecipientsList = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in msg.Bcc)
                    {
                        string emailAddress1 = address.Address;
                        bccRecipientsList.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = emailAddress1,
                                Name = address.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // Reply-to addresses become the new message's ReplyTo list.
                List<Recipient> replytoRecipientsList = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in msg.ReplyToList)
                    {
                        string emailAddress1 = address.Address;
                        replytoRecipientsList.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = emailAddress1,
                                Name = address.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // Each date part becomes a two-digit string for the stamp built below; for
                // example, month 3 gives "3", which is padded to "03", while month 11 stays "11".
                string step3MonthStr = string.Empty;
                try
                {
                    var step3MonthInt = msg.Date.Month;
                    step3MonthStr = step3MonthInt.ToString();
                    if (step3MonthStr.Length == 1)
                    {
                        step3MonthStr = "0" + step3MonthStr;
                    }
                    if (step3MonthStr.Length == 0)
                    {
                        step3MonthStr = "00";
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                    // A failure reading the month falls back to "00" so the stamp still has its
                    // fixed shape.
                    step3MonthStr = "00";
                }
                string step3DayStr = string.Empty;
                try
                {
                    // The day uses the same padding, so day 7 becomes "07".
                    var step3DayInt = msg.Date.Day;
                    step3DayStr = step3DayInt.ToString();
                    if (step3DayStr.Length == 1)
                    {
                        step3DayStr = "0" + step3DayStr;
                    }
                    if (step3DayStr.Length == 0)
                    {
                        step3DayStr = "00";
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                    // Falls back to "00" like the month.
                    step3DayStr = "00";
                }
                string well = string.Empty;
                try
                {
                    // The hour is msg.Date.Hour as stored, 0 to 23, so 9 becomes "09".
                    var hh = msg.Date.Hour;
                    well = hh.ToString();
                    if (well.Length == 1)
                    {
                        well = "0" + well;
                    }
                    if (well.Length == 0)
                    {
                        well = "00";
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                    well = "00";
                }
                string minu = string.Empty;
                try
                {
                    // Minutes are padded the same way, so 5 becomes "05".
                    var mm = msg.Date.Minute;
                    minu = mm.ToString();
                    if (minu.Length == 1)
                    {
                        minu = "0" + minu;
                    }
                    if (minu.Length == 0)
                    {
                        minu = "00";
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                    minu = "00";
                }
                string scond = string.Empty;
                try
                {
                    // Seconds get the same padding, so 4 becomes "04".
                    var ss = msg.Date.Second;
                    scond = ss.ToString();
                    if (scond.Length == 1)
                    {
                        scond = "0" + scond;
                    }
                    if (scond.Length == 0)
                    {
                        scond = "00";
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // Builds a "year-MM-dd HH:mm:ss" text; for example, 7 March 2023 at 09:05:04 gives
                // "2023-03-07 09:05:04". The year is not padded, and the result is written into
                // two of the extended properties below.
                string strExtIdV = msg.Date.Year.ToString() + "-" + step3MonthStr + "-" + step3DayStr + " " + well + ":" + minu + ":" + scond;

                // Both values are kept; hasAtt can also become true later if the built attachment
                // list is non-empty.
                bool hasAtt = false;
                int attCNT = 0;
                try
                {
                    // If reading the count throws, attCNT stays 0 and the attachment loop below is
                    // skipped entirely.
                    attCNT = msg.Attachments.Count;
                    if (attCNT > 0)
                    {
                        hasAtt = true;
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                // The list is always non-null and becomes the Attachments of the create request,
                // so regular attachments go up with the message in one call.
                var fileAttachments = new List<Microsoft.Graph.Models.Attachment>();
                try
                {
                    if (attCNT > 0)
                    {
                        // The try wraps the whole loop, so one exception stops processing of the
                        // remaining attachments; the ones already added are still sent.
                        foreach (var attachments in msg.Attachments)
                        {
                            Stream attStream = attachments.ContentStream;
                            // Rewinds the stream so CopyTo reads the full content even if the
                            // stream was read earlier.
                            attStream.Position = 0;
                            byte[] fileData = null;
                            string fileName = attachments.Name;
                            // The file name comes from the first non-empty of Name,
                            // ContentDisposition.FileName and ContentType.Name, and falls back to
                            // a new GUID string.
                            if (fileName.Length <= 0)
                            {
                                fileName = attachments.ContentDisposition.FileName ?? string.Empty;
                                if (fileName.Length <= 0)
                                {
                                    fileName = attachments.ContentType.Name ?? string.Empty;
                                }
                            }
                            if (fileName.Length <= 0)
                            {
                                fileName = Guid.NewGuid().ToString();
                            }
                            // Embedded messages get an ".eml" extension unless their name already
                            // ends with it; for example, "Report" becomes "Report.eml", "a.eml" is
                            // unchanged, and "ab" is too short to check, so it becomes "ab.eml".
                            if (attachments.ContentType.MediaType.IndexOf("message/rfc822") != -1)
                            {
                                if (fileName.Length < 4 || fileName.IndexOf(".eml", fileName.Length - 4) == -1)
                                {
                                    fileName = fileName + ".eml";
                                }
                            }
                            var odt = "#microsoft.graph.fileAttachment";
                            using (var ms = new MemoryStream())
                            {
                                // Copies from position 0 into memory, so ContentBytes holds the
                                // whole attachment.
                                attStream.CopyTo(ms);
                                fileData = ms.ToArray();
                            }

                            // Size is cast from the stream length to int, and the modification
                            // date is sent with its kind set to Unspecified, keeping the clock
                            // value without any time zone tag.
                            fileAttachments.Add(new Microsoft.Graph.Models.FileAttachment
                            {
                                Name = fileName,
                                ContentId = attachments.ContentId,
                                ContentBytes = fileData,
                                ContentType = attachments.ContentType.MediaType,
                                OdataType = odt,
                                IsInline = attachments.ContentDisposition.Inline,
                                Size = (int)attachments.ContentStream.Length,
                                LastModifiedDateTime = DateTime.SpecifyKind(attachments.ContentDisposition.ModificationDate, DateTimeKind.Unspecified)
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }

                try
                {
                    // Top-level linked resources mark the message for the second upload phase.
                    if (msg.LinkedResources.Count > 0)
                    {
                        hasLinkedRes = true;
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }

                try
                {
                    // Resources held inside alternate views count too; one view with any resource
                    // is enough to set the flag.
                    if (msg.AlternateViews.Count > 0)
                    {
                        foreach (AlternateView view in msg.AlternateViews)
                        {
                            if (view.LinkedResources.Count > 0)
                            {
                                hasLinkedRes = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }

                string strExtId = string.Empty;
                string strExtIdSrcMail = string.Empty;



                try
                {
                    var subj = msg.Subject;
                    // Only the attachment check in this block changes state used later; the
                    // subject itself is sent unchanged.
                    if (msg.Subject.IndexOf("Activity:: ") != -1)
                    {
                        var newsubf = msg.Subject.Remove(0, 11);
                    }
                    if (msg.Subject.IndexOf("*EXTERNAL* ") != -1)
                    {
                        var newsubf = msg.Subject.Remove(0, 11);
                    }
                    // hasAtt ends true if either the source count or the built list is non-empty.
                    if (fileAttachments.Count > 0)
                    {
                        hasAtt = true;
                    }

                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                string frmadd = string.Empty;
                string frmNam = string.Empty;
                try
                {
                    // If From is missing or throws, both values stay empty and the message is
                    // still built with empty sender fields.
                    frmadd = msg.From.Address;
                    frmNam = msg.From.DisplayName;
                }
                catch (Exception ex)
                {
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }
                Message message = null;
                try
                {
                    // Sender carries only the address, while From carries both address and display
                    // name. Regular attachments are embedded here, and linked resources are added
                    // only after this message exists.
                    message = new Microsoft.Graph.Models.Message
                    {
                        Subject = msg.Subject,
                        Body = new ItemBody
                        {
                            ContentType = currItemBodyType,
                            Content = body,
                        },
                        IsRead = isRead,
                        ToRecipients = toRecipientsList,
                        CcRecipients = ccRecipientsList,
                        BccRecipients = bccRecipientsList,
                        ReplyTo = replytoRecipientsList,
                        Sender = new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = frmadd
                            }
                        },
                        From = new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = frmadd,
                                Name = frmNam
                            }
                        },
                        HasAttachments = hasAtt,

                        Attachments = fileAttachments,
                        SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>
                        {
                            new SingleValueLegacyExtendedProperty
                            {
                            // Each Id follows Graph's "type tag" form; the two String entries both
                            // carry the strExtIdV stamp built above.
                            Id = "SystemTime 0x0039",
                            Value = msg.Date.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture)
                            },
                            new SingleValueLegacyExtendedProperty
                            {
                            Id = "String 0x0039",
                            Value = strExtIdV
                            },
                            new SingleValueLegacyExtendedProperty
                            {
                            Id = "String 0x1035",
                            Value = strExtIdV
                            }

                        }
                    };
                }
                catch (Exception ex)
                {
                    // If construction throws, message stays null, no post is made, and the method
                    // returns null.
                    string err = string.Format("{0}", ex);
                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                }

                Message newMessage = null;
                if (message != null)
                {
                    try
                    {
                        // Creates the message in the folder keyed by arrDestRefs; the server's
                        // returned Message supplies the Id needed for the linked-resource posts.
                        newMessage = await ConstantsDll.graphClientTar.Me.MailFolders[arrDestRefs].Messages.PostAsync(message);
                    }
                    catch (Exception ex)
                    {
                        // The formatted exception text is matched below, so the retry decision
                        // depends on what this text contains.
                        string err = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                        // Any one of these substrings counts as an authentication problem; for
                        // example, an error containing "Status: 401" triggers a refresh and one
                        // retry, while other errors are only logged and leave newMessage null.
                        if ((err.IndexOf("Code: AuthenticationFailure") != -1 || err.IndexOf("Category:") != -1 || err.IndexOf("Cannot GET") != -1 || err.IndexOf("Status: 401") != -1 || err.IndexOf("Status: 403") != -1 || err.IndexOf("Status: 600") != -1 || err.IndexOf("Status: 601") != -1 || err.IndexOf("Status: 602") != -1 || err.IndexOf("This request requires an authenticated user.") != -1))
                        {
                            // RefreshOTar's result decides the path: false ends the whole copy,
                            // and true allows exactly one more attempt on the same client.
                            bool chk = RefreshOTar();
                            if (chk == false)
                            {
                                bool dd = LogDll.WriteErrorLog("Token in empty;");
                                // Returns before any linked resource is processed.
                                return null;
                            }
                            else
                            {
                                try
                                {
                                    // Single retry with the same message object; if it fails too,
                                    // the error is logged, newMessage stays null, and null is
                                    // returned at the end.
                                    newMessage = await ConstantsDll.graphClientTar.Me.MailFolders[arrDestRefs].Messages.PostAsync(message);
                                }
                                catch (Exception ex2)
                                {
                                    string err2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                                    bool d2 = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err2 + ";");
                                }
                            }
                        }
                    }
                }

                // The second phase needs both a created message, for its Id, and at least one
                // linked resource found during the scan.
                if (newMessage != null && hasLinkedRes == true)
                {
                    try
                    {
                        // Top-level resources are handled first, inside one try; an exception
                        // outside the inner try stops the rest of this list, but the
                        // alternate-view block below still runs.
                        if (msg.LinkedResources.Count > 0)
                        {
                            var mssgAtchmntsStreams = msg.LinkedResources;
                            foreach (LinkedResource MessageAttachment in mssgAtchmntsStreams)
                            {
                                byte[] fileData = null;

                                Stream attStream = MessageAttachment.ContentStream;
                                // Rewinds the stream before copying, as with regular attachments.
                                attStream.Position = 0;
                                // A copy failure is logged here and fileData stays null; the loop
                                // still builds and posts an attachment for this resource.
                                try
                                {
                                    using (var ms = new MemoryStream())
                                    {
                                        attStream.CopyTo(ms);
                                        fileData = ms.ToArray();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string err = string.Format("{0}", ex);
                                    bool d = LogDll.WriteErrorLog("doOnlineCopy Attachment.SaveToStreamAsync error :: " + err);
                                }
                                // Unlike regular attachments, the name chain starts at
                                // ContentDisposition.FileName, then tries ContentType.Name, then
                                // falls back to a GUID string.
                                string fileName = MessageAttachment.ContentDisposition.FileName ?? string.Empty;
                                if (fileName.Length <= 0)
                                {
                                    fileName = MessageAttachment.ContentType.Name ?? string.Empty;
                                }
                                if (fileName.Length <= 0)
                                {
                                    fileName = Guid.NewGuid().ToString();
                                }

                                // ContentId and the inline flag are carried over so the HTML body
                                // can still refer to the image; the extra AdditionalData entries
                                // are sent with the request as they stand.
                                var attachment = new Microsoft.Graph.Models.FileAttachment
                                {
                                    Name = fileName,
                                    ContentId = MessageAttachment.ContentId,
                                    ContentBytes = fileData,
                                    ContentType = MessageAttachment.ContentType.MediaType,
                                    OdataType = "#microsoft.graph.fileAttachment",
                                    IsInline = MessageAttachment.ContentDisposition.Inline,
                                    Size = (int)MessageAttachment.ContentStream.Length,
                                    AdditionalData = new Dictionary<string, object>()
                                    {
                                        { "@odata.type", "#microsoft.graph.fileAttachment" }, { "MediaType@odata.type", MessageAttachment.ContentType.MediaType }
                                    }
                                };
                                try
                                {
                                    // Adds the resource to the message just created in the same
                                    // folder, addressed by newMessage.Id.
                                    var result = await ConstantsDll.graphClientTar.Me.MailFolders[arrDestRefs].Messages[newMessage.Id].Attachments.PostAsync(attachment);
                                }
                                catch (Exception ex)
                                {
                                    string err = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                                    // The same substring test as for the message post decides
                                    // whether to refresh and retry.
                                    if ((err.IndexOf("Code: AuthenticationFailure") != -1 || err.IndexOf("Category:") != -1 || err.IndexOf("Cannot GET") != -1 || err.IndexOf("Status: 401") != -1 || err.IndexOf("Status: 403") != -1 || err.IndexOf("Status: 600") != -1 || err.IndexOf("Status: 601") != -1 || err.IndexOf("Status: 602") != -1 || err.IndexOf("This request requires an authenticated user.") != -1))
                                    {
                                        // A false result returns null even though the message
                                        // already exists in the folder, so the caller cannot tell
                                        // it was created.
                                        bool chk = RefreshOTar();
                                        if (chk == false)
                                        {
                                            bool dd = LogDll.WriteErrorLog("Token in empty;");
                                            return null;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // One retry; the result is discarded, and a second
                                                // failure is only logged before the next resource.
                                                _ = await ConstantsDll.graphClientTar.Me.MailFolders[arrDestRefs].Messages[newMessage.Id].Attachments.PostAsync(attachment);
                                            }
                                            catch (Exception ex2)
                                            {
                                                string err2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                                                bool d2 = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err2 + ";");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string err = string.Format("{0}", ex);
                        bool d = LogDll.WriteErrorLog("doOnlineCopy Attachment.SaveToStreamAsync error :: " + err);
                    }
                    // Alternate-view resources get their own try, so failures in the top-level
                    // list do not stop them.
                    try
                    {
                        if (msg.AlternateViews.Count > 0)
                        {
                            foreach (AlternateView view in msg.AlternateViews)
                            {
                                if (view.LinkedResources.Count > 0)
                                {
                                    // Every resource of every view is posted, so a resource held
                                    // both at top level and in a view is uploaded twice.
                                    foreach (LinkedResource MessageAttachment in view.LinkedResources)
                                    {
                                        byte[] fileData = null;
                                        Stream attStream = MessageAttachment.ContentStream;
                                        attStream.Position = 0;

                                        // Unlike the top-level loop, the copy has no inner try
                                        // here; a stream failure ends all remaining alternate-view
                                        // uploads through the outer catch.
                                        using (var ms = new MemoryStream())
                                        {
                                            attStream.CopyTo(ms);
                                            fileData = ms.ToArray();
                                        }

                                        // Same name fallback: ContentDisposition.FileName, then
                                        // ContentType.Name, then a new GUID.
                                        string fileName = MessageAttachment.ContentDisposition.FileName ?? string.Empty;
                                        if (fileName.Length <= 0)
                                        {
                                            fileName = MessageAttachment.ContentType.Name ?? string.Empty;
                                        }
                                        if (fileName.Length <= 0)
                                        {
                                            fileName = Guid.NewGuid().ToString();
                                        }

                                        var attachment = new Microsoft.Graph.Models.FileAttachment
                                        {
                                            Name = fileName,
                                            ContentId = MessageAttachment.ContentId,
                                            ContentBytes = fileData,
                                            ContentType = MessageAttachment.ContentType.MediaType,
                                            OdataType = "#microsoft.graph.fileAttachment",
                                            IsInline = MessageAttachment.ContentDisposition.Inline,
                                            Size = (int)MessageAttachment.ContentStream.Length,
                                            AdditionalData = new Dictionary<string, object>()
                                            {
                                                { "@odata.type", "#microsoft.graph.fileAttachment" }, { "MediaType@odata.type", MessageAttachment.ContentType.MediaType }
                                            }
                                        };
                                        try
                                        {
                                            // Posts to the same created message, identified by
                                            // newMessage.Id.
                                            var result = await ConstantsDll.graphClientTar.Me.MailFolders[arrDestRefs].Messages[newMessage.Id].Attachments.PostAsync(attachment);
                                        }
                                        catch (Exception ex)
                                        {
                                            string err = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
                                            // Authentication-looking errors lead to RefreshOTar
                                            // and one retry, as for the other posts.
                                            if ((err.IndexOf("Code: AuthenticationFailure") != -1 || err.IndexOf("Category:") != -1 || err.IndexOf("Cannot GET") != -1 || err.IndexOf("Status: 401") != -1 || err.IndexOf("Status: 403") != -1 || err.IndexOf("Status: 600") != -1 || err.IndexOf("Status: 601") != -1 || err.IndexOf("Status: 602") != -1 || err.IndexOf("This request requires an authenticated user.") != -1))
                                            {
                                                bool chk = RefreshOTar();
                                                if (chk == false)
                                                {
                                                    bool dd = LogDll.WriteErrorLog("Token in empty;");
                                                    // Returns null although the message and any earlier
                                                    // attachments were already created.
                                                    return null;
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // Single retry whose result is not used; a second
                                                        // failure is logged and the loop moves on.
                                                        _ = await ConstantsDll.graphClientTar.Me.MailFolders[arrDestRefs].Messages[newMessage.Id].Attachments.PostAsync(attachment);
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                        string err2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                                                        bool d2 = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err2 + ";");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string err = string.Format("{0}", ex);
                        bool d = LogDll.WriteErrorLog("doOnlineCopy Attachment.SaveToStreamAsync error :: " + err);
                    }
                }
                // Non-null only when the message post, or its retry, succeeded; attachment
                // outcomes do not affect it.
                return newMessage;
            }
            catch (Exception ex)
            {
                // Catches anything the field-level catches did not, logs it, and falls through to
                // return null.
                string err = string.Format("{0}", ex);
                bool d = LogDll.WriteErrorLog("doOnlineCopyMsg error :: " + err + ";");
            }
            return null;
        }
    }
}
