/*
 * Fetches child mail folders through the Microsoft Graph SDK. One method follows the next-page
 * link of an earlier response; the other reads the first page of up to 999 children under a given
 * user's well-known "archive" folder. Both share one recovery pattern: a failure is logged and its
 * formatted text is searched for token-related error markers. On a match, a token refresh is
 * attempted and the same request is sent once more on the shared ConstantsDll.graphClient. Any
 * other failure, a failed refresh or a failed retry returns null, so callers must check the result
 * before paging further.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions;
using MailBee.Mime;
using Microsoft.Graph.Models;
using Microsoft.Graph.Drives.Item.Items.Item.Copy;
using Aspose.Email;
using Microsoft.Graph.Models.ExternalConnectors;
using Microsoft.Graph.Chats.Item.SendActivityNotification;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {


        #region Graph Calls


        /// <summary>
        /// Get the next page of a user's child folders
        /// </summary>
        /// <param name="mMailFolderID">Guid of an existing mail folder of the user.</param>
        /// <param name="mailFolderPage">Previous page that holds the link to the next one.</param>
        /// <returns>List of folders in the response.</returns>
        async Task<MailFolderCollectionResponse> ChildFoldersNextPage(string mMailFolderID, MailFolderCollectionResponse mailFolderPage)
        {

            try
            {
                // WithUrl replaces the URL built from the path with mailFolderPage.OdataNextLink,
                // so the link, not mMailFolderID, decides which page is read; mailFolderPage
                // itself must not be null.
                MailFolderCollectionResponse nextPage =
                    await ConstantsDll.graphClient!.Me.MailFolders[mMailFolderID].ChildFolders
                    .WithUrl(mailFolderPage.OdataNextLink)
                    .GetAsync();
                return nextPage;
            }

            catch (Exception e)
            {
                string errmsg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog($"{sHarLine}{errmsg}{ConstantsDll.GRAPH_WILL_RETRY_WITH_NEW_ACCESSTOKEN}");

                // Matching is a substring search over the whole formatted exception, so a marker
                // appearing anywhere in the message text triggers the refresh.
                if ((errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_InvalidToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_ExpiredToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_InvalidAuthenticationToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_UnauthenticatedCaller) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_ZeroLengthAccessToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_AuthenticationFailed_TokenExpired) != -1))
                {
                    // The retry below reuses ConstantsDll.graphClient, so it can only succeed
                    // differently from the first attempt through whatever RefreshO changed.
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog(sHarLine + sClass1FailRefresh);
                        return null;
                    }

                    // call again but with new global access token
                    try
                    {
                        // Exactly one retry is made; a second failure is logged and ends paging
                        // with null rather than looping.
                        MailFolderCollectionResponse nextPage =
                            await ConstantsDll.graphClient!.Me.MailFolders[mMailFolderID].ChildFolders
                            .WithUrl(mailFolderPage.OdataNextLink)
                            .GetAsync();
                        return nextPage;
                    }
                    catch (Exception e2)
                    {
                        string errmsg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        LogDll.WriteErrorLog($"{sHarLine}{errmsg2}{STR_ExHaltCase}");
                        return null;
                    }


                }

                // Errors without a token marker are logged with the retry text above but are not
                // retried.
                return null;
            }


        }

        /// <summary>
        /// CAUTION  This is the graphAdminService version2 - ADMIN
        /// 
        /// Get the list of child mail folders within a well-known folder such as known as "archive".
        /// </summary>
        /// <param name="strUserGuid">User ID guid</param>
        /// <returns>List of folders in the response.</returns>
        async Task<MailFolderCollectionResponse> ChildFolders(string strUserGuid)
        {
            try
            {
                // Users[strUserGuid] addresses a named user, unlike the Me-based paging method.
                // Only the first page is returned, so when a user has more than 999 archive
                // subfolders the response's OdataNextLink still has to be followed.
                MailFolderCollectionResponse mailFolders =
                    await ConstantsDll.graphClient!.Users[strUserGuid].MailFolders["archive"].ChildFolders
                    .GetAsync((configuration) =>
                    {
                        // Asks Graph for the largest page it allows, which reduces the number of
                        // next-page calls needed.
                        configuration.QueryParameters.Top = 999; // Maximum is 999.
                    });
                return mailFolders;
            }
            catch (Exception e)
            {
                string errmsg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog($"{sHarLine}{errmsg}{ConstantsDll.GRAPH_WILL_RETRY_WITH_NEW_ACCESSTOKEN}");

                if ((errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_InvalidToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_ExpiredToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_InvalidAuthenticationToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_UnauthenticatedCaller) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_ZeroLengthAccessToken) != -1) ||
                    (errmsg.IndexOf(ConstantsDll.GRAPH_EXERR_AuthenticationFailed_TokenExpired) != -1))
                {

                    // This path refreshes with RefreshAdminTok, not the RefreshO used when paging,
                    // because the request targets another user's mailbox.
                    bool rtcbOk = RefreshAdminTok();
                    if  (rtcbOk)
                    {
                        // call again but with new global access token
                        try
                        {
                            MailFolderCollectionResponse mailFolders =
                                await ConstantsDll.graphClient!.Users[strUserGuid].MailFolders["archive"].ChildFolders.GetAsync(
                                    (configuration) =>
                                    {
                                        // The retry must repeat the same page size so both
                                        // attempts return the same first page.
                                        configuration.QueryParameters.Top = 999; // Maximum is 999.
                                    });
                            return mailFolders;
                        }
                        catch (Exception e2)
                        {
                            string errmsg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);

                            LogDll.WriteErrorLog($"{sHarLine}{errmsg2}{STR_CMM}");
                            return null;
                        }

                    }
                    else
                    {
                       // When the admin refresh fails, the log entry is tagged CC4481 and the
                       // method gives up without a retry.
                       bool bret4481 = LogDll.WriteErrorLog($"{sHarLine}CC4481{STR_NoRefreshAndAbort}");
                        return null;
                    }



                }

                // Reached only when the exception text held none of the token markers.
                return null;
            }


        }

        #endregion

    }
}
