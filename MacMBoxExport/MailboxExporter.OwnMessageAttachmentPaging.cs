/*
 * Fetches message attachments through the shared Graph client in ConstantsDll: a single attachment
 * by message and attachment id, or the next page of a message's attachment list by following a
 * previous page's OdataNextLink. Both methods recover the same way. On an exception they log the
 * formatted error, and if its text contains one of a fixed set of fragments they call RefreshO and
 * repeat the same request once. A failed refresh, a failed retry, or an error matching no fragment
 * all end in null, so callers must treat null as "not retrieved".
 */
using System;
using Aspose.Words;
using MimeKit;
using MailKit.Net.Pop3;

using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;

using NReco.Csv;
using Mono.Data.Sqlite;
using System.Threading.Tasks;
using Aspose.Email.Mapi;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Drives.Item.Items.Item.CreateUploadSession;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the attachment from the Graph call, or null when both the first attempt and any
        /// allowed retry fail.
        /// </summary>
        public async Task<Microsoft.Graph.Models.Attachment> GetFileAttachmentAsync(string messageId, string attachmentId)
        {
            try
            {
                var attachment = await ConstantsDll.graphClient.Me.Messages[messageId].Attachments[attachmentId].GetAsync();
                return attachment;
            }

            catch (Exception ex)
            {
                string errmsg = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool write = LogDll.WriteErrorLog(ConstantsDll.PROCERR + errmsg + Constants.ERRJRNTCH);

                // Matching is a plain substring search over the whole formatted exception text.
                // Errors containing none of these fragments skip the retry and return null
                // straight away.
                if (errmsg.IndexOf("URL が有効ではありません") != -1 ||
                    errmsg.IndexOf("には解決すべきホスト名またはアドレスがありません") != -1 ||
                    errmsg.IndexOf("リモート名を解決できませんでした") != -1 ||
                    errmsg.IndexOf("ホスト (") != -1 ||
                    errmsg.IndexOf(ConstantsDll.TUE) != -1 ||
                    errmsg.IndexOf("分を過ぎても応答しなかったので") != -1 ||
                    errmsg.IndexOf("は存在しません") != -1 ||
                    errmsg.IndexOf("ではありません。") != -1 ||
                    errmsg.IndexOf("No such host is known.") != -1)
                {
                    // A false result from RefreshO means no retry is attempted; the failure is
                    // logged and null returned.
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog(Constants.NULLRRLSMSM);
                        return null;
                    }

                    try
                    {
                        // Only one retry is made. A second failure is logged with a different
                        // suffix and falls through to the null return below.
                        var attachment = await ConstantsDll.graphClient.Me.Messages[messageId].Attachments[attachmentId].GetAsync();
                        return attachment;
                    }

                    catch (Exception ex2)
                    {
                        string errmsg2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                        LogDll.WriteErrorLog(ConstantsDll.PROCERR + errmsg2 + Constants.ERRRJRNTCH);
                    }
                }

                return null;
            }

        }
        /// <summary>
        /// Needs a non-null previous page whose OdataNextLink points at the next page. The
        /// parameter is reassigned only locally, so the caller keeps its own reference and must use
        /// the returned page.
        /// </summary>
        public async Task<Microsoft.Graph.Models.AttachmentCollectionResponse> GetAllAttachmentsAsync(string QMessageId, Microsoft.Graph.Models.AttachmentCollectionResponse nextPageRequest)
        {
            try
            {
                nextPageRequest = await ConstantsDll.graphClient.Me.Messages[QMessageId].Attachments.WithUrl(nextPageRequest.OdataNextLink).GetAsync();
                return nextPageRequest;
            }

            catch (Exception ex)
            {
                // Handle exceptions
                string errmsg = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool write = LogDll.WriteErrorLog(ConstantsDll.PROCERR + errmsg + ConstantsDll.ERRJRNTCH);
                // Same retry filter as above, with the fragments held in ConstantsDll constants.
                if (errmsg.IndexOf(ConstantsDll.URLPRBL) != -1 || errmsg.IndexOf(ConstantsDll.HSTNM) != -1 ||
                    errmsg.IndexOf(ConstantsDll.RMTNM) != -1 ||
                    errmsg.IndexOf(ConstantsDll.HST) != -1 ||
                    errmsg.IndexOf(ConstantsDll.TUE) != -1 ||
                    errmsg.IndexOf(ConstantsDll.SNCENTHR) != -1 ||
                    errmsg.IndexOf(ConstantsDll.SNCENTHRRSPN) != -1 ||
                    errmsg.IndexOf(ConstantsDll.APSMDLL) != -1 ||
                    errmsg.IndexOf(ConstantsDll.NOSCHHSBNWN) != -1)
                {
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog(ConstantsDll.NULLRRLSMSM);
                        return null;
                    }
                    try
                    {
                        // The assignment above never completed, so nextPageRequest is still the
                        // caller's page and the retry follows the same link.
                        nextPageRequest = await ConstantsDll.graphClient.Me.Messages[QMessageId].Attachments.WithUrl(nextPageRequest.OdataNextLink).GetAsync();
                        return nextPageRequest;
                    }
                    catch (Exception ex2)
                    {
                        // Handle exceptions  
                        string errmsg2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                        LogDll.WriteErrorLog(ConstantsDll.PROCERR + errmsg2 + ConstantsDll.ERRRJRNTCH);
                    }
                }
                return null;
            }
        }
    }
}
