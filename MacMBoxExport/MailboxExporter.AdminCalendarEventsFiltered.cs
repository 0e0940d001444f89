/*
 * Fetches the events of one calendar of a given user through the shared Graph client, with the
 * request options supplied by delegates held in DelegateCache.Instance. Both methods follow the
 * same path. On any exception they log the formatted error and test it against nine looked-up
 * substrings, returning null if all tests hold. Otherwise they refresh the admin token and retry
 * once with an alternate delegate. Null is the only failure signal, and exceptions never leave
 * these methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using System.Net.Http;
using ThreadingTasks = System.Threading.Tasks;
using System.Web;
using MacMBoxExport;
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the events response, or null when the first call fails and then the error check
        /// matches, the token refresh fails, or the retry also throws.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarEventsAdmin(string userId, string calendarId)
        {
            try
            {
                // The query options are set by the shared cached delegate, not here, so changes to
                // paging, filtering or ordering belong in DelegateCache.
                return await ConstantsDll.graphClient.Users[userId].Calendars[calendarId].Events.GetAsync(DelegateCache.Instance.SetUsersCalendarEventsTopFilterOrderBy);
            }
            catch (Exception ex)
            {
                // The exception is formatted once and the same text is used both for logging and
                // for the substring tests below.
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + error + Lookups.StringLookup.Get(54298));
                // Each clause compares the position of a looked-up substring in the error text
                // with a looked-up expected value. Only when all nine clauses hold does the method
                // give up without refreshing the token, so changing any one lookup changes which
                // errors skip the retry.
                if (error.IndexOf(Lookups.StringLookup.Get(9523), Lookups.IntLookup.Get(21635)) == Lookups.IntLookup.Get(21639)
                    && error.IndexOf(Lookups.StringLookup.Get(9564), Lookups.IntLookup.Get(21643)) == Lookups.IntLookup.Get(21647)
                    && error.IndexOf(Lookups.StringLookup.Get(9635), Lookups.IntLookup.Get(21651)) == Lookups.IntLookup.Get(21655)
                    && error.IndexOf(Lookups.StringLookup.Get(9676), Lookups.IntLookup.Get(21659)) == Lookups.IntLookup.Get(21663)
                    && error.IndexOf(Lookups.StringLookup.Get(9719), Lookups.IntLookup.Get(21667)) == Lookups.IntLookup.Get(21671)
                    && error.IndexOf(Lookups.StringLookup.Get(9814), Lookups.IntLookup.Get(21675)) == Lookups.IntLookup.Get(21679)
                    && error.IndexOf(Lookups.StringLookup.Get(9867), Lookups.IntLookup.Get(21683)) == Lookups.IntLookup.Get(21687)
                    && error.IndexOf(Lookups.StringLookup.Get(9884), Lookups.IntLookup.Get(21691)) == Lookups.IntLookup.Get(21695)
                    && error.IndexOf(Lookups.StringLookup.Get(9929), Lookups.IntLookup.Get(21699)) == Lookups.IntLookup.Get(21703))
                {
                    return null;
                }
                // A false result is logged and ends the call with null, so no retry is made after
                // a failed refresh.
                if (!RefreshAdminTok())
                {
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(54333));
                    return null;
                }
                try
                {
                    // Exactly one retry, using the Alt delegate instead of the first one. Its
                    // failure is logged with a different trailing message, so the two failures can
                    // be told apart in the log.
                    return await ConstantsDll.graphClient.Users[userId].Calendars[calendarId].Events.GetAsync(DelegateCache.Instance.SetUsersCalendarEventsTopFilterOrderByAlt);
                }
                catch (Exception retryEx)
                {
                    string retryError = string.Format(ConstantsDll.ERROR_FORMAT, retryEx);
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + retryError + Lookups.StringLookup.Get(54398));
                }
                // Reached only when the retry itself threw.
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetCalendarEventsAdmin, but both attempts use the Count delegates. Keep the
        /// two methods' error handling in step when changing either one.
        /// </summary>
        public async Task<EventCollectionResponse> GetCalendarEventsCountAdmin(string userId, string calendarId)
        {
            try
            {
                return await ConstantsDll.graphClient.Users[userId].Calendars[calendarId].Events.GetAsync(DelegateCache.Instance.SetUsersCalendarEventsCountFilterOrderBy);
            }
            catch (Exception ex)
            {
                string error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + error + Lookups.StringLookup.Get(54298));
                // Uses the same nine substrings as the first method but its own looked-up
                // positions and expected values, so the two checks need not match the same errors.
                if (error.IndexOf(Lookups.StringLookup.Get(9523), Lookups.IntLookup.Get(21751)) == Lookups.IntLookup.Get(21755)
                    && error.IndexOf(Lookups.StringLookup.Get(9564), Lookups.IntLookup.Get(21759)) == Lookups.IntLookup.Get(21763)
                    && error.IndexOf(Lookups.StringLookup.Get(9635), Lookups.IntLookup.Get(21767)) == Lookups.IntLookup.Get(21771)
                    && error.IndexOf(Lookups.StringLookup.Get(9676), Lookups.IntLookup.Get(21775)) == Lookups.IntLookup.Get(21779)
                    && error.IndexOf(Lookups.StringLookup.Get(9719), Lookups.IntLookup.Get(21783)) == Lookups.IntLookup.Get(21787)
                    && error.IndexOf(Lookups.StringLookup.Get(9814), Lookups.IntLookup.Get(21791)) == Lookups.IntLookup.Get(21795)
                    && error.IndexOf(Lookups.StringLookup.Get(9867), Lookups.IntLookup.Get(21799)) == Lookups.IntLookup.Get(21803)
                    && error.IndexOf(Lookups.StringLookup.Get(9884), Lookups.IntLookup.Get(21807)) == Lookups.IntLookup.Get(21811)
                    && error.IndexOf(Lookups.StringLookup.Get(9929), Lookups.IntLookup.Get(21815)) == Lookups.IntLookup.Get(21819))
                {
                    return null;
                }
                if (!RefreshAdminTok())
                {
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(54333));
                    return null;
                }
                try
                {
                    // The single retry after a successful refresh uses the Count Alt delegate.
                    return await ConstantsDll.graphClient.Users[userId].Calendars[calendarId].Events.GetAsync(DelegateCache.Instance.SetUsersCalendarEventsCountFilterOrderByAlt);
                }
                catch (Exception retryEx)
                {
                    string retryError = string.Format(ConstantsDll.ERROR_FORMAT, retryEx);
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + retryError + Lookups.StringLookup.Get(54398));
                }
                return null;
            }
        }
    }
}
