/*
 * Two overloads of QueueTask0 fetch data from Microsoft Graph for the signed-in user: one gets a
 * calendar's events and the other gets the contact folders, each with request options from
 * DelegateCache. On failure, each method formats the exception, logs it, and searches the text for
 * token-related markers. Only when a marker matches does it call RefreshO. If the refresh
 * succeeds, it retries once with an alternate request configuration. Any other failure, a failed
 * refresh or a failing retry yields null, so callers must treat null as no data.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the events page for calendarId, or null when the call fails and a token refresh
        /// cannot recover it.
        /// </summary>
        private async Task<EventCollectionResponse?> QueueTask0(string calendarId)
        {
            try
            {
                // The first attempt uses the primary options delegate; the Alt delegate is kept
                // for the retry after a refresh.
                return await ConstantsDll.graphClient.Me.Calendars[calendarId].Events.GetAsync(DelegateCache.Instance.SetMeCalendarEventsCountFilterOrderBy);
            }
            catch (Exception ex)
            {
                // The exception is rendered through ERROR_FORMAT so the checks below can search
                // the whole text with ordinal, case-sensitive matching.
                string logstr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(ConstantsDll.BLANK_17 + logstr + ConstantsDll.QUEUETASK_34);
                // Finding any one of these markers marks the failure as an authentication problem;
                // the order of the checks does not change the result.
                if ((logstr.IndexOf(ConstantsDll.INVALIDAUTHENTICATIONTOKEN, StringComparison.Ordinal) != -1) || (logstr.IndexOf(ConstantsDll.ACCESSTOKENHAS, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.COMPACTTOKENHAS, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INCOMINGTOKENHAS, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INVALIDAUTHENTICATIONTOKEN, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.JWTTOKENPARSING, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.COMPACTJWSMUST, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INCOMINGJWTMUST, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INVALIDSIGN, StringComparison.Ordinal) != -1))
                {
                    // RefreshO is tried only for authentication failures; if it returns false, the
                    // method logs and returns null without a retry.
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog(ConstantsDll.RETURNNULL);
                        return null;
                    }
                }
                else
                {
                    // Errors with no marker were already logged above and end here with null, with
                    // no refresh or retry.
                    return null;
                }
                try
                {
                    // This is the single retry, using the Alt options; no second refresh follows,
                    // so a failure here falls through to the final null.
                    return await ConstantsDll.graphClient.Me.Calendars[calendarId].Events.GetAsync(DelegateCache.Instance.SetMeCalendarEventsCountFilterOrderByAlt);
                }
                catch (Exception ex2)
                {
                    string logstr2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                    LogDll.WriteErrorLog(ConstantsDll.BLANK_17 + logstr2 + ConstantsDll.GRAPHCLIENT_49);
                }
            }
            // Reached only when the refresh succeeded but the retry also threw.
            return null;
        }


        /// <summary>
        /// Same flow for the user's contact folders, using the Top options delegate and its Alt
        /// variant on the retry.
        /// </summary>
        private async Task<ContactFolderCollectionResponse?> QueueTask0()
        {
            try
            {
                return await ConstantsDll.graphClient.Me.ContactFolders.GetAsync(DelegateCache.Instance.ConfigureMeContactFoldersTop);
            }
            catch (Exception ex)
            {
                string logstr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(ConstantsDll.BLANK_17 + logstr + ConstantsDll.QUEUETASK_34);
                if ((logstr.IndexOf(ConstantsDll.INVALIDAUTHENTICATIONTOKEN, StringComparison.Ordinal) != -1) || (logstr.IndexOf(ConstantsDll.ACCESSTOKENHAS, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.COMPACTTOKENHAS, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INCOMINGTOKENHAS, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INVALIDAUTHENTICATIONTOKEN, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.JWTTOKENPARSING, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.COMPACTJWSMUST, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INCOMINGJWTMUST, StringComparison.Ordinal) != -1) ||
                (logstr.IndexOf(ConstantsDll.INVALIDSIGN, StringComparison.Ordinal) != -1))
                {
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog(ConstantsDll.RETURNNULL);
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                try
                {
                    // The retry after a successful refresh swaps in the Alt options delegate.
                    return await ConstantsDll.graphClient.Me.ContactFolders.GetAsync(DelegateCache.Instance.ConfigureMeContactFoldersTopAlt);
                }
                catch (Exception ex2)
                {
                    string logstr2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                    bool b6 = LogDll.WriteErrorLog(ConstantsDll.BLANK_17 + logstr2 + ConstantsDll.GRAPHCLIENT_49);
                }
            }
            // Reached only after a successful refresh whose retry also threw.
            return null;
        }
    }
}
