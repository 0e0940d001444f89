using System;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
	public partial class MailboxExporter
	{

		/// <summary>
		/// Fetches the next page of a signed-in user's folder messages by following the previous
		/// page's OdataNextLink. WithUrl sends the request to that link rather than to a URL built
		/// from FolderId. Any failure returns null instead of throwing, so callers must treat null
		/// as the end of paging or an error.
		/// </summary>
		public async Task<MessageCollectionResponse> GetMailFromFoldersNextPage(string FolderId, MessageCollectionResponse Response)
		{
			try
			{
				// Response must not be null. Reading its OdataNextLink on a null Response throws
				// here, and the catch below handles it.
				return await ConstantsDll.graphClient.Me.MailFolders[FolderId].Messages.WithUrl(Response.OdataNextLink).GetAsync();

			}
			catch (Exception ex)
			{
				String errorMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
				bool blnResultValue = LogDll.WriteErrorLog("MacMBoxExport.DeltaNextPageAsync : \r\n" + errorMessage + "\r\n MacMBoxExport.DeltaNextPageAsync");
				// The formatted exception text is matched against fixed substrings with a
				// case-sensitive search, so "access denied" does not match a differently cased
				// message.
				if (errorMessage.IndexOf("Access token has expired or is not yet valid") != -1 ||
				errorMessage.IndexOf("ErrorAccessDenied") != -1 ||
				errorMessage.IndexOf("Unknown auth provider") != -1 ||
				errorMessage.IndexOf("Select privileged admin role") != -1 ||
				errorMessage.IndexOf("Add exchange administrator role and permissions") != -1 ||
				errorMessage.IndexOf("access denied") != -1 ||
				errorMessage.IndexOf("Microsoft Graph permissions, required permissions") != -1 ||
				errorMessage.IndexOf("You don't have permission to perform this task") != -1)
				{
					// The call is retried only once, and only when RefreshO returns true. A second
					// failure is logged and returns null, so the method cannot loop.
					if (RefreshO())
					{
						try
						{
							return await ConstantsDll.graphClient.Me.MailFolders[FolderId].Messages.WithUrl(Response.OdataNextLink).GetAsync();
						}
						catch (Exception retryEx)
						{
							String retryMessage = String.Format(ConstantsDll.ERROR_FORMAT, retryEx);
							bool retryResultValue = LogDll.WriteErrorLog("MacMBoxExport.DeltaNextPageAsync : \r\n" + retryMessage + "\r\n MacMBoxExport.DeltaNextPageAsync");
							return null;
						}
					}
				   //Getting "Access token has expired or is not yet value"  error while trying to get code
					bool res4 = LogDll.WriteErrorLog("MacMBoxExport.DeltaNextPageAsync : Getting \"Access token has expired or is not yet value\"  error while trying to get code");
					// This is reached when RefreshO returns false, so the page is skipped with
					// null.
					return null;
				}
				// Failures that match none of the markers are logged once and are not retried.
				return null;
			}
		}

		/// <summary>
		/// Does the same paging for the mailbox of the user given by UserId, and calls
		/// RefreshAdminTok before its single retry.
		/// </summary>
		public async Task<MessageCollectionResponse> GetMailFromFoldersNextPageAdmin(string UserId, string FolderId, MessageCollectionResponse Response)
		{
			try
			{
				return await ConstantsDll.graphClient.Users[UserId].MailFolders[FolderId].Messages.WithUrl(Response.OdataNextLink).GetAsync();
			}
			catch (Exception ex)
			{
				String errorMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog("MacMBoxExport.DeltaNextPageAsync_US : \r\n" + errorMessage + "\r\n MacMBoxExport.DeltaNextPageAsync_US");
				if (errorMessage.IndexOf("Access token has expired or is not yet valid") != -1 ||
				errorMessage.IndexOf("ErrorAccessDenied") != -1 ||
				errorMessage.IndexOf("Unknown auth provider") != -1 ||
				errorMessage.IndexOf("Select privileged admin role") != -1 ||
				errorMessage.IndexOf("Add exchange administrator role and permissions") != -1 ||
				errorMessage.IndexOf("access denied") != -1 ||
				errorMessage.IndexOf("Microsoft Graph permissions, required permissions") != -1 ||
				errorMessage.IndexOf("You don't have permission to perform this task") != -1)
				{

					// As in the signed-in path, a false result from RefreshAdminTok skips the
					// retry and the method returns null.
					if (RefreshAdminTok())
					{
						try
						{
							return await ConstantsDll.graphClient.Users[UserId].MailFolders[FolderId].Messages.WithUrl(Response.OdataNextLink).GetAsync();
						}
						catch (Exception retryEx)
						{
							String retryMessage = String.Format(ConstantsDll.ERROR_FORMAT, retryEx);
							LogDll.WriteErrorLog("MacMBoxExport.DeltaNextPageAsync_US : \r\n" + retryMessage + "\r\n MacMBoxExport.DeltaNextPageAsync_US");
							return null;
						}
					}
					//"Getting "Access token has expired or is not yet value" error while trying to get code
					LogDll.WriteErrorLog("MacMBoxExport.DeltaNextPageAsync_US : Getting \"Access token has expired or is not yet value\" error while trying to get code ");
					return null;
				}
				// Unmatched errors end here with null and no retry.
				return null;
			}
		}
	}
}
