/*
 * Logs in to the destination mailbox and then starts the background export worker that fits the
 * export type and the selected source. Tab2EWS_Login builds an EWS client, either from an
 * interactively acquired OAuth token or from a user name and password. Tab2_EWSLoginThread and
 * Tab2_IMAPLoginThread run on worker threads, report success or failure to the UI through
 * BeginInvokeOnMainThread, and then attach one of the bkThreadTab4Next handlers to a new
 * BackgroundWorker. The GetSelectedItems walkers recurse through a Node tree and append data for
 * each checked node to parallel lists on Constants.exporter, so those lists must stay
 * index-aligned. Shared state includes Client, mailboxInfo, iExportType, selectedSource and the
 * ConstantsDll flags.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;
using Constants = MacMBoxExport.Constants;

namespace MacMBoxExport
{
    public partial class ViewController : AppKit.NSViewController
    {
        /// <summary>
        /// Returns 0 on success and 1 on failure. Export types 16, 17 and 23 try the candidate
        /// mailbox addresses one by one, and types 22 and 26 build a URL from EWSServer. Any other
        /// type creates no client and still returns 0. Tab2_EWSLoginThread calls this through
        /// .Result for types 22 and 26.
        /// </summary>
        public async Task<int> Tab2EWS_Login()
        {
            try
            {
                // The protocol is forced to TLS 1.2 unless the current value, read as an int,
                // already equals ConstantsDll.ZEDL.
                if ((int)ServicePointManager.SecurityProtocol != ConstantsDll.ZEDL)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                // The handler is added with += rather than assigned, so any handler already on the
                // callback stays attached alongside it.
                ServicePointManager.ServerCertificateValidationCallback
                      += RemoteCertificateValidationHandler;


                if (iExportType == 16 || iExportType == 17 || iExportType == 23)
                {
                    // Stays null for type 16, because that branch stores its OAuth credential in
                    // the credentialsTarget field instead.
                    System.Net.NetworkCredential credentials = null;
                    if (iExportType == 16)
                    {

                        // Builds an MSAL public client. The client id, the redirect URI and the
                        // tenant passed to WithAuthority all come from ConstantsDll, and the true
                        // argument asks MSAL to validate the authority.
                        IPublicClientApplication publicClientApp = PublicClientApplicationBuilder
                                                                            .Create(ConstantsDll.FOSTR)
                                                                            .WithRedirectUri(ConstantsDll.SEVENTEEN)
                                                                            .WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.SIXTEEN, true)
                                                                            .Build();


                        string[] scopes = new string[] { ConstantsDll.EIGHTEEN };
                        // AcquireTokenInteractive shows a sign-in prompt and awaits the user. Only
                        // the access token from the result is kept. If sign-in fails or is
                        // cancelled, the exception goes to the outer catch and the method returns
                        // 1.
                        var accessToken = (await publicClientApp.AcquireTokenInteractive(scopes).ExecuteAsync()).AccessToken;

                        credentialsTarget = new Aspose.Email.Clients.OAuthNetworkCredential(accessToken);
                        // The application object is kept in a field outside this method, together
                        // with the credential it produced.
                        publicClientAppBkpTarget = publicClientApp;
                    }
                    else
                    {
                        credentials = new System.Net.NetworkCredential(EWSEmail, EWSPass);
                    }

                    // makeL runs before the loop, which reads Constants.exporter.strMailbox by
                    // index.
                    Constants.exporter.makeL();
                    // Takes the first entry for which GetEWSClient does not throw, records that
                    // entry in strOffice365URINameTarget and stops. Exceptions are swallowed so
                    // that the next entry gets a turn. If every entry throws, Client keeps
                    // whatever value it held before this call.
                    for (int x = 0; x < Constants.exporter.strMailbox.Count; x++)
                    {
                        try
                        {
                            if (iExportType == 16)
                            {
                                Client = EWSClient.GetEWSClient(Constants.exporter.strMailbox[x], credentialsTarget);
                            }
                            else
                            {
                                Client = EWSClient.GetEWSClient(Constants.exporter.strMailbox[x], credentials);
                            }

                            strOffice365URINameTarget = Constants.exporter.strMailbox[x];
                            break;

                        }
                        catch { }
                    }

                    // Folder paths on this client use '/' as the separator. The mailbox info is
                    // then fetched for EWSEmail.
                    Client.UseSlashAsFolderSeparator = true;
                    mailboxInfo = Client.GetMailboxInfo(EWSEmail);

                    if (Client == null)
                    {
                        return 1;
                    }
                }
                if (iExportType == 22 || iExportType == 26)
                {
                    string Url = "https://" + EWSServer + ConstantsDll.TWOONE;

                    // Splits EWSEmail at the first ConstantsDll.TWOTWO. The text before it becomes
                    // the domain and the text after it becomes the user name. For example, "CORP"
                    // + separator + "user1" gives domain "CORP" and user "user1". Without a
                    // separator the whole string is the user name and the domain stays empty.
                    // Substring(iCount + 1) skips exactly one character after the match.
                    int iCount = EWSEmail.IndexOf(ConstantsDll.TWOTWO);
                    string username = string.Empty;
                    string domain = string.Empty;

                    if (iCount != -1)
                    {
                        domain = EWSEmail.Substring(0, iCount);
                        username = EWSEmail.Substring(iCount + 1);
                    }
                    else
                    {
                        username = EWSEmail;
                    }

                    // This overload takes the URL, user, password and domain directly, with no
                    // NetworkCredential object.
                    Client = EWSClient.GetEWSClient(Url, username, EWSPass, domain);

                    // Unlike the branch above, this call passes no mailbox address.
                    mailboxInfo = Client.GetMailboxInfo();


                    if (Client == null)
                    {
                        return 1;
                    }
                }

            }
            catch (Exception e1)
            {
                // The exception is logged with the "VC.T1NT_L03" tag. Client is then cleared, so
                // the check below always returns 1.
                string ex = string.Format(ConstantsDll.ERROR_FORMAT, e1);
                LogDll.WriteErrorLog(" " + ex + " in VC.T1NT_L03");
                Client = null;

                if (Client == null)
                {
                    return 1;
                }

            }
            return 0;
        }
        /// <summary>
        /// Runs as a BackgroundWorker DoWork handler and is not on the main thread. iRetb starts at
        /// 1, so any export type outside 16, 17, 22, 23 and 26 takes the failure path. On success
        /// it updates the UI and starts a second worker to run the export.
        /// </summary>
        private void Tab2_EWSLoginThread(object sender, DoWorkEventArgs e)
        {
            int iRetb = 1;

            Task<int> tresult = null;

            if (iExportType == 16 || iExportType == 22 || iExportType == 26)
            {
                if (iExportType == 16)
                {

                    // The flag is reset before the task starts, so the loop below blocks until
                    // other code sets ConstantsDll.iAsyncThreadRet to a non-zero value. It checks
                    // every 100 ms and has no timeout.
                    ConstantsDll.iAsyncThreadRet = 0;

                    tresult = Task.Run(() => Tab1EWSLogin2());

                    while (ConstantsDll.iAsyncThreadRet == 0)
                    {
                        Thread.Sleep(100);
                    }
                    // After sign-in the window is brought back to the front. AppKit UI calls are
                    // queued to the main thread.
                    BeginInvokeOnMainThread(() =>
                    {

                        BringWindowFront();
                    });
                    // tresult.Result blocks until Tab1EWSLogin2 finishes. A result of 1 is
                    // failure. Otherwise the login counts only if ConstantsDll.resultTar holds an
                    // access token, and CreateMSGraphObjTar is called before success is reported.
                    if (tresult.Result == 1)
                    {
                        iRetb = 1;
                    }
                    else if (ConstantsDll.resultTar.AccessToken != null)
                    {
                        Constants.exporter.CreateMSGraphObjTar();
                        iRetb = 0;
                    }
                    else
                    {
                        iRetb = 1;
                    }
                }
                else iRetb = Tab2EWS_Login().Result;
            }
            else if (iExportType == 17 || iExportType == 23)
            {

                // Types 17 and 23 follow the same wait-and-check sequence as type 16.
                ConstantsDll.iAsyncThreadRet = 0;

                tresult = Task.Run(() => Tab1EWSLogin2());

                while (ConstantsDll.iAsyncThreadRet == 0)
                {
                    Thread.Sleep(100);
                }
                BeginInvokeOnMainThread(() =>
                {

                    BringWindowFront();
                });
                if (tresult.Result == 1)
                {
                    iRetb = 1;
                }
                else if (ConstantsDll.resultTar.AccessToken != null)
                {
                    Constants.exporter.CreateMSGraphObjTar();
                    iRetb = 0;
                }
                else
                {
                    iRetb = 1;
                }
            }

            // On failure three UI updates are queued to the main thread in order: failure text,
            // stopped progress bar, X button. The method then returns without starting any export
            // worker.
            if (iRetb == 1)
            {
                BeginInvokeOnMainThread(() =>
                {
                    ChangeTab2StatusTextFailure();
                });
                BeginInvokeOnMainThread(() =>
                {
                    StopTab2ProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    ShowXButton();
                });

                return;
            }

            // On success the UI updates are queued, including CallTab4. The export worker is
            // started right after, without waiting for these queued calls to run.
            BeginInvokeOnMainThread(() =>
            {
                ChangeTab2StatusTextSuccess();
            });

            BeginInvokeOnMainThread(() =>
            {
                StopTab2ProgressBar();
            });

            BeginInvokeOnMainThread(() =>
            {
                ShowStopButton();
            });

            BeginInvokeOnMainThread(() =>
            {
                CallTab4();
            });


            // The handler depends on the export type, on which group selectedSource belongs to
            // (FO/NINETEEN/TWENTY, UO/MH or any other), on bBatchModeFlag and on bIAmAdminFlagS.
            // In the branches for types 16, 17, 22, 23 and 26, batch mode attaches no handler, so
            // RunWorkerAsync raises DoWork with no subscribers.
            BackgroundWorker bkoMain = new BackgroundWorker();

            if (iExportType == 16 || iExportType == 22 || iExportType == 26)
            {
                if ((selectedSource == ConstantsDll.FO) || (selectedSource == ConstantsDll.NINETEEN) || (selectedSource == ConstantsDll.TWENTY))
                {
                    if (ConstantsDll.bBatchModeFlag == false)
                    {
                        if (bIAmAdminFlagS)
                        {
                            // The ternary sends type 16 to the first handler, and types 22 and 26
                            // to the second.
                            bkoMain.DoWork += iExportType == 16 ? bkThreadTab4Next_DoWorkSourceOffice365 : bkThreadTab4Next_DoWorkSourceOffice365TO;
                        }
                        else
                        {
                            bkoMain.DoWork += iExportType == 16 ? bkThreadTab4Next_DoWorkSOTO : bkThreadTab4Next_DoWorkOffice365SO;
                        }
                    }

                }
                else if ((selectedSource == ConstantsDll.UO) || (selectedSource == ConstantsDll.MH))
                {
                    if (ConstantsDll.bBatchModeFlag == false)
                    {
                        bkoMain.DoWork += iExportType == 16 ? bkThreadTab4Next_DoWorkSOTO : bkThreadTab4Next_DoWorkOffice365SO;
                    }
                }
                else
                {
                    if (ConstantsDll.bBatchModeFlag == false)
                    {
                        bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkTO);
                    }

                }
            }
            else if (iExportType == 17 || iExportType == 23)
            {



                if ((selectedSource == ConstantsDll.FO) || (selectedSource == ConstantsDll.NINETEEN) || (selectedSource == ConstantsDll.TWENTY))
                {

                    if (ConstantsDll.bBatchModeFlag == false)
                    {
                        if (bIAmAdminFlagS)
                        {
                            bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
                        }
                        else
                        {
                            bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSOTO);
                        }
                    }

                }
                else if ((selectedSource == ConstantsDll.UO) || (selectedSource == ConstantsDll.MH))
                {
                    if (ConstantsDll.bBatchModeFlag == false)
                    {
                        bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSOTO);
                    }
                }
                else
                {
                    if (ConstantsDll.bBatchModeFlag == false)
                    {
                        bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkTO);
                    }

                }
            }
            else
            {
                if (ConstantsDll.bBatchModeFlag == true)
                {
                    bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchMode);
                }
                else
                {
                    bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                }
            }
            // Starts the selected handler on a thread-pool thread. This method returns right
            // after.
            bkoMain.RunWorkerAsync();

        }


        /// <summary>
        /// Walks the tree depth-first. The node named "Root" adds nothing itself, but its children
        /// are visited. Any other node in State 2 or 3 that passes the filter appends one entry to
        /// each of eight lists: seven on Constants.exporter plus Constants.inputListFinFID. Leaves
        /// return at once, and inner nodes go on to recurse into node.leaf. A throw inside a child
        /// is caught and logged in that child's call, so the parent continues with the next
        /// sibling.
        /// </summary>
        public void GetSelectedItems(Node node)
        {

            try
            {

                if (node.Name == "Root")
                {
                    int i = node.State;

                    if (node.State == 2 && (node.HasChildren == false))
                    {

                    }

                }
                else
                {
                    if (node.HasChildren == true)
                    {


                        int i = node.State;

                        if (node.State == 2 || node.State == 3)
                        {

                            // The filter skips the source account's own node, nodes whose ArchFol
                            // is 2, the admin node and "Admin (" wrappers, and FItemID "Cal0". For
                            // example, a node in State 3 with FullName "Inbox", ArchFol 0 and
                            // FItemID "F1" is added.
                            if (node.FullName != Tab1SourceEmail && (node.ArchFol != 2) && node.FullName != node.AdminEmail && node.FullName != "Admin (" + Tab1SourceEmail + ConstantsDll.CLOSE_PAREN && node.FItemID != "Cal0")
                            {
                                // These Adds keep the lists index-aligned: index i in every list
                                // describes the same folder. Any new per-folder list must be
                                // appended in this same block and in the leaf block below.
                                Constants.exporter.inputListFin.Add(node.UpdatedStr);
                                Constants.inputListFinFID.Add(node.FItemID);

                                Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
                                Constants.exporter.inputListFinRoot.Add(node.root);
                                Constants.exporter.inputListAEmail.Add(node.AdminEmail);
                                Constants.exporter.inputListFidAd.Add(node.FolderIDAd);

                                Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
                                Constants.exporter.inputListFinUserEmail.Add(Tab1SourceEmail);

                            }

                        }



                    }
                    else
                    {

                        if (node.State == 2 || node.State == 3)
                        {
                            if (node.FullName != Tab1SourceEmail && (node.ArchFol != 2) && node.FullName != node.AdminEmail && node.FullName != "Admin (" + Tab1SourceEmail + ConstantsDll.CLOSE_PAREN && node.FItemID != "Cal0")
                            {
                                Constants.exporter.inputListFin.Add(node.UpdatedStr);
                                Constants.inputListFinFID.Add(node.FItemID);

                                Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
                                Constants.exporter.inputListFinRoot.Add(node.root);
                                Constants.exporter.inputListAEmail.Add(node.AdminEmail);
                                Constants.exporter.inputListFidAd.Add(node.FolderIDAd);

                                Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
                                Constants.exporter.inputListFinUserEmail.Add(Tab1SourceEmail);

                            }

                        }
                        return;
                    }
                }

                foreach (Node nodeDummy in node.leaf)
                {
                    GetSelectedItems(nodeDummy);
                }

            }
            catch (Exception e1)
            {


                string ex = string.Format("{0} exception caught", e1);
                LogDll.WriteErrorLog(" " + ex + " in VC.GetSelectedItems func");
            }
        }

        /// <summary>
        /// Uses the same walk as GetSelectedItems but collects only FullName into
        /// OfficeAdminUserList. A checked node is skipped when "Admin (" appears anywhere in its
        /// name. For example, "Admin (x)" is skipped and "user@x" is added.
        /// </summary>
        public void GetSelectedItemsAdmin(Node node)
        {

            try
            {

                if (node.Name == "Root")
                {
                    int i = node.State;

                    if (node.State == 2 && (node.HasChildren == false))
                    {

                    }

                }
                else
                {
                    if (node.HasChildren == true)
                    {


                        int i = node.State;

                        if (node.State == 2 || node.State == 3)
                        {

                            if (node.FullName.IndexOf("Admin (") == -1)
                            {
                                Constants.exporter.OfficeAdminUserList.Add(node.FullName);
                            }
                        }
                    }
                    else
                    {

                        if (node.State == 2 || node.State == 3)
                        {
                            if (node.FullName.IndexOf("Admin (") == -1)
                            {
                                Constants.exporter.OfficeAdminUserList.Add(node.FullName);
                            }
                        }

                        return;
                    }
                }

                foreach (Node nodeDummy in node.leaf)
                {
                    GetSelectedItemsAdmin(nodeDummy);
                }

            }
            catch (Exception e1)
            {


                string ex = string.Format("{0} exception caught", e1);
                LogDll.WriteErrorLog(" " + ex + " in VC.GetSelectedItems func");
            }

        }

        /// <summary>
        /// Works like GetSelectedItems, but the root is the node whose Name equals selectedSource,
        /// and no name or ArchFol filter applies. The user email comes from each node's UserEmail,
        /// and Constants.inputListFinFID is not extended here.
        /// </summary>
        public void GetSelectedItemsBatchMode(Node node)
        {

            try
            {

                if (node.Name == selectedSource)
                {
                    int i = node.State;

                    if (node.State == 2 && (node.HasChildren == false))
                    {

                    }

                }
                else
                {
                    if (node.HasChildren == true)
                    {


                        int i = node.State;

                        if (node.State == 2 || node.State == 3)
                        {
                            Constants.exporter.inputListFin.Add(node.UpdatedStr);
                            Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
                            Constants.exporter.inputListFinRoot.Add(node.root);
                            Constants.exporter.inputListAEmail.Add(node.AdminEmail);
                            Constants.exporter.inputListFidAd.Add(node.FolderIDAd);

                            Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
                            Constants.exporter.inputListFinUserEmail.Add(node.UserEmail);

                        }

                    }
                    else
                    {

                        if (node.State == 2 || node.State == 3)
                        {
                            Constants.exporter.inputListFin.Add(node.UpdatedStr);
                            Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
                            Constants.exporter.inputListFinRoot.Add(node.root);
                            Constants.exporter.inputListAEmail.Add(node.AdminEmail);
                            Constants.exporter.inputListFidAd.Add(node.FolderIDAd);

                            Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
                            Constants.exporter.inputListFinUserEmail.Add(node.UserEmail);

                        }
                        return;
                    }
                }

                foreach (Node nodeDummy in node.leaf)
                {
                    GetSelectedItemsBatchMode(nodeDummy);
                }

            }
            catch (Exception e1)
            {


                string ex = string.Format("{0} exception caught", e1);
                LogDll.WriteErrorLog(" " + ex + " in VC.GetSelectedItems func");
            }

        }
        /// <summary>
        /// The IMAP counterpart of Tab2_EWSLoginThread. Tab2MailBeeLogin returning 1 means failure.
        /// The UI sequence is the same, but the handlers differ. Sources UO and MH get
        /// bkThreadTab4Next_DoWorkSO whether or not batch mode is on. In batch mode the
        /// FO/NINETEEN/TWENTY group attaches nothing.
        /// </summary>
        private void Tab2_IMAPLoginThread(object sender, DoWorkEventArgs e)
        {

            if (Tab2MailBeeLogin() == 1)
            {

                BeginInvokeOnMainThread(() =>
                {
                    ChangeTab2StatusTextFailure();
                });
                BeginInvokeOnMainThread(() =>
                {
                    StopTab2ProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    ShowXButton();
                });

                return;
            }



            BeginInvokeOnMainThread(() =>
            {
                ChangeTab2StatusTextSuccess();
            });

            BeginInvokeOnMainThread(() =>
            {
                StopTab2ProgressBar();
            });

            BeginInvokeOnMainThread(() =>
            {
                ShowStopButton();
            });

            BeginInvokeOnMainThread(() =>
            {
                CallTab4();
            });


            BackgroundWorker bkoMain = new BackgroundWorker();

            if ((selectedSource == ConstantsDll.FO) || (selectedSource == ConstantsDll.NINETEEN) || (selectedSource == ConstantsDll.TWENTY))
            {
                if (ConstantsDll.bBatchModeFlag == false)
                {
                    if (bIAmAdminFlagS)
                    {
                        bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
                    }
                    else
                    {
                        bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSO);
                    }
                }


            }
            else if ((selectedSource == ConstantsDll.UO) || (selectedSource == ConstantsDll.MH))
            {
                bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSO);
            }
            else
            {
                if (ConstantsDll.bBatchModeFlag == true)
                {
                    bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchMode);
                }
                else
                {
                    bkoMain.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                }
            }
            bkoMain.RunWorkerAsync();

        }
        /// <summary>
        /// Relabels the shared button after login, so that it reads "Stop" while an export runs.
        /// </summary>
        public void ShowStopButton()
        {
            StopButton.Title = "Stop";
        }



        /// <summary>
        /// The buttons on both tabs are switched together.
        /// </summary>
        public void EnableStartBackupButton()
        {
            this.Tab2StartBackup.Enabled = true;
            this.Tab3StartBackup.Enabled = true;
        }

        public void DisableStartBackupButton()
        {
            this.Tab2StartBackup.Enabled = false;
            this.Tab3StartBackup.Enabled = false;
        }

        public void LoadAdminCSVUser()
        {

        }

        /// <summary>
        /// Fills the tree from the CSV on the worker thread and sets iAdminCSVButtonClickFlagG to
        /// 1. Only after that does it queue the post-scan UI update on the main thread.
        /// </summary>
        private void AdminCSVThread(object sender, DoWorkEventArgs e)
        {
            FillDataForTab2TreeEWSCSV();
            iAdminCSVButtonClickFlagG = 1;
            BeginInvokeOnMainThread(() =>
            {
                Tab2UIStatusUpdatePostOLMScan();
            });
        }

        /// <summary>
        /// Runs Tab2StartBackupClickBatchMode on the worker thread instead of the main thread.
        /// </summary>
        private void BatchMode_ThreadDest(object sender, DoWorkEventArgs e)
        {
            Tab2StartBackupClickBatchMode();
        }


    }
}
