/*
 * Fetches a user's contact folders through the Microsoft Graph client and follows next-page links
 * for further pages. Both methods follow the same pattern. They make one request, and on failure
 * they log the exception text formatted with ERROR_FORMAT and search it for token, redirect or
 * connection error markers. If a marker is found they refresh the token and retry once; otherwise
 * they return null. Every failure ends in null rather than a thrown exception, so callers must
 * check for null.
 */
using System;
using System.Threading.Tasks;

namespace MacMBoxExport
{
	public partial class MailboxExporter
	{
		/// <summary>
		/// retrieves folders in x users mailbox
		/// </summary>
		/// <param name="mailbox">email of user account</param>
		/// <returns>folder tree as Graph.ContactFolderCollectionResponse</returns>
		public async Task<Microsoft.Graph.Models.ContactFolderCollectionResponse?> FetchContactFolders(string mailbox)
		{
			// The empty config lambda sets no query options. The response may carry an
			// OdataNextLink, which FetchContactFoldersPages follows.
			try //standard attempt
			{
				// Get contact folders for the user
				var folders = await ConstantsDll.graphClient.Users[mailbox].ContactFolders.GetAsync(config =>
				{
				});
				return folders;
			}
			catch (Exception e)
			{
				string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
				bool log = LogDll.WriteErrorLog("Info>Error attempting to retrieve users contact folders: " + msg + " - resultant attempts for refresh" +
				 " attepts");
				// This is an ordinal, case-sensitive substring search, and MINUSONE stands for
				// IndexOf's not-found result. Any one marker sends control to the
				// refresh-and-retry path. Any other error returns null with no retry.
				if (msg.IndexOf("InvalidAuthenticationToken", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("Lifetime validation failed", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("The provided value for the input parameter 'redirectUri' is not valid", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("IDX20803", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("IDX20800", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("SecurityTokenInvalidSignatureException", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("GetRedirectUrl", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("ECONNRESET", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("SocketException", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("UnknownError", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("The handshake failed due to an unexpected packet sequence", StringComparison.Ordinal) != ConstantsDll.MINUSONE)
				{
					// A false refresh ends the call with null. A true refresh falls through to the
					// single retry below.
					if (false == RefreshAdminTok()) //REFRESH TOKEN
					{
						LogDll.WriteErrorLog("Info>2nd attempt FETCH User CONTACTS GRAPH request unsuccessful"); //leave - could not refresh tokens
						return null;
					}
				}
				else
				{
					return null;
				}
				// The retry is the last attempt: if it fails, it is logged and null is returned
				// with no further refresh.
				try
				{
					// Get contact folders for the user
					var folders = await ConstantsDll.graphClient.Users[mailbox].ContactFolders.GetAsync(config =>
					{
					});
					return folders;
				}
				catch (Exception e2)
				{
					string msg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
					bool log2 = LogDll.WriteErrorLog("Info>Error Report on 2nd attempt to retrieve users contact folders: " + msg2);
				}
				return null;
			}
		}
		/// <summary>
		/// Requests the page addressed by cf.OdataNextLink through the Me path rather than
		/// Users[mailbox], so cf should be a previous page that carries a next link. Returns that
		/// page, or null on failure.
		/// </summary>
		public async Task<Microsoft.Graph.Models.ContactFolderCollectionResponse?> FetchContactFoldersPages(string mailbox,
			Microsoft.Graph.Models.ContactFolderCollectionResponse cf, int level = 0, int pageCount = 0)
		{
			try //standard attempt
			{
				// Get contact folders for the user
				var cfnew = await ConstantsDll.graphClient.Me.ContactFolders.WithUrl(cf.OdataNextLink).GetAsync();
				// The assignment runs only after the await succeeds, so if the request throws, the
				// retry in the catch block still reads the original next link.
				cf = cfnew;
				return cf;
			}
			catch (Exception e)
			{
				string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
				LogDll.WriteErrorLog("Info>Error attempting to retrieve users contact folders: " + msg + " - resultant attempts for refresh" +
					 " attepts");
				if (msg.IndexOf("InvalidAuthenticationToken", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("Lifetime validation failed", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("The provided value for the input parameter 'redirectUri' is not valid", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("IDX20803", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("IDX20800", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("SecurityTokenInvalidSignatureException", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("GetRedirectUrl", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("ECONNRESET", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("SocketException", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("UnknownError", StringComparison.Ordinal) != ConstantsDll.MINUSONE ||
					msg.IndexOf("The handshake failed due to an unexpected packet sequence", StringComparison.Ordinal) != ConstantsDll.MINUSONE)
				{
					// This refresh uses RefreshO, whereas FetchContactFolders uses
					// RefreshAdminTok.
					if (false == RefreshO()) //REFRESH TOKEN
					{
						LogDll.WriteErrorLog("Info>2nd attempt FETCH User CONTACTS GRAPH request unsuccessful");
						//leave - could not refresh tokens
						return null;
					}
				}
				else
				{
					return null;
				}
				try
				{
					// Get contact folders for the user
					var cfnew = await ConstantsDll.graphClient.Me.ContactFolders.WithUrl(cf.OdataNextLink).GetAsync();
					cf = cfnew;
					return cf;
				}
				catch (Exception e2)
				{
					string msg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
					bool log = LogDll.WriteErrorLog("Info>Error Report on 2nd attempt to retrieve users contact folders: " + msg2);
				}

				// Reached only when the retry has thrown and been logged.
				return null;
			}
		}
	}
}
