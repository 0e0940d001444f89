/*
 * Decides whether one mail message passes the export filters chosen by the caller, returning true
 * to keep it. Each boolean flag turns on one test: date range, sender, To, subject, Cc, Bcc, body
 * or size. Each enabled test adds one to a counter of tests tried, and adds one to a counter of
 * tests matched when it passes. The To, Cc, Bcc and body tests read the class's ToList, CcList,
 * BccList, BodyListSource and BodyList collections rather than parameters, so those must hold the
 * filter values before the call. A message passes only when no test is enabled or every enabled
 * test matched.
 */
using System;
using System.IO;
using Aspose.Email;
using System.Collections.Generic;
namespace MacMBoxExport
{
    public partial class MailboxExporter
    {

        #region 108.Apply Filter Condition

        /// <summary>
        /// Text tests compare after both sides have had the same punctuation replaced by spaces, so
        /// separators don't block a match. For example, the filter "smith,j" becomes "smith j", and
        /// it is found in the subject "Re: Smith,J", which becomes "Re  Smith J". The size
        /// threshold is dTab3Check1SizeCheckDouble in bytes, multiplied by 1024 when
        /// iTab3Check1SizeCheckType is 1 and by 1024 squared when it is 2.
        /// </summary>
        public bool CheckMessageSave(MailMessage mailMessage, bool T3C11, DateTime nsDate1, DateTime nsDate2, bool T3C12, string strFromCtrl, bool T3C13, bool T3C14, bool T3C15, bool T3C16, bool T3C17, bool T3C18, string strSubCtrl, double dTab3Check1SizeCheckDouble, int iTab3Check1SizeCheckType)
        {
            // Typed filter text gets the same punctuation-to-space replacement as the message's fields below.
            static string WithoutPunctuation(string text) => System.Text.RegularExpressions.Regex.Replace(text, @"[\]><=+)(}{\[|*&^\\/,\-:;.]", " ");

            // These defaults stand if reading a field throws: sender and subject stay empty, and
            // the date stays the default minimum DateTime.
            DateTime MessageDate = new DateTime();
            string SubjectString = string.Empty;
            string FromString = string.Empty;

            // A null From or any error while reading it leaves FromString empty. An enabled From
            // test then fails instead of throwing.
            try
            {
                FromString = mailMessage.From.ToString();
            }
            catch
            {

            }

            try
            {
                // A null subject throws on ToString, and the catch leaves SubjectString empty.
                SubjectString = mailMessage.Subject.ToString();
            }
            catch
            {

            }

            try
            {
                MessageDate = mailMessage.Date;
            }
            catch
            {

            }

            DateTime MessageDateWithoutTime = MessageDate;

            // intversion_check counts enabled tests and intmatch_count counts passed ones.
            // Comparing them at the end requires every enabled filter to match.
            int intversion_check = 0;
            int intmatch_count = 0;

            // Each test sits in its own try block, so an exception in one still lets the later
            // tests run. The tried counter is raised before the risky work, so a test that throws
            // counts as failed and the message is rejected.
            try
            {
                if (T3C11 == true)  //Date Check box is Check
                {

                    intversion_check++;

                    // Both bounds and the message date are cut to midnight, so the range is
                    // inclusive by calendar day. A message sent late on the end day still
                    // satisfies MD <= ND2.
                    DateTime ND1 = new DateTime(nsDate1.Year, nsDate1.Month, nsDate1.Day);

                    DateTime MD = new DateTime(MessageDateWithoutTime.Year, MessageDateWithoutTime.Month, MessageDateWithoutTime.Day);

                    // If the message date couldn't be read, it is the minimum date, which fails
                    // this comparison unless the start date is also that minimum.
                    if ((DateTime.Compare(MD, ND1) >= 0))
                    {
                        DateTime ND2 = new DateTime(nsDate2.Year, nsDate2.Month, nsDate2.Day);

                        if ((DateTime.Compare(MD, ND2) <= 0))
                        {
                            intmatch_count++;
                        }
                    }
                }
            }
            catch
            {

            }

            try
            {
                if (T3C12 == true)//From Check box is Check
                {

                    intversion_check++;

                    // Punctuation in the sender becomes spaces. WithoutPunctuation does the same
                    // to the filter text with the same character set, so both sides line up
                    // character for character.
                    if (FromString.Length > 0)
                    {
                        FromString = FromString.Replace(']', ' ');
                        FromString = FromString.Replace('>', ' ');
                        FromString = FromString.Replace('<', ' ');
                        FromString = FromString.Replace('=', ' ');
                        FromString = FromString.Replace('+', ' ');
                        FromString = FromString.Replace(')', ' ');
                        FromString = FromString.Replace('(', ' ');
                        FromString = FromString.Replace('{', ' ');
                        FromString = FromString.Replace('}', ' ');
                        FromString = FromString.Replace(']', ' ');
                        FromString = FromString.Replace('[', ' ');
                        FromString = FromString.Replace('|', ' ');
                        FromString = FromString.Replace('*', ' ');
                        FromString = FromString.Replace('&', ' ');
                        FromString = FromString.Replace('^', ' ');
                        FromString = FromString.Replace('\\', ' ');
                        FromString = FromString.Replace('/', ' ');
                        FromString = FromString.Replace(',', ' ');
                        FromString = FromString.Replace('-', ' ');
                        FromString = FromString.Replace(':', ' ');
                        FromString = FromString.Replace(';', ' ');
                        FromString = FromString.Replace('.', ' ');
                    }

                    string fromtext = WithoutPunctuation(strFromCtrl);

                    // An empty sender or empty filter text gives no match, so enabling the From
                    // test with a blank filter rejects every message.
                    if (FromString.Length > 0)
                    {
                        if (fromtext.Length > 0)
                        {
                            // Lower-casing both sides makes the substring search case-insensitive.
                            // IndexOf with only a string and a start index compares under the
                            // current culture.
                            if (FromString.ToLower().IndexOf(fromtext.ToLower(), 0) != -1)
                            {
                                intmatch_count++;
                            }

                        }
                    }

                }
            }
            catch
            {

            }

            try
            {
                if (T3C13 == true)//To Check box is Check
                {

                    intversion_check++;

                    // to_match becomes 1 once any ToList entry is found in any To recipient, so
                    // one hit among several recipients is enough. The loops keep running after a
                    // hit, but the flag never resets.
                    int to_match = 0;
                    MailAddressCollection toaddr = new MailAddressCollection();
                    toaddr = mailMessage.To;
                    // If ToList is empty or the message has no To recipients, no comparison runs
                    // and the test fails. If To is null, enumerating it throws, and the catch
                    // leaves the test counted as failed.
                    foreach (string str in ToList)
                    {
                        foreach (MailAddress addr_name in toaddr)
                        {
                            string tovalue = addr_name.ToString();

                            if (tovalue.Length > 0)
                            {
                                tovalue = tovalue.Replace(']', ' ');
                                tovalue = tovalue.Replace('>', ' ');
                                tovalue = tovalue.Replace('<', ' ');
                                tovalue = tovalue.Replace('=', ' ');
                                tovalue = tovalue.Replace('+', ' ');
                                tovalue = tovalue.Replace(')', ' ');
                                tovalue = tovalue.Replace('(', ' ');
                                tovalue = tovalue.Replace('{', ' ');
                                tovalue = tovalue.Replace('}', ' ');
                                tovalue = tovalue.Replace(']', ' ');
                                tovalue = tovalue.Replace('[', ' ');
                                tovalue = tovalue.Replace('|', ' ');
                                tovalue = tovalue.Replace('*', ' ');
                                tovalue = tovalue.Replace('&', ' ');
                                tovalue = tovalue.Replace('^', ' ');
                                tovalue = tovalue.Replace('\\', ' ');
                                tovalue = tovalue.Replace('/', ' ');
                                tovalue = tovalue.Replace(',', ' ');
                                tovalue = tovalue.Replace('-', ' ');
                                tovalue = tovalue.Replace(':', ' ');
                                tovalue = tovalue.Replace(';', ' ');
                                tovalue = tovalue.Replace('.', ' ');
                            }

                            // Unlike the From test, empty filter text is not skipped here. IndexOf
                            // with an empty string returns 0, so a blank ToList entry matches
                            // every recipient.
                            if (tovalue.IndexOf(WithoutPunctuation(str), StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                to_match = 1;
                            }
                        }
                    }

                    if (to_match == 1)
                    {
                        intmatch_count++;
                    }
                }
            }
            catch
            {

            }

            try
            {
                if (T3C14 == true)//Subject Check box is Check
                {

                    intversion_check++;
                    // This follows the same rules as the From test: punctuation becomes spaces,
                    // and the search is a case-insensitive substring search.
                    if (SubjectString.Length > 0)
                    {
                        SubjectString = SubjectString.Replace(']', ' ');
                        SubjectString = SubjectString.Replace('>', ' ');
                        SubjectString = SubjectString.Replace('<', ' ');
                        SubjectString = SubjectString.Replace('=', ' ');
                        SubjectString = SubjectString.Replace('+', ' ');
                        SubjectString = SubjectString.Replace(')', ' ');
                        SubjectString = SubjectString.Replace('(', ' ');
                        SubjectString = SubjectString.Replace('{', ' ');
                        SubjectString = SubjectString.Replace('}', ' ');
                        SubjectString = SubjectString.Replace(']', ' ');
                        SubjectString = SubjectString.Replace('[', ' ');
                        SubjectString = SubjectString.Replace('|', ' ');
                        SubjectString = SubjectString.Replace('*', ' ');
                        SubjectString = SubjectString.Replace('&', ' ');
                        SubjectString = SubjectString.Replace('^', ' ');
                        SubjectString = SubjectString.Replace('\\', ' ');
                        SubjectString = SubjectString.Replace('/', ' ');
                        SubjectString = SubjectString.Replace(',', ' ');
                        SubjectString = SubjectString.Replace('-', ' ');
                        SubjectString = SubjectString.Replace(':', ' ');
                        SubjectString = SubjectString.Replace(';', ' ');
                        SubjectString = SubjectString.Replace('.', ' ');
                    }

                    string subjecttext = WithoutPunctuation(strSubCtrl);

                    // A missing subject or a blank subject filter fails the test, so the message
                    // is rejected when this filter is on.
                    if (SubjectString.Length > 0)
                    {
                        if (subjecttext.Length > 0)
                        {
                            if (SubjectString.ToLower().IndexOf(subjecttext.ToLower(), 0) != -1)
                            {
                                intmatch_count++;
                            }
                        }
                    }

                }
            }
            catch
            {

            }

            try
            {
                if (T3C15 == true)//CC Check box is Check
                {
                    intversion_check++;

                    // This works like the To test, but against CcList and the message's Cc
                    // recipients. Any single hit sets cc_match.
                    int cc_match = 0;

                    MailAddressCollection ccaddr = new MailAddressCollection();
                    ccaddr = mailMessage.CC;
                    foreach (string str in CcList)
                    {
                        foreach (MailAddress addr_name in ccaddr)
                        {
                            string ccvalue = addr_name.ToString();

                            if (ccvalue.Length > 0)
                            {
                                ccvalue = ccvalue.Replace(']', ' ');
                                ccvalue = ccvalue.Replace('>', ' ');
                                ccvalue = ccvalue.Replace('<', ' ');
                                ccvalue = ccvalue.Replace('=', ' ');
                                ccvalue = ccvalue.Replace('+', ' ');
                                ccvalue = ccvalue.Replace(')', ' ');
                                ccvalue = ccvalue.Replace('(', ' ');
                                ccvalue = ccvalue.Replace('{', ' ');
                                ccvalue = ccvalue.Replace('}', ' ');
                                ccvalue = ccvalue.Replace(']', ' ');
                                ccvalue = ccvalue.Replace('[', ' ');
                                ccvalue = ccvalue.Replace('|', ' ');
                                ccvalue = ccvalue.Replace('*', ' ');
                                ccvalue = ccvalue.Replace('&', ' ');
                                ccvalue = ccvalue.Replace('^', ' ');
                                ccvalue = ccvalue.Replace('\\', ' ');
                                ccvalue = ccvalue.Replace('/', ' ');
                                ccvalue = ccvalue.Replace(',', ' ');
                                ccvalue = ccvalue.Replace('-', ' ');
                                ccvalue = ccvalue.Replace(':', ' ');
                                ccvalue = ccvalue.Replace(';', ' ');
                                ccvalue = ccvalue.Replace('.', ' ');
                            }

                            // A blank CcList entry matches any Cc recipient, because IndexOf finds
                            // an empty string at position 0.
                            if (ccvalue.IndexOf(WithoutPunctuation(str), StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                cc_match = 1;
                            }
                        }
                    }

                    if (cc_match == 1)
                    {
                        intmatch_count++;
                    }
                }
            }
            catch
            {

            }

            try
            {
                if (T3C16 == true)//Bcc Check box is Check
                {
                    intversion_check++;

                    // This repeats the To logic for BccList and the message's Bcc recipients. An
                    // empty Bcc collection means no match, so the message is rejected while this
                    // filter is on.
                    int bcc_match = 0;

                    MailAddressCollection bccaddr = new MailAddressCollection();
                    bccaddr = mailMessage.Bcc;
                    foreach (string str in BccList)
                    {
                        foreach (MailAddress addr_name in bccaddr)
                        {
                            string bccvalue = addr_name.ToString();


                            if (bccvalue.Length > 0)
                            {
                                bccvalue = bccvalue.Replace(']', ' ');
                                bccvalue = bccvalue.Replace('>', ' ');
                                bccvalue = bccvalue.Replace('<', ' ');
                                bccvalue = bccvalue.Replace('=', ' ');
                                bccvalue = bccvalue.Replace('+', ' ');
                                bccvalue = bccvalue.Replace(')', ' ');
                                bccvalue = bccvalue.Replace('(', ' ');
                                bccvalue = bccvalue.Replace('{', ' ');
                                bccvalue = bccvalue.Replace('}', ' ');
                                bccvalue = bccvalue.Replace(']', ' ');
                                bccvalue = bccvalue.Replace('[', ' ');
                                bccvalue = bccvalue.Replace('|', ' ');
                                bccvalue = bccvalue.Replace('*', ' ');
                                bccvalue = bccvalue.Replace('&', ' ');
                                bccvalue = bccvalue.Replace('^', ' ');
                                bccvalue = bccvalue.Replace('\\', ' ');
                                bccvalue = bccvalue.Replace('/', ' ');
                                bccvalue = bccvalue.Replace(',', ' ');
                                bccvalue = bccvalue.Replace('-', ' ');
                                bccvalue = bccvalue.Replace(':', ' ');
                                bccvalue = bccvalue.Replace(';', ' ');
                                bccvalue = bccvalue.Replace('.', ' ');
                            }

                            // Matching here is case-insensitive under the current culture, with
                            // punctuation already turned into spaces on both sides.
                            if (bccvalue.IndexOf(WithoutPunctuation(str), StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                bcc_match = 1;
                            }
                        }
                    }

                    if (bcc_match == 1)
                    {
                        intmatch_count++;
                    }
                }
            }
            catch
            {

            }

            try
            {

                if (T3C17 == true) //Check for Message body
                {
                    intversion_check++;

                    int body_match = 0;
                    // GetEmailFromMessageBody is called with the message body before the loops.
                    // The match itself is decided only by the entries in BodyListSource and
                    // BodyList.
                    bool bodyParsed = GetEmailFromMessageBody(mailMessage.Body);

                    foreach (string str in BodyListSource)
                    {
                        // Unlike the address tests, neither side has punctuation replaced here. A
                        // source entry "a.b" therefore won't match "a b".
                        foreach (string addr_name in BodyList)
                        {
                            // The source entry must appear inside the BodyList entry, compared
                            // ignoring case under the current culture. Any single pair sets
                            // body_match.
                            if (addr_name.IndexOf(str, StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                body_match = 1;
                            }
                        }
                    }

                    if (body_match == 1)
                    {
                        intmatch_count++;
                    }
                }
            }
            catch
            {

            }
            try
            {
                if (T3C18 == true)//Size Check box is Check
                {
                    intversion_check++;

                    int size_matchy = 0;

                    // Size is the byte length of the whole message written out as EML, so headers
                    // and attachments as encoded in EML count toward it, not just the body text.
                    MemoryStream stream = new MemoryStream();
                    mailMessage.Save(stream, SaveOptions.DefaultEml);


                    long size_check = stream.Length;
                    double i644;
                    i644 = dTab3Check1SizeCheckDouble;
                    // For example, 2.5 with type 2 gives 2.5 × 1024 × 1024 = 2,621,440 bytes. Any
                    // type other than 1 or 2 leaves the value in bytes.
                    if (iTab3Check1SizeCheckType == 1) { i644 = i644 * (1024); }
                    if (iTab3Check1SizeCheckType == 2)
                    {
                        i644 = i644 * (1024) * (1024);
                    }
                    // Convert.ToInt64 rounds to the nearest whole byte, with ties going to the
                    // even value. A threshold too large for a long throws OverflowException, which
                    // the catch turns into a failed test.
                    long szi644 = Convert.ToInt64(i644);
                    // The comparison is strictly less than. A message exactly at the threshold
                    // does not match, and a zero or negative threshold matches nothing.
                    if (size_check < szi644)
                    {
                        size_matchy = 1;
                    }

                    if (size_matchy == 1)
                    {
                        intmatch_count++;
                    }

                }
            }
            catch
            {

            }
            try
            {
                // With no enabled tests there is nothing to filter on, so every message is kept.
                if (intversion_check == 0)
                {
                    return true;
                }

                else if (intmatch_count > 0 && intversion_check == intmatch_count)
                {
                    // For example, with date and subject enabled, intversion_check is 2. If only
                    // the date passed, intmatch_count is 1, so the counts differ and the message
                    // is rejected.
                    return true;
                }

                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion



    }
}
