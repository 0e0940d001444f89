/*
 * These methods read Microsoft Graph data through the shared ConstantsDll.graphClient: the next
 * page of a message's attachments, or up to 25 calendars, sorted by name, for the signed-in
 * account or for a given user. Each one follows the same pattern. It makes one request, and on
 * failure it formats and logs the exception. If the formatted text holds a token or authentication
 * marker, it refreshes the token and retries once. On any other failure, a failed refresh or a
 * failed retry, it returns null.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Kiota.Abstractions;
using Microsoft.Identity.Client;
using Microsoft.Graph.Me.SendMail;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Me.MailFolders.Item.Messages;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the page after att_collection. The caller must pass the page it has just read,
        /// because WithUrl sends the request to that page's next link and the result replaces the
        /// argument.
        /// </summary>
        public async Task<AttachmentCollectionResponse> GetAttachments(string userId, string messageId, AttachmentCollectionResponse att_collection)
        {
            try
            {
                // A null att_collection throws here and is caught below. That text holds none of
                // the markers, so the method returns null without refreshing.
                att_collection = await ConstantsDll.graphClient.Users[userId].Messages[messageId].Attachments.WithUrl(att_collection.OdataNextLink).GetAsync();
                return att_collection;
            }
            catch (Exception ex)
            {
                String msg_str = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                Boolean retVal = LogDll.WriteErrorLog("\n\n\n Exception Trace : \n\n" + msg_str + "\n\n\n");
                // Each test is a plain substring search on the formatted exception. One hit on any
                // marker makes the whole condition false and moves on to the refresh. For example,
                // text containing "AADSTS" fails the second test and skips this return.
                if ((msg_str.IndexOf("AuthenticationFailed") == -1) &&
                    (msg_str.IndexOf("AADSTS") == -1) &&
                    (msg_str.IndexOf("MsalClientException") == -1) &&
                    (msg_str.IndexOf("MsalServiceException") == -1) &&
                    (msg_str.IndexOf("ErrorAcquiringTokenSilentlyAsync") == -1) &&
                    (msg_str.IndexOf("ErrorAcquiringTokenAsync") == -1) &&
                    (msg_str.IndexOf("ExpiredAccessToken") == -1) &&
                    (msg_str.IndexOf("AccessTokenExpired") == -1))
                {
                    return null;
                }

                // The attachment path refreshes through RefreshAdminTok, while both calendar
                // methods use RefreshO.
                if (!RefreshAdminTok())
                {
                    retVal = LogDll.WriteErrorLog("\n\n\n Access Token Refresh Failed \n\n\n");
                    return null;
                }

                // Only one retry is made, and a second failure does not trigger another refresh.
                try
                {
                    // The first assignment threw, so att_collection still holds the caller's page
                    // and the retry asks for the same next link.
                    att_collection = await ConstantsDll.graphClient.Users[userId].Messages[messageId].Attachments.WithUrl(att_collection.OdataNextLink).GetAsync();
                    return att_collection;
                }
                catch (Exception ex1)
                {
                    String msg_1_str = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                    retVal = LogDll.WriteErrorLog("\n\n\n Exception Trace : \n\n" + msg_1_str + "\n\n\n");
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads calendars through Me, so the result belongs to the account behind the client's
        /// token rather than a named user.
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendarsCAPI()
        {
            try
            {
                var calendars = await ConstantsDll.graphClient.Me.Calendars.GetAsync((requestConfiguration) =>
                {
                    // Sort by display name
                    requestConfiguration.QueryParameters.Orderby = new string[] { "name"};

                    // Get at most 25 results
                    requestConfiguration.QueryParameters.Top = 25;

                });
                // Holds at most 25 calendars. This method does not follow any further page link.
                return calendars;
            }
            catch (Exception ex)
            {
                String msg_str = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("\n\n\n Exception Trace : \n\n" + msg_str + "\n\n\n");
                if ((msg_str.IndexOf("AuthenticationFailed") == -1) &&
                    (msg_str.IndexOf("AADSTS") == -1) &&
                    (msg_str.IndexOf("MsalClientException") == -1) &&
                    (msg_str.IndexOf("MsalServiceException") == -1) &&
                    (msg_str.IndexOf("ErrorAcquiringTokenSilentlyAsync") == -1) &&
                    (msg_str.IndexOf("ErrorAcquiringTokenAsync") == -1) &&
                    (msg_str.IndexOf("ExpiredAccessToken") == -1) &&
                    (msg_str.IndexOf("AccessTokenExpired") == -1))
                {
                    return null;
                }

                // A false return from the refresh ends the call with null after logging.
                if (!RefreshO())
                {
                    Boolean retVal = LogDll.WriteErrorLog("\n\n\n Access Token Refresh Failed \n\n\n");
                    return null;
                }

                try
                {
                    // The retry repeats the first request with the same ordering and page size.
                    var calendars = await ConstantsDll.graphClient.Me.Calendars.GetAsync((requestConfiguration) =>
                    {
                        // Sort by display name
                        requestConfiguration.QueryParameters.Orderby = new string[] { "name" };

                        // Get at most 25 results
                        requestConfiguration.QueryParameters.Top = 25;
                    });
                    return calendars;
                }
                catch (Exception ex1)
                {
                    String msg_1_str = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                    LogDll.WriteErrorLog("\n\n\n Exception Trace : \n\n" + msg_1_str + "\n\n\n");
                }
                // Reached only when the retry itself throws.
                return null;
            }
        }

        /// <summary>
        /// Works like GetCalendarsCAPI but addresses the mailbox of userId, and it has the same
        /// 25-item, name-ordered limit.
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendars(string userId)
        {
            try
            {
                var calendars = await ConstantsDll.graphClient.Users[userId].Calendars.GetAsync((requestConfiguration) =>
                {
                    // Sort by display name
                    requestConfiguration.QueryParameters.Orderby = new string[] { "name" };

                    // Get at most 25 results
                    requestConfiguration.QueryParameters.Top = 25;

                });
                return calendars;
            }
            catch (Exception ex)
            {
                String msg_str = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("\n\n\n Exception Trace : \n\n" + msg_str + "\n\n\n");
                if ((msg_str.IndexOf("AuthenticationFailed") == -1) &&
                    (msg_str.IndexOf("AADSTS") == -1) &&
                    (msg_str.IndexOf("MsalClientException") == -1) &&
                    (msg_str.IndexOf("MsalServiceException") == -1) &&
                    (msg_str.IndexOf("ErrorAcquiringTokenSilentlyAsync") == -1) &&
                    (msg_str.IndexOf("ErrorAcquiringTokenAsync") == -1) &&
                    (msg_str.IndexOf("ExpiredAccessToken") == -1) &&
                    (msg_str.IndexOf("AccessTokenExpired") == -1))
                {
                    return null;
                }

                // Token failures here are refreshed with RefreshO, the same as the signed-in
                // calendar path.
                if (!RefreshO())
                {
                    Boolean retVal = LogDll.WriteErrorLog("\n\n\n Access Token Refresh Failed \n\n\n");
                    return null;
                }

                try
                {
                    var calendars = await ConstantsDll.graphClient.Users[userId].Calendars.GetAsync((requestConfiguration) =>
                    {
                        // Sort by display name
                        requestConfiguration.QueryParameters.Orderby = new string[] { "name" };

                        // Get at most 25 results
                        requestConfiguration.QueryParameters.Top = 25;

                    });
                    return calendars;
                }
                catch (Exception ex1)
                {
                    String msg_1_str = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                    // The "Exception Trace 1" label marks a retry failure in the log, separate
                    // from the first attempt's trace.
                    Boolean retVal = LogDll.WriteErrorLog("\n\n\n Exception Trace 1 : \n\n" + msg_1_str + "\n\n\n");
                }
                return null;
            }
        }
    }
}
