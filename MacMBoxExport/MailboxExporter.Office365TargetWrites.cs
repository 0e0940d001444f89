/*
 * Copies exported mail, contacts and calendars into a target mailbox through Microsoft Graph, with
 * the Aspose Graph client as a second path for calendars. Every Graph call goes through the shared
 * ConstantsDll.graphClient for the user ConstantsDll.targetName. CreateMSGraphObj must therefore
 * have built that client before any other method here runs. CreateMSGraphObjTar fills
 * graphClientTar, which nothing in this file reads. Messages are posted first and their
 * attachments are then uploaded to the new message's Id, one at a time, through a temp file and an
 * upload session. The contact and calendar lookups return an Id or an empty string, and the create
 * methods return a new Id; such Ids are the folderID taken by CreateSingleContact and
 * CreateEventInTarget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Graph;
using System.Threading.Tasks;
using Microsoft.Graph.Users.Item.MailFolders.Item.Messages;
using Microsoft.Graph.Users.Item.MailFolders.Item.Messages.Item.Attachments.CreateUploadSession;
using System.IO;
using Microsoft.Graph.Models.TermStore;

using Microsoft.Graph.Users.Item.Calendars.Item.Events;

using Aspose.Email.Clients.Graph;
using Microsoft.Identity.Client;
using Azure.Core;
using System.Threading;

using Aspose.Email.Clients;
using Aspose.Email.Mapi;
using Microsoft.Graph.Users;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.Contacts;

using static System.Net.Mime.MediaTypeNames;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Builds ConstantsDll.graphClient from the access token already held in
        /// ConstantsDll.result, so that result must be set first. Every Graph method in this file
        /// depends on the client this creates.
        /// </summary>
        public void CreateMSGraphObj()
        {
            try
            {
                ConstantsDll.graphClient = NewGraphClient(new CustomTokenCredential(ConstantsDll.result.AccessToken));
            }
            catch (Exception e1)
            {
                // The failure is only logged, so ConstantsDll.graphClient keeps whatever value it
                // had before, and later Graph calls are where the problem surfaces.
                string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e1);
                bool flag = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "   --<Autherize Error.>--");
            }
        }
        /// <summary>
        /// Same as CreateMSGraphObj, but it reads ConstantsDll.resultTar and writes
        /// ConstantsDll.graphClientTar. The methods below use graphClient, not this client.
        /// </summary>
        public void CreateMSGraphObjTar()
        {
            try
            {
                ConstantsDll.graphClientTar = NewGraphClient(new CustomTokenCredential(ConstantsDll.resultTar.AccessToken));
            }
            catch (Exception e2)
            {
                string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e2);
                bool flag = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "    --<Autherize Error.>--");
            }
        }

        /// <summary>
        /// Posts a copy of an Aspose message into the target user's folder. The body is sent as
        /// HTML, or as text when there is no HTML body, the message is always marked Flagged, and flag sets IsRead. Attachments are
        /// added one by one through upload sessions. Any failure before the return gives null; a
        /// failure in a single attachment upload does not.
        /// </summary>
        public async Task<Message> CreateMessageMSGraph(Aspose.Email.MailMessage mailMessage, bool flag, string folderID)
        {
            try
            {
                // Attachments are written here under their file names and deleted right after
                // their own upload. The folder is created inside the loop when needed and is not
                // removed here.
                String attachmentTempFolder = Path.Combine(Path.GetTempPath(), "restest");
                var arr = mailMessage.Attachments;
                var temparr = group(mailMessage.To);
                var temparr1 = group(mailMessage.Cc);
                var temparr2 = group(mailMessage.Bcc);

                // The body choice keys only on HtmlBody. For example, HtmlBody "" with Body "Hi"
                // gives Content "Hi" and ContentType Text, and a non-empty HtmlBody is sent as
                // HTML whatever Body holds.
                Message message = new Message
                {
                    Subject = mailMessage.Subject,
                    Body = new ItemBody
                    {
                        Content = string.IsNullOrEmpty(mailMessage.HtmlBody) ? mailMessage.Body : mailMessage.HtmlBody,
                        ContentType = string.IsNullOrEmpty(mailMessage.HtmlBody) ? BodyType.Text : BodyType.Html,
                    },
                    ToRecipients = temparr,
                    CcRecipients = temparr1,
                    BccRecipients = temparr2,
                    IsRead = flag,
                    Flag = new FollowupFlag
                    {
                        FlagStatus = FollowupFlagStatus.Flagged,
                    }

                };

                // With no attachments the single post is the whole job. Its result is returned
                // directly, and no temp folder is touched.
                if (arr.Count == 0)
                {
                    var result1 = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages
                  .PostAsync(message);
                    return result1;
                }

                // The message has to exist before any attachment, because each upload session is
                // opened against result.Id.
                var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages
                  .PostAsync(message);

                var items = arr.Select((item, index) => new
                {
                    item,
                    index
                });

                foreach (var item in items)
                {
                    var attach = item.item;
                    // The check runs on every pass, so the folder is only created once an
                    // attachment actually needs to be saved.
                    if (!System.IO.Directory.Exists(attachmentTempFolder))
                    {
                        System.IO.Directory.CreateDirectory(attachmentTempFolder);
                    }

                    if (attach.IsEmbeddedMessage == false)
                    {
                        // Path.GetFileName drops any directory part of the attachment name. For
                        // example, "docs/report.pdf" is saved as "report.pdf" in the temp folder.
                        var path = attachmentTempFolder + "\\\\" + Path.GetFileName(attach.Name);
                        attach.Save(path);
                        // The size declared to the session comes from ContentStream.Length, and
                        // the attachment keeps its original Name, not the temp file name.
                        var reqBody = new CreateUploadSessionPostRequestBody
                        {
                            AttachmentItem = new AttachmentItem
                            {
                                AttachmentType = AttachmentType.File,
                                Name = attach.Name,
                                Size = attach.ContentStream.Length
                            }
                        };
                        // Opening the session sits outside the inner try. If it throws, the outer
                        // catch logs the error and the method returns null, even though the
                        // message already exists in the folder. The temp file is then also left on
                        // disk.
                        var uploadSession = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages[result.Id].Attachments.CreateUploadSession.PostAsync(reqBody);
                        FileInfo fileInfo = new FileInfo(path);
                        // Any failure while opening the temp file or uploading is logged here.
                        // The message stays in the folder without that attachment, and the loop
                        // goes on to the next one.
                        try
                        {
                            using (var fileStream = File.OpenRead(fileInfo.FullName))
                            {
                                // The file goes up in slices of 327,680 bytes. For example, a
                                // 1,000,000-byte file is sent as three full slices and a last one
                                // of 16,960 bytes.
                                var maxChunkSize = 320 * 1024; // 320 KB
                                var largeFileUploadTask = new LargeFileUploadTask<FileAttachment>(uploadSession, fileStream, maxChunkSize);
                                var uploadResult = largeFileUploadTask.UploadAsync();
                                // Waiting here keeps the stream open until the whole upload
                                // finishes. Only then does the using block close the stream and
                                // the finally block delete the file. A failed upload surfaces from
                                // Wait and is caught below.
                                uploadResult.Wait();
                            }
                        }
                        catch (Exception e)
                        {
                            string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e);
                            bool logged = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Attachment Upload Error.>--");
                        }
                        finally
                        {
                            // This runs after both success and failure, so the temp folder does
                            // not keep uploaded or failed files.
                            File.Delete(path);
                        }

                    }
                    else
                    {
                        // An embedded message is saved with ".eml" appended to its name before it
                        // is uploaded. Its attachment name keeps the original name unchanged.
                        var path = attachmentTempFolder + "\\\\" + Path.GetFileName(attach.Name) + ".eml";
                        // For example, an embedded message named "Meeting" is written to
                        // "Meeting.eml" on disk but is uploaded with the attachment name
                        // "Meeting".
                        attach.Save(path);

                        // The declared size is still ContentStream.Length, not the length of the
                        // .eml file just written.
                        var reqBody = new CreateUploadSessionPostRequestBody
                        {
                            AttachmentItem = new AttachmentItem
                            {
                                AttachmentType = AttachmentType.File,
                                Name = attach.Name,
                                Size = attach.ContentStream.Length
                            }
                        };
                        // As in the file branch, a failure here leaves the posted message in
                        // place, while the method itself returns null.
                        var uploadSession = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages[result.Id].Attachments.CreateUploadSession.PostAsync(reqBody);
                        FileInfo fileInfo = new FileInfo(path);
                        try
                        {
                            using (var fileStream = File.OpenRead(fileInfo.FullName))
                            {
                                var maxChunkSize = 320 * 1024; // 320 KB
                                var largeFileUploadTask = new LargeFileUploadTask<FileAttachment>(uploadSession, fileStream, maxChunkSize);
                                var uploadResult = largeFileUploadTask.UploadAsync();
                                // The wait holds the stream open until the upload completes, so
                                // the delete below never races the upload.
                                uploadResult.Wait();
                            }
                        }
                        catch (Exception e)
                        {
                            string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e);
                            bool logged = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Attachment Upload Error.>--");
                        }
                        finally
                        {
                            File.Delete(path);
                        }
                    }
                }

                // This is the object returned by the first post and is not read again. It
                // describes the message as it was before any attachment was added.
                return result;
            }
            catch (Exception e5)
            {
                // Catches failures in building or posting the message, in saving an attachment and
                // in opening an upload session. Failures inside the inner try blocks never reach
                // here.
                string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e5);
                bool logged = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Create Message Error.>--");
            }
            // This is reached only through the catch above. Callers therefore see null for any
            // failure outside the per-attachment upload.
            return null;

        }

        /// <summary>
        /// Follows the same post-then-upload flow as CreateMessageMSGraph, with the same temp
        /// files, chunking and null on failure. The only difference is that the body always comes
        /// from HtmlBody and is sent as HTML.
        /// </summary>
        public async Task<Message> CreateMessageMSGraphInDraft(Aspose.Email.MailMessage mailMessage, bool flag, string folderID)
        {
            try
            {
                String attachmentTempFolder = Path.Combine(Path.GetTempPath(), "restest");
                var arr = mailMessage.Attachments;
                var temparr = group(mailMessage.To);
                var temparr1 = group(mailMessage.Cc);
                var temparr2 = group(mailMessage.Bcc);

                // There is no fallback to the plain body here. HtmlBody is sent with ContentType
                // Html even when it is null or empty.
                Message message = new Message
                {
                    Subject = mailMessage.Subject,
                    Body = new ItemBody
                    {
                        Content = mailMessage.HtmlBody,
                        ContentType = BodyType.Html,
                    },
                    ToRecipients = temparr,
                    CcRecipients = temparr1,
                    BccRecipients = temparr2,
                    IsRead = flag,
                    Flag = new FollowupFlag
                    {
                        FlagStatus = FollowupFlagStatus.Flagged,
                    }

                };

                // With no attachments, one post into folderID is the whole result.
                if (arr.Count == 0)
                {
                    var result1 = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages
                  .PostAsync(message);
                    return result1;
                }

                // The message is posted first because each upload session below needs result.Id.
                var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages
                  .PostAsync(message);

                var items = arr.Select((item, index) => new
                {
                    item,
                    index
                });

                foreach (var item in items)
                {
                    var attach = item.item;
                    if (!System.IO.Directory.Exists(attachmentTempFolder))
                    {
                        System.IO.Directory.CreateDirectory(attachmentTempFolder);
                    }

                    if (attach.IsEmbeddedMessage == false)
                    {
                        // As in CreateMessageMSGraph, only the file-name part of attach.Name is
                        // used for the temp path.
                        var path = attachmentTempFolder + "\\\\" + Path.GetFileName(attach.Name);
                        attach.Save(path);
                        var reqBody = new CreateUploadSessionPostRequestBody
                        {
                            AttachmentItem = new AttachmentItem
                            {
                                AttachmentType = AttachmentType.File,
                                Name = attach.Name,
                                Size = attach.ContentStream.Length
                            }
                        };
                        // A throw here is outside the inner try. The method then returns null,
                        // while the posted message stays in the folder.
                        var uploadSession = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages[result.Id].Attachments.CreateUploadSession.PostAsync(reqBody);
                        FileInfo fileInfo = new FileInfo(path);
                        try
                        {
                            using (var fileStream = File.OpenRead(fileInfo.FullName))
                            {
                                var maxChunkSize = 320 * 1024; // 320 KB
                                var largeFileUploadTask = new LargeFileUploadTask<FileAttachment>(uploadSession, fileStream, maxChunkSize);
                                var uploadResult = largeFileUploadTask.UploadAsync();
                                // Blocking until the upload ends keeps the stream valid for the
                                // whole upload, before the file is deleted in finally.
                                uploadResult.Wait();
                            }
                        }
                        catch (Exception e)
                        {
                            string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e);
                            bool logged = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Attachment Upload Error.>--");
                        }
                        finally
                        {
                            File.Delete(path);
                        }
                    }
                    else
                    {
                        // Embedded messages are saved with ".eml" added on disk, while the
                        // attachment name sent to Graph stays attach.Name.
                        var path = attachmentTempFolder + "\\\\" + Path.GetFileName(attach.Name) + ".eml";
                        attach.Save(path);

                        var reqBody = new CreateUploadSessionPostRequestBody
                        {
                            AttachmentItem = new AttachmentItem
                            {
                                AttachmentType = AttachmentType.File,
                                Name = attach.Name,
                                Size = attach.ContentStream.Length
                            }
                        };
                        // A failure opening the session skips the inner catch and ends the whole
                        // method with null.
                        var uploadSession = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].MailFolders[folderID].Messages[result.Id].Attachments.CreateUploadSession.PostAsync(reqBody);
                        FileInfo fileInfo = new FileInfo(path);
                        try
                        {
                            using (var fileStream = File.OpenRead(fileInfo.FullName))
                            {
                                var maxChunkSize = 320 * 1024; // 320 KB
                                var largeFileUploadTask = new LargeFileUploadTask<FileAttachment>(uploadSession, fileStream, maxChunkSize);
                                var uploadResult = largeFileUploadTask.UploadAsync();
                                uploadResult.Wait();
                            }
                        }
                        catch (Exception e)
                        {
                            string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e);
                            bool logged = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Attachment Upload Error.>--");
                        }
                        finally
                        {
                            File.Delete(path);
                        }
                    }
                }

                // This is the message as returned by its first post, without any later re-read.
                return result;
            }
            catch (Exception e5)
            {
                string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e5);
                bool logged = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Create Message Error.>--");
            }
            // This is reached only after the outer catch has logged a failure.
            return null;

        }

        /// <summary>
        /// Returns the Id of the first contact folder whose display name matches exactly, case
        /// included, or an empty string if none does. Every page of results is searched.
        /// </summary>
        public async Task<string> FindContactFolder(string name)
        {
            // GetAsync returns only the first page of contact folders. The loop below walks the
            // rest through OdataNextLink. Exceptions from Graph are not caught and reach the
            // caller.
            var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].ContactFolders
                .GetAsync();
            while (result!=null)
            {
                foreach (var item in result.Value)
                {
                    if (item.DisplayName == name)
                    {
                        return item.Id;
                    }
                }
                // A null next link ends the loop. For example, with three pages and no match, this
                // makes two further requests and then stops with result null.
                result = result.OdataNextLink == null ? null : await ConstantsDll.graphClient.Users[ConstantsDll.targetName].ContactFolders.WithUrl(result.OdataNextLink).GetAsync();
            }
           
            return "";
        }
        /// <summary>
        /// Matches a calendar by exact Name and returns its Id. Only the first page returned by
        /// GetAsync is searched. A null page or no match gives "", and Graph exceptions reach the
        /// caller.
        /// </summary>
        public async Task<string> FindCalendarFolder(string name)
        {
            var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Calendars
                .GetAsync();
            if (result != null)
            {
                foreach (var item in result.Value)
                {
                    if (item.Name == name)
                    {
                        return item.Id;
                    }
                }
            }
            return "";

        }

        /// <summary>
        /// Looks a calendar up by exact Name through ConstantsDll.clientTar. The list call is
        /// allowed one retry when the error text contains any of the listed markers. Any path that
        /// finds nothing returns "", and no exception leaves this method.
        /// </summary>
        public string FindCalendarFolderAspose(string name)
        {
            CalendarInfoCollection collection = null;
            try
            {
                collection = ConstantsDll.clientTar.ListCalendars();
            }
            catch (Exception e1)
            {
                string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e1);
                bool flag = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Find Calendar Folder Aspose Error.>--");
                // The test is a plain substring search on the formatted error text. Any message
                // containing one of these number strings or "Timeout" qualifies, wherever the
                // string appears.
                if (msgError.IndexOf("503") != -1 || msgError.IndexOf("502") != -1 || msgError.IndexOf("501") != -1 || msgError.IndexOf("500") != -1 ||
                    msgError.IndexOf("498") != -1 || msgError.IndexOf("497") != -1 || msgError.IndexOf("496") != -1 || msgError.IndexOf("495") != -1 ||
                    msgError.IndexOf("Timeout") != -1)
                {
                    try
                    {
                        // The retry happens at once, with no delay, and only once.
                        collection = ConstantsDll.clientTar.ListCalendars();
                    }
                    catch (Exception e2)
                    {
                        string msgError1 = String.Format(ConstantsDll.ERROR_FORMAT, e2);
                        bool flag2 = LogDll.WriteErrorLog("Zoho wrote: " + msgError1 + "    --<Find Calendar Folder Aspose Second Error.>--");
                        // If the retry also fails, the method gives up with "" after logging the
                        // second error.
                        return "";
                    }
                }
            }
            try
            {
                // collection is still null when the first call failed with an error text that
                // matched none of the markers. The method then falls through to "".
                if (collection!=null)
                {
                    foreach (var calendar in collection)
                    {
                        if (calendar.Name== name)
                        {
                            // The first calendar whose Name matches exactly wins, and its ItemId
                            // is returned.
                            return calendar.ItemId;
                        }

                    }
                }

            }
            catch (Exception e2)
            {
                // Errors raised while going through the collection are logged. The method then
                // returns "", as if no calendar had matched.
                string msgError = String.Format(ConstantsDll.ERROR_FORMAT, e2);
                bool flag = LogDll.WriteErrorLog("Zoho wrote: " + msgError + "  --<Find Calendar Folder Aspose Final Error.>--");
            }
            return "";
        }

        /// <summary>
        /// Posts a new contact folder on every call, without looking for an existing one. Graph
        /// exceptions are not caught and reach the caller.
        /// </summary>
        public async Task<string> CreateContactFolder(string name)
        {
            ContactFolder contactFolder = new ContactFolder()
            {
                DisplayName = name,
            };

            var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].ContactFolders
            .PostAsync(contactFolder); 
            if(result==null)
            {
                // A null response gives back the Id already held in ConstantsDll.contactFolderId
                // instead of a new one.
                return ConstantsDll.contactFolderId;
            }
            return result.Id;
        }
        /// <summary>
        /// Posts a new calendar with the given name, without checking for an existing one, and
        /// returns its Id. Graph exceptions are not caught.
        /// </summary>
        public async Task<string> CreateCandendarFolder(string name)
        {
            Calendar calendar = new Calendar()
            {
                Name = name,
            };

            var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Calendars
            .PostAsync(calendar);

            if (result==null)
            {
                // A null response falls back to the Id already held in
                // ConstantsDll.calnedarFolderId.
                return ConstantsDll.calnedarFolderId;
            }
            return result.Id;
        }
        /// <summary>
        /// Tries Graph first. The Aspose client is used only when Graph returns null, and
        /// ConstantsDll.calnedarFolderId is the last fallback. Exceptions from either client are
        /// not caught.
        /// </summary>
        public async Task<string> CreateCandendarFolderAspose(string name)
        {
            Calendar calendar = new Calendar()
            {
                Name = name,
            };

            var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Calendars
            .PostAsync(calendar);
            if (result == null)
            {
                CalendarInfo calendarInfo = new CalendarInfo()
                {
                    Name = name,
                };
                // This is a second attempt through ConstantsDll.clientTar, made only after the
                // Graph post returned nothing.
                var result2 = ConstantsDll.clientTar.CreateCalendar(calendarInfo);
                if (result2 == null)
                {
                    return ConstantsDll.calnedarFolderId;
                }
                return result2.ItemId;
            }
            // A Graph result with a null or empty Id does not go on to Aspose. It falls straight
            // back to the stored calendar Id.
            if(result.Id==null || result.Id=="")
            {
                return ConstantsDll.calnedarFolderId;
            }
            return result.Id;
        }
        /// <summary>
        /// Posts one contact either into the user's default contacts (isRoot true, folderID
        /// ignored) or into the contact folder folderID. A null contact or a failed post gives
        /// null.
        /// </summary>
        public async Task<Contact> CreateSingleContact(MapiContact mapiContact, string folderID, bool isRoot)
        {
            if(mapiContact!=null)
            {
                string[] items = (mapiContact.ElectronicAddresses.Email1?.EmailAddress ?? "").Trim().Split(new char[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string[] items1 = (mapiContact.ElectronicAddresses.Email2?.EmailAddress ?? "").Trim().Split(new char[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string[] items2 = (mapiContact.ElectronicAddresses.Email3?.EmailAddress ?? "").Trim().Split(new char[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                Contact result = new Contact();
                try
                {
                    if (items.Length > 1)
                    {
                        mapiContact.ElectronicAddresses.Email1.EmailAddress = items[0];
                    }
                    if (items1.Length > 1)
                    {
                        mapiContact.ElectronicAddresses.Email2.EmailAddress = items1[0];
                    }
                    if (items2.Length > 1)
                    {
                        mapiContact.ElectronicAddresses.Email3.EmailAddress = items2[0];
                    }
                    // The two branches send identical contact data and differ only in the
                    // endpoint, so any change to the mapping must be made in both.
                    if (!isRoot)
                    {
                        result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].ContactFolders[folderID].Contacts
                                  .PostAsync(new Contact
                                  {
                                      GivenName = mapiContact.NameInfo.GivenName,
                                      Surname = mapiContact.NameInfo.Surname,
                                      EmailAddresses = new List<EmailAddress>
                                            {
                                                new EmailAddress
                                                {
                                                    // All three EmailAddress entries are always sent,
                                                    // including those whose address and name are null
                                                    // because that slot was empty.
                                                    Address = mapiContact.ElectronicAddresses.Email1?.EmailAddress,
                                                    Name =  mapiContact.ElectronicAddresses.Email1?.DisplayName ,
                                                },
                                                new EmailAddress
                                                {
                                                    Address =mapiContact.ElectronicAddresses.Email2?.EmailAddress,
                                                    Name =  mapiContact.ElectronicAddresses.Email2?.DisplayName ,
                                                },
                                                new EmailAddress
                                                {
                                                    Address = mapiContact.ElectronicAddresses.Email3?.EmailAddress,
                                                    Name =  mapiContact.ElectronicAddresses.Email3?.DisplayName ,
                                                }
                                            },
                                      HomePhones = new List<string>()
                                            {
                                                mapiContact.Telephones.HomeTelephoneNumber,
                                            },
                                      JobTitle = mapiContact.ProfessionalInfo.Title,
                                      Initials = mapiContact.NameInfo.Initials,
                                      Generation = mapiContact.NameInfo.Generation,
                                      NickName = mapiContact.NameInfo.Nickname,
                                      CompanyName = mapiContact.ProfessionalInfo.CompanyName,
                                      Department = mapiContact.ProfessionalInfo.DepartmentName,
                                      OfficeLocation = mapiContact.ProfessionalInfo.OfficeLocation,
                                      BusinessPhones = new List<string>()
                                            {
                                                mapiContact.Telephones.BusinessTelephoneNumber,
                                            },
                                      Profession = mapiContact.ProfessionalInfo.Profession,
                                      PersonalNotes = mapiContact.PersonalInfo.Notes,
                                      MobilePhone = mapiContact.Telephones.MobileTelephoneNumber,

                                      HomeAddress = new PhysicalAddress
                                      {
                                          Street = mapiContact.PhysicalAddresses.HomeAddress.Street,
                                          City = mapiContact.PhysicalAddresses.HomeAddress.City,
                                          State = mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince,
                                          PostalCode = mapiContact.PhysicalAddresses.HomeAddress.PostalCode,
                                          CountryOrRegion = mapiContact.PhysicalAddresses.HomeAddress.Country,
                                      },
                                      BusinessAddress = new PhysicalAddress
                                      {
                                          Street = mapiContact.PhysicalAddresses.WorkAddress.Street,
                                          City = mapiContact.PhysicalAddresses.WorkAddress.City,
                                          State = mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince,
                                          PostalCode = mapiContact.PhysicalAddresses.WorkAddress.PostalCode,
                                          CountryOrRegion = mapiContact.PhysicalAddresses.WorkAddress.Country,

                                      },
                                      OtherAddress = new PhysicalAddress
                                      {
                                          Street = mapiContact.PhysicalAddresses.OtherAddress.Street,
                                          City = mapiContact.PhysicalAddresses.OtherAddress.City,
                                          State = mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince,
                                          PostalCode = mapiContact.PhysicalAddresses.OtherAddress.PostalCode,
                                          CountryOrRegion = mapiContact.PhysicalAddresses.OtherAddress.Country,

                                      },

                                  });
                    }
                    else
                    {
                        // Root branch: the same mapping as above is posted to the user's default
                        // contacts collection, and folderID is not used.
                        result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Contacts
                                  .PostAsync(new Contact
                                  {
                                      GivenName = mapiContact.NameInfo.GivenName,
                                      Surname = mapiContact.NameInfo.Surname,
                                      EmailAddresses = new List<EmailAddress>
                                            {
                                                new EmailAddress
                                                {
                                                    Address = mapiContact.ElectronicAddresses.Email1?.EmailAddress,
                                                    Name =  mapiContact.ElectronicAddresses.Email1?.DisplayName ,
                                                },
                                                new EmailAddress
                                                {
                                                    Address =mapiContact.ElectronicAddresses.Email2?.EmailAddress,
                                                    Name =  mapiContact.ElectronicAddresses.Email2?.DisplayName ,
                                                },
                                                new EmailAddress
                                                {
                                                    Address = mapiContact.ElectronicAddresses.Email3?.EmailAddress,
                                                    Name =  mapiContact.ElectronicAddresses.Email3?.DisplayName ,
                                                }
                                            },
                                      HomePhones = new List<string>()
                                            {
                                                mapiContact.Telephones.HomeTelephoneNumber,
                                            },
                                      JobTitle = mapiContact.ProfessionalInfo.Title,
                                      Initials = mapiContact.NameInfo.Initials,
                                      Generation = mapiContact.NameInfo.Generation,
                                      NickName = mapiContact.NameInfo.Nickname,
                                      CompanyName = mapiContact.ProfessionalInfo.CompanyName,
                                      Department = mapiContact.ProfessionalInfo.DepartmentName,
                                      OfficeLocation = mapiContact.ProfessionalInfo.OfficeLocation,
                                      BusinessPhones = new List<string>()
                                            {
                                                mapiContact.Telephones.BusinessTelephoneNumber,
                                            },
                                      Profession = mapiContact.ProfessionalInfo.Profession,
                                      PersonalNotes = mapiContact.PersonalInfo.Notes,
                                      MobilePhone = mapiContact.Telephones.MobileTelephoneNumber,

                                      HomeAddress = new PhysicalAddress
                                      {
                                          Street = mapiContact.PhysicalAddresses.HomeAddress.Street,
                                          City = mapiContact.PhysicalAddresses.HomeAddress.City,
                                          State = mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince,
                                          PostalCode = mapiContact.PhysicalAddresses.HomeAddress.PostalCode,
                                          CountryOrRegion = mapiContact.PhysicalAddresses.HomeAddress.Country,
                                      },
                                      BusinessAddress = new PhysicalAddress
                                      {
                                          Street = mapiContact.PhysicalAddresses.WorkAddress.Street,
                                          City = mapiContact.PhysicalAddresses.WorkAddress.City,
                                          State = mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince,
                                          PostalCode = mapiContact.PhysicalAddresses.WorkAddress.PostalCode,
                                          CountryOrRegion = mapiContact.PhysicalAddresses.WorkAddress.Country,

                                      },
                                      OtherAddress = new PhysicalAddress
                                      {
                                          Street = mapiContact.PhysicalAddresses.OtherAddress.Street,
                                          City = mapiContact.PhysicalAddresses.OtherAddress.City,
                                          State = mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince,
                                          PostalCode = mapiContact.PhysicalAddresses.OtherAddress.PostalCode,
                                          CountryOrRegion = mapiContact.PhysicalAddresses.OtherAddress.Country,

                                      },

                                  });
                    }
                }
                catch (Exception e3)
                {
                    // The warnings record the folder and the three addresses, but not the
                    // exception itself. After logging, the method returns null.
                    bool w_flag = LogDll.WriteWarningLog("Single Contact problem");
                    bool w_flag1 = LogDll.WriteWarningLog("Items1" + folderID + " " + mapiContact.ElectronicAddresses.Email1?.EmailAddress);
                    bool w_flag2 = LogDll.WriteWarningLog("Items2" + folderID + " " + mapiContact.ElectronicAddresses.Email2?.EmailAddress);
                    bool w_flag3 = LogDll.WriteWarningLog("Items3" + folderID + " " + mapiContact.ElectronicAddresses.Email3?.EmailAddress);
                    return null;

                }
                // This holds the contact as returned by the post. It is replaced on either branch,
                // so the initial empty Contact is not returned on success.
                return result;
            }
            else
            {
                return null;
            }
          
        }

        /// <summary>
        /// Skips the event when any page of the calendar's events already holds one with the
        /// same ICalUId and the same Subject. It then sets not_flag1 and returns null. Otherwise it
        /// posts the event without attendees.
        /// </summary>
        public async Task<Event> CreateEventInTarget(Event event1, string folderID)
        {
            // Looks for a duplicate across every page of the target calendar before posting. Graph
            // exceptions are not caught and reach the caller.
            var result = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Calendars[folderID].Events.GetAsync();
            while(result!=null)
            {
                foreach (var c in result.Value)
                {
                    // An event counts as a duplicate only when both ICalUId and Subject are equal.
                    // For example, the same ICalUId with a changed Subject is posted as a new
                    // event.
                    if (c.ICalUId == event1.ICalUId)
                    {
                        if (c.Subject == event1.Subject)
                        {
                            // This method only sets not_flag1 to true; the posting path does not
                            // clear it.
                            not_flag1 = true;
                            return null;
                        }
                    }

                }
                // A null OdataNextLink ends the scan. The post below then runs.
                result = result.OdataNextLink == null ? null : await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Calendars[folderID].Events.WithUrl(result.OdataNextLink).GetAsync();
            }

            // The original attendee list is kept in the attendees field, and event1 itself is
            // changed. After the call the caller's event has Attendees null, even if the post then
            // fails.
            attendees = event1.Attendees;
            event1.Attendees = null;

            // The returned Event is whatever Graph gives back for the new event in calendar
            // folderID.
            var result1 = await ConstantsDll.graphClient.Users[ConstantsDll.targetName].Calendars[folderID].Events
            .PostAsync(event1);
            return result1;
        }
    }
}
