/*
 * Fetches the next page of events for one calendar in Microsoft Graph by following the
 * OdataNextLink of the page passed in. One variant reads the signed-in user's calendar and the
 * other reads a named user's calendar. If a call fails and the logged error text matches any of
 * several authentication markers, the matching token refresh runs and the same request is tried
 * once more. Any failure ends in null after logging.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the page after _EveList for the signed-in user, or null if the fetch fails, the
        /// token cannot be refreshed, or the retry also fails.
        /// </summary>
        async Task<EventCollectionResponse> RecursiveFLGetExch(string calId, EventCollectionResponse _EveList)
        {
            try
            {
                // WithUrl sends the request to the next-link URL as it stands, so _EveList must be
                // non-null and carry that link.
                _EveList = await ConstantsDll.graphClient.Me.Calendars[calId].Events.WithUrl(_EveList.OdataNextLink).GetAsync();
                return _EveList;
            }
            catch (Exception e)
            {
                string pTh = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool ret = LogDll.WriteErrorLog("RecursiveFLGetExch - ERROR- [[" + pTh + "]]");
                // The check runs on the whole formatted error text, so a match on any one marker
                // is enough to treat the failure as an authentication problem.
                if (pTh.IndexOf(ConstantsDll.ELEVEN.ToString()) >= 0 || pTh.IndexOf(ConstantsDll.code_string) >= 0 || pTh.IndexOf(ConstantsDll.code_InvalidAuthenticationToken) >= 0 || pTh.IndexOf(ConstantsDll.message_CompactToken) >= 0 || pTh.IndexOf(ConstantsDll.message_JWT) >= 0 || pTh.IndexOf(ConstantsDll.message_401) >= 0 || pTh.IndexOf(ConstantsDll.message_Unauthorized) >= 0 || pTh.IndexOf(ConstantsDll.message_000) >= 0 || pTh.IndexOf(ConstantsDll.message_CannotBeCreated) >= 0)
                {
                    if (!RefreshO())
                    {
                        bool ret1 = LogDll.WriteErrorLog("RecursiveFLGetExch - Invalid Authentication Token (Client token), unable to Refresh Token. ");
                        // Callers get null as the only sign of failure, with no exception raised.
                        return null;
                    }
                    else
                    {
                        try
                        {
                            // _EveList was not reassigned when the first call threw, so this
                            // retries the same next link.
                            _EveList = await ConstantsDll.graphClient.Me.Calendars[calId].Events.WithUrl(_EveList.OdataNextLink).GetAsync();
                            return _EveList;
                        }
                        catch (Exception e2)
                        {
                            string pTh2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                            // A second failure is only logged, and control falls through to return
                            // null, so there is at most one retry.
                            bool ret2 = LogDll.WriteErrorLog("RecursiveFLGetExch - ERROR- [[" + pTh2 + "]]");
                        }
                    }
                }
                // Errors that match no marker return null without a refresh or retry.
                return null;
            }
        }

        /// <summary>
        /// Same flow as RecursiveFLGetExch, but it reads UserPrin's calendar and refreshes through
        /// RefreshAdminTok.
        /// </summary>
        async Task<EventCollectionResponse> RecursiveFLGetExchAdmin(string UserPrin, string calId, EventCollectionResponse _EveList)
        {
            try
            {
                _EveList = await ConstantsDll.graphClient.Users[UserPrin].Calendars[calId].Events.WithUrl(_EveList.OdataNextLink).GetAsync();
                return _EveList;
            }
            catch (Exception e)
            {
                string pTh = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool ret = LogDll.WriteErrorLog("RecursiveFLGetExchAdmin - ERROR- [[" + pTh + "]]");
                if (pTh.IndexOf(ConstantsDll.ELEVEN.ToString()) >= 0 || pTh.IndexOf(ConstantsDll.code_string) >= 0 || pTh.IndexOf(ConstantsDll.code_InvalidAuthenticationToken) >= 0 || pTh.IndexOf(ConstantsDll.message_CompactToken) >= 0 || pTh.IndexOf(ConstantsDll.message_JWT) >= 0 || pTh.IndexOf(ConstantsDll.message_401) >= 0 || pTh.IndexOf(ConstantsDll.message_Unauthorized) >= 0 || pTh.IndexOf(ConstantsDll.message_000) >= 0 || pTh.IndexOf(ConstantsDll.message_CannotBeCreated) >= 0)
                {
                    if (!RefreshAdminTok())
                    {
                        bool ret1 = LogDll.WriteErrorLog("RecursiveFLGetExchAdmin - Invalid Authentication Token (Client token), unable to Refresh Token. ");
                        return null;
                    }
                    else
                    {
                        try
                        {
                            // This repeats the same next-link request once after a successful
                            // refresh.
                            _EveList = await ConstantsDll.graphClient.Users[UserPrin].Calendars[calId].Events.WithUrl(_EveList.OdataNextLink).GetAsync();
                            return _EveList;
                        }
                        catch (Exception e2)
                        {
                            string pTh2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                            bool ret2 = LogDll.WriteErrorLog("RecursiveFLGetExchAdmin - ERROR- [[" + pTh2 + "]]");
                        }
                    }
                }
                // Non-authentication errors and a failed retry both end here with null.
                return null;
            }
        }
    }
}
