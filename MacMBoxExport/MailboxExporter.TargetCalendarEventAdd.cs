/*
 * Creates a calendar event through the Graph client in ConstantsDll.graphClientTar, then tags the
 * new event with organizer data by patching extended properties onto it. Each of the two remote
 * calls gets one retry. If the formatted exception text contains one of a fixed set of substrings,
 * RefreshOTar is called, and if it reports success the same call is repeated once. The return
 * value shows how far it got: null when creation failed, the untagged created event when only
 * tagging failed, and the patched result when both steps succeeded. Errors are logged through
 * LogDll, not thrown.
 */
using System;
using System.Collections.Generic;

using System.Threading.Tasks;

using System.Linq.Expressions;

using Aspose.Email.Mapi;
using Aspose.Email;
using Aspose.Email.Mapi;

using Syncfusion.XlsIORenderer;
using Syncfusion.DocIO;

using Microsoft.Kiota.Abstractions;
using Microsoft.Graph;
using Microsoft.Graph.Models;

using Syncfusion.Pdf;
using Syncfusion.DocIO;

using System.Net.Mail;

using iText.Layout;
using iText.IO.Font.Constants;
using iText.Kernel.Font;
using System.Net.WebSockets;
using System.Security.Policy;


namespace MacMBoxExport
{
    public partial class MailboxExporter
    {

        #region MS functions


        #region events
        /// <summary>
        /// Add an event and tag it with the organizer's data
        /// </summary>
        /// <param name="eventa">The event.</param>
        /// <param name="guid">The calendar id.</param>
        public async Task<Event> OT_AddEvent(Event eventa, string guid)
        {
            // Stays null when creation and its retry both fail, so the tagging step below is
            // skipped and the method returns null.
            Event eventNew = null;

            try
            {
                eventNew = await ConstantsDll.graphClientTar.Me.Calendars[guid].Events.PostAsync(eventa);
            }
            catch (Exception e)
            {
                // The whole exception formatted with ConstantsDll.ERROR_FORMAT is searched below,
                // so text from inner exceptions can match too. The matching is case-sensitive: for
                // example, "null" in lower case does not count.
                string errMessage = string.Format(ConstantsDll.ERROR_FORMAT, e);

                LogDll.WriteErrorLog("Error message" +
                                errMessage +
                                ", trying to refresh the tar and try adding event again");

                // some exceptions that should be try/catched after trying to refresh tokens
                if ((errMessage.IndexOf("Null") != -1) ||
                    (errMessage.IndexOf("HttpRequestException") != -1) ||
                    (errMessage.IndexOf("Cannot access") != -1) ||
                    (errMessage.IndexOf("TaskCanceled") != -1) ||
                    (errMessage.IndexOf("AuthenticationFailed") != -1) ||
                    (errMessage.IndexOf("tenant") != -1) ||
                    (errMessage.IndexOf("internal error") != -1) ||
                    (errMessage.IndexOf("An unexpected") != -1) ||
                    (errMessage.IndexOf("Unable to read") != -1) ||
                    (errMessage.IndexOf("unread") != -1) ||
                    (errMessage.IndexOf("invalid_request") != -1) ||
                    (errMessage.IndexOf("invalid_grant") != -1))
                {
                    // refresh the tar
                    if (!RefreshOTar())
                    {
                        LogDll.WriteErrorLog("Error refershing tar, aborting retry add event ");
                        // Without a refreshed client there is no retry, and null tells the caller
                        // that no event was created.
                        return null;
                    }

                    try
                    {
                        // Posts the same event object again to the same calendar; if this also
                        // throws, the failure is only logged and eventNew stays null.
                        eventNew = await ConstantsDll.graphClientTar.Me.Calendars[guid].Events.PostAsync(eventa);
                    }
                    catch (Exception e2)
                    {
                        string errMessage2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        bool bResult2 = LogDll.WriteErrorLog("Error message" +
                                        errMessage2 +
                                        ", aborting retry add event");
                    }
                }
            }

            // Holds the patch body, which is built only after creation succeeded, so the retry in
            // the catch below reuses the same body.
            Event eventUpd = null;

            try
            {
                // create the new fields/values

                if (eventNew != null)
                {
                    eventUpd = new Microsoft.Graph.Models.Event();

                    List<SingleValueLegacyExtendedProperty> ExtendedProperties = new List<SingleValueLegacyExtendedProperty>();
                    // The three properties carry the organizer's display name, a fixed integer
                    // value of 1, and the organizer's address. A missing organizer, email address,
                    // name or address becomes an empty string instead of failing.
                    ExtendedProperties.Add(new SingleValueLegacyExtendedProperty
                    {
                        Id = "String 0x0C1A",
                        Value = eventa.Organizer?.EmailAddress?.Name ?? string.Empty
                    });
                    ExtendedProperties.Add(new SingleValueLegacyExtendedProperty
                    {
                        Id = "Integer 0x0023",
                        Value = "1"
                    });
                    ExtendedProperties.Add(new SingleValueLegacyExtendedProperty
                    {
                        Id = "String 0x003F",
                        Value = eventa.Organizer?.EmailAddress?.Address ?? string.Empty
                    });
                    // Only these extended properties are set on the patch object, so the patch
                    // changes no other event fields.
                    eventUpd.SingleValueExtendedProperties = ExtendedProperties;

                    // On success the event returned by the patch call goes straight back to the
                    // caller, bypassing the fallback return at the end.
                    return await ConstantsDll.graphClientTar.Me.Calendars[guid].Events[eventNew.Id].PatchAsync(eventUpd);
                }

            }
            catch (Exception e)
            {
                string errMessage = string.Format(ConstantsDll.ERROR_FORMAT, e);

                LogDll.WriteErrorLog("Error message" +
                                errMessage +
                                ", trying to refresh the tar and try adding event again");

                // some exceptions that should be try/catched after trying to refresh tokens
                if ((errMessage.IndexOf("Null") != -1) ||
                    (errMessage.IndexOf("HttpRequestException") != -1) ||
                    (errMessage.IndexOf("Cannot access") != -1) ||
                    (errMessage.IndexOf("TaskCanceled") != -1) ||
                    (errMessage.IndexOf("AuthenticationFailed") != -1) ||
                    (errMessage.IndexOf("tenant") != -1) ||
                    (errMessage.IndexOf("internal error") != -1) ||
                    (errMessage.IndexOf("An unexpected") != -1) ||
                    (errMessage.IndexOf("Unable to read") != -1) ||
                    (errMessage.IndexOf("unread") != -1) ||
                    (errMessage.IndexOf("invalid_request") != -1) ||
                    (errMessage.IndexOf("invalid_grant") != -1))
                {
                    // refresh the tar
                    if (!RefreshOTar())
                    {
                        LogDll.WriteErrorLog("Error refershing tar, aborting retry add event ");
                        // Unlike the creation path, a failed refresh here still returns the
                        // created event, because it already exists in the calendar, only untagged.
                        return eventNew;
                    }

                    try
                    {
                        // Retries the identical patch against the created event's id; a second
                        // failure is only logged and falls through to the final return.
                        return await ConstantsDll.graphClientTar.Me.Calendars[guid].Events[eventNew.Id].PatchAsync(eventUpd);
                    }
                    catch (Exception e2)
                    {
                        string errMessage2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                        bool bResult2 = LogDll.WriteErrorLog("Error message" +
                                        errMessage2 +
                                        ", aborting retry add event");
                    }
                }
            }
            // Reached when creation failed, giving null, or when tagging failed without a
            // successful retry, giving the untagged created event.
            return eventNew;
        }
        #endregion events
        #endregion MS functions
    }
}
