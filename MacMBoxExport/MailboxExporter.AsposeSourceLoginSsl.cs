/*
 * Opens an Aspose ImapClient on the source mailbox and reports the outcome to the caller as an
 * integer code. The provider string picks a branch. Plain IMAP, IMAPS, IMAPSSL and the list of
 * named providers each try up to three hosts, each attempt nested in the previous attempt's catch,
 * and each step disposes the failed client and logs through LogDll before moving on. Any other
 * provider value makes a single attempt with explicit SSL and then probes the connection. A
 * successful client is handed back through the ref parameter, sourceLoginFlag is cleared and 7 is
 * returned. Failures map to 1, 2, 3, 4 or 5.
 */
using System;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using System.IO;
using Aspose.Email.Clients.Exchange;
using Google.Apis.Drive.v3;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Asn1.X9;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns 7 once some attempt has built a client without throwing; imapClientObj then
        /// holds that client for the caller. Failure codes come from searching exception text: 2
        /// for the IMAP authentication message, 3 for a missing capability list, 5 for rejected
        /// credentials or a null client, 4 when the connection probe in the fallback branch throws,
        /// and 1 for anything else. On every failure path the client reference passed in is
        /// replaced or disposed, so callers should not reuse it after a non-7 result.
        /// </summary>
        public int Tab1NextThread_LoginDll1(ref ImapClient imapClientObj, String Tab1SourceEmail, String Tab1SourcePass, String Tab1SourceHost, String Tab1SourcePort, String selectedSource)
        {
            try
            {
                // The literal is overwritten at once by the parsed user port. A non-numeric or
                // out-of-range port throws here and is handled by the outer catch, which usually
                // yields code 1.
                int port = Int32.Parse("110");
                port = int.Parse(Tab1SourcePort);

                // Provider names are compared with exact, case-sensitive string equality, so any
                // spelling that matches no branch falls into the final else branch.
                if (selectedSource == "IMAP")
                {
                    try
                    {
                        // The ImapClient is created with host, port, user and password. Throwing
                        // from this constructor is what moves control into the catch and on to the
                        // next host.
                        imapClientObj = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 99000000;
                    }
                    catch (Exception excep1)
                    {
                        //If the first IMAP login fails we try the other IMAP hosts below.
                        String res1;
                        // Formatting the exception with {0} uses its ToString(), which carries the
                        // type, the message and any inner exceptions. That full text is what the
                        // code searches later.
                        res1 = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excep1);
                        LogDll.WriteErrorLog("--source IMAP LOGIN FAILED-- Previous Source Host:" + res1+ " //Attempting different static/dynamic IMAP hosting. ");

                        try
                        {
                            // The second attempt reconnects to exactly the same host and port as
                            // the first, so it acts as a plain retry.
                            imapClientObj.Dispose();
                            imapClientObj = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 99000001;

                        }
                        catch (Exception excep1Thirdtime1)
                        {
                            //Below is final attempt try to login via IMAP 
                            String resThirdtime;
                            resThirdtime = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excep1Thirdtime1);
                            bool outRetErrNoLogFlag = LogDll.WriteErrorLog("--source IMAP LOGIN FAILED-- Previous Source Host:" + resThirdtime+ " //Attempting different static/dynamic IMAP hosting. ");

                            try
                            {
                                imapClientObj.Dispose();
                                // The third host prefixes the user host with "mail.", so
                                // "example.com" becomes "mail.example.com". An input that already
                                // starts with "mail." gets a second prefix.
                                imapClientObj = new ImapClient(("mail." + Tab1SourceHost), port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 99000002;
                            }
                            catch (Exception excep1FAILED)
                            {
                                String resFAILED;
                                resFAILED = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excep1FAILED);
                                // This is the last fallback for plain IMAP. Whatever happens
                                // below, the method returns a failure code from this point.
                                LogDll.WriteErrorLog("--source IMAP FINAL ATTEMPTS FAILED_*_CLOSING PROGRAM_*--  Def. user input as:" + resFAILED);

                                imapClientObj.Dispose();

                                // The code is chosen from res1, the text of the first attempt's
                                // failure, not the last. The checks run in a fixed order, so a
                                // text matching several fragments gets the earliest code: 2 before
                                // 3 before 5. The search ignores case.
                                if (res1.IndexOf("Something went wrong in the IMAP authentication.", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 2;
                                }
                                if (res1.IndexOf("Server failed to return IMAP Capability List", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                // Only a match on this credentials message gives 5. Any text that
                                // matches none of the three fragments gives the generic 1.
                                if (res1.IndexOf("Unable to login. Please check the credentials (User/Pass).", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 5;
                                }
                                else { return 1; }
                            }
                        }

                    }

                }
                //End of Imap 
                else if (selectedSource == "IMAPS")
                {
                    // IMAPS has the same three-step shape as plain IMAP. Here the second try goes
                    // to the fixed host imap-mail.outlook.com and the third to "imap." plus the
                    // user host.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 99000003;

                    }
                    catch (Exception excepIms)
                    {
                        //If the first IMAP login fails we try the other IMAP hosts below.
                        String resims;
                        resims = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepIms);
                        LogDll.WriteErrorLog("--source IMAPS LOGIN FAILED-- Previous Source Host:" + resims + " //Attempting different static/dynamic IMAP hosting. ");
                        try
                        {
                            imapClientObj.Dispose();
                            // The fixed Outlook host is tried no matter which server the user
                            // entered. Credentials valid elsewhere are therefore sent to this host
                            // on the second step.
                            imapClientObj = new ImapClient("imap-mail.outlook.com", port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 99000004;
                        }
                        catch (Exception excepIms3)
                        {
                            //Below is final attempt try to login via IMAP 
                            String resims3;
                            resims3 = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepIms3);
                            bool outRetErrNoLogFlag = LogDll.WriteErrorLog("--source IMAPS LOGIN FAILED-- Previous Source Host:" + resims3 + " //Attempting different static/dynamic IMAP hosting. ");
                            try
                            {
                                imapClientObj.Dispose();
                                // For "example.com" the third host is "imap.example.com". A host
                                // already starting with "imap." gets a second prefix.
                                imapClientObj = new ImapClient(("imap." + Tab1SourceHost), port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 99000005;
                            }
                            catch (Exception excepImsFINAL)
                            {
                                String resimsFINAL;
                                resimsFINAL = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepImsFINAL);
                                LogDll.WriteErrorLog("--source IMAPS FINAL ATTEMPTS FAILED_*_CLOSING PROGRAM_*--  Def. user input as:" + resimsFINAL);

                                imapClientObj.Dispose();
                                // As in the IMAP branch, the returned code depends only on resims,
                                // the first IMAPS failure, checked in the order 2, 3, 5, then 1.
                                if (resims.IndexOf("Something went wrong in the IMAP authentication.", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 2;
                                }
                                if (resims.IndexOf("Server failed to return IMAP Capability List", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (resims.IndexOf("Unable to login. Please check the credentials (User/Pass).", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 5;
                                }
                                else { return 1; }
                            }
                        }

                    }

                }
                //End of Imaps
                else if (selectedSource == "IMAPSSL")
                {
                    try
                    {
                        // The IMAPSSL branch repeats the IMAPS sequence: the user host, then
                        // imap-mail.outlook.com, then "imap." plus the user host. Only the log
                        // labels and Timeout values differ.
                        imapClientObj = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 99000006;

                    }
                    catch (Exception excepImSsl)
                    {
                        //If the first IMAP login fails we try the other IMAP hosts below.
                        String resImSsl;
                        resImSsl = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepImSsl);
                        bool outRetErrLogFlag = LogDll.WriteErrorLog("--source IMAPSSL LOGIN FAILED-- Previous Source Host:" + resImSsl + " //Attempting different static/dynamic IMAP hosting. ");

                        try
                        {
                            imapClientObj.Dispose();
                            imapClientObj = new ImapClient("imap-mail.outlook.com", port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 99000007;
                        }
                        catch (Exception excepImSsl2c)
                        {
                            //Below is final attempt try to login via IMAP 
                            String resImsSsl2c;
                            resImsSsl2c = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepImSsl2c);
                            bool outRetErrNoLogFlag = LogDll.WriteErrorLog("--source IMAPSSL LOGIN FAILED-- Previous Source Host:" + resImsSsl2c + " //Attempting different static/dynamic IMAP hosting. ");

                            try
                            {
                                imapClientObj.Dispose();
                                // This is the third and last IMAPSSL host. If it also throws, the
                                // catch below disposes the client and returns a code.
                                imapClientObj = new ImapClient(("imap." + Tab1SourceHost), port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 99000008;
                            }
                            catch (Exception excepImSslFinal)
                            {
                                String resimsSslFINAL;
                                resimsSslFINAL = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepImSslFinal);
                                LogDll.WriteErrorLog("--source IMAPSSL FINAL ATTEMPTS FAILED_*_CLOSING PROGRAM_*--  Def. user input as:" + resimsSslFINAL);

                                imapClientObj.Dispose();
                                // resImSsl, captured from the first failure, decides the code.
                                // Messages from the two later failures reach the log but never
                                // influence the return value.
                                if (resImSsl.IndexOf("Something went wrong in the IMAP authentication.", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 2;
                                }
                                if (resImSsl.IndexOf("Server failed to return IMAP Capability List", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (resImSsl.IndexOf("Unable to login. Please check the credentials (User/Pass).", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 5;
                                }
                                else { return 1; }
                            }
                        }

                    }

                }
                //End of Imaps SSL

                else if (selectedSource == "IMAPS SSL" || selectedSource == "IMAP Outlook 365" || selectedSource == "IMAP Google" || selectedSource == "IMAP 1und1" || selectedSource == "IMAP intuit(READONLY)" || selectedSource == "IMAP Hostpoint" || selectedSource == "IMAP Quickbooks (READONLY)" || selectedSource == "IMAP AOL" || selectedSource == "IMAP Yahoo" || selectedSource == "IMAP Cox" || selectedSource == "IMAP Comcast/xfinity" ||
                                                                                                              selectedSource == "IMAP ZOHO" || selectedSource == "IMAP iCloud/Mac" || selectedSource == "IMAP ProtonMail" || selectedSource == "IMAP Mailbird(READONLY)" || selectedSource == "IMAP awardspace" || selectedSource == "IMAP GoDaddy" || selectedSource == "IMAP fastmail" || selectedSource == "IMAP AT&T" || selectedSource == "IMAP Comcast" || selectedSource == "IMAP HOSTmonster/bluehost/fatcow/hostmonster" || selectedSource == "IMAP Verizon" || selectedSource == "IMAP mailfence" || selectedSource == "IMAP ionos" || selectedSource == "IMAP GMX" || selectedSource == "IMAP Spectrum" || selectedSource == "IMAP mailbox.org" || selectedSource == "IMAP Netscape Internet Provider")
                {

                    // This branch covers the named providers in the condition above. Its fallbacks
                    // are derived from the user input rather than fixed hosts: first the entered
                    // host, then that host with "mail." removed, then the domain of the e-mail
                    // address.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 99000009;

                    }
                    catch (Exception excepSpecSourceIMAPSSLwX)
                    {
                        //If the first IMAP login fails we try the other IMAP hosts below.
                        String resSpecSource;
                        resSpecSource = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepSpecSourceIMAPSSLwX);
                        // The provider name is upper-cased only for the log line, so the log shows
                        // "IMAP GOOGLE" for "IMAP Google".
                        bool outRetErrLogFlag = LogDll.WriteErrorLog("--source" + selectedSource.ToUpper() + " LOGIN FAILED-- Previous Source Host:" + resSpecSource+ " //Attempting different static/dynamic IMAP hosting. ");

                        try
                        {
                            // Trying the host without its 'mail.' prefix
                            imapClientObj.Dispose();
                            // Replace removes every "mail." substring anywhere in the host, not
                            // only at the start. "mail.example.com" becomes "example.com". A host
                            // with no "mail." is unchanged, which makes this step a plain retry.
                            imapClientObj = new ImapClient(Tab1SourceHost.Replace("mail.", ""), port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = -99000010;

                        }
                        catch (Exception excepSpecSource3)
                        {
                            //Below is final attempt try to login via IMAP 
                            String resSpecSource3;
                            resSpecSource3 = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepSpecSource3);
                            bool outRetErrNoLogFlag = LogDll.WriteErrorLog("--source " + selectedSource.ToUpper() + " LOGIN FAILED-- Previous Source Host:" + resSpecSource3 + " //Attempting different static/dynamic IMAP hosting. ");

                            try
                            {
                                // trying the domain part of the email address as host
                                imapClientObj.Dispose();
                                // The entered host is the default, in case the address has no "@".
                                String HostToBeUsed = Tab1SourceHost;
                                int StartIndex1 = Tab1SourceEmail.IndexOf("@");
                                if (StartIndex1 != -1)
                                {
                                    // Everything after the first "@" becomes the host, so an
                                    // address with a second "@" keeps it in the host string.
                                    HostToBeUsed = Tab1SourceEmail.Substring(StartIndex1 + 1);
                                }
                                imapClientObj = new ImapClient(HostToBeUsed, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 99000011;
                            }
                            catch (Exception excepSpecSourceAttempt1)
                            {
                                String resAttempt1;
                                resAttempt1 = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", excepSpecSourceAttempt1);
                                // This log line marks the end of the named-provider attempts; the
                                // checks that follow return the failure code.
                                bool outRetErrFinalLogFlag = LogDll.WriteErrorLog("--source IMAP(static) FINAL ATTEMPTS FAILED_*_CONVENTIONAL IMAP ATTEMPTS FAILED_#--  Def. user input as:" + resAttempt1);

                                imapClientObj.Dispose();

                                // The code is chosen from resSpecSource, the first failure in this
                                // branch, using the same ordered fragment search as the other
                                // branches.
                                if (resSpecSource.IndexOf("Something went wrong in the IMAP authentication.", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 2; //(1)Credentials
                                }
                                if (resSpecSource.IndexOf("Server failed to return IMAP Capability List", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 3; //Host and port may not be specified correctly.
                                }
                                if (resSpecSource.IndexOf("Unable to login. Please check the credentials (User/Pass).", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    return 5;
                                }
                                else { return 1; }
                            }
                        }

                    }

                }
                //End of IMAP SSL field in tab1

                else
                {
                    // This is the fallback for unlisted provider strings. It makes a single
                    // connection attempt with no host retries, and a constructor failure returns a
                    // code at once.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        // SecurityOptions is assigned after the constructor has already run. Only
                        // the constructor call sits before it, so a failure there takes the catch
                        // before this line runs.
                        imapClientObj.SecurityOptions = SecurityOptions.SSLExplicit;
                    }
                    catch (Exception ex)
                    {
                        string ResultPassOrFail1;
                        ResultPassOrFail1 = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", ex);
                        LogDll.WriteErrorLog("Generic Error of:" + ResultPassOrFail1 + ". #1800");

                        // The code is chosen directly from this single failure's text, in the
                        // order 2, 3, 5, then 1.
                        if (ResultPassOrFail1.IndexOf("Something went wrong in the IMAP authentication.", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            return 2; //Imap Authentication phase 
                        }
                        if (ResultPassOrFail1.IndexOf("Server failed to return IMAP Capability List", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            return 3; //IMAP Capability reponse
                        }
                        if (ResultPassOrFail1.IndexOf("Unable to login. Please check the credentials (User/Pass).", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            return 5; //An incorrect user/pass in user-end
                        }
                        else { return 1; }
                    }
                    // The access token is read from the client after construction and kept only in
                    // this local.
                    string tempAccessToken;
                    tempAccessToken = imapClientObj.AccessToken;

                    // Reading CurrentConnection serves as a probe of the new client. If the read
                    // throws, the failure is logged and code 4 is returned, a code used only in
                    // this branch.
                    try
                    {
                        IConnection imapClient = imapClientObj.CurrentConnection;
                    }
                    catch (Exception ex1)
                    {
                        string ResultPassOrFail2;
                        ResultPassOrFail2 = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", ex1);
                        bool outRetErrConnLogFlag = LogDll.WriteErrorLog("A Error reported line:1833:from File:" + ResultPassOrFail2 + ". #1833");
                        // Code 4 is returned without disposing the client, so imapClientObj still
                        // refers to it when the caller receives the code.
                        return 4;
                    }

                    // This null check comes only after the client has been constructed and read.
                    // When it holds, code 5 is returned, the same value as the
                    // rejected-credentials case.
                    if (imapClientObj == null)
                    {
                        bool outRetErrLogFlag1 = LogDll.WriteErrorLog("@_printCurrentURL_Tab1NextThread_LoginDll");
                        return 5;  //No Login attempts were possible
                    }
                }

                // Every branch reaches this point only when one of its attempts built a client
                // without throwing, so clearing sourceLoginFlag and returning 7 mark success.
                sourceLoginFlag = false;
                return 7;
            }
            catch (Exception ex)
            {
                // The outer catch handles exceptions outside the per-host handlers, such as the
                // port parse above. It also catches an exception thrown by Dispose or by logging
                // inside a nested catch.
                string ResultPassOrFail;
                ResultPassOrFail = string.Format("Host and port may not be specified correctly. Tab1NextThread_LoginDll() - Exception Type: {0}", ex);
                bool outRetErrLogFlag2 = LogDll.WriteErrorLog("The Tab1NextThread_LoginDll() - Time: " + ResultPassOrFail + " .");

                
                // The same ordered fragment search as the inner handlers applies here. A port
                // parse error matches none of the fragments and so returns 1.
                if (ResultPassOrFail.IndexOf("Something went wrong in the IMAP authentication.", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return 2; //Imap Authentication phase
                }
                if (ResultPassOrFail.IndexOf("Server failed to return IMAP Capability List", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return 3; //IMAP Capability reponse 
                }
                if (ResultPassOrFail.IndexOf("Unable to login. Please check the credentials (User/Pass).", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return 5; //An incorrect user/pass in user-end 
                }
                else { return 1; }
                
            }


        }
    }
}
