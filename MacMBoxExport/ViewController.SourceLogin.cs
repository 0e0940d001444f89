/*
 * Signs a user in to the chosen mail source and starts building the folder tree the export works
 * from, as one part of the ViewController class. IMAPLogin picks the path by selectedSource: a
 * browser-driven admin flow with a tenant lookup, an MSAL token login that ends in a Graph client,
 * an EWS login through Aspose.Email, or an IMAP login that tries MailBee first and the Aspose
 * ImapClient second. BatchMode_Thread repeats that login for each flagged account in the batch
 * lists and hangs one root Node per account under nodeTree. GetSourceSubDir then walks IMAP
 * folders recursively into Node children, and searchFolder finds one of them again. Work runs off
 * the main thread, so every UI change is queued with BeginInvokeOnMainThread and runs in the order
 * it was queued.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Aspose.Email.Clients.Imap;
using System.ComponentModel;
using System.Net;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.Versioning;
using MailBee.ImapMail;
using System.Linq;
using Microsoft.Identity.Client;
using System.Threading.Tasks;
using Microsoft.Kiota.Abstractions;
using Microsoft.Graph;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Graph.Users;
using System.Threading;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Depth-first search for the first node whose root equals folder, checking a node before
        /// its children. The ref flag found tells each level that a deeper call matched, so the
        /// match climbs back up without looking at later siblings. Callers should pass found as
        /// something other than 1; if it is already 1, the loop returns the first child's result
        /// whatever it is. Returns null on a null node, on no match, or after logging any
        /// exception.
        /// </summary>
        public Node searchFolder(Node node, string folder, ref int found)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }

                if (node.root == folder)
                {
                    found = 1;
                    return node;
                }

                if (node.HasChildren)
                {
                    // A null result alone can't mean "not found" here, so the shared found flag is
                    // what stops the loop.
                    foreach (Node n in node.leaf)
                    {
                        Node cc = searchFolder(n, folder, ref found);

                        if (found == 1)
                        {
                            return cc;
                        }
                    }
                }

                return null;
            }
            catch (Exception e1)
            {
                string strLog = string.Format("{0} exception caught", e1);
                LogDll.WriteErrorLog(" " + strLog + " in VC.searchFolder func");
                return null;
            }
        }

        /// <summary>
        /// Builds the Node subtree for one IMAP folder by listing its subfolders and recursing into
        /// each one. Pid is a counter shared by reference over the whole walk, so ids are handed
        /// out in depth-first order. For example, entering with Pid 5, the first child gets 6, its
        /// two children get 7 and 8, and the next sibling gets 9. The direct children 6 and 9 both
        /// keep ParentPid 5.
        /// </summary>
        public void GetSourceSubDir(string dir, string root, string superRoot, ref long Pid,
                                    Node nn, string user)
        {
            try
            {   
                // The id captured before the loop is the parent for every direct child, even
                // though the recursive calls below keep raising Pid.
                long ParentPid = Pid;
                ImapFolderInfo FolderInfo = null;

                foreach (ImapFolderInfo folder in imapClient.ListFolders(dir, true))
                {
                    try
                    {

                        // Checked before each folder so a stop request ends the walk at this
                        // level. Deeper calls check the same flag, so the whole recursion unwinds.
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }

                        FolderInfo = null;
                        // A folder whose info can't be read is still added, with a ZEDL count and
                        // zero messages, rather than being skipped.
                        try
                        {
                            FolderInfo = imapClient.GetFolderInfo(folder.Name);
                        }
                        catch
                        {

                        }
                        int iMsgs = 0;
                        string formedSubFolderEntry = String.Empty;
                        string subFolderName = folder.Name;
                        int subindex = -1;
                        if (FolderInfo == null)
                        {
                            // Keeps only the part after the last hierarchy delimiter as the
                            // display name. For example, with delimiter "/", "Inbox/Work" shows as
                            // "Work". A name with no delimiter is used whole.
                            subindex = folder.Name.LastIndexOf(imapClient.Delimiter);
                            if (subindex != -1)
                            {
                                subFolderName = folder.Name.Remove(0, subindex + 1);
                            }
                            formedSubFolderEntry = subFolderName + ConstantsDll.OPEN_PAREN + ConstantsDll.ZEDL + ConstantsDll.CLOSE_PAREN;
                        }
                        else
                        {
                            subindex = FolderInfo.Name.LastIndexOf(imapClient.Delimiter);
                            if (subindex != -1)
                            {
                                subFolderName = FolderInfo.Name.Remove(0, subindex + 1);
                            }
                            // The display entry is the short name followed by the total message
                            // count in the separator characters from ConstantsDll. iMsgs keeps the
                            // same count as a number for the node.
                            formedSubFolderEntry = subFolderName + ConstantsDll.OPEN_PAREN + FolderInfo.TotalMessageCount + ConstantsDll.CLOSE_PAREN;
                            iMsgs = FolderInfo.TotalMessageCount;
                        }
                        Pid = Pid + 1;
                        string id = formedSubFolderEntry;
                        // When the entry contains the TWO marker, its first six characters are
                        // dropped from the display id. A shorter entry would throw here and be
                        // logged by the per-folder catch below.
                        if (id.IndexOf(ConstantsDll.TWO, 0) != -1)
                        {
                            id = id.Remove(0, 6);
                        }

                        // The node keeps the full server path three times, since the recursion and
                        // later folder lookups need the full name, not the display text.
                        Node nd = new Node(id, folder.Name, folder.Name, Pid, ParentPid, 1, 0
                                          , iMsgs, 0, folder.Name, "", user, 0, "", "");
                        if (nd == null)
                        {
                            LogDll.WriteErrorLog(" Memory allocation error in VC.GSSD01");
                            return;
                        }

                        nd.State = 2;
                        nd.Parent = nn;
                        nn.leaf.Add(nd);
                        // Recursion happens before the refresh below, so a folder's whole subtree
                        // is built before the UI is asked to redraw.
                        GetSourceSubDir(folder.Name, "", "", ref Pid, nd, user);

                        // A refresh is queued for every folder added, so the tree on the second
                        // tab fills in while the walk is still running.
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in VC.GSSD02");
                    }
                }
            }
            catch (Exception e1)
            {
                string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e1);
                LogDll.WriteErrorLog(" " + strLog + " in VC.GSSD03");
            }
        }

        /// <summary>
        /// Runs the Aspose IMAP login on the shared imapClient and turns the library's return code
        /// into an alert. Codes 2 and 3 show the login alert, 4 the timeout alert and 5 the generic
        /// IMAP alert. Any nonzero code, or an exception, returns 1. For example, a code of 4
        /// queues the timeout alert and returns 1, and a code of 0 returns 0 with no alert.
        /// </summary>
        public int Tab1NextThread_Login()
        {
            try
            {
                int ret = Constants.exporter.Tab1NextThread_LoginDll(ref imapClient, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                if (ret != 0)
                {
                    if (ret == 2)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }

                    if (ret == 3)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }

                    if (ret == 4)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPTimeOutAlert();
                        });
                    }

                    if (ret == 5)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPAlert();
                        });
                    }

                    return 1;
                }

                return 0;
            }
            catch (Exception e)
            {
                string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strLog + " in VC.T1NT_L03");
                return 1;
            }
        }

        /// <summary>
        /// Same code-to-alert mapping as the method above, but it calls the LoginDll1 variant and
        /// fills the caller's ImapClient instead of the imapClient field. That lets a second
        /// connection be opened without replacing the shared one.
        /// </summary>
        public int Tab1NextThread_Login(ref ImapClient imapClientObj)
        {
            try
            {
                int ret = Constants.exporter.Tab1NextThread_LoginDll1(ref imapClientObj, Tab1SourceEmail, Tab1SourcePass,
                                                Tab1SourceHost, Tab1SourcePort, selectedSource);
                if (ret != 0)
                {
                    if (ret == 2)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }

                    if (ret == 3)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }

                    if (ret == 4)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPTimeOutAlert();
                        });
                    }

                    if (ret == 5)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPAlert();
                        });
                    }

                    return 1;
                }

                return 0;
            }
            catch (Exception e)
            {
                string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strLog + " in VC.T1NT_L0301");
                return 1;
            }
        }

        public void StopTab1ProgressBar()
        {
            Tab1ProgressBar.StopAnimation(this);
        }

        public void ChangeTab1StatusTextFailure()
        {
            Tab1ConnectionStatusText.StringValue = "Unable to connect.";
        }

        public void ChangeTab1StatusTextSuccess()
        {
            Tab1ConnectionStatusText.StringValue = "Connected";
        }

        public void ChangeTab1StatusTextFailed()
        {
            Tab1ConnectionStatusText.StringValue = "Connection failed. Please check login id or password.";
        }

        /// <summary>
        /// Must run on the main thread, since it changes AppKit controls. In the admin case, with
        /// exactly one admin count, the user list is analysed, so the destination controls are
        /// locked and export type 0 is applied through PopupExportTypeClick. Otherwise the folder
        /// analysis starts and the controls stay usable. Both backup buttons stay disabled until
        /// the analysis re-enables them.
        /// </summary>
        public void ChangeTab1ToTab2Status()
        {
            UnHideTab2TreeStatusUI();
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
            Tab2StartBackup.Enabled = false;
            Tab3StartBackup.Enabled = false;
            if (bIAmAdminFlagS && selectedSource == ConstantsDll.FO && iOfficeAdminCount == 1)
            {
                Tab2WaitMessage2.StringValue = "Analysing users. Please wait...";
                Tab2Combo.Enabled = false;
                DestPathField.Enabled = false;
                Tab2Box1DestPathBrowseBT.Enabled = false;
                Tab2Box1DestPathText.Enabled = false;
                Tab2Combo.SelectItem(0);
                PopupExportTypeClick(this);
            }
            else
            {
                Tab2WaitMessage2.StringValue = "Analysing folders. Please wait...";
                Tab2Combo.Enabled = true;
                DestPathField.Enabled = true;
                Tab2Box1DestPathBrowseBT.Enabled = true;
                Tab2Box1DestPathText.Enabled = true;
            }
            Tab2WaitMessage.StringValue = "";
            Tab2StopButton.Enabled = true;
            // Index 1 of the tab view is the folder/user tree tab that the analysis fills.
            NSTabViewItem item = TabView.Item(1);

            TabView.Select(item);
        }

        /// <summary>
        /// Shows the tree status UI and starts the backup handler before switching to tab 1, so the
        /// tab opens with the work already under way.
        /// </summary>
        public void CallTab2()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            UnHideTab2TreeStatusUI();
            StartEmailBackupClick(this);
            NSTabViewItem item = TabView.Item(1);

            TabView.Select(item);
        }

        /// <summary>
        /// Opens tab 1 without a source connection. The wait cursor is made visible but stopped,
        /// the stop button is disabled, and the tree status UI is hidden, because no analysis runs.
        /// </summary>
        public void CallTab2WithoutLogin()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StopAnimation(this);
            Tab2StopButton.Enabled = false;

            HideTab2TreeStatusUI();
            NSTabViewItem item = TabView.Item(1);

            TabView.Select(item);
        }
        /// <summary>
        /// Accepts a server certificate only when the TLS handshake reported no policy errors, such
        /// as a name mismatch or an untrusted chain.
        /// </summary>
        private static bool RemoteCertificateValidationHandler(
        object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Opens the EWS connection for the selected source and records the client, the mailbox
        /// info and the endpoint for later export steps. Returns ZEDL on success and 1 on any
        /// failure. Every failure is logged first.
        /// </summary>
        public async System.Threading.Tasks.Task<int> Tab1E_Login()
        {
            try
            {
                // TLS 1.2 is forced only when the current protocol setting, cast to int, differs
                // from ZEDL.
                if ((int)ServicePointManager.SecurityProtocol != ConstantsDll.ZEDL)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                // The callback is added to the process-wide ServicePointManager, so it applies to
                // every HTTPS connection the app makes, not just this login.
                System.Net.ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidationHandler;

                if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.UO ||
                    selectedSource == ConstantsDll.MH)
                {

                    System.Net.NetworkCredential tcredential = null;

                    // For the FO source an interactive MSAL sign-in gets an access token, and the
                    // token is wrapped as an OAuth credential. The MSAL app object is kept in
                    // publicClientAppBkpSource so it can be used again later. The other sources in
                    // this branch use the email and password as a plain NetworkCredential with an
                    // empty domain.
                    if (selectedSource == ConstantsDll.FO)
                    {
                        IPublicClientApplication FOPublicClientApp = PublicClientApplicationBuilder.Create(ConstantsDll.FOSTR).
                            WithRedirectUri(ConstantsDll.SEVENTEEN).
                            WithAuthority(AzureCloudInstance.AzurePublic,
                                        ConstantsDll.SIXTEEN, true).
                            Build();

                        String[] scopes = { ConstantsDll.EIGHTEEN };
                        var authResult = await FOPublicClientApp.AcquireTokenInteractive(scopes).ExecuteAsync();

                        String token = authResult.AccessToken;

                        credentialsSource = new Aspose.Email.Clients.OAuthNetworkCredential(token);
                        publicClientAppBkpSource = FOPublicClientApp;

                    }
                    else
                    {
                        tcredential = new NetworkCredential(Tab1SourceEmail, Tab1SourcePass, "");
                    }

                    ClientSource = null;
                    // makeL fills strMailbox with candidate EWS endpoints. They are tried in
                    // order, and the first one that gives a client wins; each failure is logged
                    // before the next is tried. For example, if the first URL throws and the
                    // second works, the second is stored in strOffice365URINameSource.
                    Constants.exporter.makeL();

                    for (int i = ConstantsDll.ZEDL; i < Constants.exporter.strMailbox.Count; i++)
                    {
                        try
                        {
                            if (selectedSource == ConstantsDll.FO)
                            {
                                ClientSource = EWSClient.GetEWSClient(Constants.exporter.strMailbox[i],
                                                                      credentialsSource);
                            }
                            else
                            {
                                ClientSource = EWSClient.GetEWSClient(Constants.exporter.strMailbox[i], tcredential);
                            }
                            strOffice365URINameSource = Constants.exporter.strMailbox[i];
                            break;
                        }
                        catch (Exception e)
                        {
                            string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog(" " + strLog + " in VC.T1EWSL01");
                        }
                    }

                    if (ClientSource == null)
                    {
                        return 1;
                    }

                    // Slash separators make folder paths from this client use "/", matching how
                    // paths are split elsewhere.
                    ClientSource.UseSlashAsFolderSeparator = true;

                    // Reading the mailbox info of the sign-in address also confirms the
                    // credentials work. If it fails, the outer catch returns 1.
                    mailboxInfoSource = ClientSource.GetMailboxInfo(Tab1SourceEmail);
                }

                if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {
                    try
                    {
                        String emailUsername = string.Empty;
                        String emailDomainName = string.Empty;
                        // Splits the sign-in name at the first TWOTWO separator. The
                        // Substring(ZEDL, index) part becomes the domain, and everything after the
                        // separator becomes the user name. With no separator the whole text is the
                        // user name and the domain stays empty.
                        int lastIndex = Tab1SourceEmail.IndexOf(ConstantsDll.TWOTWO);

                        if (lastIndex != -1)
                        {
                            emailDomainName = Tab1SourceEmail.Substring(ConstantsDll.ZEDL, lastIndex);
                            emailUsername = Tab1SourceEmail.Substring(lastIndex + 1);
                        }
                        else
                        {
                            emailUsername = Tab1SourceEmail;
                        }

                        // The endpoint is built from the configured EWSServer host between an
                        // https scheme and the TWOONE suffix.
                        String tEWSServer = "https://" + EWSServer + ConstantsDll.TWOONE;

                        ClientSource = EWSClient.GetEWSClient(tEWSServer, emailUsername,
                                                              Tab1SourcePass, emailDomainName);

                        // Reading the mailbox info and then the inbox folder info is what proves
                        // the login. Either call throwing returns 1 through the catch below,
                        // before the user name, domain and URL are stored.
                        mailboxInfoSource = ClientSource.GetMailboxInfo();
                        ClientSource.GetFolderInfo(ClientSource.GetMailboxInfo().InboxUri);

                        strMailUserName = emailUsername;
                        strExchangeDomainName = emailDomainName;
                        strExchangeURIName = tEWSServer;

                        if (ClientSource == null)
                        {
                            return 1;
                        }
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in VC.T1EWSL02");
                        return 1;
                    }

                    // This client only proved the login and is disposed here. The stored user
                    // name, domain and URL let later steps connect again.
                    ClientSource.Dispose();
                }

                // An admin signing in to the FO source also loads the list of mailboxes the
                // account can reach. A failure there fails the whole login.
                if (bIAmAdminFlagS)
                {
                    if (selectedSource == ConstantsDll.FO)
                    {
                        try
                        {
                            MailboxesAdminS = ClientSource.GetMailboxes();
                        }
                        catch (Exception e)
                        {
                            string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog(" " + strLog + " in VC.T1EWSL03");
                            return 1;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strLog + " in VC.T1EWSL02");
                return 1;
            }

            return ConstantsDll.ZEDL;
        }

        /// <summary>
        /// Pages through the Graph users collection, 100 per request, blocking on each call with
        /// Result. It follows OdataNextLink until a page has none or the next request fails. Each
        /// user's Mail value is only read and then thrown away. It returns 0 on every path, and
        /// errors outside the per-page fetch are swallowed.
        /// </summary>
        public int GetGraphAdminUsers()
        {
            try
            {
                var users = ConstantsDll.graphClient.Users;

                var result = users.GetAsync((requestConfiguration) =>
                {
                    requestConfiguration.QueryParameters.Top = 100;
                }).Result;

                while (result.Value != null)
                {
                    var allUsers = result;
                    foreach (var user in allUsers.Value)
                    {
                        try
                        {
                            _ = user.Mail;
                        }
                        catch (Exception)
                        {

                        }
                    }


                    if (string.IsNullOrEmpty(result.OdataNextLink))
                    {
                        break;
                    }

                    try
                    {
                        var r = ConstantsDll.graphClient.Users.WithUrl(result.OdataNextLink).GetAsync().Result;
                        result = r;
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in VC.FDFT2TO.007");
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Wraps a value in double quotes for a process command line, escaping backslashes and
        /// quotes first. For example, a"b\c becomes "a\"b\\c". Null and empty both give an empty
        /// string with no quotes.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value ?? string.Empty;
            }

            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Logs in to the selected source and returns ZEDL or 0 for success, 1 for a failed login,
        /// and 2 when the admin browser consent or the tenant lookup fails. The FO, NINETEEN and
        /// TWENTY sources use the browser flow for admins and the token flow otherwise. UO and MH
        /// always use the token flow. Every other source uses IMAP.
        /// </summary>
        public int IMAPLogin()
        {
            if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.NINETEEN
                    || selectedSource == ConstantsDll.TWENTY)
            {

                // Admin path: a browser page is opened for consent, its result is read back from
                // the browser's tab URLs, and a tenant id is fetched by a helper process. Only
                // then does the admin login task run, and each stage can end the method early.
                if (bIAmAdminFlagS)
                {                    

                    ProcessStartInfo Info = new ProcessStartInfo(ConstantsDll.brp);

                    string TestProcPath = ConstantsDll.adu;
                    // Both addresses are URL-escaped, so characters such as "+" or "&" in an
                    // address don't break the query string.
                    string processArguments = TestProcPath + "?email=" +
                                               Uri.EscapeDataString(ConstantsDll.strEmailG) + "&email2=" +
                                               Uri.EscapeDataString(Tab1SourceEmail);
                    Info.Arguments = processArguments;
                    try
                    {
                        Process.Start("open", ConstantsDll.brw + " " + processArguments);
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in DL.IL.001");
                    }

                    // Runs the ConstantsDll.appsctnm program with a -e script argument. A failure
                    // is only logged, and the polling below goes ahead anyway.
                    try
                    {
                        Process proc = new Process();

                        ProcessStartInfo psInfo = new ProcessStartInfo();
                        psInfo.FileName = ConstantsDll.appsctnm;
                        psInfo.Arguments = "-e '" + ConstantsDll.appsct + "'";
                        psInfo.RedirectStandardOutput = true;
                        psInfo.UseShellExecute = false;
                        proc.StartInfo = psInfo;
                        proc.Start();
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in DL.IL.002");
                    }

                    // Polls the browser's tab URLs about once a second, for up to 200 rounds.
                    // loopCounter is reset to 0 each round and only stays 1, which keeps the loop
                    // going, when no URLs come back or a url1 or url2 page is open. A url3 match
                    // gives 2, meaning success. A url4 match gives 4, which ends the loop. Any
                    // other set of URLs leaves 0 and also ends the loop. Within a round the first
                    // url3 or url4 hit stops the scan.
                    try
                    {
                        var loopCounter = 1;
                        var timeOut = 0;

                        while (loopCounter == 1)
                        {
                            if (timeOut >= 200)
                            {
                                loopCounter = 3;
                                break;
                            }

                            loopCounter = 0;
                            string[] browserUrls = Constants.exporter.GetSafariTabUrls1();
                            if (browserUrls == null)
                            {
                                LogDll.WriteErrorLog("GetSafariTabUrls1 return null");
                                loopCounter = 1;
                                browserUrls = new string[0];
                            }

                            if (browserUrls.Count() <= 0)
                            {
                                LogDll.WriteErrorLog("GetSafariTabUrls1 return 0 urls");
                                loopCounter = 1;
                            }
                            foreach (string lurl in browserUrls)
                            {
                                if (lurl.IndexOf(ConstantsDll.url1, 0) != -1)
                                {
                                    loopCounter = 1;
                                }
                                if (lurl.IndexOf(ConstantsDll.url2, 0) != -1)
                                {
                                    loopCounter = 1;
                                }
                                if (lurl.IndexOf(ConstantsDll.url3, 0) != -1)
                                {
                                    loopCounter = 2;
                                    break;
                                }
                                if (lurl.IndexOf(ConstantsDll.url4, 0) != -1)
                                {
                                    loopCounter = 4;
                                    break;
                                }
                            }

                            if (loopCounter == 2)
                            {
                                LogDll.WriteErrorLog("Auth success");
                                break;
                            }
                            System.Threading.Thread.Sleep(1000);
                            timeOut++;
                        }

                        // The app window is brought back in front of the browser whatever the
                        // outcome. Any result other than success returns 2.
                        BeginInvokeOnMainThread(() =>
                        {
                            BringWindowFront();
                        });

                        if (loopCounter != 2)
                            return 2;
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in DL.IL.003");
                        return 2;
                    }

                    // Runs the efl helper with the two quoted addresses and reads its whole output
                    // before waiting for exit, so a full output pipe can't stall the wait. Output
                    // containing "Error" returns 2. Any other trimmed output is stored as the
                    // admin tenant id.
                    try
                    {
                        Process tidprocessService = new Process();
                        tidprocessService.StartInfo.FileName = ConstantsDll.efl;                        
                        tidprocessService.StartInfo.Arguments = ConstantsDll.apn + " " + QuoteArgument(ConstantsDll.strEmailG)
                                            + " " + QuoteArgument(Tab1SourceEmail) + " " + ConstantsDll.grp;

                        tidprocessService.StartInfo.UseShellExecute = false;
                        tidprocessService.StartInfo.RedirectStandardOutput = true;
                        tidprocessService.Start();
                        string tidOutput = tidprocessService.StandardOutput.ReadToEnd();
                        tidOutput = tidOutput.Trim();
                        tidprocessService.WaitForExit();

                        if (tidOutput.IndexOf("Error", 0) != -1)
                        {
                            LogDll.WriteErrorLog("service one");
                            return 2;
                        }
                        else
                        {
                            LogDll.WriteErrorLog("TID found");
                            ConstantsDll.AdminTenantID = tidOutput;
                        }
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in DL.IL.004");
                        return 2;
                    }

                    try
                    {
                        // iAsyncThreadRet is reset to ZEDL so the background login can signal
                        // completion by changing it. The wait gives up after 50 rounds of 100 ms,
                        // about 5 seconds. The Result read below still blocks until the task ends.
                        if (ConstantsDll.AdminTenantID.Length > 0)
                        {
                            ConstantsDll.iAsyncThreadRet = ConstantsDll.ZEDL;
                            Task<int> iLoginCheck = System.Threading.Tasks.Task.Run(Constants.exporter.Tab1ELogin1Admin);

                            int timeout = 0;
                            while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
                            {
                                if (timeout >= 50)
                                {
                                    break;
                                }

                                System.Threading.Thread.Sleep(100);
                                timeout++;
                            }

                            if (iLoginCheck.Result != 1)
                            {
                                return 0;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            LogDll.WriteErrorLog("TID not found");
                            return 2;
                        }
                    }
                    catch (Exception e)
                    {
                        string strLog = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + strLog + " in DL.IL.005");
                        return 1;
                    }

                }
                else
                {
                    // The non-admin login runs on a pool thread while this thread waits. The wait
                    // has no limit, so Tab1EWSLogin1 must change iAsyncThreadRet from ZEDL or this
                    // loop never ends.
                    ConstantsDll.iAsyncThreadRet = ConstantsDll.ZEDL;
                    Task<int> iLoginCheck = System.Threading.Tasks.Task.Run(Tab1EWSLogin1);

                    while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    BeginInvokeOnMainThread(() =>
                    {
                        BringWindowFront();
                    });

                    if (iLoginCheck.Result == 1)
                    {
                        return 1;
                    }

                    // A task result other than 1 still fails unless a token was stored in
                    // ConstantsDll.result. With a token, the Graph client is built from it before
                    // success is returned.
                    if(ConstantsDll.result.AccessToken != null)
                    {
                        Constants.exporter.CreateMSGraphObj();
                        return ConstantsDll.ZEDL;
                    }
                    else
                    {
                        return 1;
                    }
                }
  
            }
            else if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
            {
                // UO and MH use the same token-and-Graph sequence as the non-admin path above,
                // whatever the admin flag says.
                ConstantsDll.iAsyncThreadRet = ConstantsDll.ZEDL;
                Task<int> iLoginCheck = System.Threading.Tasks.Task.Run(Tab1EWSLogin1);

                while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
                {
                    System.Threading.Thread.Sleep(100);
                }
                BeginInvokeOnMainThread(() =>
                {
                    BringWindowFront();
                });

                if (iLoginCheck.Result == 1)
                {
                    return 1;
                }

                if (ConstantsDll.result.AccessToken != null)
                {
                    Constants.exporter.CreateMSGraphObj();
                    return ConstantsDll.ZEDL;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                // IMAP sources try the MailBee client first. A return of 1 from that call leads to
                // the Aspose ImapClient attempt, except for one source matched by its literal
                // name, which instead turns on the host entry box and fails. iLibFlag records
                // which client connected: 1 for MailBee and 2 for Aspose.
                if (Constants.exporter.Tab1NextThread_LoginForLib1(ref objMailBee, Tab1SourceEmail, Tab1SourcePass,
                                        Tab1SourceHost, Tab1SourcePort, selectedSource) == 1)
                {
                    if (selectedSource == "BlueHost")
                    {
                        bEnableHost = true;
                        ConstantsDll.bEnableHostG = true;
                        BeginInvokeOnMainThread(() =>
                        {
                            EnableHostBox();
                        });

                        return 1;
                    }

                    if (Tab1NextThread_Login() == 1)
                    {
                        return 1;
                    }

                    iLibFlag = 2;
                    return ConstantsDll.ZEDL;
                }

                iLibFlag = 1;
                return ConstantsDll.ZEDL;
            }

            return 0;
        }

        /// <summary>
        /// Clears the admin label and hides every admin CSV control.
        /// </summary>
        public void adminCtrl()
        {
            AdminLabel.StringValue = "";
            AdminCsv.Hidden = true;
            AdminCsvL1.Hidden = true;
            AdminCsvL2.Hidden = true;
            AdminCSVHelp.Hidden = true;
        }

        /// <summary>
        /// BackgroundWorker body for batch mode. It logs in to each flagged account in turn and
        /// adds a root node per account under nodeTree. BatchModeEmailList, BatchModePassList and
        /// BatchModeFlagList are read with the same index, so they must stay in step. A stop
        /// request is checked before each account and after each successful one.
        /// </summary>
        private void BatchMode_Thread(object sender, DoWorkEventArgs e)
        {
            nodeTree.NodeList.Clear();
            nodeTree.Name = selectedSource;
            nodeTree.FullName = selectedSource;

            // Host and port are resolved once, before the loop, using the Tab1SourceEmail value
            // set at that moment.
            Tab1LoginProcBatchMode();

            for (int i = ConstantsDll.ZEDL; i < ConstantsDll.BatchModeEmailList.Count; i++)
            {
                BeginInvokeOnMainThread(() => { updateGUI(); });
                iTab1SourceConnectionStatus = false;
                if (Tab2StopFlag == 1)
                {
                    break;
                }
                // Accounts whose flag is false are skipped without a login attempt or a log entry.
                if (ConstantsDll.BatchModeFlagList[i])
                {
                    Tab1SourceEmail = ConstantsDll.BatchModeEmailList[i];
                    Tab1SourcePass = ConstantsDll.BatchModePassList[i];
                    // Only IMAPLogin's ZEDL result counts as success. Results 1 and 2 both fall to
                    // the failure branch.
                    if (IMAPLogin() == ConstantsDll.ZEDL)
                    {
                        StopFlag = false;
                        // Stop flags are cleared after a successful login, so a stop pressed
                        // during the login itself does not stop this account's scan.
                        Tab2StopFlag = ConstantsDll.ZEDL;

                        // These UI steps are queued in order and run later on the main thread,
                        // while this thread goes straight on to build the tree.
                        BeginInvokeOnMainThread(() =>
                        {
                            StopTab1ProgressBar();
                        });

                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeTab1StatusTextSuccess();
                        });

                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeTab1ToTab2Status();
                        });

                        BeginInvokeOnMainThread(() =>
                        {
                            CallTab2();
                        });

                        // Each account's root node carries the address as its name, path and user,
                        // with ZEDL used for its ids and counts.
                        Node nn = new Node(Tab1SourceEmail, Tab1SourceEmail, Tab1SourceEmail, ConstantsDll.ZEDL, ConstantsDll.ZEDL,
                                             1, ConstantsDll.ZEDL, ConstantsDll.ZEDL, ConstantsDll.ZEDL, Tab1SourceEmail, "",
                                               Tab1SourceEmail, 1, "", "");
                        if (nn == null)
                        {
                            LogDll.WriteErrorLog("node creation failed.");
                            continue;
                        }

                        nn.State = 2;
                        nn.Parent = nodeTree;
                        nodeTree.NodeList.Add(nn);
                        // The folder walk for this account runs here on the worker thread, before
                        // the next account's login.
                        FillDataForTab2TreeBatchMode(ref nn, Tab1SourceEmail);
                        // The MailBee connection is closed after each account, so the next login
                        // starts fresh. Errors on close are ignored because the account has
                        // already been scanned.
                        try
                        {
                            objMailBee.Disconnect();
                            objMailBee.Dispose();
                        }
                        catch
                        {

                        }

                        if (Tab2StopFlag == 1)
                            break;
                    }
                    else
                    {
                        LogDll.WriteLog("Login failed for email id: " + Tab1SourceEmail);
                        BeginInvokeOnMainThread(() => 
                        { 
                            ChangeTab1StatusTextFailed(); 
                        });

                        BeginInvokeOnMainThread(() =>
                        {                            
                            StopTab1ProgressBar();
                        });
                    }
                }
            }

            // These final UI updates run after every account has been tried or a stop has ended
            // the loop. The connection status flag and the stop flag are then reset for the next
            // run.
            BeginInvokeOnMainThread(() =>
            {                
                StopTab1ProgressBar();               
            });

            BeginInvokeOnMainThread(() =>
            {
                Tab2UIStatusUpdatePostOLMScan();
            });
            BeginInvokeOnMainThread(() =>
            {
                EnableTab1LoginButton();
            });

            iTab1SourceConnectionStatus = true;
            Tab2StopFlag = ConstantsDll.ZEDL;
        }

        /// <summary>
        /// Must run on the main thread. It shows the connecting state, disables the login button
        /// and resets the admin CSV click flag to ZEDL.
        /// </summary>
        public void updateGUI()
        {
            Tab1ProgressBar.StartAnimation(this);
            DisableTab1LoginButton();
            iAdminCSVButtonClickFlagG = ConstantsDll.ZEDL;
            Tab1ProgressBar.Hidden = false;
            Tab1ConnectionStatusText.Hidden = false;
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            Tab1ProgressBar.StartAnimation(this);
        }

        /// <summary>
        /// Marks the run as batch mode and lets the library fill Tab1SourceHost and Tab1SourcePort
        /// by reference from the source and the stored host and port. The connecting UI is queued,
        /// and the connection status is cleared for the loop that follows.
        /// </summary>
        public void Tab1LoginProcBatchMode()
        {
            ConstantsDll.batch_mode = 1;
            Constants.exporter.Tab1LoginProcBatchModeDll(selectedSource, ref Tab1SourceHost, ref Tab1SourcePort,
                                                            Tab1SourceEmail, Tab1HostG, Tab1PortG);

            BeginInvokeOnMainThread(() =>
            {
                updateGUI();
            });
            iTab1SourceConnectionStatus = false;
        }

    }
}
