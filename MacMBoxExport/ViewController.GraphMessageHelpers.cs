/*
 * Converts a Microsoft Graph message into an Aspose MailMessage, and holds two small UI helpers
 * for the macOS view controller. MessageToMessage fills the caller's MailMessage in place, copying
 * body, To, Cc, Bcc, sender, reply-to addresses, received date and file attachments, then returns
 * true. ChangeColumnName relabels columns of Tab4Table, and BringWindowFront activates the
 * application.
 */
using System;
using System.IO;
using Aspose.Email;
using AppKit;
using Foundation;
using Microsoft.Graph.Models;
using Attachment = Aspose.Email.Attachment;
using Recipient = Microsoft.Graph.Models.Recipient;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        public bool MessageToMessage(Message message, ref MailMessage mailMessage)
        {
            // Only HTML and plain text bodies are copied; any other body type leaves the body
            // untouched.
            switch (message.Body.ContentType)
            {
                case BodyType.Html:
                    // Set HTML body
                    mailMessage.SetHtmlBody(message.Body.Content, true);
                    break;
                case BodyType.Text:
                    // Set the text body
                    mailMessage.Body = message.Body.Content;
                    break;
            }
            foreach (Recipient to in message.ToRecipients)
            {
                var to2 = new MailAddress(to.EmailAddress.Address, to.EmailAddress.Name);
                mailMessage.To.Add(to2);
            }
            foreach (Recipient cc in message.CcRecipients)
            {
                var copyTo = new MailAddress(cc.EmailAddress.Address, cc.EmailAddress.Name);
                mailMessage.CC.Add(copyTo);
            }
            foreach (Recipient bcc in message.BccRecipients)
            {
                var copyTo = new MailAddress(bcc.EmailAddress.Address, bcc.EmailAddress.Name);
                mailMessage.Bcc.Add(copyTo);
            }
            var from = new MailAddress(message.From.EmailAddress.Address, message.From.EmailAddress.Name);
            mailMessage.From = from;
            foreach (Recipient replyTo in message.ReplyTo)
            {
                var replyToList = new MailAddress(replyTo.EmailAddress.Address, replyTo.EmailAddress.Name);
                mailMessage.ReplyToList.Add(replyToList);
            }
            // A missing received time becomes DateTimeOffset.MinValue, and taking .DateTime keeps
            // the clock time while dropping the offset.
            DateTimeOffset receivedDatetime = message.ReceivedDateTime ?? DateTimeOffset.MinValue;
            mailMessage.Date = receivedDatetime.DateTime;

            Aspose.Email.Mime.ContentType mimeType = new Aspose.Email.Mime.ContentType();
            foreach (Microsoft.Graph.Models.Attachment att in message.Attachments)
            {
                mimeType.MediaType = att.ContentType;
                // Only file attachments that carry bytes are copied; any other attachment kind, or
                // one without content, is skipped.
                if (!(att is FileAttachment fileAtt) || fileAtt.ContentBytes == null) continue;
                Attachment aspAttachment = new Attachment(new MemoryStream(fileAtt.ContentBytes), att.Name, att.ContentType);
                mailMessage.AddAttachment(aspAttachment);
            }
            return true;
        }

        public void ChangeColumnName(string name1, string name2)
        {
            // Columns are picked by position, so the table needs at least four: indexes 2 and 3
            // are the third and fourth columns.
            NSTableColumn[] col = Tab4Table.TableColumns();
            col[2].Title = name1;
            col[3].Title = name2;
        }

        public void BringWindowFront()
        {
            // Passing true activates the app even while another app is frontmost.
            NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
        }
    }
}
