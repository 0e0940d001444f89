/*
 * Turns one Aspose.Email MailMessage into a Microsoft Graph Message and posts it to the mail
 * folder keyed by FilePath, using the shared ConstantsDll.graphClientTar client. The work runs in
 * two phases. First, each field is gathered in its own try block, so a failure in one field is
 * logged and leaves that field empty or defaulted while the rest still go through. Then the
 * message is posted, and only once the service has returned it with an Id are the linked resources
 * from the message and its alternate views uploaded one by one as extra attachments. Each post
 * that fails with a matching network, JSON or OData error text triggers one RefreshOTar call and
 * one repeat of that same post, and a failed refresh abandons the whole copy with a null return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the Message created by the service, or null when building, posting or refreshing
        /// fails. FilePath is used only as the key into Me.MailFolders, so it must be a folder id
        /// or name the service accepts. A null SourceMessage makes every inner block log and fall
        /// through until the unguarded SourceMessage.Date read further down, which lands in the
        /// outer catch and yields null. UseInlineAttachments is passed straight to IsRead on the
        /// new message.
        /// </summary>
        public async Task<Message?> CopyMessageToOTarGraphFolder(Aspose.Email.MailMessage SourceMessage, string FilePath, bool UseInlineAttachments)
        {
            // Locals are declared here and filled block by block below; the many error strings
            // only hold text for the log, and no later step reads them.
            string bodyContent;
            Microsoft.Graph.Models.BodyType bodyType;
            List<Microsoft.Graph.Models.Recipient> toRecipients, ccRecipients, bccRecipients, replyToRecipients;
            string month, day, hour, minute, second, deliveryTime;
            bool hasAttachments;
            int attachmentCount;
            List<Microsoft.Graph.Models.Attachment> attachments;
            string fromAddress, fromName, bodyError;
            string toAddress, toError;
            string ccAddress, ccError;
            string bccAddress, bccError;
            string replyToAddress, replyToError;
            DateTime date;
            int datePart;
            string monthError, dayError, hourError, minuteError, secondError, countError;
            string fileName, odataType;
            string attachmentError, linkedError, viewError, subjectError, fromError, messageError;
            // isDone starts false and turns true only when the source has linked resources, either
            // at top level or inside any alternate view; it gates the second phase, which uploads
            // those resources after the message exists.
            bool isDone = false;
            Message? graphMessage;
            Message? result;
            try
            {
                // These defaults keep the message postable, with an empty plain text body, when
                // reading the body throws or the body type is none of the three handled values.
                bodyContent = string.Empty;
                bodyType = BodyType.Text;
                try
                {
                    // Plain text and RTF both take SourceMessage.Body and are sent as Text; only
                    // an HTML source uses HtmlBody and keeps the Html type.
                    if (SourceMessage.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
                    {
                        bodyContent = SourceMessage.Body;
                        bodyType = BodyType.Text;
                    }
                    else if (SourceMessage.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                    {
                        bodyContent = SourceMessage.HtmlBody;
                        bodyType = BodyType.Html;
                    }
                    else if (SourceMessage.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
                    {
                        bodyContent = SourceMessage.Body;
                        bodyType = BodyType.Text;
                    }
                }
                catch (Exception ex)
                {
                    // ConstantsDll.ERROR_FORMAT serves as a format string with the exception text as its
                    // single argument. The body keeps whatever value was set before the failure,
                    // so a throw while reading HtmlBody leaves it empty.
                    bodyError = string.Format(ConstantsDll.ERROR_FORMAT, ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + bodyError + " " + "(22830)");
                }
                // Each recipient list is created before its loop. An exception partway through
                // keeps the recipients already added, and an exception on the first read leaves
                // the list empty rather than null.
                toRecipients = new List<Recipient>();
                try
                {
                    // Each address becomes a Graph Recipient carrying the address and display name
                    // as they are; nothing is validated or deduplicated, so a repeated address is
                    // sent twice.
                    foreach (var mailAddress in SourceMessage.To)
                    {
                        toAddress = mailAddress.Address;
                        toRecipients.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress { Address = toAddress, Name = mailAddress.DisplayName }
                        });
                    }
                }
                catch (Exception ex)
                {
                    toError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + toError + " " + "(22870)");
                }
                // Same pattern as the To list; a failure here does not touch the To recipients
                // already collected.
                ccRecipients = new List<Recipient>();
                try
                {
                    foreach (var mailAddress in SourceMessage.CC)
                    {
                        ccAddress = mailAddress.Address;
                        ccRecipients.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress { Address = ccAddress, Name = mailAddress.DisplayName }
                        });
                    }
                }
                catch (Exception ex)
                {
                    ccError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + ccError + " " + "(22903)");
                }
                // Bcc entries are gathered the same way and end up in the BccRecipients of the
                // stored message.
                bccRecipients = new List<Recipient>();
                try
                {
                    foreach (var mailAddress in SourceMessage.Bcc)
                    {
                        bccAddress = mailAddress.Address;
                        bccRecipients.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress { Address = bccAddress, Name = mailAddress.DisplayName }
                        });
                    }
                }
                catch (Exception ex)
                {
                    bccError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + bccError + " " + "(22936)");
                }
                // Reply-to entries come from ReplyToList and go into the message's ReplyTo
                // collection, not into From or Sender.
                replyToRecipients = new List<Recipient>();
                try
                {
                    foreach (var mailAddress in SourceMessage.ReplyToList)
                    {
                        replyToAddress = mailAddress.Address;
                        replyToRecipients.Add(new Recipient
                        {
                            EmailAddress = new EmailAddress { Address = replyToAddress, Name = mailAddress.DisplayName }
                        });
                    }
                }
                catch (Exception ex)
                {
                    replyToError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + replyToError + " " + "(22969)");
                }
                // Month, day, hour, minute and second are each turned into two-digit text in
                // separate blocks. A one-digit value gets a leading zero, so month 3 becomes "03"
                // and minute 45 stays "45".
                month = string.Empty;
                try
                {
                    date = SourceMessage.Date;
                    datePart = date.Month;
                    month = datePart.ToString();
                    if (month.Length == 1)
                    {
                        month = "0" + month;
                    }
                    if (month.Length == 0)
                    {
                        month = "00";
                    }
                }
                catch (Exception ex)
                {
                    // On failure the month falls back to "00", so the later concatenation still
                    // has two characters in this slot.
                    monthError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + monthError + " " + "(23001)");
                    month = "00";
                }
                day = string.Empty;
                try
                {
                    // SourceMessage.Date is read again in every block, so each part comes from the
                    // same property even after an earlier block failed.
                    date = SourceMessage.Date;
                    datePart = date.Day;
                    day = datePart.ToString();
                    if (day.Length == 1)
                    {
                        day = "0" + day;
                    }
                    if (day.Length == 0)
                    {
                        day = "00";
                    }
                }
                catch (Exception ex)
                {
                    dayError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + dayError + " " + "(23034)");
                    day = "00";
                }
                // Hour uses DateTime.Hour, which runs from 0 to 23, so 9 and 21 become "09" and
                // "21".
                hour = string.Empty;
                try
                {
                    date = SourceMessage.Date;
                    datePart = date.Hour;
                    hour = datePart.ToString();
                    if (hour.Length == 1)
                    {
                        hour = "0" + hour;
                    }
                    if (hour.Length == 0)
                    {
                        hour = "00";
                    }
                }
                catch (Exception ex)
                {
                    hourError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + hourError + " " + "(23067)");
                    hour = "00";
                }
                minute = string.Empty;
                try
                {
                    date = SourceMessage.Date;
                    datePart = date.Minute;
                    minute = datePart.ToString();
                    if (minute.Length == 1)
                    {
                        minute = "0" + minute;
                    }
                    if (minute.Length == 0)
                    {
                        minute = "00";
                    }
                }
                catch (Exception ex)
                {
                    minuteError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + minuteError + " " + "(23100)");
                    minute = "00";
                }
                second = string.Empty;
                try
                {
                    date = SourceMessage.Date;
                    datePart = date.Second;
                    second = datePart.ToString();
                    if (second.Length == 1)
                    {
                        second = "0" + second;
                    }
                    if (second.Length == 0)
                    {
                        second = "00";
                    }
                }
                catch (Exception ex)
                {
                    secondError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + secondError + " " + "(23133)");
                }
                // The year is read outside any inner try, so an exception from SourceMessage.Date
                // at this point goes to the outer catch and the method returns null. The year is
                // not padded and is written with however many digits it has.
                date = SourceMessage.Date;
                datePart = date.Year;
                // deliveryTime joins year, month, day, hour, minute and second as
                // year-month-dayThour:minute:second. For hour 9, minute 5 and second 7, the
                // time slots hold "09", "05" and "07".
                deliveryTime = datePart.ToString() +
                    ConstantsDll.HYPHEN +
                    month +
                    ConstantsDll.HYPHEN +
                    day +
                    "T" +
                    hour +
                    ConstantsDll.COLON +
                    minute +
                    ConstantsDll.COLON +
                    second;
                // hasAttachments starts false and becomes true when the source attachment count is
                // positive.
                hasAttachments = false;
                attachmentCount = 0;
                try
                {
                    // If reading the count throws, attachmentCount stays 0 and the conversion loop
                    // below is skipped entirely.
                    attachmentCount = SourceMessage.Attachments.Count;
                    if (attachmentCount > 0)
                    {
                        hasAttachments = true;
                    }
                }
                catch (Exception ex)
                {
                    countError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + countError + " " + "(23207)");
                }
                // The list is always created, so the message gets an empty attachment collection
                // rather than null when nothing is converted.
                attachments = new List<Microsoft.Graph.Models.Attachment>();
                try
                {
                    if (attachmentCount > 0)
                    {
                        // Each attachment has its own try. An exception on one attachment is
                        // logged and only that attachment is dropped; the others are still
                        // converted.
                        foreach (Aspose.Email.Attachment attachment in SourceMessage.Attachments)
                        {
                            try
                            {
                            Aspose.Email.Mime.ContentType contentType = attachment.ContentType;
                            Stream contentStream = attachment.ContentStream;
                            // The stream is rewound because earlier reads may have left it at the
                            // end, and copying from the end would yield zero bytes.
                            contentStream.Position = 0;
                            byte[] bytes = null;
                            // The name falls back from Name to the disposition file name, then to
                            // the content type name, and finally to "unknown_name" when all three
                            // are empty.
                            fileName = attachment.Name;
                            if (fileName.Length <= 0)
                            {
                                fileName = attachment.ContentDisposition.FileName;
                                if (fileName.Length <= 0)
                                {
                                    fileName = attachment.ContentType.Name;
                                }
                            }
                            if (fileName.Length <= 0)
                            {
                                fileName = "unknown_name";
                            }
                            if (attachment.ContentType.MediaType.IndexOf("text/") != -1)
                            {
                                if (!fileName.EndsWith(".txt", StringComparison.Ordinal))
                                {
                                    fileName += ".txt";
                                }
                            }
                            // Every converted attachment is sent as a file attachment, whatever
                            // its media type.
                            odataType = "#Microsoft.OutlookServices.FileAttachment";
                            // The using declaration disposes the buffer at the end of each loop
                            // pass. ToArray copies the bytes out first, so the attachment keeps
                            // its content.
                            using var buffer = new MemoryStream();
                            contentStream.CopyTo(buffer);
                            bytes = buffer.ToArray();
                            // ContentId and the inline flag are copied so an inline part stays
                            // tied to its content id in the target message. Size comes from the
                            // source stream length; Convert.ToInt32 throws OverflowException above
                            // int.MaxValue, which the catch below logs and which skips that attachment.
                            attachments.Add(new FileAttachment
                            {
                                Name = fileName,
                                ContentId = attachment.ContentId,
                                ContentBytes = bytes,
                                ContentType = contentType.MediaType,
                                OdataType = odataType,
                                IsInline = attachment.ContentDisposition.Inline,
                                Size = Convert.ToInt32(attachment.ContentStream.Length),
                            });
                            }
                            catch (Exception ex)
                            {
                                attachmentError = string.Format("{0}", ex.ToString());
                                LogDll.WriteErrorLog("EXCEPTION: 0." + attachmentError + " " + "(23269)");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    attachmentError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + attachmentError + " " + "(23269)");
                }
                try
                {
                    // Linked resources are only counted here, not converted. They are uploaded
                    // after the message has been created, because that upload is addressed by the
                    // new message's Id.
                    if (SourceMessage.LinkedResources.Count > 0)
                    {
                        isDone = true;
                    }
                }
                catch (Exception ex)
                {
                    linkedError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + linkedError + " " + "(23302)");
                }
                try
                {
                    // Any alternate view with at least one linked resource also sets isDone, so
                    // resources held only inside views still get the second phase.
                    if (SourceMessage.AlternateViews.Count > 0)
                    {
                        foreach (var alternateView in SourceMessage.AlternateViews)
                        {
                            if (alternateView.LinkedResources.Count > 0)
                            {
                                isDone = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    viewError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + viewError + " " + "(23335)");
                }
                try
                {
                    if (SourceMessage.Subject.IndexOf("\n", 0) != -1)
                    {
                        SourceMessage.Subject.Remove(0, 1);
                    }
                    if (SourceMessage.Subject.IndexOf("\r", 0) != -1)
                    {
                        string trimmedSubject = SourceMessage.Subject.Remove(0, 1);
                    }
                    if (attachments.Count > 0)
                    {
                        hasAttachments = true;
                    }
                }
                catch (Exception ex)
                {
                    subjectError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + subjectError + " " + "(23386)");
                }
                // From defaults to empty strings, so a missing sender still yields From and Sender
                // objects, just with empty address fields.
                fromAddress = string.Empty;
                fromName = string.Empty;
                try
                {
                    // If From itself is null, the exception is logged and both values stay empty;
                    // if only DisplayName throws, the address read before it is kept.
                    fromAddress = SourceMessage.From.Address;
                    fromName = SourceMessage.From.DisplayName;
                }
                catch (Exception ex)
                {
                    fromError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + fromError + " " + "(23412)");
                }
                graphMessage = null;
                try
                {
                    // Everything gathered above is assembled here. Sender gets the same address as
                    // From but no display name.
                    graphMessage = new Microsoft.Graph.Models.Message
                    {
                        Subject = SourceMessage.Subject,
                        Body = new Microsoft.Graph.Models.ItemBody
                        {
                            ContentType = bodyType,
                            Content = bodyContent,
                        },
                        IsRead = UseInlineAttachments,
                        ToRecipients = toRecipients,
                        CcRecipients = ccRecipients,
                        BccRecipients = bccRecipients,
                        From = new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = new EmailAddress { Address = fromAddress, Name = fromName },
                        },
                        Sender = new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = new EmailAddress { Address = fromAddress },
                        },
                        ReplyTo = replyToRecipients,
                        HasAttachments = hasAttachments,
                        Attachments = attachments,
                        SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>()
                            {
                                new SingleValueLegacyExtendedProperty()
                                {
                                    // Both legacy extended properties, the delivery time and
                                    // the submit time, receive the same deliveryTime text, and
                                    // their Id strings are passed to the service unchanged.
                                    Id = "SystemTime 0x0E06",
                                    Value = deliveryTime,
                                },
                                new SingleValueLegacyExtendedProperty()
                                {
                                    Id = "SystemTime 0x0039",
                                    Value = deliveryTime,
                                },
                            }
                    };
                }
                catch (Exception ex)
                {
                    // If building the message throws, graphMessage stays null, nothing is posted
                    // and the method returns null.
                    messageError = string.Format("{0}", ex.ToString());
                    LogDll.WriteErrorLog("EXCEPTION: 0." + messageError + " " + "(23482)");
                }
                // savedMessage is the only value returned from the success path; it stays null
                // unless a post returns a message.
                Microsoft.Graph.Models.Message? savedMessage = null;
                if (graphMessage != null)
                {
                    // pendingResult holds the caught exception outside the catch, so the refresh
                    // and retry run after the catch block has ended.
                    Exception? pendingResult = null;
                    try
                    {
                        // The message and its regular attachments go up in one POST to the
                        // Messages collection of the folder keyed by FilePath.
                        Microsoft.Graph.Models.Message? postedMessage = await ConstantsDll.graphClientTar.Me.MailFolders
                            [FilePath].Messages.PostAsync(graphMessage);
                        savedMessage = postedMessage;
                    }
                    catch (Exception exception)
                    {
                        pendingResult = exception;
                    }
                    if (pendingResult != null)
                    {
                        Exception postError = pendingResult;
                        // The match below runs on the formatted ToString text, which includes the
                        // exception type, message, inner exceptions and stack frames, so a
                        // qualifying type or frame anywhere in that text counts.
                        string postErrorText = string.Format(ConstantsDll.ERROR_FORMAT, postError.ToString());
                        LogDll.WriteErrorLog("EXCEPTION: 0." + postErrorText + " " + "(23520)");
                        // Any one of these substrings makes the failure retryable. ODataError is
                        // included, so errors reported by the service also get a refresh and
                        // retry. The "at System.Net.Http.Http" test is a prefix of the
                        // HttpConnection and HttpConnectionPool frame texts, so it alone matches
                        // those too. A failure matching none is logged and not retried, which
                        // leaves savedMessage null.
                        if (postErrorText.IndexOf("System.Net.Http.HttpRequestException", 0) != -1
                         || postErrorText.IndexOf("System.Net.Sockets.SocketException", 0) != -1
                         || postErrorText.IndexOf("System.Text.Json.JsonException", 0) != -1
                         || postErrorText.IndexOf("at System.Net.Http.HttpConnection", 0) != -1
                         || postErrorText.IndexOf("at System.Net.Sockets.Socket.AwaitableSocketAsyncEventArgs", 0) != -1
                         || postErrorText.IndexOf("Microsoft.Graph.Models.ODataErrors.ODataError:", 0) != -1
                         || postErrorText.IndexOf("at System.Net.Http.SocketsHttpHandler", 0) != -1
                         || postErrorText.IndexOf("at System.Net.Http.HttpConnectionPool", 0) != -1
                         || postErrorText.IndexOf("at System.Net.Http.Http", 0) != -1)
                        {
                            // When RefreshOTar returns false, the method gives up at once and
                            // returns null without a retry.
                            if (!RefreshOTar())
                            {
                                LogDll.WriteErrorLog(" CopyMessageToGraphFolder: 0." + "(23583)");
                                return null;
                            }
                            try
                            {
                                // The retry reads ConstantsDll.graphClientTar again, so it uses
                                // whichever client is stored there after RefreshOTar returns true,
                                // and it posts the same graphMessage object.
                                Microsoft.Graph.Models.Message? postedMessage = await ConstantsDll.graphClientTar.Me.MailFolders
                                    [FilePath].Messages.PostAsync(graphMessage);
                                savedMessage = postedMessage;
                            }
                            catch (Exception retryException)
                            {
                                // A second failure is only logged. There is no further attempt,
                                // savedMessage stays null and the linked-resource phase is
                                // skipped.
                                var retryErrorText = string.Format(ConstantsDll.ERROR_FORMAT, retryException.ToString());
                                LogDll.WriteErrorLog("EXCEPTION: 0." + retryErrorText + " " + "(23612)");
                            }
                        }
                        // Cleared so the attachment posts below start without a leftover error.
                        pendingResult = null;
                    }
                    // The second phase needs both a created message, for its Id, and isDone,
                    // meaning the source had linked resources somewhere.
                    if (savedMessage != null && isDone == true)
                    {
                        try
                        {
                            // Top-level linked resources and view resources are handled in
                            // separate try blocks, so a failure in one group does not stop the
                            // other.
                            if (SourceMessage.LinkedResources.Count > 0)
                            {
                                Aspose.Email.LinkedResourceCollection linkedResources = SourceMessage.LinkedResources;
                                foreach (Aspose.Email.LinkedResource linkedResource in linkedResources)
                                {
                                    Stream resourceStream = linkedResource.ContentStream;
                                    // Rewound for the same reason as the attachment streams: the
                                    // copy must start at the first byte.
                                    resourceStream.Position = 0;
                                    byte[] resourceBytes = null;
                                    string resourceName;
                                    // A failed copy is logged and leaves resourceBytes null; the
                                    // attachment is still built and posted with no content bytes.
                                    try
                                    {
                                        using var resourceBuffer = new MemoryStream();
                                        resourceStream.CopyTo(resourceBuffer);
                                        resourceBytes = resourceBuffer.ToArray();
                                    }
                                    catch (Exception copyException)
                                    {
                                        string copyErrorText = string.Format("{0}", copyException.ToString());
                                        LogDll.WriteErrorLog("EXCEPTION: 0." + copyErrorText + " " + "(23667)");
                                    }
                                    // The name falls back from the disposition file name to the
                                    // content type name and then to "unknown_name". Unlike regular
                                    // attachments, there is no Name step first.
                                    resourceName = linkedResource.ContentDisposition.FileName;
                                    if (resourceName.Length <= 0)
                                    {
                                        resourceName = linkedResource.ContentType.Name;
                                    }
                                    if (resourceName.Length <= 0)
                                    {
                                        resourceName = "unknown_name";
                                    }
                                    // Each resource becomes a separate file attachment carrying
                                    // its own content id and inline flag, posted to the already
                                    // created message. AdditionalData repeats the media type as an
                                    // extra property.
                                    Microsoft.Graph.Models.Attachment fileAttachment = new FileAttachment
                                    {
                                        Name = resourceName,
                                        ContentId = linkedResource.ContentId,
                                        ContentBytes = resourceBytes,
                                        ContentType = linkedResource.ContentType.MediaType,
                                        OdataType = "#Microsoft.OutlookServices.FileAttachment",
                                        IsInline = linkedResource.ContentDisposition.Inline,
                                        Size = Convert.ToInt32(linkedResource.ContentStream.Length),
                                        AdditionalData = new Dictionary<string, object>()
                                        {
                                            { "contentId", linkedResource.ContentId },
                                            { "contentType", linkedResource.ContentType.MediaType },
                                        }
                                    };
                                    // Reset before each resource so an error from the previous
                                    // resource is not mistaken for one from this post.
                                    pendingResult = null;
                                    try
                                    {
                                        // The attachment is posted to Messages[savedMessage.Id]
                                        // inside the same folder keyed by FilePath.
                                        Microsoft.Graph.Models.Attachment postedAttachment = await ConstantsDll.graphClientTar.Me.MailFolders
                                            [FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                    }
                                    catch (Exception exception)
                                    {
                                        pendingResult = exception;
                                    }
                                    if (pendingResult != null)
                                    {
                                        Exception attachError = pendingResult;
                                        string attachErrorText = string.Format(ConstantsDll.ERROR_FORMAT, attachError.ToString());
                                        LogDll.WriteErrorLog("EXCEPTION: 0." + attachErrorText + " " + "(23780)");
                                        // Same retry rule as for the message post: a matching
                                        // error text leads to one refresh and one repeat of this
                                        // attachment's post.
                                        if (attachErrorText.IndexOf("System.Net.Http.HttpRequestException", 0) != -1
                                         || attachErrorText.IndexOf("System.Net.Sockets.SocketException", 0) != -1
                                         || attachErrorText.IndexOf("System.Text.Json.JsonException", 0) != -1
                                         || attachErrorText.IndexOf("at System.Net.Http.HttpConnection", 0) != -1
                                         || attachErrorText.IndexOf("at System.Net.Sockets.Socket.AwaitableSocketAsyncEventArgs", 0) != -1
                                         || attachErrorText.IndexOf("Microsoft.Graph.Models.ODataErrors.ODataError:", 0) != -1
                                         || attachErrorText.IndexOf("at System.Net.Http.SocketsHttpHandler", 0) != -1
                                         || attachErrorText.IndexOf("at System.Net.Http.HttpConnectionPool", 0) != -1
                                         || attachErrorText.IndexOf("at System.Net.Http.Http", 0) != -1)
                                        {
                                            if (!RefreshOTar())
                                            {
                                                LogDll.WriteErrorLog(" CopyMessageToGraphFolder: 0." + "(23793)");
                                                // A failed refresh here returns null even though the
                                                // message itself already exists in the folder.
                                                return null;
                                            }
                                            try
                                            {
                                                Microsoft.Graph.Models.Attachment postedAttachment = await ConstantsDll.graphClientTar.Me.MailFolders
                                                    [FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                            }
                                            catch (Exception retryAttachException)
                                            {
                                                // A failed retry is logged, and the loop moves on to
                                                // the next resource.
                                                string retryAttachErrorText = string.Format(ConstantsDll.ERROR_FORMAT, retryAttachException.ToString());
                                                LogDll.WriteErrorLog("EXCEPTION: 0." + retryAttachErrorText + " " + "(23822)");
                                            }
                                        }
                                        pendingResult = null;
                                    }
                                }
                            }
                        }
                        catch (Exception linkedException)
                        {
                            // Any other exception in this group, such as a null disposition or
                            // content type, ends the remaining top-level resources but not the
                            // alternate-view group below.
                            string linkedErrorText = string.Format("{0}", linkedException.ToString());
                            LogDll.WriteErrorLog("EXCEPTION: 0." + linkedErrorText + " " + "(23841)");
                        }
                        try
                        {
                            // Resources inside each alternate view are uploaded the same way as
                            // top-level ones, in view order and then in resource order.
                            if (SourceMessage.AlternateViews.Count > 0)
                            {
                                Aspose.Email.AlternateViewCollection alternateViews = SourceMessage.AlternateViews;
                                foreach (Aspose.Email.AlternateView alternateView in alternateViews)
                                {
                                    if (alternateView.LinkedResources.Count > 0)
                                    {
                                        Aspose.Email.LinkedResourceCollection viewResources = alternateView.LinkedResources;
                                        foreach (Aspose.Email.LinkedResource viewResource in viewResources)
                                        {
                                            byte[] viewBytes = null;
                                            Stream viewStream = viewResource.ContentStream;
                                            // Here the copy has no try of its own, so a failed
                                            // read ends the whole view group through the catch
                                            // below instead of posting an empty attachment.
                                            viewStream.Position = 0;
                                            string viewResourceName;
                                            // The using declaration disposes the buffer at the end
                                            // of each inner loop pass, after ToArray has taken its
                                            // bytes.
                                            using var viewBuffer = new MemoryStream();
                                            viewStream.CopyTo(viewBuffer);
                                            viewBytes = viewBuffer.ToArray();
                                            viewResourceName = viewResource.ContentDisposition.FileName;
                                            if (viewResourceName.Length <= 0)
                                            {
                                                viewResourceName = viewResource.ContentType.Name;
                                            }
                                            if (viewResourceName.Length <= 0)
                                            {
                                                viewResourceName = "unknown_name";
                                            }
                                            // Built the same way as top-level resources, with the
                                            // same naming fallback and the same extra properties.
                                            Microsoft.Graph.Models.Attachment viewAttachment = new FileAttachment
                                            {
                                                Name = viewResourceName,
                                                ContentId = viewResource.ContentId,
                                                ContentBytes = viewBytes,
                                                ContentType = viewResource.ContentType.MediaType,
                                                OdataType = "#Microsoft.OutlookServices.FileAttachment",
                                                IsInline = viewResource.ContentDisposition.Inline,
                                                Size = Convert.ToInt32(viewResource.ContentStream.Length),
                                                AdditionalData = new Dictionary<string, object>()
                                                {
                                                    { "contentId", viewResource.ContentId },
                                                    { "contentType", viewResource.ContentType.MediaType },
                                                }
                                            };
                                            // Reset per resource, as in the top-level loop.
                                            pendingResult = null;
                                            try
                                            {
                                                Microsoft.Graph.Models.Attachment postedViewAttachment = await ConstantsDll.graphClientTar.Me.MailFolders
                                                    [FilePath].Messages[savedMessage.Id].Attachments.PostAsync(viewAttachment);
                                            }
                                            catch (Exception exception)
                                            {
                                                pendingResult = exception;
                                            }
                                            if (pendingResult != null)
                                            {
                                                Exception viewAttachError = pendingResult;
                                                string viewAttachErrorText = string.Format(ConstantsDll.ERROR_FORMAT, viewAttachError.ToString());
                                                LogDll.WriteErrorLog("EXCEPTION: 0." + viewAttachErrorText + " " + "(23935)");
                                                // Same retry rule as above: only one refresh and one
                                                // repeat per failing resource.
                                                if (viewAttachErrorText.IndexOf("System.Net.Http.HttpRequestException", 0) != -1
                                                 || viewAttachErrorText.IndexOf("System.Net.Sockets.SocketException", 0) != -1
                                                 || viewAttachErrorText.IndexOf("System.Text.Json.JsonException", 0) != -1
                                                 || viewAttachErrorText.IndexOf("at System.Net.Http.HttpConnection", 0) != -1
                                                 || viewAttachErrorText.IndexOf("at System.Net.Sockets.Socket.AwaitableSocketAsyncEventArgs", 0) != -1
                                                 || viewAttachErrorText.IndexOf("Microsoft.Graph.Models.ODataErrors.ODataError:", 0) != -1
                                                 || viewAttachErrorText.IndexOf("at System.Net.Http.SocketsHttpHandler", 0) != -1
                                                 || viewAttachErrorText.IndexOf("at System.Net.Http.HttpConnectionPool", 0) != -1
                                                 || viewAttachErrorText.IndexOf("at System.Net.Http.Http", 0) != -1)
                                                {
                                                    if (!RefreshOTar())
                                                    {
                                                        LogDll.WriteErrorLog(" CopyMessageToGraphFolder: 0." + "(23946)");
                                                        // As with the other resource posts, a failed refresh
                                                        // returns null even though the message is already in
                                                        // the folder and some resources may have been
                                                        // uploaded.
                                                        return null;
                                                    }
                                                    try
                                                    {
                                                        Microsoft.Graph.Models.Attachment postedViewAttachment = await ConstantsDll.graphClientTar.Me.MailFolders
                                                            [FilePath].Messages[savedMessage.Id].Attachments.PostAsync(viewAttachment);
                                                    }
                                                    catch (Exception retryViewException)
                                                    {
                                                        string retryViewErrorText = string.Format(ConstantsDll.ERROR_FORMAT, retryViewException.ToString());
                                                        LogDll.WriteErrorLog("EXCEPTION: 0." + retryViewErrorText + " " + "(23975)");
                                                    }
                                                }
                                                pendingResult = null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception viewException)
                        {
                            // Logged only; the method still returns the created message below.
                            string viewErrorText = string.Format("{0}", viewException.ToString());
                            LogDll.WriteErrorLog("EXCEPTION: 0." + viewErrorText + " " + "(23997)");
                        }
                    }
                }
                // The created message is returned even if some or all linked resources failed to
                // upload.
                result = savedMessage;
                return result;
            }
            catch (Exception outerException)
            {
                // The outer catch covers anything not handled inside, including the unguarded year
                // read, and leads to the null return below.
                string outerErrorText = string.Format("{0}", outerException.ToString());
                LogDll.WriteErrorLog("EXCEPTION: 0." + outerErrorText + " " + "(23225)");
            }
            // Reached only after the outer catch, since the success path has already returned
            // above.
            result = null;
            return result;
        }
    }
}
