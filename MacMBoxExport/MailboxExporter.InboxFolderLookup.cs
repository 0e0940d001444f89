/*
 * Both methods ask Microsoft Graph for the mail folders whose display name is exactly Inbox: one
 * for the signed-in account through Me, the other for a given user id. On an exception each logs
 * the formatted error text. If that text contains any of a set of markers, including the Azure AD
 * error prefix AADSTS, it calls a token refresh routine and retries the same query exactly once.
 * Unmatched errors, a refresh that returns false, and a failed retry all yield null, so callers
 * must test for null rather than catch.
 */
using System;
using System.Threading.Tasks;
using Lookups;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Task = System.Threading.Tasks.Task;
using Exception = System.Exception;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the Graph collection response for the current account's Inbox, or null after
        /// logging when the request cannot be completed.
        /// </summary>
        private async Task<MailFolderCollectionResponse> GetMailFolders()
        {
            try
            {
                // The filter is applied by the service, so an account without a folder named Inbox
                // gives a response with no folders rather than an exception.
                return await ConstantsDll.graphClient.Me.MailFolders.GetAsync(requestConfiguration => requestConfiguration.QueryParameters.Filter = "displayName eq 'Inbox'");
            }
            catch (Exception ex)
            {
                string text = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(("Exception:" + text + StringLookup.Get(56693)));
                // Each marker test is a case-insensitive substring search that stops at the first
                // hit; if none match, control falls to the final return null without any retry.
                if (text.IndexOf(StringLookup.Get(9523), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf("AADSTS", StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9635), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9676), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9719), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9814), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9867), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9884), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9929), StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // A false result from the refresh stops here, so no second request is sent.
                    if (!RefreshO())
                    {
                        bRet = LogDll.WriteErrorLog(StringLookup.Get(56724));
                        return null;
                    }
                    try
                    {
                        // The retry sits in its own try so a second failure is logged and turned
                        // into null instead of escaping, which caps the attempts at two.
                        return await ConstantsDll.graphClient.Me.MailFolders.GetAsync(requestConfiguration => requestConfiguration.QueryParameters.Filter = "displayName eq 'Inbox'");
                    }
                    catch (Exception ex2)
                    {
                        string text2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                        bRet = LogDll.WriteErrorLog(("Exception:" + text2 + StringLookup.Get(56783)));
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetMailFolders, but addressed to the mailbox named by userId, which goes
        /// straight into the Users indexer.
        /// </summary>
        private async Task<MailFolderCollectionResponse> GetUserMailFolders(string userId)
        {
            try
            {
                return await ConstantsDll.graphClient.Users[userId].MailFolders.GetAsync(requestConfiguration => requestConfiguration.QueryParameters.Filter = "displayName eq 'Inbox'");
            }
            catch (Exception ex)
            {
                string text = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool bRet = LogDll.WriteErrorLog(("Exception:" + text + StringLookup.Get(56568)));
                // The marker list matches the one in GetMailFolders, so both lookups retry on the
                // same errors.
                if (text.IndexOf(StringLookup.Get(9523), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf("AADSTS", StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9635), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9676), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9719), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9814), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9867), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9884), StringComparison.OrdinalIgnoreCase) != -1 || text.IndexOf(StringLookup.Get(9929), StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // The user path refreshes through RefreshAdminTok instead of RefreshO before
                    // its single retry.
                    if (!RefreshAdminTok())
                    {
                        bRet = LogDll.WriteErrorLog(StringLookup.Get(56601));
                        return null;
                    }
                    try
                    {
                        return await ConstantsDll.graphClient.Users[userId].MailFolders.GetAsync(requestConfiguration => requestConfiguration.QueryParameters.Filter = "displayName eq 'Inbox'");
                    }
                    catch (Exception ex2)
                    {
                        string text2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                        bRet = LogDll.WriteErrorLog(("Exception:" + text2 + StringLookup.Get(56660)));
                        return null;
                    }
                }
                // Reached when the error text matched no marker.
                return null;
            }
        }
    }
}
