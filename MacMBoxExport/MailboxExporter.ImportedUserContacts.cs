/*
 * Fetches a user's contacts from Microsoft Graph through the shared ConstantsDll.graphClient,
 * either every contact or only those whose sourceId is 'seeded-contact'. Both methods follow the
 * same recovery path: log the formatted exception, and if its text looks like an authentication
 * failure, refresh the admin token and try exactly once more. Any other failure yields null
 * instead of an exception.
 */
using Microsoft.Graph.Models;
using Microsoft.Win32;
using System;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
		/// <summary>
		/// Returns null, not an exception, when the call fails for a non-authentication reason,
		/// when the token refresh fails, or when the retry also fails.
		/// </summary>
		public async Task<ContactCollectionResponse?> GetImportedContacts(string user_id)
		{
			try
			{
				return await ConstantsDll.graphClient.Users[user_id].Contacts.GetAsync(requestConfiguration =>
				   {
					   // OData filter evaluated by Graph, so only contacts whose sourceId equals
					   // this literal come back.
					   requestConfiguration.QueryParameters.Filter = "sourceId eq 'seeded-contact'";
				   });
			}
			catch (Exception ex)
			{
				var se = String.Format(ConstantsDll.ERROR_FORMAT, ex);

				LogDll.WriteErrorLog("Error:\r\n" + se + "\r\n\r\n");

				// Plain substring search on the formatted error text, so any message containing
				// "401" or "expired" triggers a token refresh.
				if (se.IndexOf("401") != -1 ||
				se.IndexOf("authentication token is invalid") != -1 ||
				se.IndexOf("expired") != -1 ||
				se.IndexOf("\"status\":\"401\"") != -1 ||
				se.IndexOf("AJAX_IDP_AUTH_TOKEN_INVALID") != -1 ||
				se.IndexOf("A valid authentication header was not found") != -1 ||
				se.IndexOf("\"status\":\"401\"") != -1 ||
				se.IndexOf("\"title\":\"Unauthorized\",") != -1)
				{
					// The retry is attempted only after RefreshAdminTok reports success.
					if (!RefreshAdminTok())
					{
						LogDll.WriteErrorLog("Access Token Error, unable to refresh access token in GetImportedContacts");
						return null;
					}

					try
					{
						// Single retry: a second failure is logged and returned as null, so this
						// never loops.
						return await ConstantsDll.graphClient.Users[user_id].Contacts.GetAsync(requestConfiguration =>
						   {
							   requestConfiguration.QueryParameters.Filter = "sourceId eq 'seeded-contact'";
						   });
					}
					catch (Exception ex1)
					{
						var se1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);

						LogDll.WriteErrorLog("Error:\r\n" + se1 + "\r\n\r\n");

						return null;
					}
				}
			}

			// Reached only when the first error was not recognised as an authentication failure.
			return null;
		}

		/// <summary>
		/// Same flow as GetImportedContacts, but the request has no filter.
		/// </summary>
		public async Task<ContactCollectionResponse?> GetContacts(string user_id)
		{
			try
			{
				return await ConstantsDll.graphClient.Users[user_id].Contacts.GetAsync();
			}
			catch (Exception ex)
			{
				var se = String.Format(ConstantsDll.ERROR_FORMAT, ex);

				LogDll.WriteErrorLog("Error:\r\n" + se + "\r\n\r\n");

				if (se.IndexOf("401") != -1 ||
				se.IndexOf("authentication token is invalid") != -1 ||
				se.IndexOf("expired") != -1 ||
				se.IndexOf("\"status\":\"401\"") != -1 ||
				se.IndexOf("AJAX_IDP_AUTH_TOKEN_INVALID") != -1 ||
				se.IndexOf("A valid authentication header was not found") != -1 ||
				se.IndexOf("\"status\":\"401\"") != -1 ||
				se.IndexOf("\"title\":\"Unauthorized\",") != -1)
				{
					if (!RefreshAdminTok())
					{
						LogDll.WriteErrorLog("Access Token Error, unable to refresh access token in GetContacts");
						return null;
					}

					try
					{
						// Try again
						return await ConstantsDll.graphClient.Users[user_id].Contacts.GetAsync();
					}
					catch (Exception ex1)
					{
						var se1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);

						LogDll.WriteErrorLog("Error:\r\n" + se1 + "\r\n\r\n");

						return null;
					}
				}
			}

			return null;
		}
	}
}
