/*
 * Reads message attachments through Microsoft Graph using the shared ConstantsDll.graphClient,
 * either from the signed-in account's mailbox (Me) or from a named user's mailbox (Users[u_id]).
 * When a request throws, the exception is formatted with ConstantsDll.ERROR_FORMAT and logged. If
 * the text contains one of a fixed set of authentication or format error phrases, the matching
 * token refresh runs and the request is retried once. Every failure path ends in null, so callers
 * must treat null as "no result".
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Graph.Models.ExternalConnectors;
using System.Net.Mail;
using System.Numerics;
using System.Security;



using Azure.Core;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.Messages.Item.Attachments;
using Microsoft.Kiota.Abstractions;
using Microsoft.Graph.Me.Messages.Item.Attachments;
using Microsoft.Kiota.Abstractions.Serialization;
using Org.BouncyCastle.Asn1.Pkcs;
using static System.Net.Mime.MediaTypeNames;
using MailBee.Mime;
using Org.BouncyCastle.Asn1.X500;
using Aspose.Email;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Lists all attachments of message m_id in the signed-in account's mailbox, with at most
        /// one retry after a token refresh.
        /// </summary>
        public async Task<Microsoft.Graph.Models.AttachmentCollectionResponse> GetAttachmentsForMessage(string u_id, string m_id)
        {
            try
            {
                // The configuration callback sets nothing, so the default attachment request is
                // sent with no query options.
                return await ConstantsDll.graphClient.Me.Messages[m_id].Attachments.GetAsync(requestConfiguration =>
                {
                });
            }
            catch (System.Exception e)
            {
                string err = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog("\nOUTLOOK Exception ref: " + err + "\n");
                // The search runs over the whole formatted exception text, so a phrase anywhere in
                // it triggers the refresh path. Any other failure skips the retry and falls
                // through to return null.
                if (err.IndexOf("ErrorInvalidIdMalformed") != -1 || err.IndexOf("token has expired") != -1 || err.IndexOf("InvalidAuthenticationToken") != -1 || err.IndexOf("Access token has expired") != -1 || err.IndexOf("ErrorInvalidResourceFormat") != -1 || err.IndexOf("Access denied. You do not have permission to perform this operation") != -1 || err.IndexOf("Unable to read JSON request payload. Please ensure Content-Type header is set and payload is of valid format") != -1 || err.IndexOf("The user or administrator has not consented to use the application with ID") != -1 || err.IndexOf("Insufficient privileges to complete the operation") != -1 || err.IndexOf("Invalid audience. The audience claim does not match expected") != -1 || err.IndexOf("Incorrect base64 encoded value passed in invite ID.") != -1)
                {
                    // RefreshO is used here, the refresh paired with the Me-based request. A false
                    // result means the refresh failed, so the method gives up without retrying.
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog("Too many failed attempts to refresh token");
                        return null;
                    }
                    try
                    {
                        // This is the only retry: a second failure is logged in the catch below
                        // and ends in null, so there is no loop.
                        return await ConstantsDll.graphClient.Me.Messages[m_id].Attachments.GetAsync(requestConfiguration =>
                        {
                        });
                    }
                    catch (System.Exception ex)
                    {
                        String exe = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog("\nOUTLOOK Exception ref: " + exe + "\n");
                    }
                }
            }
            // Reached after any logged failure that was not resolved by the single retry.
            return null;
        }
        /// <summary>
        /// Follows the same flow as the two-argument overload, but reads from the mailbox of user
        /// u_id and refreshes with RefreshAdminTok instead of RefreshO.
        /// </summary>
        public async Task<Microsoft.Graph.Models.AttachmentCollectionResponse> GetAttachmentsForMessage(string u_id, string c_id, string m_id)
        {
            try
            {
                return await ConstantsDll.graphClient.Users[u_id].Messages[m_id].Attachments.GetAsync(requestConfiguration =>
                {
                });
            }
            catch (System.Exception e)
            {
                String err = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog("\nOUTLOOK Exception ref: " + err + "\n");
                if (err.IndexOf("ErrorInvalidIdMalformed") != -1 || err.IndexOf("token has expired") != -1 || err.IndexOf("InvalidAuthenticationToken") != -1 || err.IndexOf("Access token has expired") != -1 || err.IndexOf("ErrorInvalidResourceFormat") != -1 || err.IndexOf("Access denied. You do not have permission to perform this operation") != -1 || err.IndexOf("Unable to read JSON request payload. Please ensure Content-Type header is set and payload is of valid format") != -1 || err.IndexOf("The user or administrator has not consented to use the application with ID") != -1 || err.IndexOf("Insufficient privileges to complete the operation") != -1 || err.IndexOf("Invalid audience. The audience claim does not match expected") != -1 || err.IndexOf("Incorrect base64 encoded value passed in invite ID.") != -1)
                {
                    // RefreshAdminTok pairs with the Users[u_id] request, just as RefreshO pairs
                    // with the Me request in the other overload.
                    if (!RefreshAdminTok())
                    {
                        LogDll.WriteErrorLog("Too many failed attempts to refresh token");
                        return null;
                    }
                    try
                    {
                        return await ConstantsDll.graphClient.Users[u_id].Messages[m_id].Attachments.GetAsync(requestConfiguration =>
                        {
                        });
                    }
                    catch (System.Exception ex)
                    {
                        String exe = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog("\nOUTLOOK Exception ref: " + exe + "\n");
                    }
                }

            }
            return null;
        }
        /// <summary>
        /// Gets one attachment a_id of message m_id from the signed-in account's mailbox. There is
        /// no phrase check, refresh or retry, so any exception yields null.
        /// </summary>
        public async Task<Microsoft.Graph.Models.Attachment> GetAttachmentDetails(string u_id, string c_id, string m_id, string a_id)
        {
            try
            {
                return await ConstantsDll.graphClient.Me.Messages[m_id].Attachments[a_id].GetAsync(requestConfiguration =>
                {
                });
            }
            catch (System.Exception e)
            {
                // Logs e.ToString() directly instead of formatting it with
                // ConstantsDll.ERROR_FORMAT as the other methods do.
                LogDll.WriteErrorLog("\nOUTLOOK Exception ref: " + e.ToString() + "\n");
            }
            return null;
        }
    }

}
