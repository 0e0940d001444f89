/*
 * Fetches the contacts of one Graph contact folder: the first page for the signed-in user, then
 * later pages through the previous response's next-page link, either for the signed-in user or for
 * a user picked by ID. Each method makes one request. On failure it logs the formatted exception.
 * If that text matches one of several sign-in failure phrases, it refreshes the token and retries
 * once. Every failure path returns null instead of throwing, so the caller cannot tell one kind of
 * failure from another.
 */
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using Microsoft.Kiota.Abstractions;
using Microsoft.Graph.Me.ContactFolders.Item.Contacts;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Graph;
using System.Runtime.CompilerServices;


namespace MacMBoxExport
{
    public partial class MailboxExporter
    {

        /// <summary>
        /// Gets the first page of contacts for the signed-in user's folder. The empty configuration
        /// lambda sets no query options or headers, so the request is the plain folder path.
        /// </summary>
        public async Task<ContactCollectionResponse> ApiGetContacts(string p_strFolderID)
        {
            try
            {
                ContactCollectionResponse response = await ConstantsDll.graphClient.Me.ContactFolders[p_strFolderID].Contacts.GetAsync((requestConfiguration) =>
                {
                });

                return response;
            }
            catch (Exception e)
            {
                // The exception is turned into text because the retry decision below is made by
                // matching substrings, not by checking the exception type.
                string strMsg2 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool b = LogDll.WriteErrorLog("ERROR:  " + strMsg2 + "  Trap#24810");

                // IndexOf(string) is case-sensitive, so only these exact spellings trigger a
                // retry. The ODataErrors clause needs both that type name and the word "expired",
                // so other OData errors fall through to a null result.
                if (strMsg2.IndexOf("authorization_fail") != -1 ||
                    strMsg2.IndexOf("No account or login hint") != -1 ||
                   (strMsg2.IndexOf("Microsoft.Graph.Models.ODataErrors") != -1 &&
                    strMsg2.IndexOf("expired") != -1) ||
                    strMsg2.IndexOf("Client is not properly authenticated") != -1 ||
                    strMsg2.IndexOf("The OAuth token was rejected or has expired.") != -1 ||
                    strMsg2.IndexOf("Catastrophic failure") != -1)
                {
                    // If the refresh fails, no second request is made.
                    if (RefreshO() == false)
                    {
                        LogDll.WriteErrorLog("ERROR:  RefreshO=false  so nothing Trap#24815");
                        return null;
                    }
                    try
                    {
                        // This is a single retry. If it throws again, the error is logged under
                        // its own trap number and null is returned.
                        ContactCollectionResponse response = await ConstantsDll.graphClient.Me.ContactFolders[p_strFolderID].Contacts.GetAsync((requestConfiguration) =>
                        {
                        });

                        return response;
                    }
                    catch (Exception e2)
                    {
                        string strMsg3 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        LogDll.WriteErrorLog("ERROR:  " + strMsg3 + "  Trap#24820");
                        return null;
                    }
                }
                // Errors that match none of the phrases are not retried.
                return null;
            }
        }

        /// <summary>
        /// Fetches the next page for the signed-in user. WithUrl replaces the built path with the
        /// full OdataNextLink, so that link decides what is fetched. If p_Response is null, the
        /// dereference throws inside the try, is logged and ends in null.
        /// </summary>
        public async Task<ContactCollectionResponse> O365GetNextPageContacts(string p_strFolderID, ContactCollectionResponse p_Response)
        {
            try
            {
                ContactCollectionResponse response = await ConstantsDll.graphClient.Me.ContactFolders[p_strFolderID].Contacts
                    .WithUrl(p_Response.OdataNextLink)
                    .GetAsync();

                // Assigning to the parameter changes only the local copy. The caller sees the new
                // page only through the return value.
                p_Response = response;

                return p_Response;
            }
            catch (Exception e)
            {
                string strMsg2 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog("ERROR:  " + strMsg2 + "  Trap#24810");

                if (strMsg2.IndexOf("authorization_fail") != -1 ||
                    strMsg2.IndexOf("No account or login hint") != -1 ||
                   (strMsg2.IndexOf("Microsoft.Graph.Models.ODataErrors") != -1 &&
                    strMsg2.IndexOf("expired") != -1) ||
                    strMsg2.IndexOf("Client is not properly authenticated") != -1 ||
                    strMsg2.IndexOf("The OAuth token was rejected or has expired.") != -1 ||
                    strMsg2.IndexOf("Catastrophic failure") != -1)
                {
                    if (RefreshO() == false)
                    {
                        LogDll.WriteErrorLog("ERROR:  RefreshO=false  so nothing Trap#24815");
                        return null;
                    }
                    try
                    {
                        // The retry reads the same link again, because p_Response is reassigned
                        // only after a successful call.
                        ContactCollectionResponse response = await ConstantsDll.graphClient.Me.ContactFolders[p_strFolderID].Contacts.WithUrl(p_Response.OdataNextLink).GetAsync();

                        p_Response = response;

                        return p_Response;
                    }
                    catch (Exception e2)
                    {
                        string strMsg3 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        LogDll.WriteErrorLog("ERROR:  " + strMsg3 + "  Trap#24820");
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Works like O365GetNextPageContacts, but for the user given by p_strUserID, and refreshes
        /// with RefreshAdminTok instead of RefreshO. The 249xx trap numbers keep its log lines
        /// apart from the signed-in-user methods.
        /// </summary>
        public async Task<ContactCollectionResponse> AdminA_GetNextPageContacts(string p_strUserID, string p_strFolderID, string p_strMessageID, ContactCollectionResponse p_Response)
        {
            try
            {
                ContactCollectionResponse response = await ConstantsDll.graphClient.Users[p_strUserID].ContactFolders[p_strFolderID].Contacts
                    .WithUrl(p_Response.OdataNextLink)
                    .GetAsync();

                p_Response = response;

                return p_Response;
            }
            catch (Exception e)
            {
                string strMsg2 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog("ERROR:  " + strMsg2 + "  Trap#24910");

                if (strMsg2.IndexOf("authorization_fail") != -1 ||
                    strMsg2.IndexOf("No account or login hint") != -1 ||
                   (strMsg2.IndexOf("Microsoft.Graph.Models.ODataErrors") != -1 &&
                    strMsg2.IndexOf("expired") != -1) ||
                    strMsg2.IndexOf("Client is not properly authenticated") != -1 ||
                    strMsg2.IndexOf("The OAuth token was rejected or has expired.") != -1 ||
                    strMsg2.IndexOf("Catastrophic failure") != -1)
                {
                    // A failed admin token refresh returns null without retrying.
                    if (RefreshAdminTok() == false)
                    {
                        LogDll.WriteErrorLog("ERROR:  RefreshAdminTok=false  so nothing Trap#24915");
                        return null;
                    }
                    try
                    {
                        // This is the single retry after the refresh. It uses the original
                        // next-page link, since p_Response has not changed yet.
                        ContactCollectionResponse response = await ConstantsDll.graphClient.Users[p_strUserID].ContactFolders[p_strFolderID].Contacts.WithUrl(p_Response.OdataNextLink).GetAsync();

                        p_Response = response;

                        return p_Response;
                    }
                    catch (Exception e2)
                    {
                        string strMsg3 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        LogDll.WriteErrorLog("ERROR:  " + strMsg3 + "  Trap#24920");
                        return null;
                    }
                }
                // Errors that are not sign-in failures end here without a retry.
                return null;
            }
        }
    }
}
