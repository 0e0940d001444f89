/*
 * Fetches the signed-in user's contacts, and the child folders of a given mail folder, through the
 * shared Graph client held in ConstantsDll. Both methods follow the same pattern: they make one
 * request, and on failure they log the exception text and scan it for authentication-related
 * markers. When a marker is found, RefreshO is called and, if it succeeds, the request is retried
 * once with a different request configuration. Every failure path returns null rather than
 * throwing, so callers must check for null.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Aspose.Email;
using System.Transactions;
using Microsoft.Graph;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {


        /// <summary>
        /// Returns the contacts page from the first attempt or from the single retry, and null when
        /// the error is not auth-related, RefreshO fails, or the retry also throws.
        /// </summary>
        public async Task<Microsoft.Graph.Models.ContactCollectionResponse> GetContactListAsyncSub()
        {
            try
            {
                var contacts = await ConstantsDll.graphClient.Me.Contacts.GetAsync(ConfigureMeContactsCountAndFilter);

                return contacts;
            }
            catch (Exception Ex)
            {
                String Err = String.Format(ConstantsDll.ERROR_FORMAT, Ex);
                bool BRet = LogDll.WriteErrorLog("Error graph get Contact : " + Err);
                // Only errors whose formatted text contains one of these token or sign-in markers
                // lead to a retry; any other error falls through to the final return null.
                if (Err.IndexOf("invalid_grant") > 0 || Err.IndexOf("access token") > 0 || Err.IndexOf("token_expired") > 0 || Err.IndexOf("AADSTS50078") > 0 || Err.IndexOf("AADSTS700082") > 0 || Err.IndexOf("AADSTS50089") > 0 || Err.IndexOf("AADSTS50173") > 0 || Err.IndexOf("AADSTS50055") > 0 || Err.IndexOf("AADSTS50086") > 0)
                {
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog("RefreshO() return false");
                        return null;
                    }
                    else
                    {
                        try
                        {
                            // The retry uses ConfigureMeContactsCountAndFilterAlt instead of the
                            // first configuration, and its own failure is not retried again.
                            var contacts = await ConstantsDll.graphClient.Me.Contacts.GetAsync(ConfigureMeContactsCountAndFilterAlt);
                            return contacts;
                        }
                        catch (Exception Ex2)
                        {
                            String Err2 = String.Format(ConstantsDll.ERROR_FORMAT, Ex2);
                            bool BRet2 = LogDll.WriteErrorLog("Error graph get Contact : " + Err2);
                            return null;
                        }
                    }
                }
            }
            // Reached for exceptions that the marker check did not match.
            return null;
        }

        /// <summary>
        /// SFolder is the key passed to the MailFolders indexer; otherwise this works like
        /// GetContactListAsyncSub, with the same single retry after RefreshO.
        /// </summary>
        public async Task<Microsoft.Graph.Models.MailFolderCollectionResponse> GetChildFolderAsyncSub(string SFolder)
        {
            try
            {
                var childFolders = await ConstantsDll.graphClient.Me.MailFolders[SFolder].ChildFolders.GetAsync(ConfigureMeChildFoldersTopFourth);

                return childFolders;
            }
            catch (Exception Ex)
            {
                String Err = String.Format(ConstantsDll.ERROR_FORMAT, Ex);
                LogDll.WriteErrorLog("Error graph childFolders : " + Err);
                if (Err.IndexOf("invalid_grant") > 0 || Err.IndexOf("access token") > 0 || Err.IndexOf("token_expired") > 0 || Err.IndexOf("AADSTS50078") > 0 || Err.IndexOf("AADSTS700082") > 0 || Err.IndexOf("AADSTS50089") > 0 || Err.IndexOf("AADSTS50173") > 0 || Err.IndexOf("AADSTS50055") > 0 || Err.IndexOf("AADSTS50086") > 0)
                {
                    if (!RefreshO())
                    {
                        bool BRet = LogDll.WriteErrorLog("RefreshO() return false");
                        return null;
                    }
                    else
                    {
                        try
                        {
                            // The retry uses ConfigureMeChildFoldersTopFifth; a second failure is
                            // logged and returns null.
                            var childFolders = await ConstantsDll.graphClient.Me.MailFolders[SFolder].ChildFolders.GetAsync(ConfigureMeChildFoldersTopFifth);
                            return childFolders;
                        }
                        catch (Exception Ex2)
                        {
                            String Err2 = String.Format(ConstantsDll.ERROR_FORMAT, Ex2);
                            LogDll.WriteErrorLog("Error graph get childFolder : " + Err2);
                            return null;
                        }
                    }
                }
            }
            return null;
        }

    }
}
