/*
 * Fetches the first page of messages in one mail folder through the shared Microsoft Graph client,
 * either for the signed-in user or for a given user ID. Each method makes one request and, if it
 * throws, logs the formatted error and scans its text for token and server-failure markers. On a
 * match it refreshes the matching token and retries once with an alternate request configuration
 * from DelegateCache. Every other failure path yields null, so callers must treat null as "no
 * page".
 */
using System;
using System.Runtime.ExceptionServices;

namespace MacMBoxExport
{
    public partial class MailboxExporter {
		/// <summary>
		/// Returns the folder's first message page for the signed-in user, or null after logging
		/// when both the request and the refresh-and-retry path fail.
		/// </summary>
		private async System.Threading.Tasks.Task<Microsoft.Graph.Models.MessageCollectionResponse> GraphGetMsgsAnAnyTimeA(string pstrFdrId) {
			try {
				// The request is shaped by a cached configuration delegate, so query options live
				// in DelegateCache rather than here.
				var result = await ConstantsDll.graphClient.Me.MailFolders[pstrFdrId].Messages.GetAsync(DelegateCache.Instance.ConfigureMeMessagesTop);
				return result;
			}
			catch(Exception e) {
				// The exception is rendered through ERROR_FORMAT, and the marker checks below run
				// on this formatted text rather than on the exception type.
				String strErrorDesc = String.Format(ConstantsDll.ERROR_FORMAT, e);
				bool blnActionResult = LogDll.WriteErrorLog("(graph error - unset)" + strErrorDesc);
				// Each check is an ordinal, case-insensitive substring search, so text containing
				// "aadsts50078" or "Token has expired" still matches and leads to a token refresh.
				if((strErrorDesc.IndexOf("Unknown Error", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("GeneralException", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("Unauthorized", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("done something bad", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("error::invalid_grant::AADSTS700082", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS700082", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS70008", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS5000811", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS50058", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS50078", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("token has expired", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("Token is empty.", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("Unable to refresh token", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("500 (Internal Server Error)", StringComparison.OrdinalIgnoreCase) >= 0)) {
					// The retry is attempted only when RefreshO reports success; otherwise the
					// failure is logged and null is returned.
					if(!RefreshO()) {
						LogDll.WriteErrorLog("~ RefreshO() FAILURE");
						return null;
					}
					else {
						try {
							// The second attempt uses the alternate configuration delegate, and a
							// failure here ends with null and no further retry.
							var result = await ConstantsDll.graphClient.Me.MailFolders[pstrFdrId].Messages.GetAsync(DelegateCache.Instance.ConfigureMeMessagesTopAlt);
							return result;
						}
						catch(Exception exception) {
							String strErrorDesc1 = String.Format(ConstantsDll.ERROR_FORMAT, exception);
							bool blnActionResult1 = LogDll.WriteErrorLog("(graph error - unset)" + strErrorDesc1 + "; "
								+ "GraphGetMsgsAnyTimeA~ called RefreshO(); SECOND TRY FAILED");
							return null;
						}
					}
				}
				// Reached when the error text matches none of the markers: the error is already
				// logged and null is returned without a retry.
				return null;
			}
		}


		/// <summary>
		/// Same flow as GraphGetMsgsAnAnyTimeA, but it addresses the folder under the user given by
		/// pstrUsrId and refreshes through RefreshAdminTok.
		/// </summary>
		private async System.Threading.Tasks.Task<Microsoft.Graph.Models.MessageCollectionResponse> GraphAdmnGetMsgsAnAnyTime(string pstrUsrId, string pstrFdrId) {
			try {
				// The user is selected by pstrUsrId rather than Me, and the user-folder
				// configuration delegate is used.
				var result = await ConstantsDll.graphClient.Users[pstrUsrId].MailFolders[pstrFdrId].Messages.GetAsync(DelegateCache.Instance.ConfigureUserMailFolderMessagesTop);
				return result;
			}
			catch(Exception e) {
				String strErrorDesc = String.Format(ConstantsDll.ERROR_FORMAT, e);
				bool blnActionResult = LogDll.WriteErrorLog("(graph error - unset)" + strErrorDesc);
				// The marker list matches the one above, so both methods choose to retry on the
				// same error texts.
				if((strErrorDesc.IndexOf("Unknown Error", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("GeneralException", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("Unauthorized", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("done something bad", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("error::invalid_grant::AADSTS700082", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS700082", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS70008", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS5000811", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS50058", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("AADSTS50078", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("token has expired", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("Token is empty.", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("Unable to refresh token", StringComparison.OrdinalIgnoreCase) >= 0)
					|| (strErrorDesc.IndexOf("500 (Internal Server Error)", StringComparison.OrdinalIgnoreCase) >= 0)) {
					// A false result from RefreshAdminTok is logged as an empty token, and the
					// method returns null.
					if(!RefreshAdminTok()) {
						bool blnLogResult = LogDll.WriteErrorLog(" (graph error - unset)Token is EMPTY");
						return null;
					}
					else {
						try {
							// This retry runs once with the alternate user-folder configuration.
							var result = await ConstantsDll.graphClient.Users[pstrUsrId].MailFolders[pstrFdrId].Messages.GetAsync(DelegateCache.Instance.ConfigureUserMailFolderMessagesTopAlt);
							return result;
						}
						catch(Exception exception) {
							String strErrorDesc1 = String.Format(ConstantsDll.ERROR_FORMAT, exception);
							bool blnActionResult1 = LogDll.WriteErrorLog("(graph error - unset)" + strErrorDesc1 + "; "
								+ "GraphAdmnGetMsgsAnyTimeA~ called RefreshO(); SECOND TRY FAILED");
							return null;
						}
					}
				}
				// A non-matching error ends here with null after the error has been logged.
				return null;
			}
		}
	}
}
