/*
 * Flattens one MAPI contact into a single comma-separated row with a fixed column layout.
 * GetCSVString walks the contact's name, company, work and home address, phone, event, email,
 * gender and notes data in a set order, writing each value as a quoted field followed by a comma.
 * Every column the contact does not fill is written as an empty field, so each value stays at a
 * fixed column position. EscapeContactCsvQuotes doubles embedded quotes in the text values passed
 * through it before they are wrapped in quotes.
 */
using System;
using System.Text;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Converts a MapiContact object to a comma-delimited string.
        /// </summary>
        public string GetCSVString(MapiContact mapiMessageItem)
        {
            // Starts with room for 16384 characters so a typical row does not force the buffer to
            // grow, though it can still grow for long notes.
            StringBuilder sb = new StringBuilder(1024 * 16);
            // d is the comma (code 44) that ends every field, and c is the double quote (code 34)
            // that wraps field values.
            var d = Convert.ToChar(44);
            var c = Convert.ToChar(34);

            // The outer catch swallows any exception not handled by the inner blocks, so the
            // caller gets whatever part of the row was built rather than an exception.
            try
            {
                // Name Info
                try
                {
                    // Adding a char to a string concatenates them, and a null string adds nothing,
                    // so a missing prefix becomes "" followed by a comma. Example: prefix Dr.
                    // gives "Dr.", in the row.
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.NameInfo.DisplayNamePrefix) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.NameInfo.GivenName) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.NameInfo.MiddleName) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.NameInfo.Surname) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.NameInfo.Generation) + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); }

                // Professional Info
                try
                {
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.ProfessionalInfo.CompanyName) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.ProfessionalInfo.DepartmentName) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.ProfessionalInfo.Title) + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); }

                // Work Address
                try
                {
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.WorkAddress.Street) + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                // Bare commas are empty, unquoted columns in the fixed layout that this exporter
                // leaves unfilled.
                sb.Append(d);
                sb.Append(d);
                try
                {
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.WorkAddress.City) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.WorkAddress.StateOrProvince) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.WorkAddress.PostalCode) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.WorkAddress.Country) + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); }

                // Home Address
                try
                {
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.HomeAddress.Street) + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                sb.Append(d);
                sb.Append(d);
                try
                {
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.HomeAddress.City) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.HomeAddress.StateOrProvince) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.HomeAddress.PostalCode) + c + d);
                    sb.Append(c + EscapeContactCsvQuotes(mapiMessageItem.PhysicalAddresses.HomeAddress.Country) + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); }
                // Eight empty columns sit between the home address and the phone fields.
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);

                // Email addresses and Telephones
                try
                {
                    // Phone and fax values are written inside quotes without passing through
                    // EscapeContactCsvQuotes.
                    sb.Append(c + mapiMessageItem.ElectronicAddresses.BusinessFax.FaxNumber + c + d);
                    sb.Append(c + mapiMessageItem.Telephones.BusinessTelephoneNumber + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); sb.Append(c); sb.Append(c); sb.Append(d); }
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                try
                {
                    sb.Append(c + mapiMessageItem.Telephones.HomeTelephoneNumber + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                sb.Append(d);
                sb.Append(d);
                try
                {
                    sb.Append(c + mapiMessageItem.Telephones.MobileTelephoneNumber + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                sb.Append(d);
                try
                {
                    sb.Append(c + mapiMessageItem.Telephones.OtherTelephoneNumber + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                // An always-empty quoted column comes before the anniversary.
                sb.Append(c); sb.Append(c); sb.Append(d);
                try
                {
                    // The event value is written using whatever its ToString produces.
                    sb.Append(c + mapiMessageItem.Events.WeddingAnniversary.ToString() + c + d);
                }
                catch
                {
                    // When the event cannot be read, the placeholder text from
                    // Notifications.DateTime_null fills the column instead of an empty field.
                    sb.Append(c); sb.Append(Notifications.DateTime_null); sb.Append(c); sb.Append(d);
                }
                sb.Append(d);
                sb.Append(d);
                try
                {
                    sb.Append(c + mapiMessageItem.Events.Birthday.ToString() + c + d);
                }
                catch
                {
                    sb.Append(c); sb.Append(Notifications.DateTime_null); sb.Append(c); sb.Append(d);
                }
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                try
                {
                    // If Email1 is missing, the catch writes an empty quoted field in its place.
                    sb.Append(c + mapiMessageItem.ElectronicAddresses.Email1.EmailAddress + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                // This column is written for every contact with the fixed
                // Notifications.NoEmail_null text, whatever the contact's own data is.
                sb.Append(c); sb.Append(Notifications.NoEmail_null); sb.Append(c); sb.Append(d);
                sb.Append(c); sb.Append(c); sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                try
                {
                    // Gender is written as the text of its ToString value.
                    sb.Append(c + mapiMessageItem.PersonalInfo.Gender.ToString() + c + d);
                }
                catch { sb.Append(c); sb.Append(c); sb.Append(d); }
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);
                sb.Append(d);

                // Notes
                try
                {
                    // A null Notes value makes the IndexOf call below throw, so the catch writes
                    // an empty quoted field.
                    string Notes = mapiMessageItem.PersonalInfo.Notes;
                    // Notes are wrapped in quotes, with inner quotes doubled, only when they
                    // contain one of the two marker strings from Notifications. Otherwise they are
                    // written bare and unescaped.
                    if (Notes.IndexOf(Notifications.lineBreak_null) != -1 || Notes.IndexOf(Notifications.comma_null) != -1)
                    {
                        // Example: the notes He said "hi" become "He said ""hi""" once wrapped.
                        Notes = c + EscapeContactCsvQuotes(Notes) + c;
                    }
                    sb.Append(Notes); sb.Append(d);
                }
                catch
                {
                    sb.Append(c); sb.Append(c); sb.Append(d);
                }
            }
            catch
            {
            }

            // The row ends with the trailing comma after the notes field and has no line
            // terminator.
            return sb.ToString();
        }

        /// <summary>
        /// Returns null for null input, which the concatenations above treat as an empty value.
        /// </summary>
        private static string EscapeContactCsvQuotes(string value)
        {
            // Doubling each quote lets a value sit inside a quoted CSV field without ending it
            // early. Example: 5"x7" becomes 5""x7"".
            return value == null ? null : value.Replace("\"", "\"\"");
        }
    }
}
