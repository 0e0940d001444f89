/*
 * Fetches a user's contact folder from Microsoft Graph one page at a time. MyGetContacts requests
 * the first page, and MyGetContactsNext follows the OdataNextLink of the page before it. Both use
 * the shared ConstantsDll.graphClient and send the Prefer header "outlook.include-restricted". On
 * failure each logs the formatted exception, and when the text matches a token-related message it
 * calls RefreshAdminTok and retries the same request once. Every failure that is not recovered
 * ends in a null return, so callers get either a page or null.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Drives.Item.Items.Item.Delta;
using File = System.IO.File;
using Microsoft.Graph.Users.Item.ContactFolders.Item.Contacts;

namespace MacMBoxExport;

public partial class MailboxExporter
{
    /// <summary>
    /// Returns the first page of contacts in folderId for userEmail, or null if the request fails
    /// and is not recovered by one token refresh.
    /// </summary>
    public async Task<ContactCollectionResponse> MyGetContacts(string userEmail, string folderId)
    {
        try
        {
            return await ConstantsDll.graphClient.Users[userEmail].ContactFolders[folderId].Contacts
                .GetAsync(requestConfiguration =>
                {
                    // Caps the page at 100 contacts; further contacts are reached through the
                    // response's OdataNextLink and MyGetContactsNext.
                    requestConfiguration.QueryParameters.Top = 100;
                    requestConfiguration.Headers.Add("Prefer", "outlook.include-restricted");
                });
        }
        catch (Exception ex)
        {
            var errorMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
            LogDll.WriteErrorLog(ConstantsDll.Token + errorMessage + ConstantsDll.ThirteenEnd);
            // Ordinal substring checks on the whole formatted exception text; only these messages
            // lead to a token refresh, and any other error skips straight to the final null
            // return.
            if (errorMessage.IndexOf("InvalidAuthenticationToken", StringComparison.Ordinal) != -1 || errorMessage.IndexOf("Lifetime validation failed", StringComparison.Ordinal) != -1 ||
                errorMessage.IndexOf("watch?v=DHK6mN8U7r0", StringComparison.Ordinal) != -1 || errorMessage.IndexOf("The token is expired", StringComparison.Ordinal) != -1 ||
                errorMessage.IndexOf("ErrorRefreshAdminTokFailed", StringComparison.Ordinal) != -1 ||
                errorMessage.IndexOf("The provided authorization grant is invalid, expired, or revoked", StringComparison.Ordinal) != -1)
            {
                // One retry only: if the repeated request also throws, the inner catch logs it and
                // control falls through to the final null, with no further refresh.
                if (RefreshAdminTok())
                {
                    try
                    {
                        return await ConstantsDll.graphClient.Users[userEmail].ContactFolders[folderId].Contacts
                            .GetAsync(requestConfiguration =>
                            {
                                requestConfiguration.QueryParameters.Top = 100;
                                requestConfiguration.Headers.Add("Prefer", "outlook.include-restricted");
                            });
                    }
                    catch (Exception ex1)
                    {
                        var errorMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                        LogDll.WriteErrorLog(ConstantsDll.Token + errorMessage1 + ConstantsDll.ThirteenEnd);
                    }
                }
                else
                {
                    LogDll.WriteErrorLog("RefreshAdminTok returned FALSE");
                    return null;
                }
            }
        }

        // Reached for errors that match no token message and for a retry that failed after a
        // successful refresh.
        return null;
    }

    /// <summary>
    /// Requests the page after currentPage. WithUrl makes the request go to
    /// currentPage.OdataNextLink, so the user and folder path built before it does not set the
    /// target. Returns null when the request fails and is not recovered.
    /// </summary>
    public async Task<ContactCollectionResponse> MyGetContactsNext(string userEmail, string folderId, ContactCollectionResponse currentPage)
    {
        try
        {
            return await ConstantsDll.graphClient.Users[userEmail].ContactFolders[folderId].Contacts.WithUrl(currentPage.OdataNextLink)
                .GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Expand = new string[] { ConstantsDll.OneHundred };
                    requestConfiguration.Headers.Add("Prefer", "outlook.include-restricted");
                });
        }
        catch (Exception ex)
        {
            var errorMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
            LogDll.WriteErrorLog(ConstantsDll.Token + errorMessage + ConstantsDll.ThirteenEnd);
            // Same token-message test as in MyGetContacts, so both methods refresh on exactly the
            // same errors.
            if (errorMessage.IndexOf("InvalidAuthenticationToken", StringComparison.Ordinal) != -1 || errorMessage.IndexOf("Lifetime validation failed", StringComparison.Ordinal) != -1 ||
                errorMessage.IndexOf("watch?v=DHK6mN8U7r0", StringComparison.Ordinal) != -1 || errorMessage.IndexOf("The token is expired", StringComparison.Ordinal) != -1 ||
                errorMessage.IndexOf("ErrorRefreshAdminTokFailed", StringComparison.Ordinal) != -1 ||
                errorMessage.IndexOf("The provided authorization grant is invalid, expired, or revoked", StringComparison.Ordinal) != -1)
            {
                if (RefreshAdminTok())
                {
                    try
                    {
                        // The retry reuses currentPage's next link, so the same page is requested
                        // again after the refresh.
                        return await ConstantsDll.graphClient.Users[userEmail].ContactFolders[folderId].Contacts.WithUrl(currentPage.OdataNextLink)
                            .GetAsync(requestConfiguration =>
                            {
                                requestConfiguration.QueryParameters.Expand = new string[] { ConstantsDll.OneHundred };
                                requestConfiguration.Headers.Add("Prefer", "outlook.include-restricted");
                            });
                    }
                    catch (Exception ex1)
                    {
                        var errorMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                        LogDll.WriteErrorLog(ConstantsDll.Token + errorMessage1 + ConstantsDll.ThirteenEnd);
                    }
                }
                else
                {
                    LogDll.WriteErrorLog("RefreshAdminTok returned FALSE");
                    return null;
                }
            }
        }

        // As in MyGetContacts, null here covers unmatched errors and a failed retry alike.
        return null;
    }
}
