/*
 * Converts calendar appointments in both directions between the Aspose MAPI model and the
 * Microsoft Graph Event model. CreateSingleCalendar reads a MapiCalendar and builds a new Event
 * from its organizer, categories, body, text-formatted start and end times, time zones, location
 * and attendees, logging failures through LogDll. CreateMapiCalendarFromGraph goes the other way,
 * writing each Event field into an existing MapiCalendar inside its own try block, so a missing or
 * failing field does not stop the remaining fields from being copied. The two methods share no
 * state, and both draw separators, padding and log formats from ConstantsDll.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Mapi;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Builds a Graph Event from a MAPI appointment. It returns null only when the final Event
        /// construction throws; failures while formatting date parts or reading attendees are
        /// logged and replaced with fallback values instead.
        /// </summary>
        public Microsoft.Graph.Models.Event CreateSingleCalendar(MapiCalendar mapiCalendar)
        {
            var Organizer = mapiCalendar.Organizer;

            // The recipient is always created, even with no organizer; the null-conditional reads
            // then leave both Address and Name null.
            Microsoft.Graph.Models.Recipient organizer = new Microsoft.Graph.Models.Recipient
            {

                EmailAddress = new Microsoft.Graph.Models.EmailAddress
                {
                    Address = Organizer?.EmailAddress,
                    Name = Organizer?.DisplayName
                }
            };
            List<string> Categories = new List<string>();

            // This loop is outside any try block, so an exception while enumerating the categories
            // is not caught here and propagates to the caller.
            foreach (var Category in mapiCalendar.Categories)
            {
                Categories.Add(Category);
            }
            var IsAllDay = mapiCalendar.IsAllDay;
            var Subject = mapiCalendar.Subject;
            string body = String.Empty;
            // BODY_CONTENT_TYPE_0 with an empty body remains when BodyType matches none of the
            // three branches below.
            var contentType = ConstantsDll.BODY_CONTENT_TYPE_0;
            if (mapiCalendar.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
            {
                body = mapiCalendar.Body;
                contentType = ConstantsDll.BODY_CONTENT_TYPE_1;
            }
            else if (mapiCalendar.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
            {
                body = mapiCalendar.BodyHtml;
                contentType = ConstantsDll.BODY_CONTENT_TYPE_2;
            }
            else if (mapiCalendar.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
            {
                // The RTF case takes the plain Body text, not an RTF stream, and only the content
                // type constant differs from the PlainText branch.
                body = mapiCalendar.Body;
                contentType = ConstantsDll.BODY_CONTENT_TYPE_3;
            }
            var Content = new Microsoft.Graph.Models.ItemBody
            {
                ContentType = contentType,
                Content = body
            };

            var startDatetime = "";

            var tYear = "";
            var tMonth = string.Empty;
            try
            {
                // Each date part is padded separately because the integer ToString gives no
                // leading zero: month 7 gives "7", length 1, so ConstantsDll.ZERO is prepended,
                // while month 11 gives "11" and is kept as is.
                tMonth = mapiCalendar.StartDate.Month.ToString();
                if (tMonth.Length == 1)
                {
                    tMonth = ConstantsDll.ZERO + tMonth;
                }
                if (tMonth.Length == 0)
                {
                    tMonth = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and the part becomes INVALID_VALUE, so the remaining parts
                // and the rest of the event are still built.
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tMonth = ConstantsDll.INVALID_VALUE;
            }

            var tDay = string.Empty;
            try
            {
                tDay = mapiCalendar.StartDate.Day.ToString();
                if (tDay.Length == 1)
                {
                    tDay = ConstantsDll.ZERO + tDay;
                }
                if (tDay.Length == 0)
                {
                    tDay = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tDay = ConstantsDll.INVALID_VALUE;
            }

            var tHour = string.Empty;
            try
            {
                tHour = mapiCalendar.StartDate.Hour.ToString();
                if (tHour.Length == 1)
                {
                    tHour = ConstantsDll.ZERO + tHour;
                }
                if (tHour.Length == 0)
                {
                    tHour = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tHour = ConstantsDll.INVALID_VALUE;
            }

            var tMinute = string.Empty;
            try
            {
                tMinute = mapiCalendar.StartDate.Minute.ToString();
                if (tMinute.Length == 1)
                {
                    tMinute = ConstantsDll.ZERO + tMinute;
                }
                if (tMinute.Length == 0)
                {
                    tMinute = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tMinute = ConstantsDll.INVALID_VALUE;
            }

            var tSecond = string.Empty;
            try
            {
                tSecond = mapiCalendar.StartDate.Second.ToString();
                if (tSecond.Length == 1)
                {
                    tSecond = ConstantsDll.ZERO + tSecond;
                }
                if (tSecond.Length == 0)
                {
                    tSecond = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tSecond = ConstantsDll.INVALID_VALUE;
            }

            // The year is used unpadded and is not inside a try; the string is year, month and day
            // joined by HYPHEN, then SPACE, then hour, minute and second joined by COLON.
            startDatetime = mapiCalendar.StartDate.Year.ToString() + ConstantsDll.HYPHEN + tMonth + ConstantsDll.HYPHEN + tDay
                + ConstantsDll.SPACE + tHour + ConstantsDll.COLON + tMinute + ConstantsDll.COLON + tSecond;

            // A null StartDateTimeZone leaves the Graph time zone null rather than raising.
            var startDateTimeZone = mapiCalendar.StartDateTimeZone?.KeyName; ;
            var endDatetime = "";
            // The month, day, hour, minute and second variables from the start date are reset and
            // reused for the end date, so each must be reassigned before endDatetime is built.
            tMonth = string.Empty;
            try
            {
                tMonth = mapiCalendar.EndDate.Month.ToString();
                if (tMonth.Length == 1)
                {
                    tMonth = ConstantsDll.ZERO + tMonth;
                }
                if (tMonth.Length == 0)
                {
                    tMonth = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tMonth = ConstantsDll.INVALID_VALUE;
            }

            tDay = string.Empty;
            try
            {
                tDay = mapiCalendar.EndDate.Day.ToString();
                if (tDay.Length == 1)
                {
                    tDay = ConstantsDll.ZERO + tDay;
                }
                if (tDay.Length == 0)
                {
                    tDay = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tDay = ConstantsDll.INVALID_VALUE;
            }

            tHour = string.Empty;
            try
            {
                tHour = mapiCalendar.EndDate.Hour.ToString();
                if (tHour.Length == 1)
                {
                    tHour = ConstantsDll.ZERO + tHour;
                }
                if (tHour.Length == 0)
                {
                    tHour = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tHour = ConstantsDll.INVALID_VALUE;
            }

            tMinute = string.Empty;
            try
            {
                tMinute = mapiCalendar.EndDate.Minute.ToString();
                if (tMinute.Length == 1)
                {
                    tMinute = ConstantsDll.ZERO + tMinute;
                }
                if (tMinute.Length == 0)
                {
                    tMinute = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tMinute = ConstantsDll.INVALID_VALUE;
            }

            tSecond = string.Empty;
            try
            {
                tSecond = mapiCalendar.EndDate.Second.ToString();
                if (tSecond.Length == 1)
                {
                    tSecond = ConstantsDll.ZERO + tSecond;
                }
                if (tSecond.Length == 0)
                {
                    tSecond = ConstantsDll.INVALID_VALUE;
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
                tSecond = ConstantsDll.INVALID_VALUE;
            }

            // Assembled with the same separators and order as startDatetime, so start and end
            // strings have matching layouts.
            endDatetime = mapiCalendar.EndDate.Year.ToString() + ConstantsDll.HYPHEN + tMonth + ConstantsDll.HYPHEN + tDay
                + ConstantsDll.SPACE + tHour + ConstantsDll.COLON + tMinute + ConstantsDll.COLON + tSecond;

            var endDateTimeZone = mapiCalendar.EndDateTimeZone?.KeyName;
            var Location = mapiCalendar.Location;
            var location = new Microsoft.Graph.Models.Location
            {
                DisplayName = Location
            };

            var attendees = new List<Microsoft.Graph.Models.Attendee>();
            // If enumerating attendees throws, the error is logged and any attendees already added
            // are kept, so the event can carry a partial list.
            try
            {
                // Every appointment recipient becomes a Graph attendee with only its address and
                // display name; the recipient type is not carried over.
                foreach (var aData in mapiCalendar.Attendees.AppointmentRecipients)
                {
                    attendees.Add(new Microsoft.Graph.Models.Attendee
                    {
                        EmailAddress = new Microsoft.Graph.Models.EmailAddress
                        {
                            Address = aData.EmailAddress,
                            Name = aData.DisplayName
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
            }


            try
            {
                // All values prepared above are assigned together here; reaching the null return
                // below requires this construction to throw.
                var evn = new Microsoft.Graph.Models.Event
                {
                    Start = new DateTimeTimeZone
                    {
                        DateTime = startDatetime,
                        TimeZone = startDateTimeZone
                    },
                    End = new DateTimeTimeZone
                    {
                        DateTime = endDatetime,
                        TimeZone = endDateTimeZone
                    },
                    Attendees = attendees,
                    Location = location,
                    Body = Content,
                    IsAllDay = IsAllDay,
                    Subject = Subject,
                    Categories = Categories,
                    Organizer = organizer
                };
                return evn;
            }
            catch (Exception ex)
            {
                var ret = LogDll.WriteErrorLog(string.Format(ConstantsDll.ONE_PARAM, ex));
            }

            return null;
        }
        /// <summary>
        /// Copies a Graph Event onto the given MapiCalendar field by field and returns true once
        /// the copy finishes. Each inner empty catch keeps that field at its prior value when the
        /// source is null or conversion fails. Only an exception outside those blocks reaches the
        /// outer handler, which logs it and returns false.
        /// </summary>
        public bool CreateMapiCalendarFromGraph(ref MapiCalendar mapiCalendar, Microsoft.Graph.Models.Event evn)
        {

            try
            {
                try
                {
                    // If Start is null or cannot be converted, the exception is swallowed and
                    // StartDate keeps its existing value.
                    mapiCalendar.StartDate = evn.Start.ToDateTime();
                }
                catch { }

                try
                {
                    mapiCalendar.EndDate = evn.End.ToDateTime();
                }
                catch { }

                try
                {
                    // A new time zone object carrying only the Graph time zone name as KeyName
                    // replaces whatever zone the calendar held.
                    MapiCalendarTimeZone mapiCalendarTimeZoneStart = new MapiCalendarTimeZone();
                    mapiCalendarTimeZoneStart.KeyName = evn.Start.TimeZone;
                    mapiCalendar.StartDateTimeZone = mapiCalendarTimeZoneStart;
                }
                catch { }

                try
                {
                    MapiCalendarTimeZone mapiCalendarTimeZoneEnd = new MapiCalendarTimeZone();
                    mapiCalendarTimeZoneEnd.KeyName = evn.End.TimeZone;
                    mapiCalendar.EndDateTimeZone = mapiCalendarTimeZoneEnd;
                }
                catch { }

                try
                {
                    MapiElectronicAddress mapiElectronicAddress = new MapiElectronicAddress();
                    // A null Organizer or EmailAddress throws here before Organizer is assigned,
                    // leaving the calendar's previous organizer in place.
                    mapiElectronicAddress.DisplayName = evn.Organizer.EmailAddress.Name;
                    mapiElectronicAddress.EmailAddress = evn.Organizer.EmailAddress.Address;
                    mapiCalendar.Organizer = mapiElectronicAddress;
                }
                catch { }

                // The array is sized from the Count, or zero when Categories is null; in that case
                // the foreach below throws on null, the exception is swallowed, and an empty array
                // is assigned.
                string[] strCategory = new string[evn.Categories?.Count ?? 0];
                try
                {
                    // idx starts at ConstantsDll.ZERO and advances by ConstantsDll.ONE for each
                    // category, filling the array in enumeration order.
                    var idx = ConstantsDll.ZERO;
                    foreach (var category in evn.Categories)
                    {
                        strCategory[idx] = category;
                        idx = idx + ConstantsDll.ONE;
                    }
                }
                catch { }

                try
                {
                    mapiCalendar.Categories = strCategory;
                }
                catch { }

                try
                {
                    // Casting a null nullable bool throws, which is swallowed, so IsAllDay is left
                    // unchanged when Graph gives no value.
                    mapiCalendar.IsAllDay = (bool)evn.IsAllDay;
                }
                catch { }

                try
                {
                    mapiCalendar.Subject = evn.Subject;
                }
                catch { }

                try
                {
                    var body = evn.Body;
                    // Only Text and Html bodies are copied, each by its own block; any other
                    // content type, or a null Body, leaves the calendar body unchanged.
                    if (evn.Body.ContentType == BodyType.Text)
                    {
                        mapiCalendar.SetBodyContent(evn.Body.Content, Aspose.Email.Mapi.BodyContentType.PlainText);
                    }
                }
                catch { }

                try
                {
                    var body = evn.Body;
                    BodyType HTML = BodyType.Html;
                    if (evn.Body.ContentType == HTML)
                    {
                        mapiCalendar.SetBodyContent(evn.Body.Content, Aspose.Email.Mapi.BodyContentType.Html);
                    }
                }
                catch { }

                try
                {
                    mapiCalendar.Location = evn.Location.DisplayName;
                }
                catch { }

                // A fresh attendee collection is built and assigned even when the event has no
                // attendees, replacing any attendees already on the calendar.
                MapiCalendarAttendees mapiCalendarAttendees = new MapiCalendarAttendees();
                try
                {
                    foreach (var attendee in evn.Attendees)
                    {
                        // Every Graph attendee is added as a MAPI_TO recipient regardless of its
                        // Graph attendee type; one with a null EmailAddress throws and ends the
                        // loop, so attendees after it are dropped.
                        mapiCalendarAttendees.AppointmentRecipients.Add(attendee.EmailAddress.Address, attendee.EmailAddress.Name, MapiRecipientType.MAPI_TO);
                    }
                }
                catch { }

                try
                {
                    mapiCalendar.Attendees = mapiCalendarAttendees;
                }
                catch { }

                try
                {
                    // ReminderMinutesBeforeStart is nullable; a null value makes the lifted
                    // comparison false, so no reminder is set and ReminderSet keeps its prior
                    // value.
                    if (evn.ReminderMinutesBeforeStart > ConstantsDll.ZERO)
                    {
                        mapiCalendar.ReminderSet = true;
                        // The minute count is passed to ReminderDelta unchanged, so a value of 15
                        // sets a reminder 15 minutes before the start.
                        mapiCalendar.ReminderDelta = (int)evn.ReminderMinutesBeforeStart;
                    }
                }
                catch { }

                // This line is outside any inner try, so if Attendees is null here the exception
                // reaches the outer handler and the method returns false.
                mapiCalendar.Attendees.ResponseRequested = true;
                return true;//캘린더 정보 이전 성공
            }
            catch (Exception ex)
            {
                var error = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                // The log line joins ERROR_FORMAT, the formatted exception and the
                // calendar-conversion error constant, in that order.
                var ret = LogDll.WriteErrorLog(ConstantsDll.ERROR_FORMAT + error + ConstantsDll.ERR_CONVERT_MAIL_CALENDER_TO_GRAPH_CALENDER);
                return false;
            }
        }
    }
}
