/*
 * Fetches Microsoft Graph calendar data for a user mailbox through the shared graphClient: either
 * the next page of a user's calendar list, taken from the previous page's OdataNextLink, or the
 * events of one calendar with a single-value extended property expanded. Both methods log every
 * exception. When the formatted error text contains a known token-failure marker, they refresh the
 * token once and repeat the same request. Any failure that this single retry does not resolve
 * yields null instead of an exception.
 */
using Microsoft.Graph;
using MailBee.Mime;
using System;
using System.Threading.Tasks;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions.Authentication;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Identity.Client;
using MailBee;
using MailBee.ImapMail;
using System.Net.Mail;
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// The caller passes in the page it already holds and gets the following page back; a null
        /// return means the request failed.
        /// </summary>
        public async Task<CalendarCollectionResponse> GetCalendarsByAdminTok(string tmpemail, CalendarCollectionResponse result)
        {
            try
            {
                // If result is null, dereferencing it throws here, and the catch block below logs
                // the error and handles it like any other failure.
                result = await ConstantsDll.graphClient.Users[tmpemail].Calendars.WithUrl(result.OdataNextLink).GetAsync();
                return result;
            }
            catch (Exception ex)
            {
                string errmsg = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("Error : " + errmsg + "\r\n" + ConstantsDll.Emptystr + "\r\n" + ConstantsDll.Emptystr);
                // Substrings of the formatted exception text are matched against token and sign-in
                // failure markers. Any other error skips the retry and falls through to return
                // null.
                if (errmsg.IndexOf("InvalidAuthenticationToken") != -1 ||
                    errmsg.IndexOf("CompactToken parsing failed with error code: 80049217") != -1 ||
                    errmsg.IndexOf("Access token validation failure") != -1 ||
                    errmsg.IndexOf("AADSTS") != -1 ||
                    errmsg.IndexOf("has expired") != -1 ||
                    errmsg.IndexOf("IDX1007") != -1 ||
                    errmsg.IndexOf("Decryption failed") != -1 ||
                    errmsg.IndexOf("IDX10516") != -1 ||
                    errmsg.IndexOf("IDX10511") != -1)
                {
                    // There is exactly one refresh and one retry. A second failure is logged and
                    // not retried again.
                    if (!RefreshAdminTok())
                    {
                        LogDll.WriteErrorLog("Token refresh failure.");
                        return null;
                    }
                    else
                    {
                        try
                        {
                            // result still holds the caller's page, because the failed await never
                            // assigned to it, so the retry requests the same next-page link.
                            result = await ConstantsDll.graphClient.Users[tmpemail].Calendars.WithUrl(result.OdataNextLink).GetAsync();
                            return result;
                        }
                        catch (Exception xex)
                        {
                            string xerrmsg = string.Format(ConstantsDll.ERROR_FORMAT, xex);
                            LogDll.WriteErrorLog("Error : " + xerrmsg + "\r\n" + ConstantsDll.Emptystr + "\r\n" + ConstantsDll.Emptystr);
                        }
                    }
                }
            }
            // Reached after an error that matches no token marker, or after the retry itself
            // failed.
            return null;
        }

        /// <summary>
        /// Returns only the first page of events that the service sends back; OdataNextLink is not
        /// followed here.
        /// </summary>
        public async Task<EventCollectionResponse> GetEventsByAdminTok(string calendarid, string useremailid)
        {
            try
            {
                var result = await ConstantsDll.graphClient.Users[useremailid].Calendars[calendarid].Events.GetAsync(requestConfiguration =>
                {
                    // Expand makes Graph include, on each event, the single-value extended
                    // property selected by this filter string, so its value arrives with the
                    // events without a separate request.
                    requestConfiguration.QueryParameters.Expand = new[] { "singleValueExtendedProperties($filter=Id eq 'String {41f28f13-83f4-4114-a584-eedbedf102ac} Name admIndentifier')" };
                });

                return result;
            }
            catch (Exception ex)
            {
                string errmsg = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("Error : " + errmsg + "\r\n" + ConstantsDll.Emptystr + "\r\n" + ConstantsDll.Emptystr);
                {
                    if (errmsg.IndexOf("InvalidAuthenticationToken") != -1 ||
                        errmsg.IndexOf("CompactToken parsing failed with error code: 80049217") != -1 ||
                        errmsg.IndexOf("Access token validation failure") != -1 ||
                        errmsg.IndexOf("AADSTS") != -1 ||
                        errmsg.IndexOf("has expired") != -1 ||
                        errmsg.IndexOf("IDX1007") != -1 ||
                        errmsg.IndexOf("Decryption failed") != -1 ||
                        errmsg.IndexOf("IDX10516") != -1 ||
                        errmsg.IndexOf("IDX10511") != -1)
                    {
                        // The retry runs only if RefreshO returns true. The request is rebuilt
                        // with the same expand, so the retried page has the same shape as the
                        // first attempt.
                        if (!RefreshO())
                        {
                            LogDll.WriteErrorLog("Token refresh failure.");
                            return null;
                        }
                        else
                        {
                            try
                            {
                                var result = await ConstantsDll.graphClient.Users[useremailid].Calendars[calendarid].Events.GetAsync(requestConfiguration =>
                                {
                                    requestConfiguration.QueryParameters.Expand = new[] { "singleValueExtendedProperties($filter=Id eq 'String {41f28f13-83f4-4114-a584-eedbedf102ac} Name admIndentifier')" };
                                });

                                return result;
                            }
                            catch (Exception xex)
                            {
                                string xerrmsg = string.Format(ConstantsDll.ERROR_FORMAT, xex);
                                LogDll.WriteErrorLog("Error : " + xerrmsg + "\r\n" + ConstantsDll.Emptystr + "\r\n" + ConstantsDll.Emptystr);
                            }
                        }
                    }
                }
            }
            // Reached after an error that matches no token marker, or after the retried request
            // also threw.
            return null;
        }
    }
}
