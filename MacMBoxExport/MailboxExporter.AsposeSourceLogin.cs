/*
 * Connects a source mailbox for export by building an Aspose.Email ImapClient into the caller's
 * variable and turning the outcome into an integer status. Control forks on the exact provider
 * label. Five groups of labels each try the entered host and then two fallback hosts in nested
 * try/catch blocks. Any other label gets one attempt with automatic security options, followed by
 * an access-token probe and a connection probe. Failures are logged through LogDll and mapped to
 * codes by searching the exception text for keywords, and success also sets the class's
 * sourceLoginFlag field.
 */
using System;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// The return codes are 0 success, 1 invalid credentials, 2 web alert, 3 invalid account
        /// info, 4 unknown, 5 connection problem and 6 null client, and only the final else branch
        /// can produce 5 or 6. Every successful construction overwrites imapClient, so on success
        /// the caller's variable holds the live client. After a nonzero return from a fallback
        /// chain, that variable still refers to the object disposed last.
        /// </summary>
        public int Tab1NextThread_LoginDll(ref ImapClient imapClient, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
        {

            // This outer try catches whatever the branches do not handle themselves: a bad port
            // string from int.Parse, and exceptions raised inside the inner catch blocks, such as
            // by the final Dispose or by logging.
            try
            {
                // int.Parse throws for null, non-numeric or out-of-range text such as "993x" or
                // "99999999999", and that exception lands in the outer catch. The parsed port is
                // reused unchanged for every fallback host.
                int tempPort = int.Parse(Tab1SourcePort);

                // Labels are compared with ==, which is exact and case-sensitive, so "personal" or
                // a label with a trailing space falls through to the final else branch.
                if (selectedSource == "Personal")
                {
                    try
                    {
                        // The assignment happens only after the constructor returns, so if the
                        // constructor throws, imapClient still holds its previous value.
                        imapClient = new ImapClient(Tab1SourceHost, tempPort, Tab1SourceEmail, Tab1SourcePass);
                        // Timeout is in milliseconds, so 1800000 ms is 30 minutes. If this setter
                        // throws, the new client is already stored in imapClient and the catch
                        // below disposes it.
                        imapClient.Timeout = 1800000;
                    }
                    catch (Exception ex)
                    {
                        // Formatting the exception through {0} uses Exception.ToString, so the
                        // text carries the type name, message, stack trace and inner exceptions,
                        // and the keyword search at the end runs over all of it.
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Loop again for Personal server below...");
                        try
                        {
                            // Disposes whatever imapClient references at this point before
                            // replacing it: either the value it held before the failed attempt or
                            // the client whose Timeout setting failed.
                            imapClient?.Dispose();
                            imapClient = new ImapClient("imap.live.com", tempPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 1800000;
                        }
                        catch (Exception ex1)
                        {
                            string ExceptionInfo1 = string.Format("Something happened while configuring modern IMAP server: {0}", ex1);

                            bool flag1 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo1 + "    ; Loop again for Office server below...");
                            try
                            {
                                imapClient?.Dispose();
                                // Third and last Personal attempt; if this also throws, no further
                                // hosts are tried and a status code is chosen.
                                imapClient = new ImapClient("imap.office365.com", tempPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 1800000;
                            }
                            catch (Exception ex2)
                            {
                                string ExceptionInfo2 = string.Format("Something happened while configuring modern IMAP server: {0}", ex2);

                                bool flag2 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo2 + "    ; Loop again for Custom Domain Server below...");
                                // This Dispose is outside any inner try, so an exception here
                                // escapes to the outer catch and is classified from its own text
                                // instead.
                                imapClient?.Dispose();
                                // Classification reads ExceptionInfo from the first attempt, not
                                // ExceptionInfo1 or ExceptionInfo2, so the status reflects why the
                                // entered host failed. The checks run in order and the first match
                                // wins, so text containing both INVALIDCREDENTIALS and WEBALERT
                                // returns 1. Matching ignores case, so "invalidcredentials" also
                                // counts.
                                if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // There is an issue with the used credentials 
                                    return 1; //Invalid credentials
                                }
                                else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Right credentials are used, however you need to login with WebAlert 
                                    return 2;
                                }
                                else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Authentication of the info failed to provide. 
                                    return 3; //invalid info
                                }
                                else
                                {
                                    // Reached when none of the three keywords appears anywhere in
                                    // the first exception's text, including its stack trace.
                                    return 4; //Unknown error
                                }
                            }
                        }
                    }
                }
                else if (selectedSource == "Exchange")
                {
                    try
                    {
                        // The chain has the same shape as Personal, with imap.outlook.com and then
                        // imap-mail.outlook.com as the fallbacks.
                        imapClient = new ImapClient(Tab1SourceHost, tempPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 1800000;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Loop again for Exchange server below...");
                        try
                        {
                            imapClient?.Dispose();
                            imapClient = new ImapClient("imap.outlook.com", tempPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 1800000;
                        }
                        catch (Exception ex1)
                        {
                            string ExceptionInfo1 = string.Format("Something happened while configuring modern IMAP server: {0}", ex1);

                            bool flag1 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo1 + "    ; Loop again for Office server below...");
                            try
                            {
                                imapClient?.Dispose();
                                imapClient = new ImapClient("imap-mail.outlook.com", tempPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 1800000;
                            }
                            catch (Exception ex2)
                            {
                                string ExceptionInfo2 = string.Format("Something happened while configuring modern IMAP server: {0}", ex2);

                                bool flag2 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo2 + "    ; Loop again for Custom Domain server below...");
                                imapClient?.Dispose();
                                // As in the Personal chain, the code comes from the first
                                // failure's text even though three attempts failed.
                                if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // There is an issue with the used credentials 
                                    return 1; //Invalid credentials
                                }
                                else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Right credentials are used, however you need to login with WebAlert 
                                    return 2;
                                }
                                else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Authentication of the info failed to provide. 
                                    return 3; //invalid info
                                }
                                else
                                {
                                    return 4; //Unknown error
                                }
                            }
                        }
                    }
                }
                else if (selectedSource == "Hotmail")
                {
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, tempPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 1800000;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Loop again for Hotmail server below...");
                        try
                        {
                            imapClient?.Dispose();
                            // Replace removes every occurrence of "imap-mail." anywhere in the
                            // host, so "imap-mail.outlook.com" becomes "outlook.com". A host
                            // without that text is retried unchanged, which repeats the first
                            // attempt.
                            string DomainPart = Tab1SourceHost;
                            DomainPart = DomainPart.Replace("imap-mail.", "");
                            imapClient = new ImapClient(DomainPart, tempPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 1800000;
                        }
                        catch (Exception ex1)
                        {
                            string ExceptionInfo1 = string.Format("Something happened while configuring modern IMAP server: {0}", ex1);

                            bool flag1 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo1 + "    ; Loop again for Office server below...");
                            try
                            {
                                imapClient?.Dispose();
                                // Starts from the entered host so that an email without "@" still
                                // has a host to try. In that case this attempt also repeats the
                                // first one.
                                string Tab1SourceHost12 = Tab1SourceHost;
                                int Tab1SourceHost12Index = Tab1SourceEmail.IndexOf("@");
                                if (Tab1SourceHost12Index != -1)
                                {
                                    Tab1SourceHost12 = Tab1SourceEmail.Substring(Tab1SourceHost12Index + 1);
                                }
                                imapClient = new ImapClient(Tab1SourceHost12, tempPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 1800000;
                            }
                            catch (Exception ex2)
                            {
                                string ExceptionInfo2 = string.Format("Something happened while configuring modern IMAP server: {0}", ex2);

                                bool flag2 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo2 + "    ; Loop again for Custom Domain server below...");
                                imapClient?.Dispose();
                                // Only codes 1 to 4 can come out of this chain; codes 5 and 6 are
                                // never produced by the fallback chains.
                                if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // There is an issue with the used credentials 
                                    return 1; //Invalid credentials
                                }
                                else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Right credentials are used, however you need to login with WebAlert 
                                    return 2;
                                }
                                else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Authentication of the info failed to provide. 
                                    return 3; //invalid info
                                }
                                else
                                {
                                    return 4; //Unknown error
                                }
                            }
                        }
                    }
                }
                else if (selectedSource == "Hotmail/Live")
                {
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, tempPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 1800000;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        bool flag = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Loop again for Hotmail/Live server below...");
                        try
                        {
                            imapClient?.Dispose();
                            // The second attempt always goes to imap-mail.outlook.com, whatever
                            // host was entered.
                            imapClient = new ImapClient("imap-mail.outlook.com", tempPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 1800000;
                        }
                        catch (Exception ex1)
                        {
                            string ExceptionInfo1 = string.Format("Something happened while configuring modern IMAP server: {0}", ex1);

                            bool flag1 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo1 + "    ; Loop again for Office server below...");
                            try
                            {
                                imapClient?.Dispose();
                                // This is the last fallback for Hotmail/Live, and the entered host
                                // is not retried after it.
                                imapClient = new ImapClient("outlook.office365.com", tempPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 1800000;
                            }
                            catch (Exception ex2)
                            {
                                string ExceptionInfo2 = string.Format("Something happened while configuring modern IMAP server: {0}", ex2);

                                bool flag2 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo2 + "    ; Loop again for Custom Domain server below...");
                                imapClient?.Dispose();
                                if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // There is an issue with the used credentials 
                                    return 1; //Invalid credentials
                                }
                                else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Right credentials are used, however you need to login with WebAlert 
                                    return 2;
                                }
                                else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Authentication of the info failed to provide. 
                                    return 3; //invalid info
                                }
                                else
                                {
                                    return 4; //Unknown error
                                }
                            }
                        }
                    }
                }
                else if (selectedSource == "Live" || selectedSource == "Live Exchange" || selectedSource == "outlook.com" || selectedSource == "Microsoft 365/Live Exchange" || selectedSource == "Microsoft Office 365" || selectedSource == "Microsoft Personal Email" || selectedSource == "On-Premise Exchange" || selectedSource == "Outlook Emails" || selectedSource == "Mac Outlook" || selectedSource == "eM Client 8.2" || selectedSource == "Zimbra" || selectedSource == "Gmail/Google Apps(IMAP)" || selectedSource == "Live Exchange")
                {
                    // Every label in the condition above shares this chain, which matches the
                    // Hotmail chain: the entered host, then the host with "imap-mail." removed,
                    // then the domain part of the email address.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, tempPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 1800000;

                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        bool flag = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Loop again for Live Exchange server below...");
                        try
                        {
                            imapClient?.Dispose();
                            string DomainPart = Tab1SourceHost;
                            DomainPart = DomainPart.Replace("imap-mail.", "");
                            imapClient = new ImapClient(DomainPart, tempPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 1800000;
                        }
                        catch (Exception ex1)
                        {
                            string ExceptionInfo1 = string.Format("Something happened while configuring modern IMAP server: {0}", ex1);

                            bool flag1 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo1 + "    ; Loop again for Office server below...");
                            try
                            {
                                imapClient?.Dispose();
                                // As in the Hotmail chain, a missing "@" in the email leaves the
                                // entered host in place, so this third attempt repeats the first
                                // one.
                                string Tab1SourceHost12 = Tab1SourceHost;
                                int Tab1SourceHost12Index = Tab1SourceEmail.IndexOf("@");
                                if (Tab1SourceHost12Index != -1)
                                {
                                    Tab1SourceHost12 = Tab1SourceEmail.Substring(Tab1SourceHost12Index + 1);
                                }
                                imapClient = new ImapClient(Tab1SourceHost12, tempPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 1800000;
                            }
                            catch (Exception ex2)
                            {
                                string ExceptionInfo2 = string.Format("Something happened while configuring modern IMAP server: {0}", ex2);

                                bool flag2 = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo2 + "    ; Loop again for Custom Domain server below...");
                                imapClient?.Dispose();
                                // The status again comes from the first attempt's exception text,
                                // and the two later failures appear only in the log.
                                if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // There is an issue with the used credentials 
                                    return 1; //Invalid credentials
                                }
                                else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Right credentials are used, however you need to login with WebAlert 
                                    return 2;
                                }
                                else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Authentication of the info failed to provide. 
                                    return 3; //invalid info
                                }
                                else
                                {
                                    return 4; //Unknown error
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any label not listed above gets a single attempt with no fallback hosts and
                    // no Timeout change, followed by two property probes.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, tempPort, Tab1SourceEmail, Tab1SourcePass);
                        // SecurityOptions.Auto lets the library choose the connection security
                        // mode instead of the code fixing one.
                        imapClient.SecurityOptions = SecurityOptions.Auto;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        bool flag = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Flag is calling for manual security options!");
                        // Unlike the chains above, this classification uses this attempt's own
                        // exception, because no fallback attempts exist here.
                        if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            // There is an issue with the used credentials 
                            return 1; //Invalid credentials
                        }
                        else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            // Right credentials are used, however you need to login with WebAlert 
                            return 2;
                        }
                        else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            // Authentication of the info failed to provide. 
                            return 3; //invalid info
                        }
                        else
                        {
                            // Any construction failure without the keywords returns 4 here; code 5
                            // comes only from the CurrentConnection probe below.
                            return 4; //Unknown error
                        }
                    }
                    try
                    {
                        // Reading AccessToken acts as a probe whose failure is only logged, and
                        // execution continues to the connection check either way. The token value
                        // itself is discarded.
                        string token = imapClient.AccessToken;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        bool flag = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; No problem. Proceed for next");
                    }
                    try
                    {
                        // Reading CurrentConnection is the connection test. Any exception from the
                        // getter returns 5 directly, with no keyword classification.
                        var m_folder = imapClient.CurrentConnection;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                        LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Catched Connection Problem");
                        return 5; //connection problem
                    }
                    if (imapClient == null)
                    {
                        LogDll.WriteErrorLog("Error Authenticating. You might have entered wrong login ID/Password or the selected email sever is not supporting this option.\n");
                        return 6; //null imap client
                    }
                }
                // Reached by every branch in which at least one attempt did not throw.
                // sourceLoginFlag is a field of this partial class and is set nowhere else in this
                // method, so every nonzero return leaves it unchanged.
                sourceLoginFlag = true;
                return 0;
            }
            catch (Exception ex)
            {
                string ExceptionInfo = string.Format("Something happened while configuring modern IMAP server: {0}", ex);

                bool flag = LogDll.WriteErrorLog("Microsoft 365 Personal error: " + ExceptionInfo + "    ; Login again please!!");

                // The keyword order here is the same as in the branches. A FormatException from a
                // port such as "abc" contains none of the keywords and yields 4.
                if (ExceptionInfo.IndexOf("INVALIDCREDENTIALS", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // There is an issue with the used credentials 
                    return 1; //Invalid credentials
                }
                else if (ExceptionInfo.IndexOf("WEBALERT", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Right credentials are used, however you need to login with WebAlert 
                    return 2;
                }
                else if (ExceptionInfo.IndexOf("NoPrincipal", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Authentication of the info failed to provide. 
                    return 3; //invalid info
                }
                else
                {
                    // Also the result for any exception raised from an inner catch block whose
                    // text lacks the three keywords.
                    return 4; //Unknown error
                }
            }

        }

    }
}
