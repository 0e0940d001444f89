/*
 * Builds one comma-joined text row from a calendar item's fields, splits address strings on "<"
 * into list fields of the class, collects quoted values around a marker in a message body, and
 * locates a Thunderbird IMAP mail folder. The four address splitters run the same loop and differ
 * only in the list they clear and fill, so a change to one usually belongs in all four. Most
 * failures are caught: the row builder still writes empty fields, and the other methods log the
 * exception text through LogDll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email.Mapi;
using Aspose.Email;
using NReco.Csv;
using Aspose.Words;
using Aspose.Words.Saving;
using iText.Kernel.Pdf;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        // This function takes an MapiCalendar message object and extracts its details like suject, dates, location etc.
        public string GetCalendarCSVString(MapiCalendar mapiMessageItem)
        {
            // The row is built by appending; each field adds a comma, its value, a comma and a
            // double-quote character, so a field holding "Meet" adds ,Meet," to the row.
            string ret = string.Empty;
            try
            {
                // Subject
                char comma = (char)44;
                // (char)34 is the double-quote character.
                char delimiterDQuotes = (char)34;
                try
                {
                    ret = ret + comma + mapiMessageItem.Subject + comma + delimiterDQuotes;
                }
                catch
                {
                    // A field that throws still writes its separators, so later fields keep their
                    // positions in the row.
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Start date
                try
                {
                    // Concatenating a DateTime uses its culture-dependent ToString, so the date
                    // text follows the machine's regional settings.
                    DateTime startDate = Convert.ToDateTime(mapiMessageItem.StartDate);
                    ret = ret + comma + startDate + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // End date
                try
                {
                    DateTime endDate = Convert.ToDateTime(mapiMessageItem.EndDate);
                    ret = ret + comma + endDate + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Is all day event?
                try
                {
                    bool isAllDay = mapiMessageItem.IsAllDay;
                    // bool concatenation writes "True" or "False", while the reminder field below
                    // writes lowercase "true" or "false".
                    ret = ret + comma + isAllDay + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Reminder
                try
                {
                    if (mapiMessageItem.ReminderSet == true)
                        ret = ret + comma + "true" + comma + delimiterDQuotes;
                    else
                        ret = ret + comma + "false" + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Reminder File time
                try
                {
                    // The property value is written as is; a null string concatenates as empty
                    // text.
                    string reminderFileParameter = mapiMessageItem.ReminderFileParameter;
                    ret = ret + comma + reminderFileParameter + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Body
                ret = ret + delimiterDQuotes + delimiterDQuotes;

                // Billing
                try
                {
                    string billing = mapiMessageItem.Billing;
                    ret = ret + comma + billing + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Categories
                try
                {
                    string[] categories = mapiMessageItem.Categories;
                    // Only the first category is written; a null or empty array throws here and
                    // the catch writes an empty field.
                    ret = ret + comma + categories[0] + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Location
                try
                {
                    string location = mapiMessageItem.Location;
                    ret = ret + comma + location + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }

                // Mileage
                try
                {
                    string mileage = mapiMessageItem.Mileage;
                    ret = ret + comma + mileage + comma + delimiterDQuotes;
                }
                catch
                {
                    ret = ret + comma + comma + delimiterDQuotes;
                }
            }
            catch { }
            // If anything escapes the per-field catches, the row built so far is returned,
            // possibly still empty.
            return ret;
        }

        // This function takes a string as 'email-addresses combination' and parses it to an array.
        // Example:
        // Input: str = "<em1><em2><em3>"
        // output ToList = ["em1","em2","em3"] (an Array)
        public void ToEmailAddress(string str)
        {
            try
            {
                // Clearing first means each call replaces the previous result instead of adding to
                // it.
                ToList.Clear();
                string sTemp = str;
                int iPos = -1;
                // The string is cut from the end, so entries come out last-first:
                // "<em1><em2><em3>" yields "em3>", then "em2>", then "em1>", each keeping its ">"
                // because only the text after "<" is taken.
                iPos = sTemp.LastIndexOf("<");
                while (iPos != -1)
                {
                    string sTemp1 = sTemp.Substring(iPos + 1);
                    ToList.Add(sTemp1);
                    sTemp = sTemp.Remove(iPos);
                    iPos = sTemp.LastIndexOf("<");
                }
                // Whatever precedes the first "<" is added last; that is an empty string when the
                // input starts with "<", and the whole input when it has no "<". A null input
                // throws at LastIndexOf and is only logged, leaving the list empty.
                ToList.Add(sTemp);
            }
            catch (Exception ex)
            {
                string exMessage = string.Format("{0}", ex);
                // Formatting the exception with "{0}" uses its ToString, so the log gets the type,
                // message and stack trace.
                LogDll.WriteErrorLog("In msstr- MSG_Email_Converter file- " + exMessage + " \r\n");
            }
        }

        // This function takes a string as 'email-addresses combination' and parses it to an array.
        // Example:
        // Input: str = "<em1><em2><em3>"
        // output CcList = ["em1","em2","em3"] (an Array)
        public void CcEmailAddress(string str)
        {
            try
            {
                // Same splitting as ToEmailAddress, filling CcList instead.
                CcList.Clear();
                string sTemp = str;
                int iPos = -1;
                iPos = sTemp.LastIndexOf("<");
                while (iPos != -1)
                {
                    string sTemp1 = sTemp.Substring(iPos + 1);
                    CcList.Add(sTemp1);
                    sTemp = sTemp.Remove(iPos);
                    iPos = sTemp.LastIndexOf("<");
                }
                CcList.Add(sTemp);
            }
            catch (Exception ex)
            {
                string exMessage = string.Format("{0}", ex);
                bool blRes = LogDll.WriteErrorLog("In msstr- MSG_Email_Converter file- " + exMessage + " \r\n");
            }
        }

        // This function takes a string as 'email-addresses combination' and parses it to an array.
        // Example:
        // Input: str = "<em1><em2><em3>"
        // output BodyListSource = ["em1","em2","em3"] (an Array)
        public void BodyEmailAddress(string str)
        {
            try
            {
                // Same splitting as ToEmailAddress, filling BodyListSource instead.
                BodyListSource.Clear();
                string sTemp = str;
                int iPos = -1;
                iPos = sTemp.LastIndexOf("<");
                while (iPos != -1)
                {
                    string sTemp1 = sTemp.Substring(iPos + 1);
                    BodyListSource.Add(sTemp1);
                    sTemp = sTemp.Remove(iPos);
                    iPos = sTemp.LastIndexOf("<");
                }
                BodyListSource.Add(sTemp);
            }
            catch (Exception ex)
            {
                string exMessage = string.Format("{0}", ex);
                bool blRes = LogDll.WriteErrorLog("In msstr- MSG_Email_Converter file- " + exMessage + " \r\n");
            }
        }

        // This function takes a string as 'email-addresses combination' and parses it to an array.
        // Example:
        // Input: str = "<em1><em2><em3>"
        // output BccList = ["em1","em2","em3"] (an Array)
        public void BccEmailAddress(string str)
        {
            try
            {
                // Same splitting as ToEmailAddress, filling BccList instead.
                BccList.Clear();
                string sTemp = str;
                int iPos = -1;
                iPos = sTemp.LastIndexOf("<");
                while (iPos != -1)
                {
                    string sTemp1 = sTemp.Substring(iPos + 1);
                    BccList.Add(sTemp1);
                    sTemp = sTemp.Remove(iPos);
                    iPos = sTemp.LastIndexOf("<");
                }
                BccList.Add(sTemp);
            }
            catch (Exception ex)
            {
                string exMessage = string.Format("{0}", ex);
                bool blRes = LogDll.WriteErrorLog("In msstr- MSG_Email_Converter file- " + exMessage + " \r\n");
            }
        }

        // This function takes body string of an email message as input and collects
        // the quoted values that contain the "mailbee_from" marker into BodyList.
        public bool GetEmailFromMessageBody(string body)
        {
            try
            {
                int nNextStart = 0;
                BodyList.Clear();
                if (body != null)
                {
                    if (body.Length > 0)
                    {
                        while (true)
                        {
                            // Each search starts at the closing quote of the previous match, so
                            // the same marker is not found twice.
                            int nPos = body.IndexOf("mailbee_from", nNextStart);
                            if (nPos == -1)
                                break;

                            // nFrom is the first quote at or after the marker and nTo the last
                            // quote at or before it. For a body that is "mailbee_from" in quotes,
                            // nPos is 1, nTo is 0 and nFrom is 13, so Substring(1, 12) returns
                            // mailbee_from.
                            int nFrom = body.IndexOf("\"", nPos);
                            int nTo = body.LastIndexOf("\"", nPos);

                            nNextStart = nFrom;
                            // With no quote after the marker, nFrom is -1 and the negative length
                            // throws; the method then returns false, keeping the entries already
                            // added. With no quote before it, nTo is -1 and the value starts at
                            // the beginning of the body.
                            string str = body.Substring(nTo + 1, nFrom - nTo - 1);

                            // All backslashes are removed from the extracted value.
                            str = str.Replace(@"\", "");
                            str = str.Replace(@"\", "");

                            BodyList.Add(str);
                        }
                    }
                }
                // A null or empty body also returns true, with BodyList left empty.
                return true;
            }
            catch (Exception ex)
            {
                string exMessage = string.Format("{0}", ex);
                LogDll.WriteErrorLog("In msstr- MSG_Email_Converter file- " + exMessage + " \r\n");
                return false;
            }
        }

        public string FindThunderbirdPath()
        {
            // This path is returned whenever no profile folder is found or an exception is caught.
            string sDestPath = @"D:\Workspace\";
            try
            {
                string sVPath, sProfilePath = string.Empty;
                // ApplicationData is the current user's roaming application data folder.
                string sThunderbirdPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                sVPath = sThunderbirdPath + @"\Thunderbird\";
                try
                {
                    sThunderbirdPath = sThunderbirdPath + @"\Thunderbird\profiles.ini";
                    using (StreamReader file = new StreamReader(sThunderbirdPath))
                    {
                        // The first line of profiles.ini is skipped, and the second is taken as
                        // the profile entry, with the "Path=Profiles/" prefix stripped to leave
                        // the folder name. A missing file or a short file ends in the empty catch
                        // with sProfilePath still empty.
                        file.ReadLine();
                        sProfilePath = file.ReadLine();
                        sProfilePath = sProfilePath.Replace("Path=Profiles/", "");
                    }
                }
                catch { }
                DirectoryInfo dInfo = new DirectoryInfo(sVPath);
                string sstrPath = string.Empty;
                // With an empty profile name this tests the Profiles folder itself, which can
                // exist, so the length check below is what rejects that case.
                if (System.IO.Directory.Exists(sVPath + @"Profiles/" + sProfilePath))
                {
                    if (sProfilePath.Length > 0)
                    {
                        sstrPath = sVPath + @"Profiles/" + sProfilePath;
                    }
                }
                if (sstrPath.Length == 0)
                {
                    // As a fallback, the first immediate subfolder of the Thunderbird folder whose
                    // name ends in ".default" is used. If that folder does not exist, enumeration
                    // throws and the outer catch returns the default path.
                    foreach (DirectoryInfo dir in dInfo.EnumerateDirectories())
                    {
                        if (dir.Name.EndsWith(".default"))
                        {
                            sstrPath = dir.FullName;
                            break;
                        }
                    }
                }
                if (sstrPath.Length > 0)
                {
                    // The IMAP mail store is expected in the ImapMail subfolder of the chosen
                    // profile.
                    sstrPath = sstrPath + @"\ImapMail\";
                    sDestPath = sstrPath;
                }
                return sDestPath;
            }
            catch (Exception ex)
            {
                string exMessage = string.Format("{0}", ex);
                bool blRes = LogDll.WriteErrorLog("In msstr- MSG_Email_Converter file- " + exMessage + " \r\n");
                return sDestPath;
            }
        }
    }
}
