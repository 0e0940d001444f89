/*
 * Fetches the next page of root mail folders through the shared Graph client, for the signed-in
 * user or, in the admin variant, for a chosen user. Each fetch follows the current page's OData
 * next link. On failure the error is logged. If the error text contains a token error marker, the
 * token is refreshed and the request is tried exactly once more. Any other error, a failed refresh
 * or a failed retry returns null.
 */
using System;
using System.Security.Principal;
using System.Net.Http;
using MacMBoxExport;
using System.Timers;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Me.Messages;
using Microsoft.Kiota.Abstractions;
using Microsoft.Identity.Client;
using Azure.Core;
using Azure.Core.Diagnostics;
using System.Threading.Tasks;

namespace MacMBoxExport
{
	public partial class MailboxExporter
	{
		// Texts in an error message that show the access token has to be renewed
		private static readonly string[] TokenErrorMarkers =
		{
			"TOKEN_ERROR_MARKER_1",
			"TOKEN_ERROR_MARKER_2",
			"TOKEN_ERROR_MARKER_3",
			"TOKEN_ERROR_MARKER_4",
			"TOKEN_ERROR_MARKER_5",
			"TOKEN_ERROR_MARKER_6",
			"TOKEN_ERROR_MARKER_7",
			"TOKEN_ERROR_MARKER_8",
			"TOKEN_ERROR_MARKER_9"
		};

		/// <summary>
		/// Does a case-insensitive substring search for each marker and returns true at the first
		/// one found, or false if none matches.
		/// </summary>
		private static bool IsTokenError(string pErrText)
		{
			foreach (string marker in TokenErrorMarkers)
			{
				if (pErrText.IndexOf(marker, StringComparison.OrdinalIgnoreCase) != -1)
				{
					return true;
				}
			}
			return false;
		}  // end of IsTokenError method

		public async Task<MailFolderCollectionResponse> GetMailFoldersRootNextPage(MailFolderCollectionResponse pCurPage)
		{
			try
			{
				MailFolderCollectionResponse mailFoldsCollH = await ConstantsDll.graphClient.Me.MailFolders.WithUrl(pCurPage.OdataNextLink).GetAsync();
				return mailFoldsCollH;
			}
			catch (Exception ex)
			{
				string ex_str;
				ex_str = String.Format(ConstantsDll.ERROR_FORMAT, ex);
				bool boolOK = LogDll.WriteErrorLog("APPLICATION ERROR:" + ex_str + " [GetMailFoldersRootNextPage]");
				// Only token-related errors are worth a retry, so any other error returns null at
				// once.
				if (!IsTokenError(ex_str))
				{
					return null;
				}
				if (!RefreshO())
				{
					boolOK = LogDll.WriteErrorLog("TOKEN REFRESH FAILED [GetMailFoldersRootNextPage]");
					return null;
				}
				// The retry uses the same next link and happens only once, so a second failure is
				// logged with a "retry" tag and returns null instead of looping.
				try
				{
					MailFolderCollectionResponse mailFoldsCollH = await ConstantsDll.graphClient.Me.MailFolders.WithUrl(pCurPage.OdataNextLink).GetAsync();
					return mailFoldsCollH;
				}
				catch (Exception ex2)
				{
					string ex2_str;
					ex2_str = String.Format(ConstantsDll.ERROR_FORMAT, ex2);
					boolOK = LogDll.WriteErrorLog("APPLICATION ERROR:" + ex2_str + " [GetMailFoldersRootNextPage retry]");
					return null;
				}
			}  // end of catch
		}  // end of GetMailFoldersRootNextPage method

		public async Task<MailFolderCollectionResponse> GetMailFoldersRootNextPageAdmin(string pSelUsr, MailFolderCollectionResponse pCurPage)
		{
			try
			{
				// If the await throws, the assignment does not happen, so pCurPage still holds the
				// old page and the retry below reads the original next link.
				pCurPage = await ConstantsDll.graphClient.Users[pSelUsr].MailFolders.WithUrl(pCurPage.OdataNextLink).GetAsync();
				return pCurPage;
			}
			catch (Exception ex)
			{
				string ex_str;
				ex_str = String.Format(ConstantsDll.ERROR_FORMAT, ex);
				bool boolOK = LogDll.WriteErrorLog("APPLICATION ERROR:" + ex_str + " [GetMailFoldersRootNextPageAdmin]");
				if (!IsTokenError(ex_str))
				{
					return null;
				}
				// The admin path renews its token through RefreshAdminTok rather than RefreshO.
				if (!RefreshAdminTok())
				{
					boolOK = LogDll.WriteErrorLog("TOKEN REFRESH FAILED [GetMailFoldersRootNextPageAdmin]");
					return null;
				}
				try
				{
					pCurPage = await ConstantsDll.graphClient.Users[pSelUsr].MailFolders.WithUrl(pCurPage.OdataNextLink).GetAsync();
					return pCurPage;
				}
				catch (Exception ex2)
				{
					string ex2_str;
					ex2_str = String.Format(ConstantsDll.ERROR_FORMAT, ex2);
					boolOK = LogDll.WriteErrorLog("APPLICATION ERROR:" + ex2_str + " [GetMailFoldersRootNextPageAdmin retry]");
					return null;
				}
			}  // end of catch
		}  // end of GetMailFoldersRootNextPageAdmin method

	} // end of MailboxExporter
}  // end of MacMBoxExport namespace
