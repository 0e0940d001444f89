/*
 * Builds the folder tree shown in the second tab from one of three sources and returns
 * Constants.ZERO when it finishes or is stopped, and Constants.ONE on failure.
 * FillDataForTab2TreeO reads Office 365 mail folders, contacts and calendars through
 * Constants.exporter, blocking on each async call, and recurses into mail subfolders through
 * GetSourceSubDirO. FillDataForTab2Tree reads IMAP folders through either the MailBee client or
 * the Aspose ImapClient, chosen by iLibFlag. The fill methods clear and then grow the shared
 * nodeTree and check Tab2StopFlag between folders so a stop request ends the walk early. After
 * changes they queue RefreshTab2 on the main thread, and mail folder ids come from a running
 * counter passed by ref so each id is handed out once per fill.
 */
using System;
using AppKit;
using System.Threading.Tasks;
using Aspose.Email.Clients.Imap;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Rebuilds nodeTree from an Office 365 mailbox in three passes under the root: mail
        /// folders, then a Contacts branch, then a My Calendars branch. A stop request between
        /// passes returns Constants.ZERO and keeps the nodes already added.
        /// </summary>
        public int FillDataForTab2TreeO(){
Node nnn;
Node aa;

    // Old children are dropped first so a second fill does not duplicate top-level nodes.
    nodeTree.NodeList.Clear(); 
    nodeTree.State = Constants.TWO;

                        try
                        {
// The shared delimiter is set to '/' to match the literal separator GetSourceSubDirO uses when it
// joins folder names into paths.
MailBeeDelimeter="/";

// Mail folder ids start at 102 and are advanced by GetSourceSubDirO as it numbers subfolders; cPid
// only records the id of the latest top-level folder.
long newpid = 102;
long cPid = 0;
// Graph requests on the shared client are aimed at the user mailbox named by ConstantsDll.EML.
ConstantsDll.client.Resource = Aspose.Email.Clients.Graph.ResourceType.Users; 
ConstantsDll.client.ResourceId = ConstantsDll.EML;

Microsoft.Graph.Models.MailFolderCollectionResponse folderID = null;

                // Task.Run with GetAwaiter().GetResult() blocks until the async call finishes and
                // rethrows its exception unwrapped. A null root listing means nothing can be shown
                // and counts as failure.
                folderID = Task.Run(() => Constants.exporter.GetMailFoldersRoot()).GetAwaiter().GetResult();
                if (folderID == null)
                    return Constants.ONE;
                
                nnn = nodeTree;
                // Each pass handles one page of folders. The loop ends when a page has no next
                // link, the next-page call fails or returns null, or a stop is requested.
                while (folderID.Value != null)
                {
                    if (Tab2StopFlag == Constants.ONE)
                        break;
                    for (int x = 0; x < folderID.Value.Count; ++x)
                    {
                        try
                        {

                            if (Tab2StopFlag == Constants.ONE)
                                break;

                            // TotalItemCount is nullable, so a folder with no reported count shows
                            // 0. The second read repeats the same call and the folder is skipped
                            // only if it throws again.
                            int ii = 0;
                            try
                            {
                                ii = folderID.Value[x].TotalItemCount.GetValueOrDefault();
                            }
                            catch (Exception ex)
                            {
                                string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.003");
                                try
                                {
                                    ii = folderID.Value[x].TotalItemCount.GetValueOrDefault();
                                }
                                catch (Exception ex2)
                                {
                                    string err2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
                                    LogDll.WriteErrorLog(" " + err2 + " in VC.FDFT2TO.004");
                                    continue;
                                }
                            }

                            // Top-level node: the label is the display name followed by the count
                            // between ConstantsDll.OPEN_PAREN and CLOSE_PAREN, the id is newpid
                            // and the parent id is 0. The Graph folder id is kept on the node.
                            Node q = new Node(folderID.Value[x].DisplayName + ConstantsDll.OPEN_PAREN + ii + ConstantsDll.CLOSE_PAREN,
                                         folderID.Value[x].DisplayName,
                                             folderID.Value[x].DisplayName,
                                             newpid,
                                             0,
                                             Constants.ONE,
                                             Constants.ZERO,
                                             ii,
                                             Constants.ZERO,
                                             folderID.Value[x].DisplayName,
                                             "",
                                             "",
                                             0,
                                             folderID.Value[x].Id,"");

                            if (q == null)
                            {
                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name  + "FileInfo2: " + folderID.Value[x].DisplayName + " Memory allocation error in VC.FDFT2TO.004");
                                return Constants.ONE;
                            }

                            // Top-level folders go into nodeTree.NodeList, while GetSourceSubDirO
                            // attaches every deeper folder to its parent's leaf collection
                            // instead.
                            q.State = Constants.TWO;
                            q.Parent = nodeTree;
                            nodeTree.NodeList.Add(q);
                            cPid = newpid;
                            nnn = q;

                            // The refresh is queued on the main thread without waiting, so the
                            // walk continues while AppKit redraws.
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            // Subfolders are fetched depth-first before the next sibling. newpid
                            // is passed by ref and advanced once per subfolder, then once more
                            // here. Example: if Inbox gets 102 and has two subfolders with no
                            // children, they get 103 and 104, and the next top-level folder gets
                            // 105.
                            GetSourceSubDirO(folderID.Value[x].Id, folderID.Value[x].DisplayName, "", ref newpid, nnn);
                            newpid++;
                        }
                        catch (Exception ex)
                        {
                            // A failure on one folder is logged and the loop moves on to the next
                            // folder on the page.
                            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                               LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.006");
                        }
                    }

                    // No next link means this was the last page of root folders.
                    if (String.IsNullOrEmpty(folderID.OdataNextLink))
                        break;

                    try
                    {
                        folderID = Task.Run(() => Constants.exporter.GetMailFolsersRootNextPage(folderID)).GetAwaiter().GetResult();
                        if (folderID == null)
                            break;
                    }
                    catch (Exception ex)
                    {
                        string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.007");
                        break;
                    }

                }
            }
            catch(Exception ex)
            {
                string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.008");
                return Constants.ONE;
            }
                
            // A stop during the mail pass skips contacts and calendars entirely and still reports
            // success.
            if (Tab2StopFlag == Constants.ONE)
            {
                BeginInvokeOnMainThread(() =>
                {
                    RefreshTab2();
                });
                return Constants.ZERO;
            }           

// aa is where contact folders are attached. It only moves to the Contacts node once that node
// exists, so if the root contact request returns null, no Contacts node is made and contact
// folders land directly under nodeTree.
aa = nodeTree;
        try{
        int cntall =0;
        Microsoft.Graph.Models.ContactCollectionResponse result = null;

        result = Task.Run(() => Constants.exporter.GetContactsFromRootRead()).GetAwaiter().GetResult();
        if(result !=null)
        {

        // The loop body runs at most once. It either stops, or adds the first page's OdataCount
        // and breaks, so cntall is the count reported with the response rather than a sum over
        // pages. With a null Value the node is still created with 0.
        while(result.Value !=null)
        {

        if (Tab2StopFlag == Constants.ONE)
            break;

        cntall += (int)result.OdataCount;
        break;
        }
        string dName = "";
        dName = "Contacts" + ConstantsDll.OPEN_PAREN + cntall + ConstantsDll.CLOSE_PAREN;

                                        try
                                        {

                                            // The fixed Contacts node has id and parent id 0 and
                                            // is keyed 'Con0'; its count is cntall from above.
                                            Node q = new Node(dName,
                                         "Contacts",
                                             "Contacts",
                                             0,
                                             0,
                                             Constants.ONE,
                                             Constants.ZERO,
                                             cntall,
                                             Constants.ZERO,
                                             "Contacts",
                                             "",
                                             "",
                                             0,
                                             "Con0","");

                                            if (q == null)
                                            {
                                                return Constants.ONE;
                                            }

                                            q.State = Constants.TWO;
                                            q.Parent = nodeTree;
                                            nodeTree.NodeList.Add(q);

                                            aa = q;
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure here refreshes the view and ends the whole
                                            // fill with failure, before calendars are read.
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                RefreshTab2();
                                            });
                                            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.013");
                                            return Constants.ONE;
                                        }

                                    }


                                }
                                catch (Exception ex)
                                {
                                    string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.0014");
                                    return Constants.ONE;
                                }

                                BeginInvokeOnMainThread(() =>
                                {
                                    RefreshTab2();
                                });
         
            // A stop after the root contacts node skips contact folders and calendars.
            if (Tab2StopFlag == Constants.ONE)
            {
                BeginInvokeOnMainThread(() =>
                {
                    RefreshTab2();
                });
                return Constants.ZERO;
            }

try{
Microsoft.Graph.Models.ContactFolderCollectionResponse result2 = null;

                result2 = Task.Run(() => Constants.exporter.GetContactsFoldersRoot()).GetAwaiter().GetResult();
                if (result2 != null)
                {
            
               	while(result2.Value !=null)
               	{
                    if (Tab2StopFlag == Constants.ONE)
                        break;

                    // Each contact folder's count comes from a separate contacts request for that
                    // folder, read once from OdataCount in the same way as the root count.
                    foreach (var folder in result2.Value)
                    {
                        if (Tab2StopFlag == Constants.ONE)
                            break;

                        int ii = 0;

                Microsoft.Graph.Models.ContactCollectionResponse result1 = null;
                result1 = Task.Run(() => Constants.exporter.GetContactsFromFoldersRead(folder.Id)).GetAwaiter().GetResult();
                if (result1 != null)
                {
                while (result1.Value != null)
                {

                if (Tab2StopFlag == Constants.ONE)
                    break;

                ii += (int)result1.OdataCount;
                break;
                }
                                      
                     // A folder whose display name is exactly 'Contacts' is skipped, because the
                     // root Contacts node already stands for it. The others become children of aa
                     // keyed 'Con' plus the folder id. No node is added when the per-folder
                     // contact request returns null.
                     if(folder.DisplayName != "Contacts")
                     {
                        string dName = "";
                        dName = folder.DisplayName + ConstantsDll.OPEN_PAREN + ii + ConstantsDll.CLOSE_PAREN;

                        try
                        {

                            Node q = new Node(dName,
                                         folder.DisplayName,
                                             folder.DisplayName,
                                             0,
                                             0,
                                             Constants.ONE,
                                             Constants.ZERO,
                                             ii,
                                             Constants.ZERO,
                                             folder.DisplayName,
                                             "",
                                             "",
                                             0,
                                             "Con"+folder.Id,"");

                            if (q == null)
                            {
                                return Constants.ONE;
                            }

                            q.State = Constants.TWO;
                            q.Parent = aa;
                            aa.NodeList.Add(q);

                        }
                        catch (Exception ex)
                        {
                            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.021");
                           BeginInvokeOnMainThread(() =>
                            {
                                 RefreshTab2();
                            });
                            return Constants.ONE;
                        }
                    }


                    }

                    // One refresh per contact folder, whether or not a node was added for it.
                    BeginInvokeOnMainThread(() =>
                    {
                        RefreshTab2();
                    });


                    }

    // Contact folder pages are followed through their next links until a page has none or the
    // next-page call returns null.
    if (String.IsNullOrEmpty(result2.OdataNextLink))
        break;

                                    result2 = Task.Run(() => Constants.exporter.GetContactsFoldersRootNextPage(result2)).GetAwaiter().GetResult();
                                    if (result2 == null)
                                        break;

                }
            }
        }

        
        catch (Exception ex)
        {
            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
            LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.0024");
            return Constants.ONE;
        }

        BeginInvokeOnMainThread(() =>
        {
            RefreshTab2();
        });

                  
         if (Tab2StopFlag == Constants.ONE)
            {
                BeginInvokeOnMainThread(() =>
                {
                    RefreshTab2();
                });
                return Constants.ZERO;
            }

            // bb holds the My Calendars node so that each calendar can be attached under it.
            Node bb = null;

//Calender

                        try
                        {

                            // The My Calendars node is created with a count of 0 and keeps it;
                            // only the individual calendars get counts.
                            Node q = new Node("My Calendars",
                                         "My Calendars",
                                             "My Calendars",
                                             0,
                                             0,
                                             Constants.ONE,
                                             Constants.ZERO,
                                             0,
                                             Constants.ZERO,
                                             "My Calendars",
                                             "",
                                             "",
                                             0,
                                             "Cal","");

                            if (q == null)
                            {
                                return Constants.ONE;
                            }

                            q.State = Constants.TWO;
                            q.Parent = nodeTree;
                            nodeTree.NodeList.Add(q);
                            bb = q;

                        }
                        catch (Exception ex)
                        {
                            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.0025");
                            return Constants.ONE;
                        }

         if (Tab2StopFlag == Constants.ONE)
            {
                BeginInvokeOnMainThread(() =>
                {
                    RefreshTab2();
                });
                return Constants.ZERO;
            }

try{
int cntall =0;
Microsoft.Graph.Models.CalendarCollectionResponse result11 = null;

// Calendar pages are walked like the folder pages above. Calendars expose Name rather than
// DisplayName.
result11 = Task.Run(() => Constants.exporter.GetCalendarFoldersRoot()).GetAwaiter().GetResult();
if(result11 !=null)
{

    while(result11.Value !=null)
    {

        if (Tab2StopFlag == Constants.ONE)
            break;

         foreach(var folder in result11.Value)
        {
                if (Tab2StopFlag == Constants.ONE)
            break;
                
            // The node is added first with a count of 0 and relabelled once the event count
            // arrives. A calendar whose event request returns null, or returns a null Value, still
            // appears and shows 0.
            cntall =0;
        
                                                           
                        string dName = "";
                        dName = folder.Name + ConstantsDll.OPEN_PAREN + cntall + ConstantsDll.CLOSE_PAREN;

                        Node q = null;

                        try
                        {

                            // Calendar nodes are keyed 'Cal' plus the calendar id and hang under
                            // bb with id and parent id 0.
                            q = new Node(dName,
                                         folder.Name,
                                             folder.Name,
                                             0,
                                             0,
                                             Constants.ONE,
                                             Constants.ZERO,
                                             cntall,
                                             Constants.ZERO,
                                             folder.Name,
                                             "",
                                             "",
                                             0,
                                             "Cal"+folder.Id,"");

                            // Any failure while adding a calendar node ends the whole fill with
                            // failure.
                            if (q == null)
                            {
                                return Constants.ONE;
                            }

                            q.State = Constants.TWO;
                            q.Parent = bb;
                            bb.NodeList.Add(q);

                        }
                        catch (Exception ex)
                        {
                            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.030");
                            return Constants.ONE;
                        }

Microsoft.Graph.Models.EventCollectionResponse result1 = null;

                result1 = Task.Run(() => Constants.exporter.GetCalendarsFromFoldersRead(folder.Id)).GetAwaiter().GetResult();
                if (result1 != null)

               	{
               	// Runs at most once: the page's OdataCount is taken as the calendar's total, and
               	// q's label and fileCount are rewritten. A calendar with 12 events changes from
               	// showing 0 to showing 12.
               	while(result1.Value !=null)
               	{

                if (Tab2StopFlag == Constants.ONE)
                    break;
               	cntall +=(int)result1.OdataCount;

               	dName = "";

                dName = folder.Name + ConstantsDll.OPEN_PAREN + cntall + ConstantsDll.CLOSE_PAREN;

                q.Name = dName;
                q.fileCount = cntall;

                    BeginInvokeOnMainThread(() =>
                    {
                        RefreshTab2();
                    });
            break;
                }

                    }

    
        }

        // Calendar pages end when a page has no next link or the next-page call returns null.
        if (String.IsNullOrEmpty(result11.OdataNextLink))
            break;

                result11 = Task.Run(() => Constants.exporter.GetCalendarFoldersRootNextPage(result11)).GetAwaiter().GetResult();
                if (result11 == null)
                    break;

    }
}
}


 
catch (Exception ex)
    {
        string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2TO.031");
return Constants.ONE;
}

BeginInvokeOnMainThread(() =>
                    {
                        RefreshTab2();
                    });

// All three passes finished.
return Constants.ZERO;
}

/// <summary>
/// Adds every child folder of the Graph folder whose id is dir under nn, recursing depth-first into
/// each child. root is the slash-joined display path of dir, so a child Projects of Inbox gets the
/// path 'Inbox/Projects' and its own children extend that path. Pid is a shared counter: each child
/// takes the next value, while PPid keeps the value on entry, which is the id nn was created with,
/// as their parent id.
/// </summary>
public void GetSourceSubDirO(string dir, string root, string superRoot, ref long Pid,Node nn) 
{
try{
string mmName;
string tempname;
long PPid;
string newdir;
Node q;

PPid = Pid;

Microsoft.Graph.Models.MailFolderCollectionResponse folderID = null;

                // The call blocks until the child listing returns. A null listing means nn gets no
                // children.
                folderID = Task.Run(() => Constants.exporter.GetMailFoldersChild(dir)).GetAwaiter().GetResult();
                if (folderID == null)
                    return;

                while (folderID.Value != null)
                {

                    if (Tab2StopFlag == Constants.ONE)
                        break;

                    for (int x = 0; x < folderID.Value.Count; ++x)
                    {
                        try
                        {
                            if (Tab2StopFlag == Constants.ONE)
                                break;

                            int mc = ConstantsDll.ZEDL;

                            tempname = folderID.Value[x].DisplayName;
                            // A missing TotalItemCount shows as 0.
                            mc = folderID.Value[x].TotalItemCount.GetValueOrDefault();

                            mmName = "";
                            mmName = tempname + ConstantsDll.OPEN_PAREN + mc + ConstantsDll.CLOSE_PAREN;
                            // Pid is advanced before use, so the first child of a node with id 102
                            // gets 103.
                            Pid++;
                            tempname = root;
                            // The Node arguments are the label, the full slash-joined path, the
                            // parent path, the id, the parent id, the count, and finally the Graph
                            // folder id used for the recursive lookup.
                            q = new Node(mmName, tempname + "/" + folderID.Value[x].DisplayName,
                                             root,
                                             Pid,
                                             PPid,
                                             Constants.ONE,
                                             ConstantsDll.ZEDL,
                                             mc,
                                             ConstantsDll.ZEDL,
                                             tempname + "/" + folderID.Value[x].DisplayName, "", "",
                                             0,
                                             folderID.Value[x].Id, "");
                            if (q == null)
                            {
                                LogDll.WriteErrorLog(" Memory allocation error in VC.GSSDO.003");
                                return ;
                            }

                            q.State = Constants.TWO;
                            q.Parent = nn;
                            // Subfolders go into nn.leaf, not nn.NodeList.
                            nn.leaf.Add(q);
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            
                            newdir = tempname + "/" + folderID.Value[x].DisplayName;
                            // The recursion shares Pid by ref. After a child's whole subtree is
                            // numbered, the next sibling continues from the highest id used.
                            GetSourceSubDirO(folderID.Value[x].Id, newdir, "", ref Pid,q);
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            
                            

                        }
                        catch (Exception ex)
                        {
                            // A failure on one child is logged and the next child is tried.
                            // Failures deeper down are handled by the deeper call's own catch.
                            string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + err1 + " in VC.GSSD02");
                        }
                    }

                    // Child pages are requested with dir so the next page belongs to the same
                    // parent folder.
                    if (String.IsNullOrEmpty(folderID.OdataNextLink))
                        break;

                    try
                    {
                        folderID = Task.Run(() => Constants.exporter.GetMailFoldersChildNextPage(folderID, dir)).GetAwaiter().GetResult();
                        if (folderID == null)
                            break;
                    }
                    catch (Exception ex)
                    {
                        string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + err1 + " in VC.GSSD02.003");
                        break;
                    }

                }
            }
            catch (Exception ex)
            {
                // An outer failure ends only this level. The caller then carries on with its
                // remaining siblings.
                string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + err1 + " in VC.GSSD02.005");
                return;
            }
 
}

/// <summary>
/// Rebuilds nodeTree from an IMAP account using the MailBee client when iLibFlag is 1 or the Aspose
/// ImapClient when it is 2. Any other value leaves the tree cleared and returns Constants.ONE.
/// </summary>
public int FillDataForTab2Tree () 
{
Node nn;
long PidCur = 0;
long Pidprev;

    nodeTree.NodeList.Clear(); 
    nodeTree.State = Constants.TWO;

int foundLevel=0;
int pfoundLevel;
string pathtemp = "";
Node nnn;
Node node;
Node temp;

if(iLibFlag == 1)
{
	try
	{
	// Ids for new nodes start at 102 and advance by one per node across all folders.
	PidCur = 102;
	Pidprev = 0;
	// Folders come back as a collection of full names. The hierarchy is recovered by splitting
	// each name on the folder's delimiter and reusing nodes built for earlier folders.
	MailBee.ImapMail.FolderCollection fc = objMailBee.DownloadFolders();
	
	LogDll.WriteErrorLog("Folder Count :"+fc.Count.ToString());

	temp = nodeTree;
	nn = nodeTree;
	
	foreach(MailBee.ImapMail.Folder f in fc)
	{
	
	try
	{
	// The delimiter is taken from each folder as it is read, so FindNodeTree and getSubDirInfoTree
	// split with the separator the server reports.
	MailBeeDelimeter = f.Delimiter;
	
	LogDll.WriteErrorLog("Folder name :"+f.Name);
	if (Tab2StopFlag == 1)
	{
	break;
	}


	int mc = 0;
	int pfc;
	try
	{
			// The folder is selected only to read its message count; mc stays 0 if selection
			// returns false.
			if (objMailBee.SelectFolder(f.Name))
			{
				mc = objMailBee.MessageCount;
			}
	}
	catch (Exception ex)
	{
	      string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
	      LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2.001");
	      // Only closed, reset or timed-out connection errors trigger a reconnect. The client is
	      // dropped and IMAPLogin is called; a result of 1 skips this folder. Otherwise the
	      // selection is tried once more on the new connection, and a second failure skips the
	      // folder.
	      if (err1.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || err1.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || err1.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
	      {
	              try
	              {
	                   objMailBee.Disconnect();
	                   objMailBee = null;
	              }
	              catch
	              {
	              }

	         if(IMAPLogin() == 1)
		continue;

                      try
                      {
                           if (objMailBee.SelectFolder(f.Name))
                           {
                                 mc = objMailBee.MessageCount;
                           }
                      }

	              catch (Exception ex2)
	              {
	                   string err2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
	                   LogDll.WriteErrorLog(" " + err2 + " in VC.FDFT2.0010897");
	                   continue;
	               }

            }
            // An error containing ConstantsDll.FIVEEIGHT skips the folder. Other errors fall
            // through, and the folder is still added with the count gathered so far.
            if (err1.IndexOf(ConstantsDll.FIVEEIGHT) != -1)
	         continue;
	}

	// The search for already-built ancestors starts from the root each time.
	nnn = nodeTree;
	pfoundLevel = 0;
	pathtemp = f.Name;
	pfc = 0;
	// When the folder name contains ConstantsDll.TWO, the first six characters are removed before
	// the name is split. pfc records this so that ConstantsDll.TWO is put back in front of every
	// path selected on the server or stored as a node's mail path.
	if(f.Name.IndexOf(ConstantsDll.TWO,0) != -1)
	{
	pathtemp = pathtemp.Remove(0,6);
	pfc =1;
	}
	// FindNodeTree moves nnn to the deepest node that searchFolder finds for a leading part of the
	// path and sets pfoundLevel to how many leading segments matched. It returns 1 only if at
	// least the first segment matched.
	foundLevel = FindNodeTree(ref nnn,nodeTree.Name,pathtemp,ref pfoundLevel);
	// dirInfo holds the path segments. A null result aborts the whole fill with failure.
	string[] dirInfo = Constants.exporter.getSubDirInfoTree(nodeTree.Name,pathtemp,MailBeeDelimeter);
	if(dirInfo == null)
	{
	LogDll.WriteErrorLog("VC.FDFT2.002");
	return Constants.ONE;
	}

	if(foundLevel == 1)
	{
	// New nodes hang below the matched node, so its Fid is their first parent id. The segments
	// already present are rejoined into mmFullName before the missing ones are appended.
	Pidprev = nnn.Fid;
	nn = nnn;
	string mmFullName = "";
	if(pfoundLevel == 0)
	mmFullName = dirInfo[0];

	for(int y=0;y<pfoundLevel;++y)
	{
		if(y==0)
		mmFullName = dirInfo[y];
		else
		mmFullName = mmFullName+MailBeeDelimeter+dirInfo[y];
	}

	// Only the missing segments get nodes, each a child of the previous one. With '/' as the
	// delimiter, Inbox already present and the folder Inbox/Work/A, pfoundLevel is 1, so Work and
	// then A are created with the full names Inbox/Work and Inbox/Work/A.
	for(int z = pfoundLevel; z < dirInfo.Length; ++z)
	{

		mmFullName = mmFullName+MailBeeDelimeter+dirInfo[z];
		string mmName = mmFullName;
		try
			{
				mc = 0;
				// The server path gets the ConstantsDll.TWO prefix back when pfc is set. A failed
				// selection counts the folder as 0.
				if(pfc == 1)
				mmName = ConstantsDll.TWO+mmName;

				if (objMailBee.SelectFolder(mmName))
				{
					mc = objMailBee.MessageCount;
				}
			}
			catch(Exception ex)
			{
			string err = string.Format(ConstantsDll.ERROR_FORMAT, ex);
			mc=0;
			}

			string temp2 = dirInfo[z]+ConstantsDll.OPEN_PAREN+mc+ConstantsDll.CLOSE_PAREN;
			
			string mailFolderPath = mmFullName;
			if(pfc == 1)
			mailFolderPath = ConstantsDll.TWO + mailFolderPath;
			
			// The Node arguments are the label, the segment name, the full path without the
			// prefix, the id, the parent id, the count, and the server path with the prefix
			// restored.
			node = new Node(temp2, dirInfo[z],mmFullName,
			             PidCur,
			             Pidprev,
			             Constants.ONE,
			             ConstantsDll.ZEDL,
			             mc,
			             ConstantsDll.ZEDL,
			             mailFolderPath, "","",0,"","");
	
				if (node == null)
				{
				    string errorMessage = "Memory allocation error during dir2 Tree creation.";
				    NSAlert alert = new NSAlert()
				    {
				       AlertStyle = NSAlertStyle.Critical,
				       Icon = NSImage.ImageNamed(NSImageName.Caution),
				       MessageText = errorMessage
				    };
				    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name  + "FileInfo2: " + f.Name+ " Memory allocation error in VC.FDFT2.003");

				    return Constants.ONE;
				}

				node.State = Constants.TWO;
				node.Parent = nn;
				nn.NodeList.Add(node);

				// Each new node becomes the parent of the next segment, and the id counter
				// advances by one.
				Pidprev = PidCur;
				PidCur++;

				nn = node;

			}
			
		}
		else
		{

			// No part of the path matched, so a full chain of nodes is built from the root, one
			// per segment, with parent id 1 for the first.
			nn = temp;
			Pidprev = 1;
			string tempPath = "";
			int xxx=0;;
			foreach (string folder in dirInfo)
			{
				if(xxx == 0)
				tempPath = folder;
				else
				tempPath = tempPath+MailBeeDelimeter+folder;

				string mailFolderPath = tempPath;
				if(pfc == 1)
				mailFolderPath = ConstantsDll.TWO + mailFolderPath;

				try
				{
				string selectPath = tempPath;
				if(pfc == 1)
				selectPath = ConstantsDll.TWO+selectPath;
				if (objMailBee.SelectFolder(selectPath))
				{
					mc = objMailBee.MessageCount;
				}

				}
				catch(Exception ex)
				{
				      string err = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				      LogDll.WriteErrorLog(" " + err + " in VC.FDFT2T.004");
					mc=0;
				}
				xxx++;
				string nodeText1 = folder +ConstantsDll.OPEN_PAREN+mc+ConstantsDll.CLOSE_PAREN;

				
				node = new Node( nodeText1, folder, tempPath, PidCur, Pidprev, Constants.ONE, 0,
				                   mc, 0, mailFolderPath,"","",0,"","");
				if (node == null)
				{
				    string errorMessage = "Memory allocation error during dir3 Tree creation.";
				    NSAlert alert = new NSAlert()
				    {
				       AlertStyle = NSAlertStyle.Critical,
				       Icon = NSImage.ImageNamed(NSImageName.Caution),
				       MessageText = errorMessage
				    };
				    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + f.Name+ " Memory allocation error in VC.FDFT2.005");
				    return Constants.ONE;
				}

				node.State = Constants.TWO;
				node.Parent = nn;
				nn.NodeList.Add(node);

				Pidprev = PidCur;
				PidCur++;

				nn = node;
			}


		}

	// One refresh per IMAP folder.
	BeginInvokeOnMainThread(() =>
	{
	      RefreshTab2();
	});

	}
	catch(Exception ex2)
	{
	      string err2 = string.Format(ConstantsDll.ERROR_FORMAT, ex2);
	      LogDll.WriteErrorLog(" " + err2 + " in VC.FDFT2.006");

	      // Connection errors and errors containing ConstantsDll.FIVEEIGHT at folder level force a
	      // reconnect before the loop moves on to the next folder.
	      if(err2.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || err2.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || err2.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1 || err2.IndexOf(ConstantsDll.FIVEEIGHT) != -1)
	      {
                try
	         {
		      objMailBee.Disconnect();
	           objMailBee = null;
	         }
	         catch
	         {
	         }
	      
		IMAPLogin();

	      }

	}

	
	}

}
catch(Exception ex)
{
string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2.006123");
try
{
// After an outer failure the connection is closed, ignoring any error, and failure is returned.
objMailBee.Disconnect();
}
catch
{
}
return Constants.ONE;
}
try
{
// After a completed walk the MailBee connection is closed; errors while closing are ignored.
objMailBee.Disconnect();
}
catch
{
}

return Constants.ZERO;
}
else if(iLibFlag == 2)
{

try
{
long newpid = 102;;
// Aspose branch: top-level folders get ids from 102 on and all use 101 as their parent id.
long Pidroot = 101;
long cPid = 0;

ImapFolderInfo cFolderInfo = null;

foreach(ImapFolderInfo cFolderTemp in imapClient.ListFolders())
{
if (Tab2StopFlag == Constants.ONE)
{
break;
}

int mc;
cFolderInfo = null;
// A folder-info failure is swallowed. The folder is then shown with a count of 0 under its listed
// name; otherwise it uses the name and TotalMessageCount from the info.
try
{
cFolderInfo = imapClient.GetFolderInfo(cFolderTemp.Name);
}
catch
{
}

string nodeText1 = string.Empty;

if (cFolderInfo == null)
{
nodeText1 = cFolderTemp.Name + ConstantsDll.OPEN_PAREN +
0 + ConstantsDll.CLOSE_PAREN;
mc = 0;
}
else
{
nodeText1 = cFolderInfo.Name + ConstantsDll.OPEN_PAREN + 
cFolderInfo.TotalMessageCount + ConstantsDll.CLOSE_PAREN;
mc = cFolderInfo.TotalMessageCount;
}

// The status line shows the folder being read, updated on the main thread.
Tab2StatusText = cFolderTemp.Name;

BeginInvokeOnMainThread(() =>
	{
	      UpdateTab2Status();
	});

Node cNode1 = new Node( nodeText1, cFolderTemp.Name, "", newpid, Pidroot,
Constants.ONE, 0, mc, 0, 
cFolderTemp.Name, "","",0,"","");

if(cNode1 == null)
	LogDll.WriteErrorLog("Null reference for in VC.FDFT2T04");
else
{
cNode1.Parent = nodeTree;
cNode1.State = Constants.TWO;
cPid = newpid;
// newpid is advanced before the subfolder walk. GetSourceSubDir receives it by ref, so any ids it
// uses carry over to the next top-level folder.
newpid++;

// Top-level message counts are added to the running total here.
iTotMsgFilesCount += mc;

getSubDir callback = GetSourceSubDir;
callback(cFolderTemp.Name, "", "", ref newpid, cNode1,"");

// The node is attached to nodeTree only after its subfolders have been filled.
nodeTree.NodeList.Add(cNode1);

BeginInvokeOnMainThread(() =>
	{
	      RefreshTab2();
	});

}

}
}
catch(Exception ex)
{
string err1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
LogDll.WriteErrorLog(" " + err1 + " in VC.FDFT2T04");
return Constants.ONE;
}

return Constants.ZERO;
}

return Constants.ONE;
}
/// <summary>
/// Walks folder's segments from the left and looks up each growing prefix with searchFolder,
/// starting from the node found for the previous prefix. It stops at the first prefix not found. If
/// at least one segment matched, node is left on the deepest match, foundLevel counts the matched
/// segments and 1 is returned; otherwise 0 is returned and node is left null. Example with '/': for
/// A/B/C, where A and A/B are found but A/B/C is not, node ends on A/B, foundLevel is 2 and the
/// result is 1.
/// </summary>
public int FindNodeTree(ref Node node,string root,string folder,ref int foundLevel)
{
try{
string[] words = folder.Split(MailBeeDelimeter);
int j = words.Length;

int count = 0;
int i = 0;
foundLevel = 0;
Node temp =null;

string temp2 =words[i];
for(i=0;i<j;++i)
{
if(i == 0)
temp2 = words[0];
else
temp2 = temp2+ MailBeeDelimeter+words[i];

count = 0;
// Each lookup searches below the node matched for the previous prefix.
node = searchFolder(node,temp2,ref count);
if(node == null)
{
count = 0;
break;
}
else
{
temp = node;
++foundLevel;
}
}

if(foundLevel > 0)
{
// temp holds the last successful match, because node was overwritten by the failed lookup.
node = temp;
return Constants.ONE;
}
return ConstantsDll.ZEDL;
}
catch(Exception e)
{
// An exception returns 0, the same as no match, so the caller builds the full chain from the root.
string err = string.Format("{0} exception caught", e);
LogDll.WriteErrorLog(" " + err + " in VC.FNT001");
return 0;
}
}
	}
}
