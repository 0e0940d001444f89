/*
 * Logs a mail account into an IMAP server with the MailBee Imap client. It tries a fixed,
 * provider-specific sequence of host and port candidates until one Connect followed by one Login
 * both return true. On the first success it returns 0, leaves the logged-in client in the caller's
 * ref variable and sets the shared sourceLoginFlag field to true. When every candidate fails it
 * clears that flag and returns 1. Each attempt has its own try/catch, so an exception ends only
 * that attempt: it is written through LogDll.WriteErrorLog with a distinct phase label, and the
 * next fallback then runs.
 */
using MailBee.ImapMail;
using MailBee.Mime;
using Dropbox.Api;

using Microsoft.Graph;
using Microsoft.Identity.Client;

using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

using Syncfusion.DocIO;
using Syncfusion.DocIORenderer;
using Syncfusion.XlsIORenderer;

using Aspose.Email.Clients.Imap;
using Aspose.Words;


using System;
using System.Net.Mail;
using System.Net.Http;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;


using System.Text;

using Google.Apis.Auth;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;


using Encoding = System.Text.Encoding;
using Microsoft.VisualBasic;



namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Picks a branch by the exact provider name in selectedSource and walks that branch's
        /// candidates in order. Each candidate is Connect(host, port) then Login(user, password),
        /// and the first pair that both return true ends the method with 0. The ref parameter is
        /// replaced with a new Imap at the start, so any object the caller passed in is discarded.
        /// On success, the caller's variable holds the open, authenticated session. On total
        /// failure, sourceLoginFlag becomes false and 1 is returned, and the variable may point at
        /// a disconnected or disposed client.
        /// </summary>
        public int Tab1NextThread_LoginForLib1(ref Imap objMailBee, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
        {
            // The outer try catches anything thrown outside the per-attempt blocks. The main case
            // is port parsing, which runs before any attempt is guarded.
            try
            {
                int ssPort = 993;
                // The port arrives as text. Empty or non-numeric input makes int.Parse throw,
                // which skips every attempt and lands in the outer catch (Phase 17).
                ssPort = int.Parse(Tab1SourcePort);

                // Stays false through the whole method. A rejected, unreachable or throwing
                // attempt leaves it false, which is what lets each following fallback block run.
                // Success never sets it, because success returns immediately.
                bool IsConnected = false;
                // This instance is used as-is only by the final branch for unlisted source names;
                // every other branch creates its own client before its first attempt.
                objMailBee = new Imap();

                // Case in which Source is Google.
                if (selectedSource == "Google")
                {
                    // Google attempt 1: the host and port the user supplied, on a new client. A
                    // false result from Connect or Login falls to the else branches, and an
                    // exception falls to the catch; both paths leave IsConnected false.
                    try
                    {
                        objMailBee = new Imap();
                        if (objMailBee.Connect(Tab1SourceHost, ssPort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                // Success sets the shared flag and returns at once. The connected
                                // client stays in objMailBee for the caller to use.
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                // Login was refused, so the open connection is closed before the
                                // next candidate reuses this same client object.
                                objMailBee.Disconnect();
                                IsConnected = false;
                            }
                        }
                        else
                        {
                            IsConnected = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each log entry is the log file name, a blank line, the full exception
                        // text, the method name and a phase label. Phases 1 to 19 identify which
                        // attempt threw, so a log line maps back to one block of this method.
                        string ExceptionDetails = string.Format("{0}", ex);
                        bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 1");
                        IsConnected = false;
                        // Disconnect may itself throw when no connection was made, so the empty
                        // catch keeps the fallback path going.
                        try { objMailBee.Disconnect(); } catch { }
                    }

                    // Google attempt 2: the fixed Gmail IMAP host on the same port. It reuses the
                    // client from attempt 1 rather than constructing a new one.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect("imap.gmail.com", ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 2");
                            IsConnected = false;
                        }
                    }

                    // Google attempt 3: the bare gmail.com domain as host, still on the parsed
                    // port and the same client object.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect("gmail.com", ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    bool res = objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 3");
                            IsConnected = false;
                        }

                    }
                }

                // Case in which Source is Zoho.
                else if (selectedSource == "Zoho")
                {
                    // Zoho attempt 1: the supplied host and port on a newly created client.
                    try
                    {
                        objMailBee = new Imap();
                        if (objMailBee.Connect(Tab1SourceHost, ssPort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                bool res = objMailBee.Disconnect();
                                IsConnected = false;
                            }
                        }
                        else
                        {
                            IsConnected = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string ExceptionDetails = string.Format("{0}", ex);
                        bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 4");
                        IsConnected = false;
                    }

                    // Zoho attempt 2 runs only if attempt 1 failed. It retries on the same client
                    // with a host derived from the supplied one.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            string domain = Tab1SourceHost;
                            // Every "mail." substring is removed. For example, "mail.example.com"
                            // becomes "example.com" and "imap.mail.example.com" becomes
                            // "imap.example.com". A host without "mail." is retried unchanged. A
                            // null host throws here and is caught as Phase 5.
                            domain = domain.Replace("mail.", "");
                            if (objMailBee.Connect(domain, ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    bool res = objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 5");
                            IsConnected = false;
                        }
                    }

                    // Zoho attempt 3 takes the host from the account address instead of the
                    // supplied host.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            string domain = Tab1SourceHost;
                            int index = Tab1SourceEmail.IndexOf("@");
                            if (index != -1)
                            {
                                domain = Tab1SourceEmail.Substring(index + 1);
                            }
                            if (objMailBee.Connect(domain, ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 6");
                            IsConnected = false;
                        }

                    }
                }

                // Case in which Source is Outlook.
                else if (selectedSource == "Outlook")
                {
                    // Outlook attempt 1: the supplied host and port on a new client.
                    try
                    {
                        objMailBee = new Imap();
                        if (objMailBee.Connect(Tab1SourceHost, ssPort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBee.Disconnect();
                                IsConnected = false;
                            }
                        }
                        else
                        {
                            IsConnected = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string ExceptionDetails = string.Format("{0}", ex);
                        bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 7");
                        IsConnected = false;
                    }

                    // Outlook attempt 2: the fixed Microsoft 365 IMAP host, reusing the same
                    // client and the parsed port.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect("outlook.office365.com", ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 8");
                            IsConnected = false;
                        }
                    }

                    // Outlook attempt 3: the bare outlook.com domain as host. If this fails too,
                    // control falls out of the branch to the failure return.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect("outlook.com", ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    bool res = objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 9");
                            IsConnected = false;
                        }

                    }
                }

                // Case in which Source is Yahoo.
                else if (selectedSource == "Yahoo")
                {
                    // Yahoo attempt 1: the supplied host and port on a new client.
                    try
                    {
                        objMailBee = new Imap();
                        if (objMailBee.Connect(Tab1SourceHost, ssPort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                               bool res = objMailBee.Disconnect();
                                IsConnected = false;
                            }
                        }
                        else
                        {
                            IsConnected = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string ExceptionDetails = string.Format("{0}", ex);
                        bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 10");
                        IsConnected = false;
                    }

                    // Yahoo attempt 2: the fixed Yahoo IMAP host on the same client and port.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect("imap.mail.yahoo.com", ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 11");
                            IsConnected = false;
                        }
                    }

                    // Yahoo attempt 3: the bare yahoo.com domain. Its failure also falls through
                    // to the failure return.
                    if (IsConnected == false)
                    {
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect("yahoo.com", ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    bool res = objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 12");
                            IsConnected = false;
                        }

                    }
                }

                // Cases in which Source is AOL / Office365 / GoDaddy / Mail.com / GMX / Other(IMAP) / IceWarp, or any other source.
                else
                {
                    // Names are compared with ==, which is exact and case-sensitive, so "Office
                    // 365" (with a space) and "Mail.Com" must match the caller's spelling. Listed
                    // sources get up to four attempts. Unlike the provider branches above, each
                    // attempt builds a new client, and each catch both disconnects and disposes
                    // it.
                    if ((selectedSource == "AOL") || (selectedSource == "Office 365") || (selectedSource == "GoDaddy") ||
                            (selectedSource == "Mail.Com") || (selectedSource == "GMX") || (selectedSource == "Other (IMAP)") || (selectedSource == "IceWarp"))
                    {
                        try
                        {
                            // Listed-source attempt 1: the supplied host and parsed port.
                            objMailBee = new Imap();
                            if (objMailBee.Connect(Tab1SourceHost, ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    bool res = objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails +
                                                                "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 13");
                            IsConnected = false;
                            try
                            {
                                bool res = objMailBee.Disconnect();
                                // After Dispose this instance must not be reused, which is why
                                // every following attempt in this branch constructs its own Imap.
                                objMailBee.Dispose();
                            }
                            catch { }

                        }


                        // Listed-source attempt 2: the same host, but on a different port.
                        if (IsConnected == false)
                        {
                            try
                            {
                                objMailBee = new Imap();
                                // The supplied port is ignored here and 143, the standard plain
                                // IMAP port, is used. For example, a server reachable only on 143
                                // still logs in after a failed attempt on 993.
                                if (objMailBee.Connect(Tab1SourceHost, 143))
                                {
                                    if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                    {
                                        sourceLoginFlag = true;
                                        return 0;
                                    }
                                    else
                                    {
                                        bool res = objMailBee.Disconnect();
                                        IsConnected = false;
                                    }
                                }
                                else
                                {
                                    IsConnected = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                string ExceptionDetails = string.Format("{0}", ex);
                                bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails +
                                                                    "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 14");
                                IsConnected = false;
                                try
                                {
                                    bool res = objMailBee.Disconnect();
                                    objMailBee.Dispose();
                                }
                                catch { }
                            }
                        }

                        // Listed-source attempt 3 goes back to the parsed port and uses the host
                        // with "mail." removed, e.g. "mail.example.com" becomes "example.com".
                        if (IsConnected == false)
                        {
                            try
                            {
                                IsConnected = false;
                                objMailBee = new Imap();
                                string domain = Tab1SourceHost;
                                domain = domain.Replace("mail.", "");
                                if (objMailBee.Connect(domain, ssPort))
                                {
                                    if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                    {
                                        sourceLoginFlag = true;
                                        return 0;
                                    }
                                    else
                                    {
                                        bool res = objMailBee.Disconnect();
                                        IsConnected = false;
                                    }
                                }
                                else
                                {
                                    IsConnected = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                string ExceptionDetails = string.Format("{0}", ex);
                                LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 15");
                                IsConnected = false;
                                try
                                {
                                    objMailBee.Disconnect();
                                    objMailBee.Dispose();
                                }
                                catch { }
                            }
                        }

                        // Listed-source attempt 4: the domain taken from the account address, on
                        // the parsed port.
                        if (!IsConnected)
                        {
                            try
                            {
                                IsConnected = false;
                                objMailBee = new Imap();
                                string domain = Tab1SourceHost;
                                int index = Tab1SourceEmail.IndexOf("@");
                                if (index != -1)
                                {
                                    domain = Tab1SourceEmail.Substring(index + 1);
                                }
                                if (objMailBee.Connect(domain, ssPort))
                                {
                                    if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                    {
                                        sourceLoginFlag = true;
                                        return 0;
                                    }
                                    else
                                    {
                                        bool res = objMailBee.Disconnect();
                                        IsConnected = false;
                                    }
                                }
                                else
                                {
                                    IsConnected = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                string ExceptionDetails = string.Format("{0}", ex);
                                LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 16");
                                IsConnected = false;
                                try
                                {
                                    bool res = objMailBee.Disconnect();
                                    objMailBee.Dispose();
                                }
                                catch { }
                            }
                        }


                    }
                    else
                    {
                        // Any source name not matched above gets one attempt on the client created
                        // at the top of the method. A refused login or a false Connect ends this
                        // path without retry; only an exception reaches the catch and its
                        // user-name fallback.
                        try
                        {
                            IsConnected = false;
                            if (objMailBee.Connect(Tab1SourceHost, ssPort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    IsConnected = false;
                                }
                            }
                            else
                            {
                                IsConnected = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string ExceptionDetails = string.Format("{0}", ex);
                            // This phase runs only when the single attempt threw. The connection
                            // is then dropped and disposed before the retry.
                            bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 18");
                            string domain = "";
                            try
                            {
                                bool res = objMailBee.Disconnect();
                                objMailBee.Dispose();
                            }
                            catch { }

                            try
                            {
                                // The retry needs an "@" in the address. Without one, nothing more
                                // is tried and the method falls through to return 1.
                                int index = Tab1SourceEmail.IndexOf("@");
                                if (index != -1)
                                {
                                    domain = Tab1SourceEmail.Substring(0, index);
                                    objMailBee = new Imap();
                                    IsConnected = false;
                                    if (objMailBee.Connect(Tab1SourceHost, ssPort))
                                    {
                                        // The login uses the trimmed name in place of the full
                                        // address. Success returns 0 like every other path.
                                        if (objMailBee.Login(domain, Tab1SourcePass))
                                        {
                                            sourceLoginFlag = true;
                                            return 0;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // Disconnect after a refused retry is wrapped so
                                                // that a throw here cannot escape to the Phase 19
                                                // handler.
                                                bool res = objMailBee.Disconnect();
                                            }
                                            catch { }

                                            IsConnected = false;
                                        }
                                    }
                                    else
                                    {
                                        IsConnected = false;
                                    }
                                }
                            }
                            catch (Exception ex2)
                            {
                                // A failure of the retry is only logged as Phase 19. Execution
                                // then continues to the common failure return below.
                                string InnerExceptionDetails = string.Format("{0}", ex2);
                                bool IsInnerWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + InnerExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 19");
                            }
                        }
                    }
                }

                // Reached only when every attempt of the chosen branch failed without returning.
                // The shared flag is cleared so that other code reading it sees no active source
                // login, and 1 signals failure.
                sourceLoginFlag = false;
                return 1;
            }
            catch (Exception ex)
            {
                // Mainly reached through an unparseable port. Unlike the normal failure path, it
                // returns 1 without changing sourceLoginFlag, so the field keeps whatever value it
                // had before the call.
                string ExceptionDetails = string.Format("{0}", ex);
                bool IsWritten = LogDll.WriteErrorLog("MbxExportErrorLogs.txt" + "\r\n\r\n" + ExceptionDetails + "\r\nCurrent method -> Tab1NextThread_LoginForLib\r\nPhase 17");
                return 1;
            }
        }
    }
}
