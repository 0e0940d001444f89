/*
 * Opens an authenticated IMAP session on a source mailbox with the MailBee Imap client. It works
 * through a chain of candidate servers, picked by the selected source type, until one Connect and
 * Login pair succeeds. Each attempt sits in its own try/catch, so an exception is logged and the
 * next candidate is still tried. The first success returns 0 at once, leaves the logged-in client
 * in the by-ref argument and sets the class field sourceLoginFlag to true. If every candidate
 * fails, the field is set false and 1 is returned; a port string that will not parse returns 1
 * through the outer handler.
 */
using System;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns 0 when some Connect/Login pair succeeds and 1 otherwise. objMailBeeL is replaced
        /// with a new client in every branch, so the caller gets back the object used by the last
        /// attempt, whether it logged in or not. Every attempt uses the same email and password as
        /// the login name, except the final fallback of the last branch.
        /// </summary>
        public int Tab1NextThread_LoginForLib2(ref MailBee.ImapMail.Imap objMailBeeL, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
        {
            // This outer handler catches anything the inner handlers do not. In particular, it
            // catches a FormatException or OverflowException from parsing the port, which happens
            // before any client is created.
            try
            {
                // The value 143 is overwritten on the next line, so the port actually used comes
                // only from Tab1SourcePort. The literal 143 is only reused later, in the second
                // attempt of the retry-list branch.
                int SourcePortInt = 143;
                // int.Parse throws on text such as "" or "abc" and on values beyond Int32. Either
                // way control jumps straight to the outer catch, which returns 1 without trying
                // any server.
                SourcePortInt = int.Parse(Tab1SourcePort);
                // LoginFlag is never set to true in this method, because every success path
                // returns directly. It stays false throughout, so each "if (LoginFlag == false)"
                // guard below always lets the next fallback run.
                Boolean LoginFlag = false;

                // The selectedSource comparisons are exact and case-sensitive. A value matching
                // none of the four literals falls through to the final else, which splits again on
                // the retry-list names.
                if (selectedSource == "Gsuite")
                {
                    try
                    {
                        // A fresh client is created before the first attempt. The two fallbacks in
                        // this branch reuse this same object instead of creating new ones.
                        objMailBeeL = new MailBee.ImapMail.Imap();
                        // First attempt in this branch: the host and port exactly as the user
                        // entered them.
                        if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                        {
                            // If Connect succeeded but Login is rejected, the session is
                            // disconnected before the next candidate reuses the same client
                            // object.
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {
                                // sourceLoginFlag is a field of the partial class, so other
                                // members can see the outcome. It is set only on success paths
                                // here, and reset to false only at the common failure exit.
                                sourceLoginFlag = true;

                                return 0; //login successful
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                LoginFlag = false;
                            }
                        }
                        else
                        {
                            LoginFlag = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Formatting with "{0}" calls the exception's ToString, so the stack trace
                        // and inner exceptions are written to the log as well as the message.
                        string strError = string.Format("{0}", ex);
                        LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " Original input :");
                        LoginFlag = false;
                    }
                    // Second candidate for this source type: a fixed public host name on the same
                    // user-supplied port, tried after the entered host has failed.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            // If the earlier attempt threw while still connected, this Connect
                            // runs on a client that was never disconnected. The outcome then
                            // depends on how MailBee handles a second Connect.
                            if (objMailBeeL.Connect("imap.gmail.com", SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with gmail.com");
                            LoginFlag = false;
                        }
                    }
                    // Third and last candidate for this source type: another fixed public host
                    // name. If it also fails, control drops to the shared failure exit near the
                    // end and the method returns 1.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            if (objMailBeeL.Connect("imap.googlemail.com", SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    // The Boolean result of Disconnect is stored but not read;
                                    // only the side effect of closing the session matters before
                                    // the method moves on.
                                    bool retval = objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with googlemail.com");
                            LoginFlag = false;
                        }
                    }
                }
                else if (selectedSource == "O365/EWS")
                {
                    // The same three-step pattern as the first branch: the entered host first,
                    // then two fixed host names, all on the parsed port and sharing one client
                    // object.
                    try
                    {
                        // A new client is created here for this branch, so no state carries over
                        // from any other branch.
                        objMailBeeL = new MailBee.ImapMail.Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {
                                sourceLoginFlag = true;

                                return 0; //login successful
                            }
                            else
                            {
                                bool retval = objMailBeeL.Disconnect();
                                LoginFlag = false;
                            }
                        }
                        else
                        {
                            LoginFlag = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strError = string.Format("{0}", ex);
                        LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " Original input :");
                        LoginFlag = false;
                    }
                    // Second candidate: a fixed host name for this source type. It is tried only
                    // after the entered host has failed, either by returning false or by throwing.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            if (objMailBeeL.Connect("imap.office365.com", SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with office365.com");
                            LoginFlag = false;
                        }
                    }
                    // Third candidate: a shorter fixed host name. A failure here ends this branch
                    // with a return of 1 from the common exit.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            if (objMailBeeL.Connect("outlook.com", SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    bool retval = objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with outlook.com");
                            LoginFlag = false;
                        }
                    }
                }
                else if (selectedSource == "Zoho")
                {
                    // Here the fallbacks are derived from the user's input, not fixed names. The
                    // order is the entered host, then the host with a substring removed, then the
                    // email's domain.
                    try
                    {
                        // As in the other branches, one client object is created here and reused
                        // by both derived fallbacks below.
                        objMailBeeL = new MailBee.ImapMail.Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {
                                sourceLoginFlag = true;

                                return 0; //login successful
                            }
                            else
                            {
                                bool retval = objMailBeeL.Disconnect();
                                LoginFlag = false;
                            }
                        }
                        else
                        {
                            LoginFlag = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strError = string.Format("{0}", ex);
                        LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " Original input :");
                        LoginFlag = false;
                    }
                    // Second candidate: the entered host with every occurrence of the substring
                    // "imappro" deleted. The port stays the same.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            // A local copy is taken so that Tab1SourceHost stays intact for later
                            // steps. String.Replace returns a new string anyway.
                            string serv = Tab1SourceHost;
                            // Example: "imappro.example.org" becomes ".example.org", and
                            // "mail.example.org" stays unchanged. When nothing changes, this
                            // attempt simply repeats the first one.
                            serv = serv.Replace("imappro", "");

                            // Connect receives whatever string remains after the removal. If it is
                            // empty or malformed, Connect either returns false or throws, and both
                            // cases fall through to the next candidate.
                            if (objMailBeeL.Connect(serv, SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    bool retval = objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with imappro.zoho.com");
                            LoginFlag = false;
                        }
                    }
                    // Third candidate: the domain part of the login address is used as the server
                    // host name.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            // The default is the entered host, so an address without "@" repeats
                            // the first attempt instead of passing an empty host.
                            string serv = Tab1SourceHost;
                            // IndexOf finds the first "@". For an address with more than one "@",
                            // everything after the first one becomes the host.
                            int atpos = Tab1SourceEmail.IndexOf("@");
                            if (atpos != -1)
                            {
                                serv = Tab1SourceEmail.Substring(atpos + 1);
                            }

                            // This is the last try for this source type, and its failure leads to
                            // the common exit that returns 1.
                            if (objMailBeeL.Connect(serv, SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with ssl.zohocloud.ca");
                            LoginFlag = false;
                        }
                    }
                }
                else if (selectedSource == "Lotus Notes")
                {
                    // This branch follows the same pattern as the first two: the entered host,
                    // then two fixed host names on the same port.
                    try
                    {
                        objMailBeeL = new MailBee.ImapMail.Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {
                                sourceLoginFlag = true;

                                return 0; //login successful
                            }
                            else
                            {
                                bool retval = objMailBeeL.Disconnect();
                                LoginFlag = false;
                            }
                        }
                        else
                        {
                            LoginFlag = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strError = string.Format("{0}", ex);
                        LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " Original input :");
                        LoginFlag = false;
                    }
                    // Second candidate for this source type: the first fixed fallback host.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            // The client created at the start of this branch is reused here
                            // without being re-created, even when the earlier attempt threw.
                            if (objMailBeeL.Connect("imap.fallback1.example", SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    bool retval = objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with imappro.zoho.com");
                            LoginFlag = false;
                        }
                    }
                    // Third and final candidate: the second fixed fallback host.
                    if (LoginFlag == false)
                    {
                        try
                        {
                            LoginFlag = false;

                            // If this Connect or Login fails, the branch ends and the method
                            // continues to the failure exit.
                            if (objMailBeeL.Connect("imap.fallback2.example", SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    bool retval = objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with ssl.zohocloud.ca");
                            LoginFlag = false;
                        }
                    }
                }
                else
                {
                    // The thirteen source names in this list get the longest retry chain. Any
                    // selectedSource matching none of these names, and none of the four literals
                    // above, gets only one attempt plus a login-name retry.
                    string[] retrySources =
                    {
                        "ImapSource01", "ImapSource02", "ImapSource03", "ImapSource04", "ImapSource05",
                        "ImapSource06", "ImapSource07", "ImapSource08", "ImapSource09", "ImapSource10",
                        "ImapSource11", "ImapSource12", "ImapSource13"
                    };

                    // Array.IndexOf compares with string equality, so the match is exact and
                    // case-sensitive, like the literal checks above.
                    if (Array.IndexOf(retrySources, selectedSource) != -1)
                    {
                        try
                        {
                            // First of four attempts in this branch: the entered host on the
                            // parsed port.
                            objMailBeeL = new MailBee.ImapMail.Imap();
                            if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    bool retval = objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string strError = string.Format("{0}", ex);
                            bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " Original input :");
                            LoginFlag = false;
                        }
                        // Second attempt: the same host on port 143, hard-coded. When the user
                        // already entered 143, this simply repeats the first attempt.
                        if (LoginFlag == false)
                        {
                            try
                            {
                                // Unlike the other fallbacks, this one starts from a new client
                                // object. The third and fourth attempts then reuse this object.
                                objMailBeeL = new MailBee.ImapMail.Imap();
                                // The literal 143 is used here instead of SourcePortInt, so this
                                // is the only attempt in the method that ignores the entered port.
                                if (objMailBeeL.Connect(Tab1SourceHost, 143) == true)
                                {
                                    if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                    {
                                        sourceLoginFlag = true;

                                        return 0; //login successful
                                    }
                                    else
                                    {
                                        bool retval = objMailBeeL.Disconnect();
                                        LoginFlag = false;
                                    }
                                }
                                else
                                {
                                    LoginFlag = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                string strError = string.Format("{0}", ex);
                                bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with port 143");
                                LoginFlag = false;
                            }
                        }
                        // Third attempt: the entered host with "imappro" removed, on the parsed
                        // port again (not 143).
                        if (LoginFlag == false)
                        {
                            try
                            {
                                LoginFlag = false;
                                string serv = Tab1SourceHost;
                                // Example: "imappro.example.org" becomes ".example.org". A host
                                // without that substring is tried unchanged once more.
                                serv = serv.Replace("imappro", "");

                                if (objMailBeeL.Connect(serv, SourcePortInt) == true)
                                {
                                    if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                    {
                                        sourceLoginFlag = true;

                                        return 0; //login successful
                                    }
                                    else
                                    {
                                        objMailBeeL.Disconnect();
                                        LoginFlag = false;
                                    }
                                }
                                else
                                {
                                    LoginFlag = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                string strError = string.Format("{0}", ex);
                                bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with imappro.zoho.com");
                                LoginFlag = false;
                            }
                        }
                        // Fourth and last attempt: the domain after the first "@" of the address
                        // is used as the host. Without an "@", the entered host is used.
                        if (LoginFlag == false)
                        {
                            try
                            {
                                LoginFlag = false;

                                string serv = Tab1SourceHost;
                                int atpos = Tab1SourceEmail.IndexOf("@");
                                if (atpos != -1)
                                {
                                    serv = Tab1SourceEmail.Substring(atpos + 1);
                                }

                                if (objMailBeeL.Connect(serv, SourcePortInt) == true)
                                {
                                    if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                    {
                                        sourceLoginFlag = true;

                                        return 0; //login successful
                                    }
                                    else
                                    {
                                        objMailBeeL.Disconnect();
                                        LoginFlag = false;
                                    }
                                }
                                else
                                {
                                    LoginFlag = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                string strError = string.Format("{0}", ex);
                                bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " with ssl.zohocloud.ca");
                                LoginFlag = false;
                            }
                        }
                    }
                    else
                    {
                        // For every unlisted source type there is one attempt with the full
                        // address. A second try is made only if that attempt throws.
                        try
                        {
                            LoginFlag = false;

                            objMailBeeL = new MailBee.ImapMail.Imap();
                            // If Connect or Login merely returns false, no exception occurs and
                            // the catch below is skipped. The method then ends with 1, without the
                            // username retry.
                            if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {
                                    sourceLoginFlag = true;

                                    return 0; //login successful
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    LoginFlag = false;
                                }
                            }
                            else
                            {
                                LoginFlag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception from the first attempt is logged before the retry, so
                            // it is not lost even when the retry succeeds.
                            string strError = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError + " Original input :");

                            // This variable holds the login name for the retry. It stays empty,
                            // and no retry happens, when the address has no "@".
                            string UserName1 = "";
                            try
                            {
                                // The local part before the first "@" is taken as the login name
                                // for the retry.
                                int atpos1 = Tab1SourceEmail.IndexOf("@");
                                if (atpos1 != -1)
                                {
                                    UserName1 = Tab1SourceEmail.Substring(0, atpos1);
                                    try
                                    {
                                        // Any open session is dropped before reconnecting. Errors
                                        // are swallowed here because the earlier failure may have
                                        // left the client not connected.
                                        bool retval1 = objMailBeeL.Disconnect();
                                    }
                                    catch
                                    {

                                    }

                                    LoginFlag = false;

                                    // The retry keeps the same host and port, and changes only the
                                    // login name.
                                    if (objMailBeeL.Connect(Tab1SourceHost, SourcePortInt) == true)
                                    {
                                        // This is the only Login call in the method that does not
                                        // pass the full email address.
                                        if (objMailBeeL.Login(UserName1, Tab1SourcePass) == true)
                                        {
                                            sourceLoginFlag = true;

                                            return 0; //login successful
                                        }
                                        else
                                        {
                                            bool retval = objMailBeeL.Disconnect();
                                            LoginFlag = false;
                                        }
                                    }
                                    else
                                    {
                                        LoginFlag = false;
                                    }
                                }
                            }
                            catch (Exception ex1)
                            {
                                // A failure of the retry is only logged. LoginFlag is already
                                // false, so control falls through to the common exit.
                                string strError1 = string.Format("{0}", ex1);
                                bool Reterr = LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError1 + " with new Domain :");
                            }
                        }
                    }
                }


            // This exit is reached when every candidate in the chosen branch has failed. It clears
            // the shared flag so that a success from an earlier call does not linger.
            sourceLoginFlag = false;
                // Code 1 signals failure to the caller. objMailBeeL may still refer to the last
                // client object, which may or may not be disconnected.
                return 1; //login unsuccessful
            }
            catch (Exception ex)
            {
                // This handler is reached only for errors outside the per-attempt handlers, mainly
                // a port string that cannot be parsed.
                string strError = string.Format("{0}", ex);
                LogDll.WriteErrorLog("Error [Tab1NextThread_LoginForLib2] :" + strError);

                // This path returns 1 as well, but unlike the normal failure exit it leaves
                // sourceLoginFlag as it was.
                return 1; //login unsuccessful
            }
        }
    }
}
