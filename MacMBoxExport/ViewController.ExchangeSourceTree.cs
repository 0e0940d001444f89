/*
 * Builds the tab 2 source tree by clearing nodeTree and adding Node children for the source that
 * selectedSource selects. For ConstantsDll.NINETEEN/TWENTY and for the final else branch it adds
 * an EWS mailbox's top-level folders and public folders. For ConstantsDll.FO with the admin flag
 * it adds one node per Microsoft Graph user, with that user's mail folders, contacts and
 * calendars. Nodes are added on the calling thread and each addition queues RefreshTab2 on the
 * main thread; deeper EWS levels go to CheckSubFolder and deeper Graph mail folders to
 * GetSourceSubDirAdmin, both given the parent node just added. Tab2StopFlag equal to 1 is polled
 * between folders; the method returns 0 only when the admin branch sees it at its two checkpoints,
 * and 1 on every other exit.
 */
using System;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using Microsoft.Graph.Models;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Blocks on every EWS and Graph call. The RefreshTab2 calls are only queued to the main
        /// thread, so they can show progress only while this runs on another thread.
        /// </summary>
        public int FillDataForTab2TreeEWS()
        {
            // Removes the previous tree's children before rebuilding. The root and every node
            // added below get State 2.
            nodeTree.NodeList.Clear();
            nodeTree.State = 2;

            try
            {
                // For these two source values a new EWS client is built from the tab 1 credentials
                // on each call. The else branch at the bottom instead uses whatever ClientSource
                // and mailboxInfoSource already hold.
                if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {
                    ClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    // Mailbox info is fetched only when the field is null, so a value left from an
                    // earlier run is used with the client just created.
                    if (mailboxInfoSource == null)
                    {
                        mailboxInfoSource = ClientSource.GetMailboxInfo();
                    }
                    // Each list is fetched on its own and any failure is ignored. A mailbox
                    // without calendar, contacts or tasks access leaves that field at its previous
                    // value, and the tree is still built.
                    try { uriCalendarList = ClientSource.ListItems(mailboxInfoSource.CalendarUri); } catch { }
                    try { uriContactsList = ClientSource.ListItems(mailboxInfoSource.ContactsUri); } catch { }
                    try { uriTaskList = ClientSource.ListItems(mailboxInfoSource.TasksUri); } catch { }

                    // Only the root's direct subfolders are listed here. Each becomes a top-level
                    // node, and CheckSubFolder descends into it.
                    string folderURI = mailboxInfoSource.RootUri;
                    ExchangeFolderInfo folderInfo = ClientSource.GetFolderInfo(folderURI);
                    ExchangeFolderInfoCollection folderInfoCol = ClientSource.ListSubFolders(folderInfo);
                    var tempTree = nodeTree;
                    // checkNodeCount numbers sibling nodes from 102, and PrevNodeCount keeps the
                    // number given to the previous sibling. The first folder is created with 102
                    // and 0, the second with 103 and 102, and the third with 104 and 103.
                    long checkNodeCount = 102, PrevNodeCount = 0;
                    foreach (ExchangeFolderInfo fileInfo2 in folderInfoCol)
                    {
                        // Any exception in this folder's block, including one from ListSubFolders
                        // or CheckSubFolder, is caught by the empty catch below, and the loop goes
                        // on with the next folder.
                        try
                        {
                            // A stop request ends the loop and drops to the public-folder walk and
                            // then the final return 1. Folders already added stay in the tree.
                            if (Tab2StopFlag == 1) { break; }
                            var tempTree4 = tempTree;
                            // The label is DisplayName + OPEN_PAREN + TotalCount + CLOSE_PAREN.
                            // The ninth argument is 0 for mailbox folders, 1 for public subfolders
                            // and 2 for their container.
                            Node dirTree2 = new Node(fileInfo2.DisplayName + ConstantsDll.OPEN_PAREN + fileInfo2.TotalCount + ConstantsDll.CLOSE_PAREN, fileInfo2.DisplayName, fileInfo2.DisplayName, checkNodeCount, PrevNodeCount, 1, 0, fileInfo2.TotalCount, 0, fileInfo2.DisplayName, "", "", 0, "", "");

                            if (dirTree2 == null)
                            {
                                // The alert runs modally on this thread before logging. The method
                                // then returns 1, leaving the folders added so far in the tree.
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                alert.RunModal();
                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + fileInfo2.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return 1;
                            }
                            dirTree2.State = 2;

                            // Parent and NodeList are both set, so the link exists in both
                            // directions.
                            dirTree2.Parent = tempTree4;
                            tempTree4.NodeList.Add(dirTree2);
                            PrevNodeCount = checkNodeCount;
                            checkNodeCount++;

                            // Queued once per top-level folder, before its subtree is walked.
                            BeginInvokeOnMainThread(() => { RefreshTab2(); });

                            // Level 0 passed to CheckSubFolder separates the mailbox walk from the
                            // public-folder walk, which passes 1.
                            ExchangeFolderInfoCollection folderInfoCol2 = ClientSource.ListSubFolders(fileInfo2);
                            CheckSubFolder(fileInfo2.DisplayName, dirTree2, null, ClientSource, folderInfoCol2, 0, "");
                        }
                        catch { }
                    }

                    //Public Folders
                    folderURI = ConstantsDll.EIGHT;
                    // ConstantsDll.EIGHT is used as the folder URI for the public-folder walk. If
                    // GetFolderInfo or ListSubFolders throws here, the outer catch logs
                    // VC.FDFT2TEWS001 and the method returns 1, keeping the mailbox folders
                    // already in place.
                    folderInfo = ClientSource.GetFolderInfo(folderURI);
                    ExchangeFolderInfoCollection folderInfoCol3 = ClientSource.ListSubFolders(folderInfo);
                    var tempTree2 = nodeTree;
                    // Numbering restarts at 102, so public-folder nodes reuse the numbers given to
                    // the mailbox folders above.
                    checkNodeCount = 102;
                    PrevNodeCount = 0;
                    int PubFoldersFlag = 0;
                    Node PubFolderMainNode = null;
                    foreach (ExchangeFolderInfo fileInfo3 in folderInfoCol3)
                    {
                        try
                        {
                            PubFoldersFlag++;
                            // The container node is made only on the first iteration. A mailbox
                            // with no public subfolders therefore gets no container. The container
                            // is named ConstantsDll.TENTWOSIX and hangs off the root.
                            if (PubFoldersFlag == 1)
                            {
                                PubFolderMainNode = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, checkNodeCount, PrevNodeCount, 1, 0, 0, 2, ConstantsDll.TENTWOSIX, "", "", 0, "", "");
                                PubFolderMainNode.State = 2;
                                PubFolderMainNode.Parent = tempTree2;
                                tempTree2.NodeList.Add(PubFolderMainNode);
                            }

                            // This check comes after the container is created. A stop raised
                            // before the first public subfolder therefore leaves an empty
                            // container in the tree.
                            if (Tab2StopFlag == 1) { break; }
                            Node dirTree3 = new Node(fileInfo3.DisplayName + ConstantsDll.OPEN_PAREN + fileInfo3.TotalCount + ConstantsDll.CLOSE_PAREN, fileInfo3.DisplayName, fileInfo3.DisplayName, checkNodeCount, PrevNodeCount, 1, 0, fileInfo3.TotalCount, 1, fileInfo3.DisplayName, "", "", 0, "", "");

                            if (dirTree3 == null)
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                alert.RunModal();
                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + fileInfo3.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return 1;
                            }
                            dirTree3.State = 2;
                            // Public subfolders hang under the container rather than the root.
                            dirTree3.Parent = PubFolderMainNode;
                            PubFolderMainNode.NodeList.Add(dirTree3);
                            PrevNodeCount = checkNodeCount;
                            checkNodeCount++;

                            BeginInvokeOnMainThread(() => { RefreshTab2(); });

                            ExchangeFolderInfoCollection folderInfoCol4 = ClientSource.ListSubFolders(fileInfo3);
                            // Level 1 tells CheckSubFolder that this subtree belongs to the public
                            // folders.
                            CheckSubFolder(fileInfo3.DisplayName, dirTree3, null, ClientSource, folderInfoCol4, 1, "");
                        }
                        catch { }
                    }
                }
                //Office365 Admin account
                else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                {
                    // Top-level nodes in this branch are users, and the column header is changed
                    // to match on the main thread.
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName("Email Users");
                    });

                    string EmailAddNameStr = "";
                    UserCollectionResponse users = null;
                    try
                    {
                        // The first page of users is fetched synchronously. A failure is only
                        // logged, which leaves users null so the check below ends the method.
                        users = Task.Run(async () => await Constants.exporter.GetUsersAdmin()).GetAwaiter().GetResult();
                    }
                    catch (Exception e)
                    {
                        string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TEWS001001");
                    }
                    // Returns 1 with the tree left empty after the clear at the top.
                    if (users == null)
                    {
                        LogDll.WriteErrorLog(" userCollectionResponse is null");
                        return 1;
                    }
                    // Pages through users: each pass handles one page. The loop ends when Value is
                    // null, OdataNextLink is empty, or the next-page call fails or returns null.
                    while (users.Value != null)
                    {
                        foreach (var user in users.Value)
                        {
                            Node TreeNode = null;
                            try
                            {
                                // Users without a Mail value get no node, and TreeNode stays null
                                // for the folder block below.
                                if (user.Mail != null)
                                {
                                    EmailAddNameStr = user.Mail;
                                    int adminUserFound = ConstantsDll.ZEDL;
                                    // When iOfficeAdminCount is not 1, only users whose address is
                                    // in OfficeAdminUserList are listed. The == comparison is an
                                    // exact, case-sensitive match.
                                    if (iOfficeAdminCount != 1)
                                    {
                                        foreach (string adminUser in Constants.exporter.OfficeAdminUserList)
                                        {
                                            if (adminUser == EmailAddNameStr)
                                            {
                                                adminUserFound = 1;
                                            }
                                        }
                                        // This continue belongs to the user loop, so it also skips
                                        // that user's folder, contact and calendar block below.
                                        if (adminUserFound == ConstantsDll.ZEDL) { continue; }
                                    }
                                    var tempTree = nodeTree;
                                    // User nodes carry the address in the name fields and in the
                                    // eleventh argument, and user.Id as the last argument. Every
                                    // folder, contact and calendar node below passes the same
                                    // user.Id there.
                                    TreeNode = new Node(EmailAddNameStr, EmailAddNameStr, EmailAddNameStr, 99, ConstantsDll.ZEDL, 1, ConstantsDll.ZEDL, 0, 0, EmailAddNameStr, EmailAddNameStr, "", 0, "", user.Id);

                                    if (TreeNode == null)
                                    {
                                        LogDll.WriteErrorLog(" Memory allocation error in VC.FDFT2.003012");
                                        continue;
                                    }
                                    TreeNode.State = 2;
                                    TreeNode.Parent = tempTree;
                                    tempTree.NodeList.Add(TreeNode);

                                    BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                }
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                // Folders, contacts and calendars are loaded only when
                                // iOfficeAdminCount is not 1. With a count of 1, every user with a
                                // Mail value is listed but none is expanded.
                                if (iOfficeAdminCount != 1)
                                {
                                    // The user is fetched again by Id. A null result skips all of
                                    // that user's children, and result.Id is what the exporter
                                    // calls below receive.
                                    var result = ConstantsDll.graphClient.Users[user.Id].GetAsync().GetAwaiter().GetResult();
                                    if (result != null)
                                    {
                                        // MailFolders and Subfolders
                                        try
                                        {
                                            var aa = ConstantsDll.graphClient.Users[user.Id].MailFolders["MsgFolderRoot"].ChildFolders.GetAsync((config) =>
                                            {
                                                // Top = 100 asks Graph for at most 100 child folders
                                                // in this page. A failure is logged under
                                                // VC.FDFT2TO.0043333 and the block goes on.
                                                config.QueryParameters.Top = 100;
                                            }).GetAwaiter().GetResult();
                                        }
                                        catch (Exception e)
                                        {
                                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.0043333");
                                        }
                                        // The root mail folders come from the exporter. Numbering
                                        // starts again at 102 for each user, so the same numbers
                                        // appear under different users.
                                        var folderID = Task.Run(async () => await Constants.exporter.GetMailFoldersRootAdmin(result.Id)).GetAwaiter().GetResult();
                                        var tempTree = TreeNode;
                                        long checkNodeCount = 102, PrevNodeCount = 0;
                                        // Handles one page of folders, then stops on an empty
                                        // OdataNextLink or follows it with
                                        // GetMailFolsersRootNextPageAdmin.
                                        while (folderID.Value != null)
                                        {
                                            for (int i = 0; i < folderID.Value.Count; i++)
                                            {
                                                // This check leaves only the for loop. The while
                                                // loop still reaches the next-link check below and
                                                // may fetch another page.
                                                if (Tab2StopFlag == 1) { break; }
                                                int intFolderCount = 0;
                                                try
                                                {
                                                    // A null TotalItemCount becomes 0 through
                                                    // GetValueOrDefault.
                                                    intFolderCount = folderID.Value[i].TotalItemCount.GetValueOrDefault();
                                                }
                                                catch (Exception e)
                                                {
                                                    string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                    LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.003");
                                                    try
                                                    {
                                                        intFolderCount = folderID.Value[i].TotalItemCount.GetValueOrDefault();
                                                    }
                                                    catch (Exception e2)
                                                    {
                                                        string msg2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
                                                        LogDll.WriteErrorLog(" " + msg2 + " in VC.FDFT2TO.004");
                                                        continue;
                                                    }
                                                }
                                                // Besides the count, the node carries the user's
                                                // address as its eleventh argument, the Graph folder
                                                // Id as the fourteenth and the user Id as the
                                                // fifteenth.
                                                Node dirTree2 = new Node(folderID.Value[i].DisplayName + ConstantsDll.OPEN_PAREN + intFolderCount + ConstantsDll.CLOSE_PAREN, folderID.Value[i].DisplayName, folderID.Value[i].DisplayName, checkNodeCount, PrevNodeCount, 1, 0, intFolderCount, 0, folderID.Value[i].DisplayName, EmailAddNameStr, "", 0, folderID.Value[i].Id, user.Id);

                                                if (dirTree2 == null)
                                                {
                                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + folderID.Value[i].DisplayName + " Memory allocation error in VC.FDFT2.003");
                                                    return 1;
                                                }
                                                dirTree2.State = 2;

                                                dirTree2.Parent = tempTree;
                                                tempTree.NodeList.Add(dirTree2);
                                                PrevNodeCount = checkNodeCount;
                                                checkNodeCount++;

                                                BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                                // checkNodeCount is passed by ref, so any numbers
                                                // GetSourceSubDirAdmin consumes carry over to the
                                                // next sibling created here.
                                                GetSourceSubDirAdmin(folderID.Value[i].Id, folderID.Value[i].DisplayName, "", ref checkNodeCount, dirTree2, user.Id, EmailAddNameStr);
                                            }
                                            if (string.IsNullOrEmpty(folderID.OdataNextLink)) { break; }
                                            try
                                            {
                                                // The next page comes from the exporter, given the
                                                // current page and the user Id. A null result or an
                                                // exception ends this user's folder paging; an
                                                // exception is logged as VC.FDFT2TO.007.
                                                folderID = Task.Run(async () => await Constants.exporter.GetMailFolsersRootNextPageAdmin(folderID, result.Id)).GetAwaiter().GetResult();
                                                if (folderID == null) { break; }
                                            }
                                            catch (Exception e)
                                            {
                                                string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.007");
                                                break;
                                            }
                                        }
                                        // tmpTree starts at the user node and becomes the Contacts
                                        // node once that node is made, so contact folders nest
                                        // under it. If the root contacts call fails, they attach
                                        // to the user node instead.
                                        var tmpTree = TreeNode;
                                        try
                                        {
                                            int allContactsCount = 0;
                                            ContactCollectionResponse contactsListResp = null;
                                            try { contactsListResp = Task.Run(async () => await Constants.exporter.GetContactsFromRootAdminRead(result.Id)).GetAwaiter().GetResult(); }
                                            catch (Exception e) { string msg = string.Format(ConstantsDll.ERROR_FORMAT, e); LogDll.WriteErrorLog(" " + msg + " in VC.1.040090"); }
                                            if (contactsListResp != null)
                                            {
                                                // The break makes this run at most once, so it acts
                                                // as a null check on Value. The explicit int cast of
                                                // OdataCount throws if the response carries no
                                                // count, and the catch below logs that as
                                                // VC.FDFT2TO.021.
                                                while (contactsListResp.Value != null)
                                                {
                                                    allContactsCount = allContactsCount + (int)contactsListResp.OdataCount;
                                                    break;
                                                }
                                                string ReturnStr = "";
                                                ReturnStr = "Contacts" + ConstantsDll.OPEN_PAREN + allContactsCount + ConstantsDll.CLOSE_PAREN;
                                                try
                                                {
                                                    // The root contacts node uses the fixed Id "Con0".
                                                    // Contact-folder nodes use "Con" plus the Graph
                                                    // folder Id, and calendar nodes follow the same
                                                    // pattern with "Cal".
                                                    Node customNode = new Node(ReturnStr, "Contacts", "Contacts", 0, 0, 1, 0, allContactsCount, 0, "Contacts", EmailAddNameStr, "", 0, "Con0", user.Id);

                                                    if (customNode == null)
                                                    {
                                                        return 1;
                                                    }
                                                    customNode.State = 2;

                                                    customNode.Parent = tmpTree;
                                                    tmpTree.NodeList.Add(customNode);
                                                    tmpTree = customNode;
                                                }
                                                catch (Exception e)
                                                {
                                                    BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                                    string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                    LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.013");

                                                    // A failure here ends the whole method with 1, so
                                                    // later users are not listed.
                                                    return 1;
                                                }
                                                BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                            }

                                            BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                        }
                                        catch (Exception e)
                                        {
                                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.021");
                                        }
                                        ContactFolderCollectionResponse contactFolders = null;
                                        try
                                        {
                                            // A failure is logged and leaves contactFolders null,
                                            // which skips the contact-folder nodes.
                                            contactFolders = Task.Run(async () => await Constants.exporter.GetContactsFoldersRootAdmin(result.Id)).GetAwaiter().GetResult();
                                        }
                                        catch (Exception e)
                                        {
                                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.02103");
                                        }

                                        if (contactFolders != null)
                                        {
                                            // Pages through contact folders. For each folder, a
                                            // separate call reads its contacts only to take
                                            // OdataCount for the label.
                                            while (contactFolders.Value != null)
                                            {
                                                if (Tab2StopFlag == 1) { break; }
                                                foreach (ContactFolder folder in contactFolders.Value)
                                                {
                                                    if (Tab2StopFlag == 1) { break; }
                                                    int intCount = 0;
                                                    ContactCollectionResponse contactsList = null;
                                                    try
                                                    {
                                                        contactsList = Task.Run(async () => await Constants.exporter.GetContactsFromFoldersAdminRead(folder.Id, result.Id)).GetAwaiter().GetResult();
                                                        // A null contacts response skips this folder without
                                                        // creating a node.
                                                        if (contactsList == null) { continue; }
                                                    }
                                                    catch (Exception e) { string msg = string.Format(ConstantsDll.ERROR_FORMAT, e); LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.021067"); }
                                                    if (contactsList != null)
                                                    {
                                                        while (contactsList.Value != null)
                                                        {
                                                            if (Tab2StopFlag == 1) { break; }
                                                            // Runs at most once. For example, an OdataCount of 7
                                                            // gives a label of DisplayName + OPEN_PAREN + 7 +
                                                            // CLOSE_PAREN.
                                                            intCount = intCount + (int)contactsList.OdataCount;
                                                            break;
                                                        }
                                                        // Folders named exactly "Contacts" get no node of
                                                        // their own, because the node built above already
                                                        // carries that name.
                                                        if (folder.DisplayName != "Contacts")
                                                        {
                                                            string ReturnStr = "";
                                                            ReturnStr = folder.DisplayName + ConstantsDll.OPEN_PAREN + intCount + ConstantsDll.CLOSE_PAREN;
                                                            try
                                                            {
                                                                Node customNode = new Node(ReturnStr, folder.DisplayName, folder.DisplayName, 0, 0, 1, 0, intCount, 0, folder.DisplayName, EmailAddNameStr, "", 0, "Con" + folder.Id, user.Id);

                                                                if (customNode == null)
                                                                {
                                                                    return 1;
                                                                }
                                                                customNode.State = 2;

                                                                customNode.Parent = tmpTree;
                                                                tmpTree.NodeList.Add(customNode);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.021");
                                                                BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                                                // This failure returns 1 and ends the listing of
                                                                // every remaining user, unlike the per-folder
                                                                // catches in the EWS walks.
                                                                return 1;
                                                            }
                                                        }
                                                    }
                                                }
                                                if (string.IsNullOrEmpty(contactFolders.OdataNextLink)) { break; }
                                                // An exception from this call is not caught here. It
                                                // reaches the empty catch around the user's block,
                                                // and the loop moves on to the next user.
                                                contactFolders = Task.Run(async () => await Constants.exporter.GetContactsFoldersRootNextPageAdmin(contactFolders, result.Id)).GetAwaiter().GetResult();
                                                if (contactFolders == null) { break; }
                                            }
                                        }
                                        BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                        // Returns 0, the only result other than 1, when a stop was
                                        // requested. The queued refresh shows what was built so
                                        // far.
                                        if (Tab2StopFlag == 1) { BeginInvokeOnMainThread(() => { RefreshTab2(); }); return 0; }
                                        Node calendarFoldersNode = null;
                                        try
                                        {
                                            // My Calendars is created even when no calendars are
                                            // found. It is attached to tempTree, the user node,
                                            // not to the Contacts node.
                                            calendarFoldersNode = new Node("My Calendars", "My Calendars", "My Calendars", 0, 0, 1, 0, 0, 0, "My Calendars", EmailAddNameStr, "", 0, "Cal0", user.Id);

                                            if (calendarFoldersNode == null)
                                            {
                                                return 1;
                                            }
                                            calendarFoldersNode.State = 2;

                                            calendarFoldersNode.Parent = tempTree;
                                            tempTree.NodeList.Add(calendarFoldersNode);
                                        }
                                        catch (Exception e)
                                        {
                                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.0025");

                                            return 1;
                                        }
                                        // Second stop checkpoint. It also returns 0, leaving an
                                        // empty My Calendars node.
                                        if (Tab2StopFlag == 1) { BeginInvokeOnMainThread(() => { RefreshTab2(); }); return 0; }
                                        var tmpTree2 = calendarFoldersNode;
                                        try
                                        {
                                            int intCount = 0;
                                            CalendarCollectionResponse calendersCollection = null;
                                            // A failure is logged and leaves the collection null,
                                            // so My Calendars stays without children.
                                            try { calendersCollection = Task.Run(async () => await Constants.exporter.GetCalendarFoldersRootAdmin(result.Id)).GetAwaiter().GetResult(); }
                                            catch (Exception e) { string msg = string.Format(ConstantsDll.ERROR_FORMAT, e); LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.0025098"); }
                                            if (calendersCollection != null)
                                            {
                                                while (calendersCollection.Value != null)
                                                {
                                                    if (Tab2StopFlag == 1) { break; }
                                                    foreach (Calendar calendarFolder in calendersCollection.Value)
                                                    {
                                                        if (Tab2StopFlag == 1) { break; }
                                                        intCount = 0;
                                                        string ReturnStr = "";
                                                        // intCount is reset for each calendar, so the label
                                                        // starts as Name + OPEN_PAREN + 0 + CLOSE_PAREN and
                                                        // is replaced once the events are counted.
                                                        ReturnStr = calendarFolder.Name + ConstantsDll.OPEN_PAREN + intCount + ConstantsDll.CLOSE_PAREN;
                                                        Node ostTreeNode = null;
                                                        try
                                                        {
                                                            // The node is added before its events are read, so a
                                                            // later failure in the event call still leaves it in
                                                            // the tree with a count of 0.
                                                            ostTreeNode = new Node(ReturnStr, calendarFolder.Name, calendarFolder.Name, 0, 0, 1, 0, intCount, 0, calendarFolder.Name, EmailAddNameStr, "", 0, "Cal" + calendarFolder.Id, user.Id);

                                                            if (ostTreeNode == null)
                                                            {
                                                                return 1;
                                                            }
                                                            ostTreeNode.State = 2;

                                                            ostTreeNode.Parent = tmpTree2;
                                                            tmpTree2.NodeList.Add(ostTreeNode);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.030");

                                                            return 1;
                                                        }

                                                        EventCollectionResponse calendarsList = null;
                                                        try { calendarsList = Task.Run(async () => await Constants.exporter.GetCalendarsFromFoldersAdminRead(calendarFolder.Id, result.Id)).GetAwaiter().GetResult(); }
                                                        catch (Exception e) { string msg = string.Format(ConstantsDll.ERROR_FORMAT, e); LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.03009"); }
                                                        if (calendarsList != null)
                                                        {
                                                            // Runs at most once. If the events call returns an
                                                            // OdataCount of 12, intCount becomes 12 and the Name
                                                            // and fileCount of the node already in the tree are
                                                            // overwritten before a refresh is queued.
                                                            while (calendarsList.Value != null)
                                                            {
                                                                if (Tab2StopFlag == 1) { break; }
                                                                intCount = intCount + (int)calendarsList.OdataCount;
                                                                ReturnStr = calendarFolder.Name + ConstantsDll.OPEN_PAREN + intCount + ConstantsDll.CLOSE_PAREN;
                                                                ostTreeNode.Name = ReturnStr;
                                                                ostTreeNode.fileCount = intCount;
                                                                BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // The next calendar page follows the same next-link
                                                    // pattern. The refresh and continue return to the
                                                    // top of the while loop.
                                                    if (string.IsNullOrEmpty(calendersCollection.OdataNextLink)) { break; }
                                                    calendersCollection = Task.Run(async () => await Constants.exporter.GetCalendarFoldersRootNextPageAdmin(calendersCollection, result.Id)).GetAwaiter().GetResult();
                                                    if (calendersCollection == null) { break; }
                                                    BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                                    continue;
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.031");

                                            // Any failure in the calendar block, including a
                                            // missing OdataCount, ends the method with 1.
                                            return 1;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // An empty OdataNextLink ends the user listing. A failing next-page call
                        // is logged and also ends it, and the method returns 1.
                        if (string.IsNullOrEmpty(users.OdataNextLink)) { break; }
                        try
                        {
                            users = Task.Run(async () => await Constants.exporter.GetUsersNextAdmin(users)).GetAwaiter().GetResult();
                            if (users == null) { break; }
                        }
                        catch (Exception e)
                        {
                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.007");
                            break;
                        }
                    }
                }
                //EWS of on-permise
                else
                {
                    try
                    {
                        // This branch builds neither ClientSource nor mailboxInfoSource, so both
                        // must already be set. This ListItems call has no catch of its own, so its
                        // failure skips the whole folder walk and is logged as VC.FDFT2TEWS002.
                        uriContactsList = ClientSource.ListItems(mailboxInfoSource.ContactsUri);
                        // Passed to CheckSubFolder only for the mailbox walk; the public-folder
                        // walk passes an empty literal.
                        string FoldersToBeExcludedFromMigration = "";

                        string folderURI = mailboxInfoSource.RootUri;
                        ExchangeFolderInfo folderInfo = ClientSource.GetFolderInfo(folderURI);
                        ExchangeFolderInfoCollection folderInfoCol = ClientSource.ListSubFolders(folderInfo);
                        var tempTree = nodeTree;
                        long checkNodeCount = 102, PrevNodeCount = 0;
                        // Repeats the first branch's mailbox loop node for node, with the same
                        // numbering from 102, and differs only in the exclusion string passed on.
                        foreach (ExchangeFolderInfo fileInfo2 in folderInfoCol)
                        {
                            try
                            {
                                if (Tab2StopFlag == 1) { break; }
                                var tempTree4 = tempTree;
                                Node dirTree2 = new Node(fileInfo2.DisplayName + ConstantsDll.OPEN_PAREN + fileInfo2.TotalCount + ConstantsDll.CLOSE_PAREN, fileInfo2.DisplayName, fileInfo2.DisplayName, checkNodeCount, PrevNodeCount, 1, 0, fileInfo2.TotalCount, 0, fileInfo2.DisplayName, "", "", 0, "", "");

                                if (dirTree2 == null)
                                {
                                    NSAlert alert = new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Critical,
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                        MessageText = "Memory allocation error during dir2 Tree creation."
                                    };
                                    alert.RunModal();
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + fileInfo2.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                    return 1;
                                }
                                dirTree2.State = 2;

                                dirTree2.Parent = tempTree4;
                                tempTree4.NodeList.Add(dirTree2);
                                PrevNodeCount = checkNodeCount;
                                checkNodeCount++;

                                BeginInvokeOnMainThread(() => { RefreshTab2(); });

                                ExchangeFolderInfoCollection folderInfoCol2 = ClientSource.ListSubFolders(fileInfo2);
                                CheckSubFolder(fileInfo2.DisplayName, dirTree2, null, ClientSource, folderInfoCol2, 0, FoldersToBeExcludedFromMigration);
                            }
                            catch { }
                        }

                        //Public Folders
                        try
                        {
                            // The public-folder walk has its own try, so failing to reach
                            // ConstantsDll.EIGHT leaves the mailbox folders in place without any
                            // log entry.
                            folderURI = ConstantsDll.EIGHT;
                            folderInfo = ClientSource.GetFolderInfo(folderURI);
                            ExchangeFolderInfoCollection folderInfoCol3 = ClientSource.ListSubFolders(folderInfo);
                            tempTree = nodeTree;
                            checkNodeCount = 102;
                            PrevNodeCount = 0;
                            int PubFoldersFlag = 0;
                            Node PubFolderMainNode = null;
                            foreach (ExchangeFolderInfo fileInfo3 in folderInfoCol3)
                            {
                                try
                                {
                                    PubFoldersFlag++;
                                    if (PubFoldersFlag == 1)
                                    {
                                        PubFolderMainNode = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, checkNodeCount, PrevNodeCount, 1, 0, 0, 2, ConstantsDll.TENTWOSIX, "", "", 0, "", "");
                                        PubFolderMainNode.State = 2;
                                        PubFolderMainNode.Parent = tempTree;
                                        tempTree.NodeList.Add(PubFolderMainNode);
                                    }

                                    if (Tab2StopFlag == 1) { break; }
                                    // Here the third argument is ConstantsDll.NINEEIGHT prefixed
                                    // to the name, whereas the first branch passes the bare
                                    // DisplayName.
                                    Node dirTree3 = new Node(fileInfo3.DisplayName + ConstantsDll.OPEN_PAREN + fileInfo3.TotalCount + ConstantsDll.CLOSE_PAREN, fileInfo3.DisplayName, ConstantsDll.NINEEIGHT + fileInfo3.DisplayName, checkNodeCount, PrevNodeCount, 1, 0, fileInfo3.TotalCount, 1, fileInfo3.DisplayName, "", "", 0, "", "");

                                    if (dirTree3 == null)
                                    {
                                        NSAlert alert = new NSAlert()
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            MessageText = "Memory allocation error during dir2 Tree creation."
                                        };
                                        alert.RunModal();
                                        LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + fileInfo3.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                        return 1;
                                    }
                                    dirTree3.State = 2;
                                    dirTree3.Parent = PubFolderMainNode;
                                    PubFolderMainNode.NodeList.Add(dirTree3);
                                    PrevNodeCount = checkNodeCount;
                                    checkNodeCount++;

                                    BeginInvokeOnMainThread(() => { RefreshTab2(); });

                                    ExchangeFolderInfoCollection folderInfoCol4 = ClientSource.ListSubFolders(fileInfo3);
                                    // As in the first branch, level 1 marks this subtree as public
                                    // folders, and any exception is swallowed per folder.
                                    CheckSubFolder(fileInfo3.DisplayName, dirTree3, null, ClientSource, folderInfoCol4, 1, "");
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                    catch (Exception e)
                    {
                        string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TEWS002");
                    }
                }
            }
            catch (Exception e)
            {
                string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                // Catches anything the branches above did not handle, such as a failure to create
                // the EWS client. The method then falls through to return 1.
                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TEWS001");
            }

            // Reached after normal completion, after a stop in either EWS walk and after logged
            // failures alike, so the result does not distinguish them.
            return 1;
        }
    }
}
