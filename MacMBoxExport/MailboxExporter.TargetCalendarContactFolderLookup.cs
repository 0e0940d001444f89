/*
 * Looks up, in the target account's Microsoft Graph mailbox, the id of a calendar by name and of a
 * contact folder by display name. Both methods fetch the signed-in user's first page of results.
 * When that fetch fails with a recognised token, status, access or cancellation error, they call
 * RefreshOTar and retry once. They then walk the pages through each response's next link,
 * comparing names exactly. Every failure is logged through LogDll, and an empty string comes back
 * when nothing matches or a request fails. The contact folder lookup also leaves a parent folder
 * id in the shared ConstantsDll.parentContactFolder field.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{

    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the id of the first calendar whose Name equals Mailbox by ordinal,
        /// case-sensitive comparison, or an empty string when no calendar matches or a request
        /// fails.
        /// </summary>
        async Task<string> FindCalendarIdAsync(string Mailbox)
        {
            CalendarCollectionResponse calendarResponse = null;
            try
            {
                calendarResponse = await ConstantsDll.graphClientTar.Me.Calendars.GetAsync();
            }
            catch (Exception ex)
            {
                string test = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool err = LogDll.WriteErrorLog("***Calendar7a(5)***error message(exception)=" + test + "***");
                // Only exceptions whose formatted text contains one of these fragments get a
                // refresh and retry. Any other error leaves calendarResponse null, so the paging
                // loop below is skipped and the method returns an empty string.
                if (test.IndexOf("Acquiring token to call Microsoft Graph", StringComparison.Ordinal) != -1 || test.IndexOf("Object reference not", StringComparison.Ordinal) != -1 ||
                test.IndexOf("TaskCanceledException", StringComparison.Ordinal) != -1 || test.IndexOf("Failed to acquire token silently ", StringComparison.Ordinal) != -1 || test.IndexOf("Operation returned an invalid status code", StringComparison.Ordinal) != -1 || test.IndexOf("ErrorAccessDenied", StringComparison.Ordinal) != -1 ||
                test.IndexOf("401 (Unauthorized)", StringComparison.Ordinal) != -1 )
                       
                {
                    // A refresh that succeeds allows exactly one retry. A failed retry or a failed
                    // refresh returns an empty string at once, without paging.
                    if (RefreshOTar())
                    {
                        try
                        {
                            calendarResponse = await ConstantsDll.graphClientTar.Me.Calendars.GetAsync();
                        }
                        catch (Exception retryEx)
                        {
                            string retryText = string.Format(ConstantsDll.ERROR_FORMAT, retryEx);
                            bool retryErr = LogDll.WriteErrorLog("***Calendar7a(5)***error message(exception)=" + retryText + "***(retry)***");
                            return "";
                        }
                    }
                    else
                    {
                        _ = LogDll.WriteErrorLog("***Calendar7a(5)***");
                        return "";
                    }
                }
            }

            try
            {
                // Each pass scans one page, then requests the page at OdataNextLink. A null or
                // empty link sets the response to null and ends the loop, so a match on the second
                // page costs two requests.
                while (calendarResponse != null)
                {
                    foreach (var graphClientSourceB in calendarResponse.Value)
                    {
                        if (graphClientSourceB.Name == Mailbox)
                        {
                            return graphClientSourceB.Id;
                        }
                    }
                    calendarResponse = string.IsNullOrEmpty(calendarResponse.OdataNextLink) ? null : await ConstantsDll.graphClientTar.Me.Calendars.WithUrl(calendarResponse.OdataNextLink).GetAsync();
                }
            }
            catch (Exception ex)
            {
                string listText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool listErr = LogDll.WriteErrorLog("***Calendar7a(5)***error message(exception)=" + listText + "***(items)***");
            }

            return "";
        }



        /// <summary>
        /// Follows the same fetch, refresh, retry and paging flow as the calendar lookup, but
        /// matches folders on DisplayName.
        /// </summary>
        async Task<string> FindContactFolderIdAsync(string folderName)
        {
            ContactFolderCollectionResponse contactFolderResponse = null;
            try
            {
                contactFolderResponse = await ConstantsDll.graphClientTar.Me.ContactFolders.GetAsync();
            }
            catch (Exception ex)
            {
                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("***ContactsExchWebDone7(1)***error message(exception)=" + errorText + "***");

                // These fragments match the ones in the calendar lookup. Any other exception
                // leaves the response null and ends in an empty string.
                if (errorText.IndexOf("Acquiring token to call Microsoft Graph", StringComparison.Ordinal) != -1 || errorText.IndexOf("Object reference not", StringComparison.Ordinal) != -1 ||
                errorText.IndexOf("TaskCanceledException", StringComparison.Ordinal) != -1 || errorText.IndexOf("Failed to acquire token silently ", StringComparison.Ordinal) != -1 || errorText.IndexOf("Operation returned an invalid status code", StringComparison.Ordinal) != -1 || errorText.IndexOf("ErrorAccessDenied", StringComparison.Ordinal) != -1 ||
                errorText.IndexOf("401 (Unauthorized)", StringComparison.Ordinal) != -1 )
                {
                    if (RefreshOTar())
                    {
                        try
                        {
                            contactFolderResponse = await ConstantsDll.graphClientTar.Me.ContactFolders.GetAsync();
                        }
                        catch (Exception retryEx)
                        {
                            string retryText = string.Format(ConstantsDll.ERROR_FORMAT, retryEx);
                            bool retryErr = LogDll.WriteErrorLog("***ContactsExchWebDone7(1)***error message(exception)=" + retryText + "***(retry)***");
                            return "";
                        }
                    }
                    else
                    {
                        _ = LogDll.WriteErrorLog("***ContactsExchWebDone7(1)***");
                        return "";
                    }
                }
            }

            try
            {
                while (contactFolderResponse != null)
                {
                    foreach (var caboo in contactFolderResponse.Value)
                    {
                        // The shared field is overwritten for every folder scanned, before the
                        // name test. After a match it holds the matched folder's parent id; after
                        // no match it holds the parent id of the last folder scanned.
                        ConstantsDll.parentContactFolder = caboo.ParentFolderId;
                        if (caboo.DisplayName == folderName)
                        {
                            return (caboo.Id);
                        }
                    }
                    // Requests the next page only while OdataNextLink is non-empty, as in the
                    // calendar lookup.
                    contactFolderResponse = string.IsNullOrEmpty(contactFolderResponse.OdataNextLink) ? null : await ConstantsDll.graphClientTar.Me.ContactFolders.WithUrl(contactFolderResponse.OdataNextLink).GetAsync();
                }
            }
            catch (Exception ex)
            {
                string listText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog("***ContactsExchWebDone7(1)***error message(exception)=" + listText + "***(items)***");
            }

            // An empty string is returned both when no folder has the name and when paging failed,
            // so callers cannot tell these apart.
            return "";
        }

    }
}
