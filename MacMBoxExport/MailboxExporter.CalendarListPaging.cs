/*
 * Reads a user's calendar list from Microsoft Graph one page at a time. GetEmails fetches the
 * first page through Users[usrCode], and GetEmailsByURL follows a page's OdataNextLink through the
 * Me path. Both use the shared ConstantsDll.graphClient. When a call fails with a token-lifetime
 * error, each method refreshes a token and retries once. Any failure it cannot recover from is
 * logged and returned as null.
 */
using Microsoft.Graph; // 用于访问 Microsoft Graph API
using System;
using System.Threading.Tasks; // 用于异步操作

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {

        /// <summary>
        /// 分页查询日历列表
        /// </summary>
        /// <param name="usrCode"></param>
        /// <returns></returns>
        public async Task<Microsoft.Graph.Models.CalendarCollectionResponse> GetEmails(string usrCode)
        {
            try
            {
                // The configuration lambda is empty, so the request uses the default query
                // options.
                return await ConstantsDll.graphClient.Users[usrCode]
                .Calendars
                .GetAsync(requestConfiguration =>
                {
                });
            }
            catch (Exception e)
            {
                String Error = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool WriteErrorLogRE = LogDll.WriteErrorLog("Graph Exception：" + Error + "（code 35065）");
                // Matching is done on the formatted exception text, and any one of these expiry or
                // not-yet-valid markers triggers the refresh path. Any other error skips the
                // refresh and reaches the final return null.
                if (Error.IndexOf("InvalidAuthenticationTokenusedLifetimeValidationFailed") != -1 || Error.IndexOf("AuthenticationToken is not yet valid") != -1 || Error.IndexOf("IDX10223") != -1 || Error.IndexOf("NotBefore") != -1 || Error.IndexOf("LifetimeValidationFailed") != -1 || Error.IndexOf("UTC now is") != -1 || Error.IndexOf("Authenticationtokenexpired") != -1)
                {
                    // If the admin token refresh fails, the method returns null at once without a
                    // retry.
                    bool RefreshAdminTokMin = RefreshAdminTok();
                    if (!RefreshAdminTokMin)
                    {
                        bool WriteErrorLogAdmin = LogDll.WriteErrorLog("Graph RefreshAdminTok false");
                        return null;
                    }
                    try
                    {
                        // This retry runs only once. If it throws again, the error is logged under
                        // a different code and control falls through to return null.
                        return await ConstantsDll.graphClient.Users[usrCode]
                        .Calendars
                        .GetAsync(requestConfiguration =>
                        {
                        });
                    }
                    catch (Exception ex)
                    {
                        string ErrorTry = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        bool WriteErrorLogCha = LogDll.WriteErrorLog("Graph Exception：" + ErrorTry + "（code 35085）");
                    }
                }
            }
            // Null stands for every unrecovered failure, so callers must check for it before
            // reading the page or its OdataNextLink.
            return null;
        }
        /// <summary>
        /// 根据上一页的下一页链接查询下一组日历列表
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public async Task<Microsoft.Graph.Models.CalendarCollectionResponse> GetEmailsByURL(Microsoft.Graph.Models.CalendarCollectionResponse response)
        {
            try
            {
                // The caller must pass a page whose OdataNextLink is set. The returned page
                // replaces the parameter and carries the next link for the following call.
                response = await ConstantsDll.graphClient.Me
                .Calendars.WithUrl(response.OdataNextLink)
                .GetAsync();
                return response;
            }
            catch (Exception e)
            {
                String Error = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool WriteErrorLogRE = LogDll.WriteErrorLog("Graph Exception：" + Error + "（code 35108）");
                // Uses the same marker check as GetEmails, but refreshes through RefreshO instead
                // of the admin token.
                if (Error.IndexOf("InvalidAuthenticationTokenusedLifetimeValidationFailed") != -1 || Error.IndexOf("AuthenticationToken is not yet valid") != -1 || Error.IndexOf("IDX10223") != -1 || Error.IndexOf("NotBefore") != -1 || Error.IndexOf("LifetimeValidationFailed") != -1 || Error.IndexOf("UTC now is") != -1 || Error.IndexOf("Authenticationtokenexpired") != -1)
                {
                    bool RefreshOMin = RefreshO();
                    if (!RefreshOMin)
                    {
                        bool WriteErrorLogOutlook = LogDll.WriteErrorLog("Graph email RefreshO false");
                        return null;
                    }
                    try
                    {
                        // The failed await never assigned response, so it still holds the previous
                        // page and its next link is requested again.
                        response = await ConstantsDll.graphClient.Me
                        .Calendars
                        .WithUrl(response.OdataNextLink)
                        .GetAsync();
                        return response;
                    }
                    catch (Exception ex)
                    {
                        String ErrorTry = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        bool WriteErrorLogOutlook = LogDll.WriteErrorLog("Graph Exception：" + ErrorTry + "（code 35129）");
                    }
                }
            }
            // Null here means the next page could not be fetched, not that the calendar list has
            // ended.
            return null;
        }

    }
}
