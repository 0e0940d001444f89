/*
 * Signs in to the source and target accounts through Aspose.Email's Graph client and supplies the
 * AppKit data sources and delegates for the file list, the folder tree and the per-folder count
 * tables. Each login keeps its token provider and client in static ConstantsDll fields for later
 * code, and returns only 0 on success or 1 on failure. Each flat table pairs a data source that
 * owns a List, whose Count is the row count, with a delegate that reads the same list by column
 * title. The tree pair shares Node objects whose State is 1 off, 2 on or 3 mixed. A checkbox click
 * rewrites states down the subtree and then reloads the outline.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Net.Mail;
using Foundation;
using AppKit;
using CoreGraphics;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Graph;
using Aspose.Email.Clients.Exchange.WebService;
using Dropbox.Api;
using Dropbox.Api.Files;
using MailBee.ImapMail;
using MailBee.Mime;
using MailBee;
using System.Diagnostics;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
		/// <summary>
		/// The three directory callbacks share one shape and differ only in a trailing user or
		/// delimiter string. Pid is passed by ref, so a callee can change the caller's counter in
		/// place.
		/// </summary>
		public delegate void RefreshNode();
		public delegate void UpdateTab4Status();
		public delegate void getDir(string dir, string root, string superRoot, ref Int64 Pid, Node nn);
		public delegate void getSubDir(string dir, string root, string superRoot, ref Int64 Pid, Node nn, string user);
		public delegate void getSubDirMailBee(string dir, string root, string superRoot, ref Int64 Pid, Node nn, string delimiter);

		/// <summary>
		/// Copies Tab1SourceEmail into ConstantsDll.EML and fills AccessParameters from
		/// ConstantsDll values. It then stores a GraphTokenProvider and the client from
		/// GraphClient.GetClient in ConstantsDll.tokenProvider and ConstantsDll.client. It returns
		/// 1 only if building these throws.
		/// </summary>
		private async Task<int> Tab1EWSLogin1()
		{
			try
			{
				try { ConstantsDll.EML = ConstantsDll.folderEmailId = Tab1SourceEmail; } catch { }

				
				AccessParameters ap = new AccessParameters();
				ap.TenantId = ConstantsDll.DT;            
				ap.ClientId = ConstantsDll.DC;       
				ap.ClientSecret = ConstantsDll.TC;   
				ap.UserId = "";

				ConstantsDll.iAsyncThreadRet = 0;

				ConstantsDll.tokenProvider = new GraphTokenProvider(ap);
				ConstantsDll.client = GraphClient.GetClient(ConstantsDll.tokenProvider, ap.TenantId);
				// This first ListFolders call runs against the Users resource. Any exception from
				// it is swallowed, so a failing call still leaves the stored client in place and
				// returns 0.
				try { ConstantsDll.client.Resource = ResourceType.Users; ConstantsDll.client.ResourceId = ""; ConstantsDll.client.ListFolders(); } catch { }
				Constants.exporter.RefreshGraphSourceToken("");
				return 0;
			}
			catch (Exception ex)
			{
				String StrLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + StrLog + " in VC.T1EL1.01");
				return 1;
			}
		}

		/// <summary>
		/// Works like Tab1EWSLogin1 for the target side. It copies EWSEmail into
		/// ConstantsDll.EMLTAR, uses GraphTokenProviderTar, and stores into tokenProviderTar and
		/// clientTar, so the source client is never touched.
		/// </summary>
		private async Task<int> Tab1EWSLogin2()
		{
			try
			{
				try { ConstantsDll.EMLTAR = EWSEmail; } catch { }

				AccessParameters apTar = new AccessParameters();
				apTar.TenantId = ConstantsDll.DT;        
				apTar.ClientId = ConstantsDll.DC;       
				apTar.ClientSecret = ConstantsDll.TC;  
				apTar.UserId = "";

				ConstantsDll.iAsyncThreadRet = 0;

				ConstantsDll.tokenProviderTar = new GraphTokenProviderTar(apTar);
				ConstantsDll.clientTar = GraphClient.GetClient(ConstantsDll.tokenProviderTar, apTar.TenantId);
				try { ConstantsDll.clientTar.Resource = ResourceType.Users; ConstantsDll.clientTar.ResourceId = ""; ConstantsDll.clientTar.ListFolders(); } catch { }
				Constants.exporter.RefreshGraphTarToken("");
				return 0;
			}
			catch (Exception ex)
			{
				String StrLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + StrLog + " in VC.T1EL1.01");
				return 1;
			}
        }
    }

	public class Tab1Table
	{
        public String Title { get; set; } = "";

		public Tab1Table()
		{
		}

		public Tab1Table(string title)
		{
            Title = title;
		}
	}

	public class Tab1TableDataSource : NSTableViewDataSource
	{
		public List<Tab1Table> Tab1TableList = new List<Tab1Table>();

		public Tab1TableDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView) => Tab1TableList.Count;
    }

    public class Tab1TableDelegate : NSTableViewDelegate
    {
		private const string CellIdentifier = "ProdCell";
		/// <summary>
		/// Shared with the data source so that table row indexes map straight into Tab1TableList.
		/// It stays null if the parameterless constructor is used.
		/// </summary>
		private Tab1TableDataSource DataSource;

		public Tab1TableDelegate()
		{
		}

		public Tab1TableDelegate(Tab1TableDataSource datasource)
		{
            DataSource = datasource;
		}

		public override bool ShouldSelectRow(NSTableView tableView, nint row) => true;

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
            // MakeView hands back a recycled cell with this identifier when one exists. Otherwise
            // a new cell is built and tagged with the same identifier so that later calls can
            // reuse it.
            NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            if (view == null)
			{
                view = new NSTextField();
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = false;
                view.Selectable = false;
                view.Editable = false;
				view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			}

			// Only the column titled "Files/ Folders" is filled. The full Title is repeated as a
			// tooltip because tail truncation can hide the end of the text.
			switch (tableColumn.Title)
			{
                case "Files/ Folders":
					view.StringValue = DataSource.Tab1TableList[(int)row].Title;
					view.ToolTip = DataSource.Tab1TableList[(int)row].Title;
					break;
			}

			return view;
		}
	}

	/// <summary>
	/// A null item stands for the top level, which holds exactly one row, the root Node. Every
	/// other item is a Node whose children come from NodeList.
	/// </summary>
	public class Tab2TableDataSource : NSOutlineViewDataSource
	{
		protected Node tdsNode;

		public Tab2TableDataSource()
		{
		}

		public Tab2TableDataSource(Node tmpNode)
		{
			tdsNode = tmpNode;
		}

		/// <summary>
		/// For a Node the count is NodeList.Count, and any other item has no children. Exceptions
		/// are logged and treated as zero children.
		/// </summary>
		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			try
			{
				if (item == null)
				{
					return 1;
				}

				if (item is Node tmpNode)
				{
					return tmpNode.NodeList.Count;
				}

				return 0;
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TDS.GetChildrenCount");
				return 0;
			}
		}

		/// <summary>
		/// Expandability is taken from HasChildren rather than from NodeList.Count. At the top
		/// level the root's HasChildren is used, and a missing root is not expandable.
		/// </summary>
		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			try
			{
				if (item != null)
				{
					if (item is Node tmpNode)
					{
						return tmpNode.HasChildren;
					}

					return false;
				}
				else
				{
					if (tdsNode != null)
					{
						return tdsNode.HasChildren;
					}
					return false;
				}
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TDS.ItemExpandable");
                return false;
			}
		}

		public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			try
			{
				if (item == null)
				{
					return (NSString)tdsNode.Name;
				}

				if (item is Node tmpNode)
				{
					return (NSString)tmpNode.Name;
				}

				return new NSString();
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TDS.GetObjectValue");
				return (NSString)tdsNode.Name;
			}
		}

		/// <summary>
		/// The top level always yields the root, whatever childIndex is. A bad index or a non-Node
		/// item is logged and answered with the root.
		/// </summary>
		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			try
			{
				if (item == null)
				{
					return tdsNode;
				}

				return (item as Node).NodeList[(int)childIndex];
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TDS.GetChild");
				return tdsNode;
			}
		}
	}

	public class Tab2TableDelegate : NSOutlineViewDelegate
	{
		public Tab2TableDelegate()
		{
		}

		public Tab2TableDelegate(Tab2TableDataSource datasource)
		{
          
		}

        /// <summary>
        /// Walks from node up to the top. Each node gets state if every child in leaf equals state,
        /// or 3 if any child differs. Example: a parent with children 2 and 1, passed state 2,
        /// becomes 3, and the walk then repeats on its own parent.
        /// </summary>
        public void ShowAllParent(Node node, int state) 
		{
			try
			{
				if (node == null)
				{
					return;
				}

				if (node != null)
				{
					if (CheckChildCheckBoxState(node, state) == 0)
					{
						node.State = (state);
					}
					else
					{
						node.State = (3);
					}

					// This extra rule applies to the top node only. If every child is 1, the node
					// becomes 1 even after being set to 3: with children 1 and 1 and state 2, the
					// check first gives 3 and then this rule gives 1.
					if (node.Parent == null && node.HasChildren)
					{
						int ChildTempCount = 0;
						foreach (Node child in node.leaf)
						{
							if (child.State != 1)
							{
								ChildTempCount = ChildTempCount + 1;
							}
						}
						if (ChildTempCount == 0)
						{
							node.State = (1);
						}
					}

					ShowAllParent(node.Parent, state); 
				}
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TD.ShowAllParent");
			}
        }

		/// <summary>
		/// Returns 1 as soon as any child in leaf has a State other than state, and 0 otherwise. A
		/// node without children returns 0, so ShowAllParent gives such a node the passed state.
		/// Example: children 2, 2, 1 with state 2 return 1 at the third child.
		/// </summary>
		public int CheckChildCheckBoxState(Node node, int state)
		{
			try
			{
				int boolState = (state);
				int boolArrangeState = 0;
				if (node.HasChildren)
				{
					foreach (Node child in node.leaf)
					{
						if (boolState != child.State)
						{
							boolArrangeState = (1);
							break;
						}
					}
				}
				return boolArrangeState;
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TD.CheckChildCheckBoxState");
				return 0;
			}
		}

		/// <summary>
		/// Sets state depth-first on every descendant reachable through leaf, but not on node
		/// itself. The click handler uses it to push a node's new State down its subtree.
		/// </summary>
		public void ShowAllNodes(Node node, int state)
        {
			try
			{
				if (node.HasChildren)
				{
					foreach (Node child in node.leaf)
					{
						child.State = (state);
						ShowAllNodes(child, state);
					}
				}
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TD.ShowAllNodes");
			}
		}
   
        /// <summary>
        /// Climbs Parent links, starting with node itself, to the first node whose Name equals its
        /// UserEmail, and checks that node (State 2). The walk ends only at such a node, so one
        /// must exist on the path to the top.
        /// </summary>
        public void SelectParentBatchMode(Node node) 
        {
            if (node.Name == node.UserEmail)
            {
                node.State = 2;
                return;
            }
            SelectParentBatchMode(node.Parent);     
        }

		/// <summary>
		/// Builds a new cell on every call, with no reuse. Each 16-pixel row holds a checkbox at x
		/// 5, an icon at x 22 and the name at x 42. The click handler captures this NodeObj and
		/// outlineView.
		/// </summary>
		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			try
			{
				Node NodeObj = (Node)(item);
				var vw = new NSTableCellView();
				vw.TextField = new NSTextField(new CGRect(42, 0, 800, 16));
				vw.AddSubview(vw.TextField);
				vw.TextField.BackgroundColor = NSColor.Clear;
				vw.TextField.Bordered = false;
				vw.TextField.Editable = false;
                vw.TextField.Selectable = false;
				vw.TextField.StringValue = NodeObj.Name;
                vw.TextField.ToolTip = NodeObj.Name;

				var chkb = new NSButton(new CGRect(5, 0, 16, 16));
				vw.AddSubview(chkb);
				chkb.SetButtonType(NSButtonType.Switch);
				chkb.AllowsMixedState = true;
				chkb.State = GetNodeObjState(NodeObj);
				// This try covers only attaching the handler. Anything the handler throws later,
				// when the box is clicked, happens outside it.
				try
				{
					chkb.Activated += (sender, e) =>
					{
						// The toggle reads NodeObj.State, not the button: 1 becomes 2, while 2 or
						// 3 becomes 1, so a mixed box clears on click. Top-level and child nodes
						// follow the same rule. In batch mode, a newly checked node also checks
						// its matching UserEmail ancestor.
						var t1 = (NSButton)sender;
						if (NodeObj.Parent == null)
						{
							if (NodeObj.State == 1)
							{
								NodeObj.State = (2);
								if (ConstantsDll.batch_mode == 1)
								{
									SelectParentBatchMode(NodeObj);
								}
							}
							else if (NodeObj.State == 2)
							{
								NodeObj.State = (1);
							}
							else
							{
								NodeObj.State = (1);
							}
						}
						else
						{
							if (NodeObj.State == 1)
							{
								NodeObj.State = (2);
								if (ConstantsDll.batch_mode == 1)
								{
									SelectParentBatchMode(NodeObj);
								}
							}
							else if (NodeObj.State == 2)
							{
								if (NodeObj.HasChildren)
								{
									NodeObj.State = (1);
								}
								else
								{
									NodeObj.State = (1);
								}
							}
							else
							{
								NodeObj.State = (1);
							}
						}

						ShowAllNodes(NodeObj, NodeObj.State); // update node state to children objects
						// GetView rebuilds every cell from Node.State, so reloading shows the new
						// states of the clicked node and its subtree at once.
						outlineView.ReloadData();
					};
				}
				catch (Exception ex)
				{
					String StrLog = String.Format("{0} exception caught", ex);
					LogDll.WriteErrorLog(" " + StrLog + " in T2TD.GetView1");
				}

				//  IMAGE
				vw.ImageView = new NSImageView(new CGRect(22, 0, 16, 16));
				vw.AddSubview(vw.ImageView);
				// Folder.png is used when no rule below matches. An icon is set only for the
				// "Email Folders" and "Email Users" columns, so other columns keep an empty image
				// view.
				string iamgeName = "Folder.png";
				switch (tableColumn.Title)
				{
					case "Email Folders":
					// The name tests run in order on the trimmed, lowercased name, and the first
					// match wins. For example, "Inbox Notes" gets Inbox.png because "inbox" is
					// tested before "notes".
					case "Email Users":

						// Based on type of the folder or user of server we are choosing image type on runtime. 
						if (NodeObj.Name.ToLower().Trim().Contains("address book") || NodeObj.Name.ToLower().Trim().Contains("contacts") || NodeObj.Name.ToLower().Trim().Contains("blacklist")
							|| NodeObj.Name.ToLower().Trim().Contains("whitelist") || NodeObj.Name.ToLower().Trim().Contains("kontakte") || NodeObj.Name.ToLower().Trim().Contains("adressbuch")) // if folder type is contact
						{
							iamgeName = "Contact.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("calendar") || NodeObj.Name.ToLower().Trim().Contains("kalender")) // if folder type is calender
						{
							iamgeName = "Calender.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("deleted items")) // if folder type is deleted items
						{
							iamgeName = "Deleted.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("drafts")) // if folder type is draft
						{
							iamgeName = "Draft.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("inbox")) // if folder type is inbox
						{
							iamgeName = "Inbox.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("sent items")) // if folder type is sent
						{
							iamgeName = "Sent.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("notes")) // if folder type is notes
						{
							iamgeName = "Notes.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("tasks")) // if folder type is tasks
						{
							iamgeName = "Task.png";
						}
                        // These checks run after the name rules and override them, and the last
                        // one that is true wins. A node with Fid 999 and BatchModeUser 1 therefore
                        // gets user.png.
                        if (NodeObj.Fid == 99)
						{
							iamgeName = "user.png";
						}
						if (NodeObj.Fid == 999)
						{
							iamgeName = "admin.png";
						}
						if (NodeObj.BatchModeUser == 1)
						{
							iamgeName = "user.png";
						}
						vw.ImageView.Image = NSImage.ImageNamed(iamgeName);
						vw.TextField.StringValue = NodeObj.Name;
						break;
				}
 
				return vw;

			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TD.GetView2");
				return new NSOutlineView();
			}
		}


		private int GetCheckboxState(NSButton checkbox)
		{
			try
			{
				switch (checkbox.State)
				{
					case NSCellStateValue.On:
						return (2);
					case NSCellStateValue.Off:
						return (1);
					case NSCellStateValue.Mixed:
						return (3);
				}

				return (1);
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TD.GetCheckboxState");
				return (1);
			}
		}

		private NSCellStateValue GetNodeObjState(Node NodeObj)
		{
			try
			{
				switch (NodeObj.State)
				{
					case (2):
						return NSCellStateValue.On;
					case (1):
						return NSCellStateValue.Off;
					case (3):
						return NSCellStateValue.Mixed;
				}
				return NSCellStateValue.Off;
			}
			catch (Exception ex)
			{
				String StrLog = String.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + StrLog + " in T2TD.GetNodeObjState");
				return NSCellStateValue.Off;
			}
		}

		/// <summary>
		/// Appends one line to DirInfo.txt on the current user's Desktop, creating the file if
		/// needed. It returns false instead of throwing on any failure.
		/// </summary>
		public bool WriteLog(string strMessage)
		{
			try
			{
				FileStream objFilestream = new FileStream(System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/DirInfo.txt", FileMode.Append, FileAccess.Write);
				StreamWriter objStreamWriter = new StreamWriter((Stream)objFilestream);
                objStreamWriter.WriteLine(strMessage);
				objStreamWriter.Close();
				objFilestream.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	/// <summary>
	/// One row shape serves several table layouts, so what a field means depends on which column
	/// titles the table has.
	/// </summary>
	public class Tab4Table
    {
        public String FirstColumn { get; set; } = "";

		public String SecondColumn { get; set; } = "";

		public String ThirdColumn { get; set; } = "";

		public String ForthColumn { get; set; } = "";

		public String FifthColumn { get; set; } = "";

		public Tab4Table()
		{
		}

		public Tab4Table(string FirstColumn, string SecondColumn, string ThirdColumn, string ForthColumn, string FifthColumn)
		{
			this.FirstColumn = FirstColumn;
			this.SecondColumn = SecondColumn;
			this.ThirdColumn = ThirdColumn;
			this.ForthColumn = ForthColumn;
			this.FifthColumn = FifthColumn;
		}
	}

	public class Tab4TableDataSource : NSTableViewDataSource
	{
		public List<Tab4Table> Tab4TableList = new List<Tab4Table>();

		public Tab4TableDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView) => Tab4TableList.Count;
	}

    public class Tab4TableDelegate : NSTableViewDelegate
	{
		private const string CellIdentifier = "ProdCell";
		private Tab4TableDataSource DataSource;

		public Tab4TableDelegate()
		{
		}

		public Tab4TableDelegate(Tab4TableDataSource datasource)
		{
			DataSource = datasource;
		}

		public override bool ShouldSelectRow(NSTableView tableView, nint row) => true;

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				view = new NSTextField();
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = false;
				view.Selectable = false;
				view.Editable = false;
				view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			}

			// Cells are filled by column title, and an unknown title leaves the cell's text as it
			// was. Only the folder name gets a tooltip.
			switch (tableColumn.Title)
			{
				case "Folders":
					view.StringValue = DataSource.Tab4TableList[(int)row].FirstColumn;
					view.ToolTip = DataSource.Tab4TableList[(int)row].FirstColumn;
					break;
				case "Total Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].SecondColumn;
					break;
				// Converted Counts and Processed Counts both read ThirdColumn, so a table with
				// either title shows the same value.
				case "Converted Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].ThirdColumn;
					break;
				case "Processed Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].ThirdColumn;
					break;
				// ForthColumn backs Failed Counts, Att Removed, Email Id Extracted and Att
				// Extracted alike. Its meaning is set by whichever of those columns the table
				// carries.
				case "Failed Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].ForthColumn;
					break;
				case "Status":
					view.StringValue = DataSource.Tab4TableList[(int)row].FifthColumn;
					break;
				case "Att Removed":
					view.StringValue = DataSource.Tab4TableList[(int)row].ForthColumn;
					break;
				case "Email Id Extracted":
					view.StringValue = DataSource.Tab4TableList[(int)row].ForthColumn;
					break;
				case "Att Extracted":
					view.StringValue = DataSource.Tab4TableList[(int)row].ForthColumn;
					break;
			}

			return view;
		}
	}

}
