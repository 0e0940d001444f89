/*
 * Wraps Microsoft Graph SDK requests for calendars, calendar events, message attachments, contacts
 * and mail folders. It also holds two token refresh calls, a conversion of a Graph message to an
 * Aspose.Email MAPI message, and two osascript probes of Safari's first window. Most Graph methods
 * come in pairs: one addresses the client's own user through Me or a mailbox set in ConstantsDll,
 * and an Admin variant addresses an explicit user id through Users[uID]. Paged listings pair a
 * first-page call with a NextPage call that takes the previous response. Most Graph methods catch
 * failures, log them through LogDll.WriteErrorLog and return null, false or a ConstantsDll marker,
 * so callers must check the result rather than catch.
 */
using System.Threading;
using Aspose.Email;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;
using Process = System.Diagnostics.Process;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Lists the calendars of user uID through the app client and asks Graph for only each
        /// calendar's Id, which keeps the response small. On any exception the error is logged and
        /// null is returned, so a null result means the request failed, not that the user has no
        /// calendars.
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendarFoldersRootAdmin(string uID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Users[uID].Calendars.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "Id" };
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";
                // Each catch in this file builds its log line the same way: a ConstantsDll
                // template formats the exception, fixed prefix and suffix fragments wrap it, and
                // LogDll.WriteErrorLog writes it. The returned flag is not read.
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            // Reached only after a logged failure, because a successful request returns from
            // inside the try.
            return null;
        }

        /// <summary>
        /// Fetches the next page of calendars for the client's signed-in user (Me) by passing the
        /// previous response's OdataNextLink to WithUrl. The Select still asks for Id only.
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendarFoldersRootNextPage(CalendarCollectionResponse calendarCollectionResponse)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Me.Calendars.WithUrl(calendarCollectionResponse.OdataNextLink).GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "Id" };
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);

            }
            return null;
        }

        /// <summary>
        /// Takes a previous page and a user id, and issues the same Id-only calendar listing
        /// against Users[uID].
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendarFoldersRootNextPageAdmin(CalendarCollectionResponse calendarCollectionResponse, string uID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Users[uID].Calendars.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "Id" };
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Reads the events of one calendar of the signed-in user, selecting only creation time,
        /// subject and Id. Count = true adds $count to the request so the response can carry the
        /// total number of events. Unlike GetCalendarsFromFolders, no filter or page size is
        /// applied.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarsFromFoldersRead(string folderID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Me.Calendars[folderID].Events.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "createdDateTime", "Subject", "Id" };
                    requestConfiguration.QueryParameters.Count = true;
                });

            }
            catch (Exception ex)
            {
                string STR1 = "";
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Fetches the first page of a calendar's events for the signed-in user. The shared
        /// ConstantsDll.Filter narrows the events, and a page size parsed from
        /// ConstantsDll.CONSTEIGHTVAL limits the page.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarsFromFolders(string folderID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Me.Calendars[folderID].Events.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "createdDateTime", "Subject", "Id" };
                    requestConfiguration.QueryParameters.Filter = ConstantsDll.Filter;
                    // Int32.Parse throws if the constant is not a plain integer. That exception
                    // lands in the catch below, so the call is logged and returns null instead of
                    // failing the caller.
                    requestConfiguration.QueryParameters.Top = Int32.Parse(ConstantsDll.CONSTEIGHTVAL);
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Does the same as GetCalendarsFromFoldersRead, with $count and no filter, but for user
        /// uID through the app client.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarsFromFoldersAdminRead(string folderID, string uID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Users[uID].Calendars[folderID].Events.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "createdDateTime", "Subject", "Id" };
                    requestConfiguration.QueryParameters.Count = true;
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Admin form of GetCalendarsFromFolders, with the same filter, fields and page size, sent
        /// against Users[uID].
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarsFromFoldersAdmin(string folderID, string uID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Users[uID].Calendars[folderID].Events.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "createdDateTime", "Subject", "Id" };
                    requestConfiguration.QueryParameters.Filter = ConstantsDll.Filter;
                    requestConfiguration.QueryParameters.Top = Int32.Parse(ConstantsDll.CONSTEIGHTVAL);
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Continues a filtered event listing. WithUrl takes the request URL from ev.OdataNextLink,
        /// and folderID only roots the request builder. The same select, filter and top options are
        /// passed again.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarsFromFoldersNextPage(EventCollectionResponse ev, string folderID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Me.Calendars[folderID].Events.WithUrl(ev.OdataNextLink).GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "createdDateTime", "Subject", "Id" };
                    requestConfiguration.QueryParameters.Filter = ConstantsDll.Filter;
                    requestConfiguration.QueryParameters.Top = Int32.Parse(ConstantsDll.CONSTEIGHTVAL);
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Takes the previous page, a calendar id and a user id, and requests the filtered events
        /// of that calendar for user uID through the app client.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarsFromFoldersNextPageAdmin(EventCollectionResponse ev, string folderID, string uID)
        {
            try
            {
                return await ConstantsDll.graphAppClient.Users[uID].Calendars[folderID].Events.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Select = new string[] { "createdDateTime", "Subject", "Id" };
                    requestConfiguration.QueryParameters.Filter = ConstantsDll.Filter;
                    requestConfiguration.QueryParameters.Top = Int32.Parse(ConstantsDll.CONSTEIGHTVAL);
                });
            }
            catch (Exception ex)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Asks ConstantsDll.tokenProvider for a refreshed access token for the source side, then
        /// writes LIBRARYCLASSIDA into ConstantsDll.iAsyncThreadRet.
        /// </summary>
        public void RefreshGraphSourceToken(string strUserEmailAdd)
        {
            try
            {
                AccessParameters AccessParams = new AccessParameters();
                AccessParams.TenantId = ConstantsDll.DT;
                AccessParams.ClientId = ConstantsDll.DC;
                AccessParams.ClientSecret = ConstantsDll.TC;
                AccessParams.UserId = "";
                // The call yields a string directly, so the refresh has finished before the method
                // goes on.
                string accessToken = ConstantsDll.tokenProvider.GetRefreshAccessTokenAsync();

            }
            catch (Exception ex)
            {
                string STR1 = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.TWENTYTHREE;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            // This line sits after the try/catch, so the completion marker is written whether the
            // refresh succeeded or was logged as a failure. A reader of iAsyncThreadRet can tell
            // this call finished but not whether it worked.
            ConstantsDll.iAsyncThreadRet = LIBRARYCLASSIDA;
        }

        /// <summary>
        /// Target-side twin of RefreshGraphSourceToken. It uses ConstantsDll.tokenProviderTar, logs
        /// with a different suffix fragment, and writes LIBRARYCLASSIDB as its completion marker.
        /// </summary>
        public void RefreshGraphTarToken(string strUserEmailAdd)
        {
            try
            {
                AccessParameters AccessParams = new AccessParameters();
                AccessParams.TenantId = ConstantsDll.DT;
                AccessParams.ClientId = ConstantsDll.DC;
                AccessParams.ClientSecret = ConstantsDll.TC;
                AccessParams.UserId = "";
                string accessToken = ConstantsDll.tokenProviderTar.GetRefreshAccessTokenAsync();


            }
            catch (Exception ex)
            {
                string STR1 = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.TWENTYFOUR;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            // Written on both success and failure, like the source-side marker.
            ConstantsDll.iAsyncThreadRet = LIBRARYCLASSIDB;
        }


        /// <summary>
        /// Fills an Aspose MailMessage with the sender, subject, To, CC, Bcc, body and sent date of
        /// a Graph Message, then converts it to a MAPI message. There is no try block, so a null
        /// From, recipient list or Body throws to the caller.
        /// </summary>
        public Aspose.Email.Mapi.MapiMessage MessageToMapiMessage(Message message)
        {
            Aspose.Email.MailMessage msg1 = new Aspose.Email.MailMessage();
            Microsoft.Graph.Models.EmailAddress address1 = message.From.EmailAddress;
            Aspose.Email.MailAddress from = new Aspose.Email.MailAddress(address1.Address, address1.Name);
            msg1.From = from;
            msg1.Subject = message.Subject;

            // Recipients
            Aspose.Email.MailAddressCollection Tolist = new Aspose.Email.MailAddressCollection();
            foreach (var to in message.ToRecipients)
            {
                Aspose.Email.MailAddress add1 = new Aspose.Email.MailAddress(to.EmailAddress.Address, to.EmailAddress.Name);
                Tolist.Add(add1);
            }
            msg1.To = Tolist;

            // A fresh collection is made for each header, so To, CC and Bcc stay separate even
            // though the variable is reused.
            Tolist = new Aspose.Email.MailAddressCollection();
            foreach (var cc in message.CcRecipients)
            {
                Aspose.Email.MailAddress add1 = new Aspose.Email.MailAddress(cc.EmailAddress.Address, cc.EmailAddress.Name);
                Tolist.Add(add1);
            }
            msg1.CC = Tolist;

            Tolist = new Aspose.Email.MailAddressCollection();
            //  Bcc
            foreach (var bcc in message.BccRecipients)
            {
                Aspose.Email.MailAddress add1 = new Aspose.Email.MailAddress(bcc.EmailAddress.Address, bcc.EmailAddress.Name);
                Tolist.Add(add1);
            }
            msg1.Bcc = Tolist;
            // Message body
            if (message.Body.ContentType == BodyType.Html)
                msg1.SetHtmlBody(message.Body.Content);
            // Html and Text are tested separately, so a null content type leaves the MailMessage
            // body unset.
            if (message.Body.ContentType == BodyType.Text)
                msg1.Body = message.Body.Content;

            // A missing SentDateTime becomes default(DateTimeOffset), so the message gets the
            // minimum DateTime value instead of an error.
            msg1.Date = message.SentDateTime.GetValueOrDefault().DateTime;
            // UnicodeFormat asks Aspose to write the MAPI string properties as Unicode.
            return Aspose.Email.Mapi.MapiMessage.FromMailMessage(msg1, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
        }

        /// <summary>
        /// Posts a contact to the contacts of a mailbox fixed in this call, through the source
        /// client. It returns the created contact as Graph sends it back, or null after a logged
        /// failure.
        /// </summary>
        public async Task<Contact> CreateContact(string folder, Contact con)
        {
            try
            {

                return await ConstantsDll.graphSourceClient.Users["mailbox.user@tenant.example"].Contacts.PostAsync(con);
            }
            catch (Exception e)
            {
                string STR1 = "";
                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Lists the attachments of message id in the mailbox named by ConstantsDll.folderEmailId,
        /// through the source client. The OData filter keeps attachments that are not inline and
        /// whose contentId is null. The microsoft.graph.fileAttachment cast lets contentId be
        /// tested on the file-attachment subtype, so attachments referenced by a content id are
        /// left out.
        /// </summary>
        public async Task<AttachmentCollectionResponse> GetAtt(string id)
        {
            try
            {
                var filter = "isInline eq false and microsoft.graph.fileAttachment/contentId eq null";
                return await ConstantsDll.graphSourceClient.Users[ConstantsDll.folderEmailId].Messages[id].Attachments.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Filter = filter;
                });
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Applies the same attachment filter to message id of user Uid, through the app client
        /// instead of the source client.
        /// </summary>
        public async Task<AttachmentCollectionResponse> GetAttAdmin(string id, string Uid)
        {
            try
            {
                var filter = "isInline eq false and microsoft.graph.fileAttachment/contentId eq null";
                return await ConstantsDll.graphAppClient.Users[Uid].Messages[id].Attachments.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Filter = filter;
                });
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Requests the next page of the filtered attachment list from the previous response's
        /// OdataNextLink, passing the filter again.
        /// </summary>
        public async Task<AttachmentCollectionResponse> GetAttNext(AttachmentCollectionResponse attachmentCollection, string id)
        {
            try
            {
                var filter = "isInline eq false and microsoft.graph.fileAttachment/contentId eq null";
                return await ConstantsDll.graphSourceClient.Users[ConstantsDll.folderEmailId].Messages[id].Attachments.WithUrl(attachmentCollection.OdataNextLink).GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Filter = filter;
                });
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Takes a previous page, a message id and a user id, and requests the filtered attachment
        /// list for that message of user Uid through the source client.
        /// </summary>
        public async Task<AttachmentCollectionResponse> GetAttNextAdmin(AttachmentCollectionResponse attachmentCollection, string id, string Uid)
        {
            try
            {
                var filter = "isInline eq false and microsoft.graph.fileAttachment/contentId eq null";
                return await ConstantsDll.graphSourceClient.Users[Uid].Messages[id].Attachments.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Filter = filter;
                });
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        /// <summary>
        /// Fetches one attachment by message id and attachment id from a mailbox fixed in this
        /// call. The result has the base Attachment type, which the caller can test for a concrete
        /// subtype such as FileAttachment.
        /// </summary>
        public async Task<Microsoft.Graph.Models.Attachment> GetAttFromID(string MessId, string AttId)
        {
            try
            {
                return await ConstantsDll.graphSourceClient.Users["mailbox.user@tenant.example"].Messages[MessId].Attachments[AttId].GetAsync();
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return null;
        }

        public async Task<bool> DeleteAtt(string MessId, string AttId)
        {
            try
            {
                return false;
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return false;
        }

        public async Task<bool> DeleteAttAdmin(string MessId, string AttId, string Uid)
        {
            try
            {
                return false;
            }
            catch (Exception e)
            {
                string STR1 = "";

                STR1 = String.Format(ConstantsDll.TWENTYFOUR, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.STR3;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }
            return false;
        }

        /// <summary>
        /// Runs osascript to count the tabs of Safari's first window and reports whether that count
        /// is above zero. There is no try block, so a failure to start osascript reaches the
        /// caller.
        /// </summary>
        public bool IsSafariTabOpen()
        {
            using (var process = Process.Start(new ProcessStartInfo
            {
                FileName = "osascript",
                Arguments = "-e 'tell application \"Safari\" to count tabs of window 1'",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            }))
            {
                // Wait a short time for the process to start
                Thread.Sleep(1000);

                // Read the output
                var output = process.StandardOutput.ReadToEnd();
                // ReadToEnd above has already drained stdout, so this only waits for the process
                // to end.
                process.WaitForExit();

                // Output such as "3" plus a newline trims to 3 and gives true. Empty or
                // non-numeric output, as when the script fails, gives false, and so does a count
                // of 0.
                return int.TryParse(output.Trim(), out int count) && count > 0;
            }
        }

        /// <summary>
        /// Returns the URLs of every tab in Safari's first window, or null after a logged failure.
        /// The script text is passed to osascript as -e "..." with its inner quotes escaped as \",
        /// so the whole script reaches osascript as one argument.
        /// </summary>
        public string[] GetSafariTabUrls()
        {
            try
            {
                // Construct the AppleScript command
                string appleScriptCommand = $"tell application {("\"") + "Safari" + ("\"")} to get URL of every tab of window 1";

                // Create a new process to execute the AppleScript command
                using Process process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "osascript",
                        Arguments = $"{"-e " + ("\"")}{appleScriptCommand.Replace("\"", "\\\"")}{("\"")}",
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    }
                };

                // Start the process and capture the output
                bool ret1 = process.Start();
                // Reading stdout to the end before WaitForExit lets osascript finish writing
                // without the redirected pipe filling up.
                string output = process.StandardOutput.ReadToEnd();
                // osascript prints the list as items joined by ", ". Splitting on that separator
                // with RemoveEmptyEntries turns "a, b" into two URLs and empty output into an
                // empty array.
                process.WaitForExit();

                // Split the output into individual URLs

                return output.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception e)
            {
                string STR1 = String.Format(ConstantsDll.ERROR_FORMAT, e);
                STR1 = ConstantsDll.STR1 + STR1 + ConstantsDll.TWENTYFOUR1;
                bool retFlag;
                retFlag = LogDll.WriteErrorLog(STR1);
            }

            // Reached only after an exception has been logged.
            return null;
        }

        /// <summary>
        /// Checks that a mail folder of user Uid can be fetched and returns the id string the fetch
        /// used, or ConstantsDll.CONSTRETNULL on any failure. The folder id is first wrapped in
        /// quote fragments from ConstantsDll. Ids that contain certain characters are first
        /// resolved through a raw Graph query.
        /// </summary>
        public async Task<string> FolderExistAdmin(string dir, string Uid, string Fid)
        {
            // FID starts as a single quote fragment and is completed below. Fid is then rebuilt as
            // FID wrapped in a second pair of fragments. That wrapped form is what the lookup uses
            // and what is returned.
            string FID = ConstantsDll.constSingleQuote;
            try
            {
                FID += Fid + ConstantsDll.constSingleQuote3;
                Fid = ConstantsDll.constSingleQuote2 + FID + ConstantsDll.constSingleQuote2;

                // Ids containing the CONSTPLUS or CONSTEQUAL fragment take a detour: a raw Graph
                // GET is assembled from ConstantsDll pieces and sent with ConstantsDll.token, and
                // an id found in its JSON replaces the wrapped one.
                if (Fid.ToLower().Contains(ConstantsDll.CONSTPLUS) == true || Fid.ToLower().Contains(ConstantsDll.CONSTEQUAL) == true)
                {

                    string requestUrl1 = ConstantsDll.client.BaseAddress1 + ConstantsDll.CONSTUSERS + Uid + ConstantsDll.CONSTMAILFOLDERS + Fid + ConstantsDll.CONSTMESSAGES + ConstantsDll.folderEmailId1 + ConstantsDll.CONSTEIGHTVAL;
                    string ret = await GraphServicesClass.QueryGraph(requestUrl1, ConstantsDll.token, ConstantsDll.REQGET);
                    // An empty response skips the replacement and keeps the wrapped input id.
                    if (ret.Length > ConstantsDll.LENGTHZERO)
                    {
                        ret = ret.Replace(ConstantsDll.CONSTATODATA, ConstantsDll.CONSTATODATA1);

                        // Deserialization works on the rewritten text. A JSON literal null gives a
                        // null db, so the db.ID access then throws into the catch and CONSTRETNULL
                        // is returned.
                        Base64ToString db = System.Text.Json.JsonSerializer.Deserialize<Base64ToString>(ret);
                        // Only a non-null ID replaces the id; the new id is wrapped in the same
                        // quote fragments as the input one was.
                        if (db.ID != null)
                        {
                            Fid = System.Web.HttpUtility.UrlEncode(db.ID);
                            FID = ConstantsDll.constSingleQuote + db.ID + ConstantsDll.constSingleQuote3;
                            Fid = ConstantsDll.constSingleQuote2 + FID + ConstantsDll.constSingleQuote2;
                        }
                    }
                }

                // The folder fetch acts as an existence test. Its result is not used, but if Graph
                // rejects the id the exception is caught and CONSTRETNULL comes back instead of
                // Fid.
                MailFolder con = await ConstantsDll.graphAppClient.Users[Uid].MailFolders[Fid].GetAsync(requestConfiguration =>
               {
                   requestConfiguration.QueryParameters.Select = new string[] { "DisplayName", "Id", "UnreadItemCount" };
               });
                return Fid;
            }
            catch (Exception)
            {
                // Every failure here, from the raw query, the deserialization or the folder fetch,
                // becomes this marker without being logged, unlike the other Graph methods in this
                // file.
                return ConstantsDll.CONSTRETNULL;
            }
        }
    }
}
