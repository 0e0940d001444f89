/*
 * Reads contacts through the Graph client, either from one named contact folder or from the user's
 * top-level contact list. Each method makes one request, shaped by a delegate from DelegateCache.
 * On any exception it logs the formatted error and checks that text for any of nine lookup
 * strings. Only on such a match does it call RefreshO and, if that succeeds, retry once with the
 * matching Alt delegate. Every failure path ends with a logged message and a null result instead
 * of a thrown exception.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Graph.Models;

namespace MacMBoxExport;

public partial class MailboxExporter
{
    // Fetch contacts of a contact folder, GraphAPI required
    public async Task<ContactCollectionResponse> FetchAllO365ContactsAsync(string contactFolderID)
    {
        // The request is shaped by SetMeContactsCountFilter. If graphClient is not assigned, the
        // resulting exception lands in the catch below like any other error.
        try
        {
            return await ConstantsDll.graphClient!.Me.ContactFolders[contactFolderID].Contacts
                .GetAsync(DelegateCache.Instance.SetMeContactsCountFilter)!;
        }
        catch (Exception error)
        {
            // The same formatted text is written to the log and then searched, so the retry
            // decision depends on ERROR_FORMAT's output.
            string errorMsg = String.Format(ConstantsDll.ERROR_FORMAT, error);
            LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + errorMsg + Lookups.StringLookup.Get(55265));

            // The search is case-insensitive, and one match among the nine strings is enough. With
            // no match, control skips to the final return null without a retry.
            if (errorMsg.IndexOf(Lookups.StringLookup.Get(9523), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9564), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9635), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9676), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9719), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9814), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9867), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9884), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9929), StringComparison.OrdinalIgnoreCase) != -1)
            {
                // If RefreshO returns false, the method logs and returns null without sending a
                // second request.
                if (!this.RefreshO())
                {
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(55298));
                    return null;
                }

                // There is a single retry with no loop, so one call sends at most two requests.
                try
                {
                    var result =
                        await ConstantsDll.graphClient!.Me.ContactFolders[contactFolderID].Contacts.GetAsync(
                            DelegateCache.Instance.SetMeContactsCountFilterAlt)!;
                    return result;
                }
                catch (Exception retryException)
                {
                    // A retry failure is logged with its own suffix and is not rethrown, so
                    // control falls through to return null.
                    string retryErrorMsg = String.Format(ConstantsDll.ERROR_FORMAT, retryException);
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + retryErrorMsg + Lookups.StringLookup.Get(55359));
                }
            }

            // Callers get null both for unmatched errors and for failed retries, and must check
            // for it.
            return null;
        }
    }

    /// <summary>
    /// Follows the same pattern as the folder fetch, but targets Me.Contacts directly, using
    /// ConfigureMeContactsTopAndFilter and then its Alt variant.
    /// </summary>
    public async Task<ContactCollectionResponse> FetchAllO365ParentContactsAsync()
    {
        try
        {
            var ContactCollectionResponse = await ConstantsDll.graphClient!.Me.Contacts.GetAsync(DelegateCache.Instance.ConfigureMeContactsTopAndFilter)!;
            return ContactCollectionResponse;
        }
        catch (Exception error)
        {
            string errorMsg = String.Format(ConstantsDll.ERROR_FORMAT, error);
            LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + errorMsg + Lookups.StringLookup.Get(55813));

            // These nine strings copy the list in the folder fetch. Editing one list leaves the
            // other unchanged.
            if (errorMsg.IndexOf(Lookups.StringLookup.Get(9523), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9564), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9635), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9676), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9719), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9814), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9867), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9884), StringComparison.OrdinalIgnoreCase) != -1 ||
                errorMsg.IndexOf(Lookups.StringLookup.Get(9929), StringComparison.OrdinalIgnoreCase) != -1)
            {
                // A false result here ends the call with null after logging, as in the folder
                // fetch.
                if (!this.RefreshO())
                {
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(55844));
                    return null;
                }

                try
                {
                    var result =
                        await ConstantsDll.graphClient!.Me.Contacts.GetAsync(
                            DelegateCache.Instance.ConfigureMeContactsTopAndFilterAlt)!;
                    return result;
                }
                catch (Exception retryException)
                {
                    // The retry error is logged, not rethrown, and execution reaches return null.
                    string retryErrorMsg = String.Format(ConstantsDll.ERROR_FORMAT, retryException);
                    LogDll.WriteErrorLog(Lookups.StringLookup.Get(2729) + retryErrorMsg + Lookups.StringLookup.Get(55903));
                }
            }

            return null;
        }
    }
}
