/*
 * Builds the in-memory folder tree of the export source, made of Node objects under nodeTree, from
 * either Microsoft Graph or an Exchange Web Services client, and logs a built tree. The Graph
 * walker and the EWS walker CheckSubFolder both go depth-first: each adds a node for a folder,
 * then lists that folder's children and calls itself on them. FillDataForTab2TreeEWSCSV picks one
 * of three source modes from selectedSource and bIAmAdminFlagS and builds the top one or two
 * levels before handing each folder to CheckSubFolder. After each node is attached, RefreshTab2 is
 * queued on the main thread, so the view fills in while the walk runs. Every loop checks the
 * shared Tab2StopFlag before each folder, so setting it to 1 stops the build part way and keeps
 * the nodes added so far.
 */
using AppKit;
using Foundation;
using System;
using System.Linq;
using System.Collections.Generic;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Exchange;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders;
using Aspose.Email.Clients.Exchange.WebService;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
        /// <summary>
        /// Root of the source tree. FillDataForTab2TreeEWSCSV clears its NodeList, then hangs
        /// top-level folder nodes, per-user nodes and group nodes under it.
        /// </summary>
        protected Node nodeTree;
        /// <summary>
        /// Stop request shared by all walkers here. When it equals 1, each loop breaks before the
        /// next folder. Each recursion level checks it too, so a stop also unwinds the levels
        /// above. Nothing in this code resets it.
        /// </summary>
        private int Tab2StopFlag = 0;
        /// <summary>
        /// Password passed to EWSClient.GetEWSClient when the NINETEEN or TWENTY source is
        /// selected.
        /// </summary>
        private string Tab1SourcePass = string.Empty;
        private string selectedSource = string.Empty;
        /// <summary>
        /// Together with selectedSource equal to ConstantsDll.FO, selects the branch that builds
        /// one subtree per user in the admin user list.
        /// </summary>
        private bool bIAmAdminFlagS = false;
        /// <summary>
        /// Cached mailbox info whose RootUri is the start of the first folder listing. The
        /// NINETEEN/TWENTY branch fetches it only when it is null, so a value cached earlier is
        /// reused. The last branch reads it without fetching.
        /// </summary>
        private ExchangeMailboxInfo mailboxInfoSource = null;
        /// <summary>
        /// The NINETEEN/TWENTY branch replaces this client on each call. The admin and default
        /// branches use whatever client it already holds, so it must be connected before those
        /// branches run.
        /// </summary>
        public Aspose.Email.Clients.Exchange.WebService.IEWSClient ClientSource { get; set; }
        /// <summary>
        /// User name, domain and service URI; with Tab1SourcePass they are the four inputs to
        /// GetEWSClient.
        /// </summary>
        private string strMailUserName = string.Empty;
        private string strExchangeDomainName = string.Empty;
        private string strExchangeURIName = string.Empty;
        /// <summary>
        /// In the admin branch, folders of a user are listed when this differs from
        /// ConstantsDll.ONE. When it equals ONE, they are listed only if iAdminCSVButtonClickFlagG
        /// also equals ONE.
        /// </summary>
        private int iOfficeAdminCount = 0;
        private int iAdminCSVButtonClickFlagG = 0;
      
        /// <summary>
        /// Adds one node under nn for every Graph child folder of folder id dir in the mailbox of
        /// user dir1, then recurses into each child. Pid is shared by ref across the whole
        /// recursion, so every node gets a fresh id. Folders are read in pages of up to 100,
        /// following the next-page link. A failure on one folder is logged and the loop moves on. A
        /// failure of the first request leaves nn unchanged.
        /// </summary>
        public void GetSourceSubDirAdmin(string dir, string root, string superRoot, ref long Pid, Node nn, string dir1, string email)
        {
            try
            {
                // Holds the id the caller passed in, used as the parent id of every child at this
                // level even though Pid keeps growing. Example: Pid 5 on entry; first child gets 6
                // with parent 5; its two subfolders get 7 and 8 with parent 6; the next sibling
                // gets 9, still with parent 5.
                long Pidd = Pid;
                MailFolderCollectionResponse mailFolders = null;
                ChildFoldersRequestBuilder childBuilder = ConstantsDll.graphClient.Users[dir1].MailFolders[dir].ChildFolders;// dir is like main folder id
                Action<RequestConfiguration<ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> requestConfiguration = (config) =>
                {
                    config.QueryParameters.Top = 100;
                };
                // Result blocks the calling thread until Graph answers; the UI refreshes are
                // queued to the main thread with BeginInvokeOnMainThread rather than run here.
                mailFolders = childBuilder.GetAsync(requestConfiguration).Result;
                // Loops once per page. It leaves when a page has no Value, when no next link
                // remains, when a next-page request fails, or when a stop is requested.
                while (mailFolders.Value != null)
                {
                    if (Tab2StopFlag == 1)
                    {
                        break;
                    }
                    for (int i = 0; i < mailFolders.Value.Count; i++)
                    {

                        // Per-folder try, so a folder whose node or subtree throws is logged and
                        // its siblings are still processed.
                        try
                        {
                            if (Tab2StopFlag == 1)
                            {
                                break;
                            }


                            int count = ConstantsDll.ZEDL;
                            string name = mailFolders.Value[i].DisplayName;
                            // A missing TotalItemCount becomes 0, so the label shows "(0)" rather
                            // than failing.
                            count = mailFolders.Value[i].TotalItemCount.GetValueOrDefault();


                            string Name1 = name + ConstantsDll.OPEN_PAREN + count + ConstantsDll.CLOSE_PAREN;//like inbox(15451)
                            // Pid is advanced before the node is built, so the first child at any
                            // level gets the entry value plus one.
                            Pid = Pid + 1;
                            string rooot = root;

                            // The full path joins the parent path and the display name with "/".
                            // For example, root "Inbox" and child "Projects" give
                            // "Inbox/Projects". The node also stores the Graph folder Id and the
                            // user dir1, which the next recursion uses.
                            Node n = new Node(Name1, rooot + "/" + mailFolders.Value[i].DisplayName, root, Pid, Pidd, 1, ConstantsDll.ZEDL, count, ConstantsDll.ZEDL, rooot + "/" + mailFolders.Value[i].DisplayName, email, "", 0, mailFolders.Value[i].Id, dir1);
                           
                            
                            if (n == null)
                            {
                                LogDll.WriteErrorLog(" Memory allocation error in VC.GSSDO.003");
                                return;
                            }
                            n.State = 2;
                            // When nn's FullName equals ConstantsDll.TENTWOSEVEN, the new node is
                            // attached to nn's parent instead, so nn's children appear as its
                            // siblings.
                            if (nn.FullName == ConstantsDll.TENTWOSEVEN)
                            {
                                n.Parent = nn.Parent;
                                nn.Parent.leaf.Add(n);
                            }
                            else
                            {
                                n.Parent = nn;
                                nn.leaf.Add(n);
                            }
                            // Shows the new node before its own subtree is fetched.
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            // Extends the path, so grandchildren get paths like
                            // "Inbox/Projects/2024", and recurses with the same ref Pid so
                            // numbering continues depth-first.
                            rooot = rooot + "/" + mailFolders.Value[i].DisplayName;
                            GetSourceSubDirAdmin(mailFolders.Value[i].Id, rooot, "", ref Pid, n, dir1, email);
                            // Refreshes again once the whole subtree of this folder has been
                            // added.
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                        }
                        catch (Exception ex)
                        {
                            string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + ex1 + " in VC.GSSD02");
                        }
                    }


                    // Leaves the page loop when there is no next link; an empty link is treated
                    // the same as a missing one.
                    if (string.IsNullOrEmpty(mailFolders.OdataNextLink))
                    {
                        break;
                    }

                    try
                    {
                        // Requests the next page from the URL in OdataNextLink. A failure here is
                        // logged and ends paging; the nodes already added are kept.
                        mailFolders = ConstantsDll.graphClient.Me.MailFolders[dir].ChildFolders.WithUrl(mailFolders.OdataNextLink).GetAsync().Result;
                    }
                    catch (Exception ex)
                    {
                        string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + ex1 + " in VC.GSSD02.003");
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

                // Reached only by failures outside the per-folder and paging catches, mainly the
                // first child-folder request. The error is logged and nothing is rethrown.
                string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);

                LogDll.WriteErrorLog(" " + ex1 + " in VC.GSSD02.005");

            }

        }

        /// <summary>
        /// Walks an EWS folder collection depth-first. For each folder it adds a node under
        /// treeNodesRoot's NodeList, lists that folder's subfolders through clientImapExchange, and
        /// recurses with the extended path. Nodes made here get ConstantsDll.ZEDL as their id and 0
        /// as their parent id, unlike the numbered top-level nodes.
        /// </summary>
        private void CheckSubFolder(string strFolderName, Node treeNodesRoot, ImapClient clientImap, IEWSClient clientImapExchange, ExchangeFolderInfoCollection exchangeFolderInfoCollection, int archFlag, string email)
        {
            try
            {
                foreach (ExchangeFolderInfo info in exchangeFolderInfoCollection)
                {

                    try
                    {
                        // Breaking here only ends this level. The caller's loop checks the flag
                        // before its next folder and breaks as well, so the whole walk unwinds.
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }
                        string folderName = strFolderName + ConstantsDll.SLASH + info.DisplayName; //if folder name is A and sub folder is 1 msg then folder name will be A \$   1 where \$is delemiter
                        // Label shown in the tree: the folder name followed by its TotalCount in
                        // parentheses.
                        string Name1 = info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN;
                        Node n = treeNodesRoot;
                        // When archFlag equals 1, the third Node argument gets the
                        // ConstantsDll.NINEEIGHT prefix before the path. This sets apart nodes
                        // from the tree read from ConstantsDll.EIGHT from those of the main folder
                        // tree. Any other value stores the bare path.
                        if (archFlag == 1)
                        {

                            n = new Node(Name1, info.DisplayName, ConstantsDll.NINEEIGHT + folderName, ConstantsDll.ZEDL, 0, 1, 0, info.TotalCount, archFlag, folderName, email, "", 0, "", "");

                        }
                        else
                        {
                            n = new Node(Name1, info.DisplayName, folderName, ConstantsDll.ZEDL, 0, 1, 0, info.TotalCount, archFlag, folderName, email, "", 0, "", "");
                        }
                        if (n == null)
                        {
                            NSAlert alert = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during dir2 Tree creation."
                            };
                            alert.RunModal();

                            LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");

                        }
                        // The node is linked both ways: Parent points up and NodeList holds it, so
                        // the tree can be walked in either direction.
                        n.State = 2;
                        n.Parent = treeNodesRoot;

                        treeNodesRoot.NodeList.Add(n);
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                        // Lists the subfolders with the client as it stands now. If an earlier
                        // sibling triggered a token refresh, the refreshed client is used here and
                        // passed down to the recursion.
                        Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection ExchangeFolderInfoCollection = clientImapExchange.ListSubFolders(info);
                        CheckSubFolder(folderName, n, clientImap, clientImapExchange, ExchangeFolderInfoCollection, archFlag, email);



                    }
                    catch(Exception ex)
                    {
                        // Only the folder name is logged, not the exception text formatted just
                        // above.
                        string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog("Exception in VC.CSF.001001 : "+ info.DisplayName);
                        // Any message containing "401" refreshes the token through the ref
                        // parameter. The folder that failed is not retried, and its node may
                        // already be in the tree without children. Later siblings and their
                        // subtrees use the refreshed client.
                        if(ex.Message.IndexOf("The request failed with HTTP status 401",0)!=-1 ||
                            ex.Message.IndexOf("401", 0) != -1)
                        {
                            RefreshOffice365SourceToken(ref clientImapExchange ,"");
                        }

                    }
                }

            }

            catch (Exception ex)
            {

                // Catches failures outside the per-folder try, such as enumerating the collection
                // itself; these are logged and the walk returns normally.
                string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + ex1 + " in VC.CSF.002");
            }
        }

        /// <summary>
        /// Rebuilds the source tree from EWS in one of three modes chosen from selectedSource and
        /// bIAmAdminFlagS. Each mode lists the folders under the mailbox RootUri and then those
        /// under ConstantsDll.EIGHT. Each top-level folder gets a node, and its subfolders are
        /// passed to CheckSubFolder. Every exit, including the early ones, returns
        /// ConstantsDll.ONE, so the result does not show whether anything was built.
        /// </summary>
        public int FillDataForTab2TreeEWSCSV()
        {
            // Clears earlier results first, so each call starts from an empty root rather than
            // adding to the old tree.
            nodeTree.NodeList.Clear();
            nodeTree.State = 2;
            try
            {
                if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {

                    // Connects a fresh client on every call in this mode, using the stored URI,
                    // user name, password and domain.
                    ClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);

                    // Only fetches mailbox info when none is cached, so a RootUri from an earlier
                    // call is reused with the new client.
                    if (mailboxInfoSource == null)
                    {
                        mailboxInfoSource = ClientSource.GetMailboxInfo();
                    }
                    // Lists the direct children of the mailbox root. Each child becomes a
                    // top-level node under nodeTree.
                    string folderSentURI = mailboxInfoSource.RootUri;
                    ExchangeFolderInfo exchangeFolderInfoSent = ClientSource.GetFolderInfo(folderSentURI);
                    ExchangeFolderInfoCollection ExchangeFolderInfoCollection = ClientSource.ListSubFolders(exchangeFolderInfoSent);

                    Node tnCollection = nodeTree;
                    // Numbering of top-level nodes: each node takes Pid as its id and PidCsf as
                    // its second id. PidCsf then takes the current Pid and Pid grows. So the first
                    // folder gets 102 with ConstantsDll.ZEDL, the second 103 with 102, the third
                    // 104 with 103.
                    long Pid = 102;
                    long PidCsf = ConstantsDll.ZEDL;
                    foreach (ExchangeFolderInfo info in ExchangeFolderInfoCollection)
                    {
                        try
                        {

                            if (Tab2StopFlag == 1)
                            {
                                break;
                            }

                            Node tn2 = tnCollection;
                            // The ninth argument, 0 here, is the value that 1 and 2 replace in the
                            // second tree. The email and the last three strings are left empty in
                            // this mode.
                            tn2 = new Node(info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN, info.DisplayName, info.DisplayName, Pid, PidCsf, 1, 0, info.TotalCount, 0, info.DisplayName, "", "", 0, "", "");
                            if (tn2 == null)
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                alert.RunModal();

                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return ConstantsDll.ONE;
                            }

                            tn2.State = 2;
                            tn2.Parent = tnCollection;
                            tnCollection.NodeList.Add(tn2);
                            PidCsf = Pid;
                            Pid = Pid + 1;
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });

                            // Subfolders are passed with archFlag ConstantsDll.ZEDL, so their
                            // paths get no NINEEIGHT prefix unless that value equals 1.
                            Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection excFolderInfoCollection = ClientSource.ListSubFolders(info);

                            CheckSubFolder(info.DisplayName, tn2, null, ClientSource, excFolderInfoCollection, ConstantsDll.ZEDL, "");
                        }
                        catch
                        {

                        }

                    }
                    // Second pass over the folders under ConstantsDll.EIGHT. Failures of this
                    // GetFolderInfo or ListSubFolders are not caught locally and end the method
                    // through the outer catch, after the first pass has been built.
                    folderSentURI = ConstantsDll.EIGHT;
                    exchangeFolderInfoSent = ClientSource.GetFolderInfo(folderSentURI);
                    ExchangeFolderInfoCollection = ClientSource.ListSubFolders(exchangeFolderInfoSent);

                    tnCollection = nodeTree;
                    // Counters restart, so ids in this pass again begin at 102 and overlap the ids
                    // of the first pass.
                    Pid = 102;
                    PidCsf = ConstantsDll.ZEDL;
                    int idCounter = 0;
                    Node tn1 = null;
                    foreach (ExchangeFolderInfo info in ExchangeFolderInfoCollection)
                    {
                        try
                        {

                            idCounter++;

                            // The TENTWOSIX group node is created only when the first folder
                            // arrives. An empty collection therefore adds no group node. It is
                            // created before the stop check, so a stop on the first folder leaves
                            // an empty group node.
                            if (idCounter == 1)
                            {
                                // The group node has ninth argument 2 and zero counts. The folders
                                // placed under it use 1 in the same position.
                                tn1 = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, Pid, PidCsf, 1, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 2, ConstantsDll.TENTWOSIX, "", "", 0, "", "");
                                tn1.State = 2;
                                tn1.Parent = tnCollection;
                                tnCollection.NodeList.Add(tn1);
                            }
                            if (Tab2StopFlag == 1)
                            {
                                break;
                            }

                            Node tn2 = tn1;
                            tn2 = new Node(info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN,
                                info.DisplayName, info.DisplayName, Pid, PidCsf, 1, ConstantsDll.ZEDL, info.TotalCount, 1, info.DisplayName,
                                "", "", 0, "", "");
                            if (tn2 == null)
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                alert.RunModal();

                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return ConstantsDll.ONE;
                            }


                            tn2.State = 2;
                            tn2.Parent = tn1;
                            tn1.NodeList.Add(tn2);
                            PidCsf = Pid;
                            Pid = Pid + 1;
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection excFolderInfoCollection = ClientSource.ListSubFolders(info);
                            // CheckSubFolder gets tn1, the group node, as the parent, and
                            // ConstantsDll.ONE as archFlag, so the subfolders found here are
                            // placed under the group node.
                            CheckSubFolder(info.DisplayName, tn1, null, ClientSource, excFolderInfoCollection, ConstantsDll.ONE, "");
                        }
                        catch
                        {

                        }

                    }
                }
                else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                {
                    // The column title is changed on the main thread before any user node appears.
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName("Email Users");
                    });

                    Aspose.Email.Clients.Exchange.ExchangeMailboxInfo mailboxInfo = null;
                    string strUserNameOffice365Admin = string.Empty;
                    for (int j = ConstantsDll.ZEDL; j < Enumerable.Count(Constants.exporter.OfficeAdminUserList); j++)
                    {
                        try
                        {
                            // A failed impersonation is ignored; GetMailboxInfo for the same
                            // address is still tried.
                            ClientSource.ImpersonateUser(ItemChoice.PrimarySmtpAddress, Constants.exporter.OfficeAdminUserList[j]);
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            // If mailbox info cannot be read, the user is skipped and gets no
                            // node. mailboxInfo keeps its old value but is not used for that user.
                            mailboxInfo = ClientSource.GetMailboxInfo(Constants.exporter.OfficeAdminUserList[j]);
                            strUserNameOffice365Admin = Constants.exporter.OfficeAdminUserList[j];
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        string folderInboxURI = mailboxInfo.RootUri;
                        Node tn = nodeTree;
                        int PidAOff = 0;
                        // The user node uses the address as its label, name, path and email, with
                        // zero counts.
                        Node tn1 = new Node(strUserNameOffice365Admin, strUserNameOffice365Admin, strUserNameOffice365Admin,
                            ConstantsDll.ZEDL, ConstantsDll.ZEDL, 1, ConstantsDll.ZEDL, 0, 0, strUserNameOffice365Admin, strUserNameOffice365Admin,
                            "", 0, "", "");
                        if (tn1 == null)
                        {

                            LogDll.WriteErrorLog(" Memory allocation error in VC.FDFT2.003012");
                        }
                        else
                        {

                            tn1.State = 2;
                            tn1.Parent = tn;
                            tn.NodeList.Add(tn1);
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            try
                            {
                                bool bNotFetchInboxMailFolders = false;
                                // Recomputes whether this user's root folders are listed, using
                                // the rule described at iOfficeAdminCount.
                                if (iOfficeAdminCount != ConstantsDll.ONE)
                                {
                                    bNotFetchInboxMailFolders = true;
                                }
                                else
                                {
                                    if (iAdminCSVButtonClickFlagG == ConstantsDll.ONE)
                                    {
                                        bNotFetchInboxMailFolders = true;
                                    }
                                }
                                if (bNotFetchInboxMailFolders == true)
                                {
                                    // The root folders of the user's mailbox become children of
                                    // the user node, each carrying the user's address as its
                                    // email.
                                    ExchangeFolderInfo exchangeFolderInfoInbox = ClientSource.GetFolderInfo(folderInboxURI);
                                    ExchangeFolderInfoCollection ExchangeFolderInfoCollection = ClientSource.ListSubFolders(exchangeFolderInfoInbox);
                                    Node tnCollection = tn1;
                                    long Pid = 102;
                                    long PidCsf = ConstantsDll.ZEDL;

                                    foreach (ExchangeFolderInfo info in ExchangeFolderInfoCollection)
                                    {

                                        try
                                        {

                                            if (Tab2StopFlag == 1)
                                            {
                                                break;
                                            }

                                            Node tn2 = tnCollection;
                                            tn2 = new Node(info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN, info.DisplayName, info.DisplayName, Pid, PidCsf, 1, 0, info.TotalCount, 0, info.DisplayName, strUserNameOffice365Admin, "", 0, "", "");
                                            if (tn2 == null)
                                            {
                                                NSAlert alert = new NSAlert()
                                                {
                                                    AlertStyle = NSAlertStyle.Critical,
                                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                                };
                                                alert.RunModal();

                                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                                return ConstantsDll.ONE;
                                            }


                                            tn2.State = 2;
                                            tn2.Parent = tnCollection;
                                            tnCollection.NodeList.Add(tn2);
                                            PidCsf = Pid;
                                            Pid = Pid + 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                RefreshTab2();
                                            });

                                            Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection excFolderInfoCollection = ClientSource.ListSubFolders(info);
                                            // PidAOff is 0, so no NINEEIGHT prefix is applied. The
                                            // user's address is passed down, so every subfolder
                                            // node also carries it.
                                            CheckSubFolder(info.DisplayName, tn2, null, ClientSource, excFolderInfoCollection, PidAOff, strUserNameOffice365Admin);
                                        }
                                        catch
                                        {

                                        }

                                    }
                                }

                                // Same rule and same inputs as before, so this pass runs exactly
                                // when the first pass did.
                                bNotFetchInboxMailFolders = false;
                                if (iOfficeAdminCount != ConstantsDll.ONE)
                                {
                                    bNotFetchInboxMailFolders = true;
                                }
                                else
                                {
                                    if (iAdminCSVButtonClickFlagG == ConstantsDll.ONE)
                                    {
                                        bNotFetchInboxMailFolders = true;
                                    }
                                }
                                string folderOtherURI = ConstantsDll.EIGHT;
                                if (bNotFetchInboxMailFolders == true)
                                {
                                    ExchangeFolderInfo exchangeFolderInfoOtherFolders = ClientSource.GetFolderInfo(folderOtherURI);
                                    ExchangeFolderInfoCollection ExchangeFolderInfoCollection = ClientSource.ListSubFolders(exchangeFolderInfoOtherFolders);
                                    // The group node of this pass is added to nodeTree, not to the
                                    // user node. Each user that reaches this point adds another
                                    // top-level TENTWOSIX group node.
                                    Node tnCollection = nodeTree;
                                    long Pid = 102;
                                    long PidCsf = ConstantsDll.ZEDL;
                                    int idCounter = 0;
                                    Node tn11 = null;
                                    foreach (ExchangeFolderInfo info in ExchangeFolderInfoCollection)
                                    {
                                        try
                                        {
                                            idCounter++;

                                            if (idCounter == 1)
                                            {
                                                tn11 = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, Pid, PidCsf, 1, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 2, ConstantsDll.TENTWOSIX, "", "", 0, "", "");
                                                tn11.State = 2;
                                                tn11.Parent = tnCollection;
                                                tnCollection.NodeList.Add(tn11);
                                            }
                                            if (Tab2StopFlag == 1)
                                            {
                                                break;
                                            }

                                            Node tn2 = tn11;
                                            tn2 = new Node(info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN,
                                                info.DisplayName, info.DisplayName, Pid, PidCsf, 1, ConstantsDll.ZEDL, info.TotalCount, 1, info.DisplayName,
                                                "", "", 0, "", "");
                                            if (tn2 == null)
                                            {
                                                NSAlert alert = new NSAlert()
                                                {
                                                    AlertStyle = NSAlertStyle.Critical,
                                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                                };
                                                alert.RunModal();

                                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                                return ConstantsDll.ONE;
                                            }


                                            tn2.State = 2;
                                            tn2.Parent = tn11;
                                            tn11.NodeList.Add(tn2);
                                            PidCsf = Pid;
                                            Pid = Pid + 1;

                                            BeginInvokeOnMainThread(() =>
                                            {
                                                RefreshTab2();
                                            });

                                            Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection excFolderInfoCollection = ClientSource.ListSubFolders(info);

                                            // Subfolders here are added under the group node with
                                            // archFlag ConstantsDll.ONE and an empty email.
                                            CheckSubFolder(info.DisplayName , tn11, null, ClientSource, excFolderInfoCollection, ConstantsDll.ONE, "");
                                        }
                                        catch
                                        {
                                        }

                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                else
                {
                    // Default mode: the same two passes as the NINETEEN/TWENTY mode, but with the
                    // client and mailbox info already held. A null mailboxInfoSource throws here,
                    // and the catch around this block leaves the tree empty.
                    try
                    {
                        string folderInboxURI = string.Empty;
                        folderInboxURI = mailboxInfoSource.RootUri;
                        ExchangeFolderInfo exchangeFolderInfoInbox = ClientSource.GetFolderInfo(folderInboxURI);
                        ExchangeFolderInfoCollection ExchangeFolderInfoCollection = ClientSource.ListSubFolders(exchangeFolderInfoInbox);
                        Node tnCollection = nodeTree;
                        long Pid = 102;
                        long PidCsf = ConstantsDll.ZEDL;
                        foreach (ExchangeFolderInfo info in ExchangeFolderInfoCollection)
                        {
                            try 
                            { 
                            
                            if (Tab2StopFlag == 1)
                            {
                                break;
                            }

                            Node tn2 = tnCollection;
                            tn2 = new Node(info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN,
                                info.DisplayName, info.DisplayName, Pid, PidCsf, 1, ConstantsDll.ZEDL, info.TotalCount, 0, info.DisplayName,
                                "", "", 0, "", "");
                            if (tn2 == null)
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                alert.RunModal();

                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return ConstantsDll.ONE;
                            }


                            tn2.State = 2;
                            tn2.Parent = tnCollection;
                            tnCollection.NodeList.Add(tn2);
                            PidCsf = Pid;
                            Pid = Pid + 1;

                            BeginInvokeOnMainThread(() =>
                            {
                                    RefreshTab2();
                                });

                            Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection excFolderInfoCollection = ClientSource.ListSubFolders(info);
                            CheckSubFolder(info.DisplayName, tn2, null, ClientSource, excFolderInfoCollection, ConstantsDll.ZEDL, "");
                            }
                            catch
                            {
                            }
                        }
                        // The second pass has its own try, so its failure keeps everything the
                        // first pass built.
                        try
                        {
                            folderInboxURI = ConstantsDll.EIGHT;
                            exchangeFolderInfoInbox = ClientSource.GetFolderInfo(folderInboxURI);
                            ExchangeFolderInfoCollection = ClientSource.ListSubFolders(exchangeFolderInfoInbox);
                            tnCollection = nodeTree;
                            Pid = 102;
                            PidCsf = ConstantsDll.ZEDL;
                            int idCounter = ConstantsDll.ZEDL;
                            Node tn1 = null;
                            foreach (ExchangeFolderInfo info in ExchangeFolderInfoCollection)
                            {
                                try 
                                { 
                                idCounter++;

                                if (idCounter == 1)
                                {
                                    tn1 = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, Pid, PidCsf, 1, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 2, ConstantsDll.TENTWOSIX, "", "", 0, "", "");
                                    tn1.State = 2;
                                    tn1.Parent = tnCollection;
                                    tnCollection.NodeList.Add(tn1);
                                }
                                if (Tab2StopFlag == 1)
                                {
                                    break;
                                }
                             

                                Node tn2 = tn1;
                                tn2 = new Node(info.DisplayName + ConstantsDll.OPEN_PAREN + info.TotalCount + ConstantsDll.CLOSE_PAREN, info.DisplayName, info.DisplayName, Pid,
                                    PidCsf, 1, ConstantsDll.ZEDL, info.TotalCount, 1, info.DisplayName, "", "", 0, "", "");
                                if (tn2 == null)
                                {
                                    NSAlert alert = new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Critical,
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                        MessageText = "Memory allocation error during dir2 Tree creation."
                                    };
                                    alert.RunModal();

                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + info.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                    return ConstantsDll.ONE;
                                }
                                tn2.State = 2;
                                tn2.Parent = tn1;
                                tn1.NodeList.Add(tn2);
                                PidCsf = Pid;
                                Pid = Pid + 1;

                                    BeginInvokeOnMainThread(() =>
                                    {
                                        RefreshTab2();
                                    });
                                    Aspose.Email.Clients.Exchange.ExchangeFolderInfoCollection excFolderInfoCollection = ClientSource.ListSubFolders(info);

                                // As in the first mode, subfolders found in this pass go under the
                                // group node tn1 with archFlag ConstantsDll.ONE.
                                CheckSubFolder(info.DisplayName, tn1, null, ClientSource, excFolderInfoCollection, ConstantsDll.ONE, "");
                                
                            }
                                catch
                                {
                                }
                        }
                        }
                        catch
                        {

                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch (Exception ex)
            {

                string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);

                LogDll.WriteErrorLog(" " + ex1 + " in VC.FDFT2TEWS001");

            }
            // Reached after any of the three modes, including after a stop request or a caught
            // exception.
            return ConstantsDll.ONE;

        }
        /// <summary>
        /// Writes the tree to the error log in depth-first pre-order, one "node:Name:FullName" line
        /// per node, following the leaf collection. That is the collection GetSourceSubDirAdmin
        /// fills; the EWS builders fill NodeList instead. Each call has its own try, so an
        /// exception in one subtree is logged there and the parent goes on with its next child.
        /// </summary>
        public void Show(Node node)
        {
                   try
                   {
                         LogDll.WriteErrorLog("node:" + node.Name + ":" + node.FullName);
                         foreach (Node n in node.leaf)
                         {
                         	Show(n);
                         }
                  }
                  catch(Exception ex)
                  {
                string ex1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + ex1 + " in VC.GetSelectedItems func");


            }
        }
    }
}
