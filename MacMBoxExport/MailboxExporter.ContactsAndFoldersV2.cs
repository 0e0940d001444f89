/*
 * Fetches contacts and contact-folder pages through the shared static Graph client in
 * ConstantsDll, retrying once after a token refresh. Both methods follow the same path: call
 * Graph, and on any exception format it, log it, then scan the formatted text for a set of listed
 * error markers. When a marker matches, a token refresh runs first and the call is repeated once.
 * A failed refresh, a non-matching error or a second failure each yield null. GetContacts2 reads a
 * folder of the signed-in user and refreshes with RefreshO, while GetContactFolders2 follows a
 * paging link for a named user and refreshes with RefreshAdminTok.
 */
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using Aspose.Email.Clients.Imap;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using MailBee.ImapMail;
using System.Web;
using MailBee.Mime;
using MailBee;
using System.Net.NetworkInformation;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
           /// <summary>
           /// Returns the contacts page of folder cid, or null when the call cannot be completed,
           /// so callers must test the result for null.
           /// </summary>
           public async Task<ContactCollectionResponse> GetContacts2(String ctok, String usr,
           String cid)
        {
            try
            {
                return await ConstantsDll.graphClient.Me.ContactFolders[cid].Contacts.GetAsync(
                    requestConfiguration =>
                    {
                    });
            } catch (Exception e)
            {
                // ERROR_FORMAT renders the whole exception, so the marker search below covers its
                // full text; the search is ordinal, hence case-sensitive.
                String msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                Boolean res1 = LogDll.WriteErrorLog(ConstantsDll.ERR + msg + ConstantsDll.ERR2
                              + ConstantsDll.GETCONTACTS);
                // Finding any one marker is enough to take the refresh-and-retry path; any other
                // exception is treated as final.
                if (msg.IndexOf(ConstantsDll.ACCTOKENEXPIRED, StringComparison.Ordinal) != -1 ||
                    (msg.IndexOf(ConstantsDll.CALLFAILED, StringComparison.Ordinal) != -1 ||
                     (msg.IndexOf(ConstantsDll.CLSREQUEST, StringComparison.Ordinal) != -1 ||
                      (msg.IndexOf(ConstantsDll.ECHANGEREQUEST, StringComparison.Ordinal) != -1 ||
                       (msg.IndexOf(ConstantsDll.NETWORKERR, StringComparison.Ordinal) != -1 ||
                        (msg.IndexOf(ConstantsDll.SOCKETERR, StringComparison.Ordinal) != -1 ||
                         (msg.IndexOf(ConstantsDll.TIMEOUT, StringComparison.Ordinal) != -1 ||
                          msg.IndexOf(ConstantsDll.TLSERR, StringComparison.Ordinal) != -1)))))))
                {
                    // The retry goes through the same static graphClient, so the refresh has to
                    // come first; a failed refresh is logged and ends with null without retrying.
                    if (!RefreshO())
                    {
                        Boolean res2 = LogDll.WriteErrorLog(ConstantsDll.FAILREFTOK);
                        return null;
                    }
                    try
                    {
                        // Only one retry is made; its failure is logged under the same GETCONTACTS
                        // tag and falls through to the null return.
                        return await ConstantsDll.graphClient.Me.ContactFolders[cid].Contacts.GetAsync(
                            requestConfiguration =>
                                {
                                });
                    } catch (Exception e2)
                    {
                        String msg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        Boolean res = LogDll.WriteErrorLog(ConstantsDll.ERR + msg2 + ConstantsDll.ERR2
                                      + ConstantsDll.GETCONTACTS);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Takes the previous page and requests the next one from its OdataNextLink for user usr,
        /// returning the new page or null.
        /// </summary>
        public async Task<ContactFolderCollectionResponse> GetContactFolders2(String ctok, String usr,
           ContactFolderCollectionResponse cfolders)
        {
            try
            {
                // cfolders is reassigned only when the await succeeds, so after a failure it still
                // holds the prior page and the retry below follows the same link.
                cfolders = await ConstantsDll.graphClient.Users[usr].ContactFolders.WithUrl(cfolders.OdataNextLink).GetAsync();
                return cfolders;
            } catch (Exception e)
            {
                String msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(ConstantsDll.ERR + msg + ConstantsDll.ERR2
                             + ConstantsDll.GETCONTACTFOLDERS);
                if (msg.IndexOf(ConstantsDll.ACCTOKENEXPIRED, StringComparison.Ordinal) != -1 ||
                    (msg.IndexOf(ConstantsDll.CALLFAILED, StringComparison.Ordinal) != -1 ||
                     (msg.IndexOf(ConstantsDll.CLSREQUEST, StringComparison.Ordinal) != -1 ||
                      (msg.IndexOf(ConstantsDll.ECHANGEREQUEST, StringComparison.Ordinal) != -1 ||
                       (msg.IndexOf(ConstantsDll.NETWORKERR, StringComparison.Ordinal) != -1 ||
                        (msg.IndexOf(ConstantsDll.SOCKETERR, StringComparison.Ordinal) != -1 ||
                         (msg.IndexOf(ConstantsDll.TIMEOUT, StringComparison.Ordinal) != -1 ||
                          msg.IndexOf(ConstantsDll.TLSERR, StringComparison.Ordinal) != -1)))))))
                {
                    // This path refreshes with RefreshAdminTok rather than RefreshO, pairing with
                    // the Users[usr] request instead of Me.
                    if (!RefreshAdminTok())
                    {
                        LogDll.WriteErrorLog(ConstantsDll.FAILREFTOK);
                        return null;
                    }
                    try
                    {
                        cfolders = await ConstantsDll.graphClient.Users[usr].ContactFolders.WithUrl(cfolders.OdataNextLink).GetAsync();
                        return cfolders;
                    }
                    catch (Exception e2)
                    {
                        String msg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        Boolean res = LogDll.WriteErrorLog(ConstantsDll.ERR + msg2 + ConstantsDll.ERR2
                                                + ConstantsDll.GETCONTACTFOLDERS);
                    }
                }
                // Reached after a non-matching error or a failed retry.
                return null;
            }
        }
    }
}
