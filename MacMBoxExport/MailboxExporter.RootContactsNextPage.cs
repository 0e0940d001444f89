/*
 * Fetches the next page of a mailbox's contacts through the shared Graph client by following the
 * current page's next link. One method reads the signed-in user's contacts and the other reads a
 * given user's. Each tries once, and on failure logs the error and checks its text against nine
 * looked-up substrings. Unless all nine checks hold, it refreshes the matching token through
 * RefreshO or RefreshAdminTok and retries once. Every failure path returns null, so callers can
 * treat null as the end of paging.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the page that follows currentPage for the signed-in user, or null if neither
        /// attempt succeeds.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRootNextPage(ContactCollectionResponse currentPage)
        {
            try
            {
                // If this await throws, the assignment never happens, so currentPage still holds
                // the caller's page and the retry below follows the same next link. A null
                // currentPage or next link also fails here and goes through the same catch.
                currentPage = await ConstantsDll.graphClient.Me
                    .Contacts
                    .WithUrl(currentPage.OdataNextLink)
                    .GetAsync();
                return currentPage;
            }
            catch (Exception ex)
            {
                // The formatted exception is both logged and searched below, so the checks look at
                // ConstantsDll.ERROR_FORMAT's rendering of the exception.
                string text = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + text + Lookups.StringLookup.Get(56063));
                // Nine looked-up substrings are each searched for with a looked-up comparison
                // mode, and each found position is compared with a looked-up value. Only when all
                // nine comparisons hold does the method give up at once, without a refresh or a
                // retry.
                if (text.IndexOf(Lookups.StringLookup.Get(9523), Lookups.IntLookup.Get(23723)) == Lookups.IntLookup.Get(23727) &&
                    text.IndexOf(Lookups.StringLookup.Get(9564), Lookups.IntLookup.Get(23731)) == Lookups.IntLookup.Get(23735) &&
                    text.IndexOf(Lookups.StringLookup.Get(9635), Lookups.IntLookup.Get(23739)) == Lookups.IntLookup.Get(23743) &&
                    text.IndexOf(Lookups.StringLookup.Get(9676), Lookups.IntLookup.Get(23747)) == Lookups.IntLookup.Get(23751) &&
                    text.IndexOf(Lookups.StringLookup.Get(9719), Lookups.IntLookup.Get(23755)) == Lookups.IntLookup.Get(23759) &&
                    text.IndexOf(Lookups.StringLookup.Get(9814), Lookups.IntLookup.Get(23763)) == Lookups.IntLookup.Get(23767) &&
                    text.IndexOf(Lookups.StringLookup.Get(9867), Lookups.IntLookup.Get(23771)) == Lookups.IntLookup.Get(23775) &&
                    text.IndexOf(Lookups.StringLookup.Get(9884), Lookups.IntLookup.Get(23779)) == Lookups.IntLookup.Get(23783) &&
                    text.IndexOf(Lookups.StringLookup.Get(9929), Lookups.IntLookup.Get(23787)) == Lookups.IntLookup.Get(23791))
                {
                    return null;
                }

                // The retry runs only after RefreshO reports success. Otherwise the refresh
                // failure is logged and paging ends.
                if (!RefreshO())
                {
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(56100));
                    return null;
                }

                try
                {
                    // A single retry after the refresh. A second failure is logged with a
                    // different trailing text and falls through to return null.
                    currentPage = await ConstantsDll.graphClient.Me
                        .Contacts
                        .WithUrl(currentPage.OdataNextLink)
                        .GetAsync();
                    return currentPage;
                }
                catch (Exception ex2)
                {
                    string text2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + text2 + Lookups.StringLookup.Get(55079));
                }
            }

            // Reached only when the retry also threw.
            return null;
        }

        /// <summary>
        /// Does the same as the method above, but addresses the contacts of the user given by
        /// userId rather than the signed-in user's.
        /// </summary>
        public async Task<ContactCollectionResponse> GetContactsFromRootNextPageAdmin(string userId, ContactCollectionResponse currentPage)
        {
            try
            {
                currentPage = await ConstantsDll.graphClient.Users[userId]
                    .Contacts
                    .WithUrl(currentPage.OdataNextLink)
                    .GetAsync();
                return currentPage;
            }
            catch (Exception ex)
            {
                string text = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + text + Lookups.StringLookup.Get(56165));
                // The same nine substrings as above, with a separate set of looked-up modes and
                // expected positions.
                if (text.IndexOf(Lookups.StringLookup.Get(9523), Lookups.IntLookup.Get(23839)) == Lookups.IntLookup.Get(23843) &&
                    text.IndexOf(Lookups.StringLookup.Get(9564), Lookups.IntLookup.Get(23847)) == Lookups.IntLookup.Get(23851) &&
                    text.IndexOf(Lookups.StringLookup.Get(9635), Lookups.IntLookup.Get(23855)) == Lookups.IntLookup.Get(23859) &&
                    text.IndexOf(Lookups.StringLookup.Get(9676), Lookups.IntLookup.Get(23863)) == Lookups.IntLookup.Get(23867) &&
                    text.IndexOf(Lookups.StringLookup.Get(9719), Lookups.IntLookup.Get(23871)) == Lookups.IntLookup.Get(23875) &&
                    text.IndexOf(Lookups.StringLookup.Get(9814), Lookups.IntLookup.Get(23879)) == Lookups.IntLookup.Get(23883) &&
                    text.IndexOf(Lookups.StringLookup.Get(9867), Lookups.IntLookup.Get(23887)) == Lookups.IntLookup.Get(23891) &&
                    text.IndexOf(Lookups.StringLookup.Get(9884), Lookups.IntLookup.Get(23895)) == Lookups.IntLookup.Get(23899) &&
                    text.IndexOf(Lookups.StringLookup.Get(9929), Lookups.IntLookup.Get(23903)) == Lookups.IntLookup.Get(23907))
                {
                    return null;
                }

                // Refreshes through RefreshAdminTok rather than RefreshO before the single retry.
                if (!RefreshAdminTok())
                {
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(56204));
                    return null;
                }

                try
                {
                    currentPage = await ConstantsDll.graphClient.Users[userId]
                        .Contacts
                        .WithUrl(currentPage.OdataNextLink)
                        .GetAsync();
                    return currentPage;
                }
                catch (Exception ex2)
                {
                    string text2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + text2 + Lookups.StringLookup.Get(55226));
                }
            }

            // Null here means the retry after a successful refresh also failed.
            return null;
        }
    }
}
