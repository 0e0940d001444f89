/*
 * Reads the raw content of one message through the shared Graph client, either from the signed-in
 * mailbox or from the mailbox of a given user. Each method makes one request; on any exception it
 * formats and logs the error, then searches that text for substrings that point to a token or
 * header problem. On a match it refreshes the matching token (RefreshO for the own mailbox,
 * RefreshAdminTok for the admin path) and retries exactly once. Every other outcome returns null,
 * so callers must treat null as failure.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        public async Task<Stream> GetPstStreamToDelete(String messageid, string conf)
        {
            try
            {
                // Content returns the message's raw MIME body as a stream.
                Stream messageStream = await ConstantsDll.graphClient.Me.Messages[messageid].Content.GetAsync();
                return messageStream;
            }
            catch (Exception ex)
            {
                // The same formatted exception text that is logged here is what the check below
                // searches.
                string str = string.Format(ConstantsDll.ERROR_FORMAT, ex); bool res = LogDll.WriteErrorLog("AdminUploadDll :: " + str + " :: GetPstStreamToDelete");
                // This is a case-insensitive substring test on the whole formatted exception, so
                // any error whose text mentions one of these words, such as "Authorization", leads
                // to a token refresh. Any other error returns null without a retry.
                if (str.IndexOf("mailboxPerm", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("bearer", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("Header", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("HTTP", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("Authorization", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("openid", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("application/", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // The refresh has to succeed before the retry, otherwise the same stale token
                    // would be sent again.
                    if (!RefreshO())
                    {
                        LogDll.WriteErrorLog("AdminUploadDll :: GetPstStreamToDelete :::: second attempt :: still could not refresh o365 access token"); return null;
                    }
                    // A failure of the retry is only logged and is not checked again, so at most
                    // two requests are made.
                    try
                    {
                        Stream messageStream = await ConstantsDll.graphClient.Me.Messages[messageid].Content.GetAsync();
                        return messageStream;
                    }
                    catch (Exception exf)
                    {
                        string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exf); bool res2 = LogDll.WriteErrorLog("AdminUploadDll :: " + str2 + " :: GetPstStreamToDelete :::: should not fail"); return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Follows the same flow as GetPstStreamToDelete, but addresses the mailbox of userid and
        /// refreshes the admin token instead.
        /// </summary>
        public async Task<Stream> GetPstStreamAdminO(String userid, String messageid, string conf)
        {
            try
            {
                Stream messageStream = await ConstantsDll.graphClient.Users[userid].Messages[messageid].Content.GetAsync();
                return messageStream;
            }
            catch (Exception ex)
            {
                string str = string.Format(ConstantsDll.ERROR_FORMAT, ex); bool res = LogDll.WriteErrorLog("AdminUploadDll :: " + str + " :: GetPstStreamAdminO");
                // Uses the own-mailbox list plus two more substrings, one of them grant_type.
                if (str.IndexOf("IX431801", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("grant_type", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("mailboxPerm", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("bearer", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("Header", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("HTTP", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("Authorization", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("openid", StringComparison.OrdinalIgnoreCase) != -1 || str.IndexOf("application/", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    if (!RefreshAdminTok())
                    {
                        bool res2 = LogDll.WriteErrorLog("AdminUploadDll :: GetPstStreamAdminO :::: second attempt :: still could not refresh admin o365 access token"); return null;
                    }
                    try
                    {
                        Stream messageStream = await ConstantsDll.graphClient.Users[userid].Messages[messageid].Content.GetAsync();
                        return messageStream;
                    }
                    catch (Exception exf)
                    {
                        string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exf); bool res2 = LogDll.WriteErrorLog("AdminUploadDll :: " + str2 + " :: GetPstStreamAdminO :::: should not fail");
                    }
                }
                // Reached when the error did not match, or when the retry failed and its catch
                // fell through to here.
                return null;
            }
        }
    }
}
