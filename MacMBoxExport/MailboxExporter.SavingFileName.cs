/*
 * Builds the file name for one exported message from its subject text, its sender text, its date
 * and time parts and a caller-supplied number. The pieces are joined with hyphens in the order set
 * by a numeric layout code. Subject cleaning, sender cleaning and date reading each run in their
 * own try block. A failure in one of these steps is logged through LogDll and leaves that piece at
 * its default, while the other steps still run. Date and time come from the MAPI message's
 * delivery time. If reading it throws, they come from the mail message's Date instead.
 */
using Aspose.Email.Mapi;
using System;
using System.Runtime.CompilerServices;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns the name without an extension. SelectedNamingCon picks one of eleven layouts, 0
        /// through 10, and any other value returns an empty string. iFileNo is read only by layout
        /// 10.
        /// </summary>
        public string GetSavingName(MapiMessage mapiMessage, Aspose.Email.MailMessage mailMessages, int iFileNo, int SelectedNamingCon)
        {
            string strNameOFFile = string.Empty;

            string strSubject = string.Empty;
            string strFrom = string.Empty;
            string YearzTo = string.Empty, MonthzTo = string.Empty, DayzTo = string.Empty;
            string HourzTo = string.Empty;
            string MinuteZto = string.Empty;
            string SecondzTo = string.Empty;

            try
            {
                // If Subject is null or reading it throws, the catch logs the exception and
                // strSubject stays empty. Layouts that use the subject then get an empty piece
                // between two hyphens.
                if (mailMessages.Subject.ToString().Length > 0)
                {
                    strSubject = mailMessages.Subject.ToString();
                    String sb = strSubject.Trim();
                    // Each Replace turns one character that file names cannot hold into a space,
                    // so a subject like a:b becomes "a b". The string's length never changes.
                    strSubject = strSubject.Replace((char)34, (char)32);// replace "
                    strSubject = strSubject.Replace((char)38, (char)32);// replace &
                    strSubject = strSubject.Replace((char)42, (char)32); // replace *
                    strSubject = strSubject.Replace((char)44, (char)32); // replace ,
                    strSubject = strSubject.Replace((char)47, (char)32); // replace /
                    strSubject = strSubject.Replace((char)58, (char)32); // replace :
                    strSubject = strSubject.Replace((char)60, (char)32); // replace <
                    strSubject = strSubject.Replace((char)62, (char)32); // replace >
                    strSubject = strSubject.Replace((char)63, (char)32); // replace ?
                    strSubject = strSubject.Replace((char)92, (char)32); // replace \
                    strSubject = strSubject.Replace((char)124, (char)32); // replace |
                }
            }
            catch (Exception t)
            {
                string ExpInfo = string.Format("EXECPTION THROWN:{0}", t);

                // Logging is the only handling here, and execution carries on to the sender step.
                bool bflag = LogDll.WriteErrorLog("GetSavingName Function\n" + ExpInfo + "\n");
            }

            try
            {
                // Cleaned the same way as the subject. From's string form can contain quotes,
                // angle brackets and commas, and all of them become spaces.
                if (mailMessages.From.ToString().Length > 0)
                {
                    strFrom = mailMessages.From.ToString();
                    String sb1 = strFrom.Trim();
                    strFrom = strFrom.Replace((char)34, (char)32);// replace "
                    strFrom = strFrom.Replace((char)38, (char)32);// replace &
                    strFrom = strFrom.Replace((char)42, (char)32); // replace *
                    strFrom = strFrom.Replace((char)44, (char)32); // replace ,
                    strFrom = strFrom.Replace((char)47, (char)32); // replace /
                    strFrom = strFrom.Replace((char)58, (char)32); // replace :
                    strFrom = strFrom.Replace((char)60, (char)32); // replace <
                    strFrom = strFrom.Replace((char)62, (char)32); // replace >
                    strFrom = strFrom.Replace((char)63, (char)32); // replace ?
                    strFrom = strFrom.Replace((char)92, (char)32); // replace \
                    strFrom = strFrom.Replace((char)124, (char)32); // replace |
                }
            }
            catch (Exception t)
            {
                string ExpInfo = string.Format("EXECPTION THROWN:{0}", t);

                bool bflag = LogDll.WriteErrorLog("GetSavingName Function\n" + ExpInfo + "\n");
            }

            try
            {
                // YearzTo holds the day of the month, padded to two digits, so 5 becomes "05".
                YearzTo = mapiMessage.DeliveryTime.Day.ToString();

                if (YearzTo.Length == 1)
                {
                    YearzTo = YearzTo.Insert(0, "0");
                }

                MonthzTo = mapiMessage.DeliveryTime.Month.ToString();

                if (MonthzTo.Length == 1)
                {
                    MonthzTo = MonthzTo.Insert(0, "0");
                }

                // DayzTo holds the year, left-padded to four digits: 7 becomes "0007" and 987
                // becomes "0987". A four-digit year is left as it is.
                DayzTo = mapiMessage.DeliveryTime.Year.ToString();

                if (DayzTo.Length == 1)
                {
                    DayzTo = DayzTo.Insert(0, "000");
                }
                else if (DayzTo.Length == 2)
                {
                    DayzTo = DayzTo.Insert(0, "00");
                }
                else if (DayzTo.Length == 3)
                {
                    DayzTo = DayzTo.Insert(0, "0");
                }

                // Hour, minute and second are each padded to two digits in the same way, so 9
                // becomes "09".
                HourzTo = mapiMessage.DeliveryTime.Hour.ToString();

                if (HourzTo.Length == 1)
                {
                    HourzTo = HourzTo.Insert(0, "0");
                }

                MinuteZto = mapiMessage.DeliveryTime.Minute.ToString();

                if (MinuteZto.Length == 1)
                {
                    MinuteZto = MinuteZto.Insert(0, "0");
                }

                SecondzTo = mapiMessage.DeliveryTime.Second.ToString();

                if (SecondzTo.Length == 1)
                {
                    SecondzTo = SecondzTo.Insert(0, "0");
                }
            }
            catch (Exception t)
            {
                string ExpInfo = string.Format("EXECPTION THROWN:{0}", t);
                // The fallback reads Date without padding, so a day of 5 gives "5" rather than
                // "05" and names can vary in length. It also overwrites any parts the try block
                // had already set before it failed.
                YearzTo = mailMessages.Date.Day.ToString();
                MonthzTo = mailMessages.Date.Month.ToString();
                DayzTo = mailMessages.Date.Year.ToString();
                HourzTo = mailMessages.Date.Hour.ToString();
                MinuteZto = mailMessages.Date.Minute.ToString();
                SecondzTo = mailMessages.Date.Second.ToString();

                bool bflag = LogDll.WriteErrorLog("GetSavingName Function\n" + ExpInfo + "\n");
            }

            // Layouts 0 to 4 and 8 to 9 place YearzTo first among the date parts, so the date
            // reads day-month-year. For example, layout 0 gives subject-05-03- followed by the
            // four-digit year.
            if (SelectedNamingCon == 0)
            {
                strNameOFFile = strSubject + @"-" + YearzTo + @"-" + MonthzTo + @"-" + DayzTo;
            }
            else if (SelectedNamingCon == 1)
            {
                strNameOFFile = strFrom + @"-" + YearzTo + @"-" + MonthzTo + @"-" + DayzTo;
            }
            else if (SelectedNamingCon == 2)
            {
                strNameOFFile = strFrom + @"-" + strSubject + @"-" + YearzTo + @"-" + MonthzTo + @"-" + DayzTo;
            }
            else if (SelectedNamingCon == 3)
            {
                strNameOFFile = strSubject + @"-" + strFrom + @"-" + YearzTo + @"-" + MonthzTo + @"-" + DayzTo;
            }
            else if (SelectedNamingCon == 4)
            {
                strNameOFFile = YearzTo + @"-" + MonthzTo + @"-" + DayzTo;
            }
            else if (SelectedNamingCon == 5)
            {
                // Layouts 5 to 7 start with DayzTo and use the other date and time parts in the
                // order year, month, day, hour, minute, second. Names built from them therefore
                // sort by delivery time.
                strNameOFFile = DayzTo + @"-" + MonthzTo + @"-" + YearzTo + @"-" + HourzTo + @"-" + MinuteZto + @"-" + SecondzTo;
            }
            else if (SelectedNamingCon == 6)
            {
                strNameOFFile = DayzTo + @"-" + MonthzTo + @"-" + YearzTo + @"-" + HourzTo + @"-" + MinuteZto + @"-" + SecondzTo + @"-" + strFrom + @"-" + strSubject;
            }
            else if (SelectedNamingCon == 7)
            {
                strNameOFFile = DayzTo + @"-" + MonthzTo + @"-" + YearzTo + @"-" + HourzTo + @"-" + MinuteZto + @"-" + SecondzTo + @"-" + strSubject + @"-" + strFrom;
            }
            else if (SelectedNamingCon == 8)
            {
                strNameOFFile = YearzTo + @"-" + MonthzTo + @"-" + DayzTo + @"-" + strFrom + @"-" + strSubject;
            }
            else if (SelectedNamingCon == 9)
            {
                strNameOFFile = YearzTo + @"-" + MonthzTo + @"-" + DayzTo + @"-" + strSubject + @"-" + strFrom;
            }
            else if (SelectedNamingCon == 10)
            {
                // Layout 10 uses only the caller's number, so its names are distinct exactly when
                // the iFileNo values are. The other layouts give the same name to two messages
                // whose pieces match.
                strNameOFFile = iFileNo.ToString();
            }
            // The result is not checked for length or emptiness. Layout 0 with an empty subject
            // still yields a name that starts with a hyphen.
            return strNameOFFile;
        }

    }
}
