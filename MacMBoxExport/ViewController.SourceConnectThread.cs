/*
 * Drives the login and folder-scan stage of the window. A login request reads the form, passes the
 * email, host and port by ref to the exporter (which may rewrite them), and runs the login on a
 * BackgroundWorker. On success, that worker names the root node and starts a second worker that
 * fills the folder tree according to the source type. The batch-mode tree builder walks the IMAP
 * folders from either the MailBee or the Aspose client, splits each path into segments, and hangs
 * one Node per segment under the matching tree node, numbering nodes from a shared counter. Worker
 * code posts UI work such as status text, button state and outline refreshes with
 * BeginInvokeOnMainThread, and these posts run in the order they are made. Shared fields tie the
 * steps together: nodeTree, the stop flags, the admin flags and selectedSource. The login thread
 * sets them before it starts the fill worker.
 */
using System;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.ComponentModel;
using Foundation;
using AppKit;
using CoreGraphics;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Mapi;
using Aspose.Email;
using MailBee.ImapMail;
using Microsoft.Identity.Client;
using Dropbox.Api;
using Dropbox.Api.Files;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.Graph;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Builds the folder tree under objRoot for the account named by user and returns 0 on
        /// success. It returns 1 on failure, or when iLibFlag is neither 1 nor 2. Folders come from
        /// objMailBee when iLibFlag is 1 and from imapClient when it is 2. Both branches split each
        /// folder path into segments, add one Node for each segment not already present, and chain
        /// each new node under the previous one. Node ids start at 102 and rise by one per node.
        /// </summary>
        public int FillDataForTab2TreeBatchMode(ref Node objRoot, string user)
        {
            if (iLibFlag == 1)
            {
                try
                {
                    // cou is the next node id. parent holds the id that will be passed as the
                    // parent of the next node created.
                    long cou = 102;
                    long parent = 0;
                    // Downloads the folder list from the MailBee connection; the loop works
                    // through it in the order returned.
                    FolderCollection c = objMailBee.DownloadFolders();
                    LogDll.WriteErrorLog("Folder Count :" + c.Count);
                    // oldLeaf is never reassigned, so it stays objRoot. convLeaf tracks the node
                    // the next segment hangs under.
                    Node oldLeaf = objRoot;
                    Node convLeaf = objRoot;
                    foreach (Folder folderInfo in c)
                    {
                        // The delimiter is kept in a field so that the segment split and the path
                        // joins below use the separator of the folder being processed.
                        MailBeeDelimeter = folderInfo.Delimiter;
                        LogDll.WriteErrorLog("Folder name :" + folderInfo.Name);
                        // Tab2StopFlag is checked once per folder, so a stop request takes effect
                        // only after the current folder's nodes are added. The connection is still
                        // closed after the loop.
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }

                        int nTotalMessageCount = 0;
                        try
                        {
                            // Selecting the whole folder gives a first count. Each segment select
                            // below overwrites it, and it stays 0 if this select throws or returns
                            // false.
                            if (objMailBee.SelectFolder(folderInfo.Name))
                            {
                                nTotalMessageCount = objMailBee.MessageCount;
                            }
                        }
                        catch (System.Exception 
                        e)
                        {
                            string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog(" " + strErr + " in VC.FDFT2.001");
                        }
                        Node parentNode = objRoot;
                        int depth = 0;
                        int n;
                        var nodeName = folderInfo.Name;
                        int isPrefixed = 0;
                        // Only names that start with ConstantsDll.TWO count as prefixed. For
                        // these, the first six characters are dropped for the tree lookup and the
                        // split, and isPrefixed makes the code put the prefix back before each
                        // SelectFolder call and in each node's full path.
                        if (folderInfo.Name.IndexOf(ConstantsDll.TWO, 0) == 0)
                        {
                            nodeName = nodeName.Remove(0, 6);
                            isPrefixed = 1;
                        }
                        // FindNodeTree receives parentNode and depth by ref. When it returns 1,
                        // the code uses parentNode as the node to attach under and depth as the
                        // number of leading segments already in the tree.
                        n = FindNodeTree(ref parentNode, objRoot.Name, nodeName, ref depth);
                        Node parent1 = oldLeaf;
                        // A null segment array ends the method at once with 1, before the
                        // Disconnect calls further down.
                        String[] subDirInfo=Constants.exporter.getSubDirInfoTree(nodeTree.Name, nodeName, MailBeeDelimeter);
                        if (subDirInfo==null)
                        {
                            LogDll.WriteErrorLog("VC.FDFT2.002");
                            return 1;
                        }
                        // Matched case: segments before depth are only joined to rebuild the path
                        // prefix, and new nodes are made for the rest under parentNode. For
                        // example, with segments Inbox, Work, Old, depth 2 and a slash delimiter,
                        // curdir becomes Inbox and then Inbox/Work. One node, Old, is then added
                        // with path Inbox/Work/Old.
                        if (n == 1)
                        {
                            parent= cou;
                            convLeaf = parentNode;
                            string curdir= "";
                            // With depth 0 this seed is replaced anyway, because the loop below
                            // restarts curdir at segment 0.
                            if(depth==0)
                                curdir = subDirInfo[0];
                            for (int i=0;i<depth;i++)
                            {
                                if (i==0)
                                {
                                    curdir = subDirInfo[i];
                                }
                                else
                                {
                                    curdir = curdir + MailBeeDelimeter + subDirInfo[i];
                                }
                            }
                            // Each pass extends curdir by one segment, selects that folder to read
                            // its own message count, and adds a node whose label is the segment
                            // followed by the count in parentheses.
                            for (int i = depth; i < subDirInfo.Length; i++)
                            {
                                curdir = (i == 0) ? subDirInfo[i] : curdir + MailBeeDelimeter + subDirInfo[i];
                                try
                                {
                                    string selectName = curdir;
                                    // Folders are selected by their server name, so the stripped
                                    // prefix is put back before selecting.
                                    if (isPrefixed == 1)
                                    {
                                        selectName = ConstantsDll.TWO + selectName;
                                    }
                                    if (objMailBee.SelectFolder(selectName))
                                    {
                                        nTotalMessageCount = objMailBee.MessageCount;
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                    LogDll.WriteErrorLog(" " + strErr + " in VC.FDFT2T.003");
                                    // An exception resets the count to 0. A select that returns
                                    // false leaves the previous segment's count in place.
                                    nTotalMessageCount = 0;
                                }
                                string localfullname1 = subDirInfo[i] + ConstantsDll.OPEN_PAREN + nTotalMessageCount + ConstantsDll.CLOSE_PAREN;
                                string fullPath = curdir;
                                if (isPrefixed == 1)
                                {
                                    fullPath = ConstantsDll.TWO + fullPath;
                                }
                                // The node gets id cou and parent id parent. curdir is the path
                                // without the prefix and fullPath the path with it.
                                parent1 = new Node(localfullname1, subDirInfo[i], curdir, cou, parent, 1, ConstantsDll.ZEDL, nTotalMessageCount, 0,
                                    fullPath, "", user, 0, "", "");
                                if (parent1 == null)
                                {
                                    NSAlert alert1 = new NSAlert()
                                    {

                                        AlertStyle = NSAlertStyle.Critical,  //critical
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),

                                        MessageText = "Memory allocation error during dir2 Tree creation."
                                    };
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + folderInfo.Name + " Memory allocation error in VC.FDFT2.003");
                                    return 1;
                                }
                                // Each new node gets State 2, is linked both ways to convLeaf, and
                                // becomes the attach point for the next segment, so one folder
                                // yields a chain of nested nodes.
                                parent1.State = 2;
                                parent1.Parent = convLeaf;
                                convLeaf.NodeList.Add(parent1);
                                // The id just used becomes the parent id of the next node, and
                                // then the counter advances.
                                parent = cou;
                                cou++;
                                convLeaf = parent1;
                            }
                        }
                        else
                        {
                            // Unmatched case: the chain starts at oldLeaf, which is objRoot. Every
                            // segment from the first gets a new node, and the first node gets
                            // parent id 1.
                            parent = 1;
                            convLeaf = oldLeaf;
                            string curdir = "";
                            int ij = 0;
                            // ij only marks the first segment. curdir starts at that segment, and
                            // later segments are joined to it with the delimiter.
                            foreach (var dirInfo in subDirInfo)
                            {
                                if (ij == 0)
                                {
                                    curdir = dirInfo;
                                }
                                else
                                {
                                    curdir = curdir + MailBeeDelimeter + dirInfo;
                                }
                                try
                                {
                                    string selectName = curdir;
                                    if (isPrefixed == 1)
                                    {
                                        selectName = ConstantsDll.TWO + selectName;
                                    }
                                    if (objMailBee.SelectFolder(selectName))
                                    {
                                        nTotalMessageCount = objMailBee.MessageCount;
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                    LogDll.WriteErrorLog(" " + strErr + " in VC.FDFT2T.004");
                                    nTotalMessageCount = 0;
                                }
                                ij++;
                                string localfullname2 = dirInfo + ConstantsDll.OPEN_PAREN + nTotalMessageCount + ConstantsDll.CLOSE_PAREN;
                                string fullPath = curdir;
                                if (isPrefixed == 1)
                                {
                                    fullPath = ConstantsDll.TWO + fullPath;
                                }
                                parent1 = new Node(localfullname2, dirInfo, curdir, cou, parent, 1, ConstantsDll.ZEDL, nTotalMessageCount, ConstantsDll.ZEDL,
                                    fullPath, "", user, 0, "", "");
                                if (parent1 == null)
                                {
                                    NSAlert alert1 = new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Critical,  //critical
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),

                                        MessageText = "Memory allocation error during dir3 Tree creation."
                                    };
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + folderInfo.Name + " Memory allocation error in VC.FDFT2.005");
                                    return 1;
                                }
                                parent1.State = 2;
                                parent1.Parent = convLeaf;
                                convLeaf.NodeList.Add(parent1);
                                parent = cou;
                                cou++;
                                convLeaf = parent1;
                            }

                        }
                        // The refresh is posted to the main thread, where RefreshTab2 rebuilds the
                        // outline's data source. One refresh is queued per folder, so the outline
                        // grows while the scan continues.
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                    }
                }
                catch (System.Exception e)
                {
                    string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strErr + " in VC.FDFT2.006");
                    try
                    {
                        objMailBee.Disconnect();
                    }
                    catch { }
                    return 1;
                }
                // The connection is closed after a complete or stopped scan, and any error from
                // Disconnect is ignored.
                try
                {
                    objMailBee.Disconnect();
                }
                catch { }
                return 0;
            }
            else if (iLibFlag == 2)
            {

                // Same tree-building walk on the Aspose client, with three differences. Each
                // folder's count is read once from GetFolderInfo and shown on every node of its
                // chain. GetSourceSubDir is invoked for each new node. No Disconnect call is made
                // here.
                try
                {
                    long cou = 102;
                    long parent = 0;
                    ImapFolderInfo finfoActual = null;

                    // Folders are processed in the order ListFolders returns them.
                    var c = imapClient.ListFolders(); ;
                    Node oldLeaf = objRoot;
                    Node convLeaf = objRoot;
                    foreach (var folderInfo in c)
                    {
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }
                        int nTotalMessageCount = 0;
                        finfoActual = null;
                        // A GetFolderInfo exception is ignored and leaves the count at 0.
                        try
                        {
                            finfoActual = imapClient.GetFolderInfo(folderInfo.Name);
                        }
                        catch { }
                        if (finfoActual == null)
                        {
                            nTotalMessageCount = 0;
                        }
                        else
                        {
                            nTotalMessageCount = finfoActual.TotalMessageCount;
                        }

                        Node parentNode = objRoot;
                        int depth = 0;
                        int n;
                        var nodeName = folderInfo.Name;
                        int isPrefixed = 0;
                        // Here the test is whether ConstantsDll.TWO appears anywhere in the name.
                        // When it does, the first six characters are removed.
                        if (folderInfo.Name.IndexOf(ConstantsDll.TWO, 0) != -1)
                        {
                            nodeName = nodeName.Remove(0, 6);
                            isPrefixed = 1;
                        }
                        n = FindNodeTree(ref parentNode, objRoot.Name, nodeName, ref depth);
                        Node parent1 = oldLeaf;
                        // The split uses the client's own delimiter, which also joins the segments
                        // back into curdir below.
                        String[]subDirInfo=Constants.exporter.getSubDirInfoTree(nodeTree.Name, nodeName, imapClient.Delimiter);
                        if (subDirInfo==null)
                        {
                            LogDll.WriteErrorLog("VC.FDFT2.002");
                            return 1;
                        }
                        if (n == 1)
                        {
                            parent = cou;
                            convLeaf = parentNode;
                            string curdir = "";
                            if (depth == 0)
                                curdir = subDirInfo[0];
                            for (int i = 0; i < depth; i++)
                            {
                                if (i == 0)
                                {
                                    curdir = subDirInfo[i];
                                }
                                else
                                {
                                    curdir = curdir + imapClient.Delimiter + subDirInfo[i];
                                }
                            }
                            for (int i = depth; i < subDirInfo.Length; i++)
                            {
                                curdir = (i == 0) ? subDirInfo[i] : curdir + imapClient.Delimiter + subDirInfo[i];
                                // nTotalMessageCount belongs to the listed folder, so every
                                // segment node in this chain carries that same number.
                                string localfullname1 = subDirInfo[i] + ConstantsDll.OPEN_PAREN + nTotalMessageCount + ConstantsDll.CLOSE_PAREN;
                                string fullPath = curdir;
                                if (isPrefixed == 1)
                                {
                                    fullPath = ConstantsDll.TWO + fullPath;
                                }

                                parent1 = new Node(localfullname1, subDirInfo[i], curdir, cou, parent, 1, ConstantsDll.ZEDL, nTotalMessageCount, 0,
                                    fullPath, "", user, 0, "", "");
                                if (parent1 == null)
                                {
                                    NSAlert alert1 = new NSAlert()
                                    {
                                        // set critical for a red alert.
                                        AlertStyle = NSAlertStyle.Critical,  //critical
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                        MessageText = "Memory allocation error during dir2 Tree creation."
                                    };
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + folderInfo.Name + " Memory allocation error in VC.FDFT2.003");
                                    return 1;
                                }
                                parent1.State = 2;
                                parent1.Parent = convLeaf;
                                convLeaf.NodeList.Add(parent1);
                                parent = cou;
                                cou++;
                                convLeaf = parent1;
                                // Runs GetSourceSubDir for the folder's full server name with the
                                // new node as parent. Because cou is passed by ref, any nodes it
                                // creates use up ids, and the next segment continues from the
                                // updated counter.
                                new getSubDir(GetSourceSubDir).Invoke(folderInfo.Name, "", "", ref cou, parent1, user);
                            }
                        }
                        else
                        {
                            // Unmatched case, as in the MailBee branch: the chain starts at
                            // objRoot, and the first node gets parent id 1.
                            parent = 1;
                            convLeaf = oldLeaf;
                            string curdir = "";
                            int ij = 0;
                            foreach (var dirInfo in subDirInfo)
                            {
                                if (ij == 0)
                                {
                                    curdir = dirInfo;
                                }
                                else
                                {
                                    curdir = curdir + imapClient.Delimiter + dirInfo;
                                }
                                ij++;
                                string localfullname2 = dirInfo + ConstantsDll.OPEN_PAREN + nTotalMessageCount + ConstantsDll.CLOSE_PAREN;
                                string fullPath = curdir;
                                if (isPrefixed == 1)
                                {
                                    fullPath = ConstantsDll.TWO + fullPath;
                                }
                                parent1 = new Node(localfullname2, dirInfo, curdir, cou, parent, 1, ConstantsDll.ZEDL, nTotalMessageCount, ConstantsDll.ZEDL,
                                    fullPath, "", user, 0, "", "");
                                if (parent1 == null)
                                {
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + folderInfo.Name + " Memory allocation error in VC.FDFT2.005");
                                    return 1;
                                }
                                parent1.State = 2;
                                parent1.Parent = convLeaf;
                                convLeaf.NodeList.Add(parent1);
                                parent = cou;
                                cou++;
                                convLeaf = parent1;
                                new getSubDir(GetSourceSubDir).Invoke(folderInfo.Name, "", "", ref cou, parent1, user);
                            }
                        }
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                    }
                }
                catch (System.Exception e)
                {
                    string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    // A failure is logged and returns 1; folders later in the list are not
                    // processed.
                    LogDll.WriteErrorLog(" " + strErr + " in VC.FDFT2T04");
                    return 1;
                }
                return 0;
            }
            // Any other iLibFlag value builds nothing and reports failure.
            return 1;
        }

        /// <summary>
        /// BackgroundWorker body for the login step. When no source connection is open, it calls
        /// IMAPLogin. Results 1 and 2 are failures: they reset the status, stop the progress bar
        /// and re-enable the login controls, and 1 also sets the window title. Any other result
        /// counts as success: the method names the root node, moves the UI to the second tab and
        /// starts a worker to fill the folder tree. When a connection is already open, it skips the
        /// login and only switches tabs.
        /// </summary>
        private void NextButtonClick_Tab1_Thread(object sender, DoWorkEventArgs e)
        {
            if (iTab1SourceConnectionStatus == false)
            {
                var loginStatus = IMAPLogin();
                if (loginStatus == 1)
                {
                    // strProductType picks the window title: 2 and 3 map to two named products,
                    // and any other value maps to the demo title.
                    if (strProductType == "2")
                    {
                        BeginInvokeOnMainThread(() => {
                            SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                        });
                    }
                    else if (strProductType == "3")
                    {
                        BeginInvokeOnMainThread(() => {
                            SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
                        });
                    }
                    else
                    {
                        BeginInvokeOnMainThread(() => {
                            SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
                        });
                    }
                    BeginInvokeOnMainThread(() => {
                        ChangeTab1StatusTextFailure();
                    });
                    BeginInvokeOnMainThread(() => { StopTab1ProgressBar(); });
                    iTab1SourceConnectionStatus = false;
                    BeginInvokeOnMainThread(() => {
                        EnableTab1LoginButton();
                    });
                    return;
                }
                else if (loginStatus == 2)
                {
                    BeginInvokeOnMainThread(() => {
                        ChangeTab1StatusTextFailure();
                    });
                    BeginInvokeOnMainThread(() => { StopTab1ProgressBar(); });
                    iTab1SourceConnectionStatus = false;
                    BeginInvokeOnMainThread(() => {
                        EnableTab1LoginButton();
                    });
                    return;
                }
                if (strProductType == "2")
                {
                    BeginInvokeOnMainThread(() => {
                        SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                    });
                }
                else if (strProductType == "3")
                {
                    BeginInvokeOnMainThread(() => {
                        SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
                    });
                }
                else
                {
                    BeginInvokeOnMainThread(() => {
                        SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
                    });
                }
                // Both stop flags are cleared before the fill worker starts, so a stop left over
                // from an earlier scan does not end the new one at its first folder.
                StopFlag = false;
                Tab2StopFlag = 0;
                BeginInvokeOnMainThread(() => { adminCtrl(); });
                // For source FO, the root label and Fid depend on the admin checkbox read in
                // Tab1LoginProc. Admins get Admin followed by the address in parentheses and Fid
                // 999; others get the plain address and Fid 99. Other sources keep whatever Fid
                // nodeTree already has.
                if (selectedSource == ConstantsDll.FO)
                {
                    if (bIAmAdminFlagS)
                    {
                        nodeTree.Name = "Admin (" + Tab1SourceEmail + ConstantsDll.CLOSE_PAREN;
                        nodeTree.FullName = "Admin (" + Tab1SourceEmail + ConstantsDll.CLOSE_PAREN;
                        nodeTree.Fid = 999;
                    }
                    else {
                        nodeTree.Name = Tab1SourceEmail;
                        nodeTree.FullName = Tab1SourceEmail;
                        nodeTree.Fid = 99;
                    }
                }
                else {
                    nodeTree.Name = Tab1SourceEmail;
                    nodeTree.FullName = Tab1SourceEmail;
                }
                // root always holds the bare address, even when Name carries the admin label.
                nodeTree.root = Tab1SourceEmail;
                BeginInvokeOnMainThread(() => {
                    ChangeTab1StatusTextSuccess();
                });
                BeginInvokeOnMainThread(() => { StopTab1ProgressBar(); });
                // With the flag set, a later Next click takes the already-connected branch and
                // does not log in again.
                iTab1SourceConnectionStatus = true;
                BeginInvokeOnMainThread(() => {
                    ChangeTab1ToTab2Status();
                });
                BeginInvokeOnMainThread(() => {
                    CallTab2();
                });
                // Tab2UIStatusUpdatePostOLMScan reads iOfficeAdminCount to decide whether to show
                // the CSV upload controls after the scan.
                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                {
                    iOfficeAdminCount = 1;
                }
                else
                {
                    iOfficeAdminCount = 0;
                }
                // The tree fill runs on its own worker, so this login thread finishes and
                // re-enables the login controls without waiting for the scan.
                BackgroundWorker RunFillTreeData = new BackgroundWorker();
                RunFillTreeData.DoWork += new DoWorkEventHandler(Tab1NextThread_FillTreeData);
                RunFillTreeData.RunWorkerAsync();
                BeginInvokeOnMainThread(() => {
                    EnableTab1LoginButton();
                });
                return;
            }
            // Already connected: the tab switches without a new login and without a new scan.
            BeginInvokeOnMainThread(() => {
                CallTab2WithoutLogin();
            });
            BeginInvokeOnMainThread(() => {
                EnableTab1LoginButton();
            });
                return;
        }
        /// <summary>
        /// BackgroundWorker body that empties the outline and fills it according to the source
        /// type. Sources FO, NINETEEN and TWENTY use FillDataForTab2TreeEWSCSV when the source is
        /// FO, the CSV button flag is 1 and the user is an admin. They use FillDataForTab2TreeEWS
        /// for any other admin, and FillDataForTab2TreeO otherwise. UO and MH also use
        /// FillDataForTab2TreeO, and every other source uses FillDataForTab2Tree. The post-scan UI
        /// update is posted on success and on failure.
        /// </summary>
        private void Tab1NextThread_FillTreeData(object sender, DoWorkEventArgs e)
        {
            try
            {
                // These calls are only queued; the fill routine below starts on this thread
                // without waiting for them to run.
                BeginInvokeOnMainThread(() => { ChangeColumnName("Email Folders"); });
                BeginInvokeOnMainThread(() => { ClearTab2Tree(); });
                if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {
                    if((selectedSource == ConstantsDll.FO)&&(iAdminCSVButtonClickFlagG == 1)&& bIAmAdminFlagS)
                    {
                        FillDataForTab2TreeEWSCSV();
                    }
                    else if(bIAmAdminFlagS)
                    {
                        FillDataForTab2TreeEWS();
                    }
                    else
                    {
                        FillDataForTab2TreeO();

                    }
                }
                else if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
                {
                    FillDataForTab2TreeO();
                }
                else {

                    FillDataForTab2Tree();
                }
                BeginInvokeOnMainThread(() => { Tab2UIStatusUpdatePostOLMScan(); });
            }
            catch (System.Exception ie)
            {
                // On failure the busy cursor is stopped too, and then the same post-scan update
                // runs so that the buttons become usable again.
                BeginInvokeOnMainThread(() => { Tab2StopBusyCursor(); });
                BeginInvokeOnMainThread(() => { Tab2UIStatusUpdatePostOLMScan(); });
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, ie);
                LogDll.WriteErrorLog(" " + strErr + " in VC.bkThreadTab1Next_DoWork func");
            }
        }
        /// <summary>
        /// Re-enables the login and reset buttons. This touches controls, so worker threads post it
        /// to the main thread. Any exception is logged rather than thrown.
        /// </summary>
        public void EnableTab1LoginButton()
        {
            try
            {
                ((NSControl)this.Tab1LoginButton).Enabled = true;
                ((NSControl)this.Tab1ResetButton).Enabled = true;
            }
            catch (System.Exception e1)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e1);
                LogDll.WriteErrorLog(" " + strErr + " in VC.ENB01");
            }
        }
        /// <summary>
        /// Counterpart of EnableTab1LoginButton: it disables both buttons and logs under its own
        /// code.
        /// </summary>
        public void DisableTab1LoginButton()
        {
            try
            {
                ((NSControl)this.Tab1LoginButton).Enabled = false;
                ((NSControl)this.Tab1ResetButton).Enabled = false;
            }
            catch (System.Exception e1)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e1);
                LogDll.WriteErrorLog(" " + strErr + " in VC.EBB01");
            }
        }
        /// <summary>
        /// Delegates entirely to SourceListViewClick, passing this controller as the sender.
        /// </summary>
        public void EnableHostBox()
        {
            SourceListViewClick(this);

        }
        /// <summary>
        /// Probes connectivity by opening a stream to the URL in the MACMBOX_INTERNET_CHECK_URL
        /// environment variable, or to a fixed fallback when the variable is unset. On success it
        /// posts Tab1LoginProc to the main thread, which starts the login worker, and returns true.
        /// Any exception counts as no connection: the method updates the status text and progress
        /// bar directly, posts the button re-enable, logs and returns false.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                {
                    // Only opening the stream matters; nothing is read before both using blocks
                    // dispose it.
                    using (client.OpenRead(Environment.GetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL") ?? "http://www.google.com"))
                    {
                        BeginInvokeOnMainThread(() => { Tab1LoginProc(); });
                        return true;
                    }
                }
            }
            catch (System.Exception e)
            {
                Tab1ProgressBar.StopAnimation(this);
                Tab1ConnectionStatusText.StringValue = "Connection failed. No internet.";
                BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); });
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strErr + " in VC.CFIC01");
                return false;
            }
        }
        /// <summary>
        /// Same probe without any UI side effects, for callers that only need a true or false
        /// answer.
        /// </summary>
        public bool CheckForInternetConnection1()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead(Environment.GetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL") ?? "http://www.google.com"))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception e)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strErr + " in VC.CFIC1.01");
                return false;
            }
        }
        /// <summary>
        /// Copies the login form into fields, lets the exporter adjust the email, host and port,
        /// shows the connecting state and starts NextButtonClick_Tab1_Thread on a BackgroundWorker.
        /// It reads controls, so it runs on the main thread; CheckForInternetConnection posts it
        /// there.
        /// </summary>
        public void Tab1LoginProc()
        {
            Tab1SourceEmail = Tab1Email.StringValue.Trim();
            // For FO no password is read from the form, so Tab1SourcePass keeps its earlier value.
            if (selectedSource != ConstantsDll.FO)
            {
                Tab1SourcePass = Tab1Pass.StringValue.Trim();
            }
            if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
            {
                EWSServer= HostExServer.StringValue.Trim();
            }
            if (selectedSource == ConstantsDll.FO)
            {
                // The admin checkbox is read only for FO. For other sources, bIAmAdminFlagS keeps
                // its previous value, which the fill worker still checks for NINETEEN and TWENTY.
                if (SourceAdminFlag.State == NSCellStateValue.On)
                {
                    bIAmAdminFlagS = true;
                }
                else
                {
                    bIAmAdminFlagS = false;
                }
            }
            // The host field is copied here only when host entry is enabled and the source is
            // BlueHost. The raw host and port text are passed to the exporter in every case.
            if ((ConstantsDll.bEnableHostG) && (selectedSource == "BlueHost"))
            {
                Tab1SourceHost = Tab1Host.StringValue.Trim();
            }
            // Email, host and port are passed by ref, so the exporter may rewrite the values the
            // login thread will use.
            Constants.exporter.Tab1LoginProcDll(selectedSource, ref Tab1SourceEmail, ref Tab1SourceHost, ref Tab1SourcePort, Tab1Host.StringValue.Trim(), Tab1Port.StringValue.Trim());
            Tab1ProgressBar.StartAnimation(this);
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            // Clearing the flag makes the worker take the login branch rather than the
            // already-connected one.
            iTab1SourceConnectionStatus = false;
            BackgroundWorker RunTab1Next = new BackgroundWorker();
            RunTab1Next.DoWork += new DoWorkEventHandler(NextButtonClick_Tab1_Thread);
            RunTab1Next.RunWorkerAsync();
        }
        /// <summary>
        /// Removes root plus one separator character from the front of file and splits the rest on
        /// a slash. For root Mail and file Mail/Inbox/Work, five characters are removed, leaving
        /// Inbox/Work, which gives Inbox and Work. If file is exactly one character longer than
        /// root, the result is a single empty segment. A shorter file or a null argument throws,
        /// and the method logs the error and returns null.
        /// </summary>
        public String[] getSubDirInfo(string root, string file)
        {
            try
            {
                int len = root.Length;
                String[] x = file.Remove(0, len + 1).Split('/');
                return x;
            }
            catch (System.Exception e)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strErr + " in VC.getSubDirInfo func");
                return null;
            }
        }
        /// <summary>
        /// Sets up the second tab after a folder or user scan. The CSV controls are hidden first
        /// and shown again only for an FO admin session with iOfficeAdminCount 1. In that case the
        /// start button reads Next, and the hint depends on whether a CSV was already used.
        /// Otherwise the start buttons are titled from the export type in Tab2Combo. Either way,
        /// the wait cursor stops, the stop button is disabled and hidden, and both start buttons
        /// are enabled.
        /// </summary>
        public void Tab2UIStatusUpdatePostOLMScan()
        {
            try
            {
                AdminCsv.Hidden = true;
                AdminCsvL1.Hidden = true;
                AdminCsvL2.Hidden = true;
                AdminCSVHelp.Hidden = true;
                if ((selectedSource==ConstantsDll.FO) && (bIAmAdminFlagS) && (iOfficeAdminCount==1))
                {
                    Tab2StartBackup.Title = "Next";
                    AdminCsv.Hidden = false;
                    AdminCsv.Enabled = true;
                    AdminCsvL1.Hidden = false;
                    AdminCsvL2.Hidden = false;
                    AdminCSVHelp.Hidden = false;
                    if (Tab2StopFlag == 1)
                    {
                        Tab2WaitMessage2.StringValue = "User analysis is aborted.";
                    AdminLabel.StringValue = "";
                }
                else
                {
                        ((NSControl)Tab2WaitMessage2).StringValue = "User analysis is complete.";
                        // Once a CSV has been loaded, the upload button is disabled and the hint
                        // asks only for user selection.
                        if (iAdminCSVButtonClickFlagG == 1)
                        {
                            ((NSControl)AdminLabel).StringValue = " Please select email user(s) and click on Start Backup button.";
                            AdminCsv.Enabled = false;
                        }
                        else
                        {
                            AdminLabel.StringValue = " Please select email user(s) or upload csv file and click on Start button.";
                        }
                    }
                }
                else
                {
                    Tab2Combo.Enabled = true;
                    DestPathField.Enabled = true;
                    AdminLabel.StringValue = "";
                    // TENTWOFOUR gives Delete, TENTWOFIVE and ONEONEFIVE give Start Extraction,
                    // and anything else gives Start Backup. With no item selected, SelectedItem is
                    // null and the exception skips every later step, including the button updates
                    // at the end; it is only logged.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                    {
                        Tab2StartBackup.Title = "Delete";
                        Tab3StartBackup.Title = "Delete";
                    }
                    else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFIVE)
                    {
                        Tab2StartBackup.Title = "Start Extraction";
                        Tab3StartBackup.Title = "Start Extraction";
                    }
                    else if (Tab2Combo.SelectedItem.Title == ConstantsDll.ONEONEFIVE)
                    {
                        Tab2StartBackup.Title = "Start Extraction";
                        Tab3StartBackup.Title = "Start Extraction";
                    }
                    else
                    {
                        Tab2StartBackup.Title = "Start Backup";
                        Tab3StartBackup.Title = "Start Backup";
                    }
                    if (Tab2StopFlag == 1)
                    {
                        Tab2WaitMessage2.StringValue = "Folder analysis is aborted.";
                    }
                    else
                    {
                        Tab2WaitMessage2.StringValue = "Folder analysis is complete.";
                    }
                    // Runs the export-type popup handler as if the popup had been clicked, with
                    // this controller as the sender.
                    PopupExportTypeClick(this);
                }
                Tab2WaitCursor.StopAnimation(this);
                ((NSControl)Tab2StopButton).Enabled = false;
                Tab2StopButton.Hidden = true;
                Tab2StartBackup.Enabled = true;
                Tab3StartBackup.Enabled = true;
            }
            catch (System.Exception e1)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e1);
                LogDll.WriteErrorLog(" " + strErr + " in VC.Tab2UIStatusUpdatePostOLMScan func");
            }
        }
        /// <summary>
        /// Shows the running total iTotalMessages in the fourth tab's counter; errors are logged.
        /// </summary>
        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                Tab4ItemCountStatusText.StringValue = iTotalMessages.ToString();
            }
            catch (System.Exception e1)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, e1);
                LogDll.WriteErrorLog(" " + strErr + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// Empties the root's children and reloads the outline; the root node itself is kept.
        /// </summary>
        public void ClearTab2Tree()
        {
            nodeTree.NodeList.Clear();
            ((NSTableView)(this.Tab2OutlineView)).ReloadData();
        }
        /// <summary>
        /// Builds a new data source and delegate over nodeTree on every call and reloads the
        /// outline. It then expands the root and each of its direct children by one level; deeper
        /// levels are not expanded here. Any exception is swallowed without logging.
        /// </summary>
        public void RefreshTab2()
        {
            try
            {
                var tab2Source = new Tab2TableDataSource(nodeTree);
                Tab2OutlineView.DataSource = tab2Source; Tab2OutlineView.Delegate = new Tab2TableDelegate(tab2Source);
                ((NSTableView)(Tab2OutlineView)).ReloadData();
                this.Tab2OutlineView.ExpandItem(nodeTree, false);
                // nodeTree.leaf is walked only when HasChildren is true.
                if (nodeTree.HasChildren)
                {
                    foreach (Node outNode in nodeTree.leaf)
                    {
                        this.Tab2OutlineView.ExpandItem(outNode, false);
                    }
                }
            }
            catch (System.Exception e) { string.Format(ConstantsDll.ERROR_FORMAT, e); };
        }

    }
}
