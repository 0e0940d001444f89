using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using AppKit;
using CoreGraphics;
using Foundation;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        public void initFunc()
        {
            try
            {
                try
                {
                    string strHomePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    strHomePath = strHomePath + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR;


                    if (!System.IO.Directory.Exists(strHomePath))
                    {
                        Directory.CreateDirectory(strHomePath);
                    }
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF01");
                }

                try
                {
                    LogDll.CreateInfoFile();

                    Constants.exporter.RegisterSyncfusionLicense();
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF0101");
                }

                try
                {
                    //Licence Check
                    Constants.exporter.RegisterMailBeeLicense();
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF02");
                }

                //Tab1 Initalize:
                try
                {
                    Tab2DefaultFolder.State = NSCellStateValue.Off;
                    Tab2DefaultFolder.Enabled = false;

                    Tab2AdminRadio.State = NSCellStateValue.Off;
                    Tab2AdminRadio.Hidden = true;

                    Tab2Box4AdminCheck.Hidden = true;
                    bAdminFlag = false;

                    Tab2Box4ACheck.State = NSCellStateValue.Off;
                    Tab2Box4PCheck.State = NSCellStateValue.On;

                    SourceAdminFlag.State = NSCellStateValue.Off;
                    SourceAdminFlag.Hidden = true;
                    SourceAdminFlagText.Hidden = true;
                    SourceAdminFlagHelp.Hidden = true;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF0202");
                }

                try
                {
                    Tab2Box4.Hidden = true;
                    Tab2Box4EmailText.Hidden = true;
                    Tab2Box4EmailEdit.Hidden = true;
                    Tab2Box4PassText.Hidden = true;
                    Tab2Box4PassEdit.Hidden = true;
                    Tab2Box4ServerText.Hidden = true;
                    Tab2Box4ServerEdit.Hidden = true;

                    Tab2Box4AdminCheck.Hidden = true;
                    Tab2Box4ACheck.Hidden = true;
                    Tab2Box4PCheck.Hidden = true;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF020201");
                }

                try
                {
                    bResume = false;
                    Connection1AlertResponse = 0;
                    Connection1AlertFlag = true;

                    iLibFlag = 1;
                    Tab2LeftPane.Hidden = false;
                    Tab1LeftPane.Hidden = true;

                    Tab2StartBackup.Enabled = false;
                    Tab3StartBackup.Enabled = false;
                    Tab2StopButton.Enabled = false;
                    Tab3Check1.State = NSCellStateValue.Off;
                    Tab3Check1DateRangeCheck.State = NSCellStateValue.Off;
                    Tab3Check1FromCheck.State = NSCellStateValue.Off;
                    Tab3Check1ToCheck.State = NSCellStateValue.Off;
                    Tab3Check1SubCheck.State = NSCellStateValue.Off;
                    Tab3Check1CcCheck.State = NSCellStateValue.Off;
                    Tab3Check1BccCheck.State = NSCellStateValue.Off;
                    Tab3Check1BodyCheck.State = NSCellStateValue.Off;
                    Tab3Check1SizeCheck.State = NSCellStateValue.Off;

                    Tab3Check2.State = NSCellStateValue.Off;
                    Tab3Check21.State = NSCellStateValue.Off;
                    Tab3Check22.State = NSCellStateValue.Off;

                    Tab2Box2.Hidden = false;
                    Tab2Combo2.Hidden = false;
                    Tab2Combo2Label.Hidden = false;

                    Tab2Box3.Hidden = true;
                    Tab2Box3EmailText.Hidden = true;
                    Tab2Box3PassText.Hidden = true;
                    Tab2Box3PassEdit.Hidden = true;
                    Tab2Box3EmailEdit.Hidden = true;
                    EWSEmail = "";
                    EWSServer = "";
                    EWSPass = "";

                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;

                    Tab3Check1DateRangeCheck.Enabled = false;
                    EDate.Enabled = false;
                    SDate.Enabled = false;
                    EMonth.Enabled = false;
                    SMonth.Enabled = false;
                    EYear.Enabled = false;
                    SYear.Enabled = false;

                    Tab3Check1FromCheck.Enabled = false;
                    Tab3Check1FromText.Enabled = false;
                    Tab3Check1ToCheck.Enabled = false;
                    Tab3Check1ToText.Enabled = false;
                    Tab3Check1SubCheck.Enabled = false;
                    Tab3Check1SubText.Enabled = false;
                    Tab3Check1CcCheck.Enabled = false;
                    Tab3Check1CcText.Enabled = false;
                    Tab3Check1BccCheck.Enabled = false;
                    Tab3Check1BccText.Enabled = false;
                    Tab3Check1BodyCheck.Enabled = false;
                    Tab3Check1BodyText.Enabled = false;
                    Tab3Check1SizeCheck.Enabled = false;
                    Tab3Check1SizeText.Enabled = false;
                    Tab3Check1SizePopup.Enabled = false;
                    Tab3Check1SizeLabel.Enabled = false;
                    Tab3Check21.Enabled = false;
                    Tab3Check22.Enabled = false;
                    Tab3AttExtHelp.Hidden = true;

                    HideTab2TreeStatusUI();
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF02-02");
                }

                try
                {
                    Tab3Check1ToHelp.ToolTip = ConstantsDll.To_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA028");
                }

                try
                {
                    Tab3Check1FromHelp.ToolTip = ConstantsDll.From_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02801");
                }

                try
                {
                    Tab3Check1CcHelp.ToolTip = ConstantsDll.Cc_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02802");
                }

                try
                {
                    Tab3Check1BccHelp.ToolTip = ConstantsDll.Bcc_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02803");
                }

                try
                {
                    Tab3Check1BodyHelp.ToolTip = ConstantsDll.Body_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02802101");
                }

                try
                {
                    Tab3Check1SizeHelp.ToolTip = ConstantsDll.Size_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02802101");
                }

                try
                {
                    Tab3Check1SubHelp.ToolTip = ConstantsDll.Sub_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02802102");
                }

                try
                {
                    Tab3AttExtHelp.ToolTip = ConstantsDll.Att_HELP;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VWA02802102");
                }

                try
                {
                    Tab3Check1SizePopup.RemoveAllItems();
                    Tab3Check1SizePopup.AddItems(new string[] {ConstantsDll.TENTHREETHREE, ConstantsDll.TENTHREEFOUR, ConstantsDll.TENTHREEFIVE });
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.VWA12");
                }

                try
                {
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathHelp.ToolTip = ConstantsDll.TAB3_TB_HELP_TEXT;

                    SkipFile = false;
                    imapClient = null;
                    imapClientDest = null;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF03");
                }

                try
                {
                    Tab3ExtractEmailCheck.Hidden = true;
                    Tab3ExtractEmailCheck1.Hidden = true;

                    //Tab 3 Initalize:
                    fileNameExportEmail = "EmailAddress.csv";
                    filePathExportEmail = "";

                    Tab3ExtractEmailCheck.State = NSCellStateValue.Off;
                    Tab3ExtractEmailCheck1.State = NSCellStateValue.Off;
                    iSingleCsv = 0;

                    iExtractAttFlag = 0;
                }
                catch (Exception e)
                {
                    string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strEx + " in VC.IF031");
                }

                HostHideFlag = false;
                UnHideHostBox();

                //Initialize Tab1 Table View :
                Tab1DataSourceObj = new Tab1TableDataSource();

                NSTabViewItem tabViewItem = this.TabView.Item(0);
                this.TabView.Select(tabViewItem);

                //Set Default Option
                Tab2Combo.SelectItem(0);

                //Tab2 Naming Convention Combo
                Tab2Combo2.RemoveAllItems();
                Tab2Combo2.AddItem("Subject + Date (dd-mm-yyyy)");
                Tab2Combo2.AddItem("From + Subject + Date (yyyy-mm-dd)");
                Tab2Combo2.AddItem("From + Subject + Date (dd-mm-yyyy)");
                Tab2Combo2.AddItem("Date (dd-mm-yyyy) + From + Subject");
                Tab2Combo2.AddItem("Date (yyyy-mm-dd hh:mm:ss) + From + Subject");
                Tab2Combo2.AddItem("Date (yyyy-mm-dd-hhmm)");
                Tab2Combo2.AddItem("From + Date(yyyy-mm-dd-hhmm)");
                Tab2Combo2.AddItem("Date (mm-dd-yyyy) + Subject + From");
                Tab2Combo2.AddItem("Date(yyyy-mm-dd) + From + Subject");
                Tab2Combo2.AddItem("Auto Increment");
                Tab2Combo2.SelectItem(0);

                Tab2Box2.Hidden = true;

                //Tab Four
                Tab4DataSourceObj = new Tab4TableDataSource();

                StopFlag = false;

                Tab1ProgressBar.Hidden = true;
                Tab1SplitView.LayoutSubtreeIfNeeded();

                Tab1ConnectionStatusText.Hidden = true;

                Tab2WaitCursor.Hidden = true;
                ProgressValue = 0;
                Progress = 0;

                iExportType = 0;

                SelectedNamingCon = 0;

                iFileCountForDispaly = 0;

                IntermediateProgress = 0;

                DestPathField.StringValue = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                strDestFilePathTab3 = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                strExpString = " ";

                Tab2StopFlag = 0;

                strTempFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                strTempFolderLen = strTempFolder.Length;

                iTotMsgFilesCount = 0;

                iCurConvertedEMailsPerFolder = 0;

                downButton = false;

                iTab1SourceConnectionStatus = false;

                //AdminCSV
                AdminCsv.Hidden = true;
                AdminCsvL1.Hidden = true;
                AdminCsvL2.Hidden = true;
                AdminCSVHelp.Hidden = true;

                //Batch mode
                selectedSource = ConstantsDll.SMI;
                NextBatchModeEmail = "";

                Tab2BatchModeCheck.Hidden = true;
                Tab2BatchModeCheckLabel.Hidden = true;

                DestThrdPartyButton.Hidden = true;

                Tab2PdfCheck1.Hidden = true; 
                Tab2PdfCheck2Label.Hidden = true;
                Tab2PdfCheck2.Hidden = true; 
                Tab2PdfCheck3Label.Hidden = true;
                bPDFFlag = false;
                bPDFFlag1 = false;
                ConstantsDll.bPDFFlag1 = false;

                Tab2PdfCheck1.State = NSCellStateValue.Off;
                Tab2PdfCheck2.State = NSCellStateValue.Off;

                Tab3IncBackup.Hidden = true;
                bIncBackup = false;

                Tab1Host.StringValue = "";
                Tab1Port.StringValue = ConstantsDll.IMAP_PORT;
                ConstantsDll.bBatModeIMAPFlag = true;

                if (strProductType == "2")
                {
                    Tab1BatchModeCheck.Hidden = true;
                    Tab1BatchModeCheckLabel.Hidden = true;
                    ConstantsDll.bBatModeIMAPFlag = true;
                }
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.initFunc2 func");
            }
        }

        public override void ViewDidLoad()
        {
            try
            {
                nodeTree = new Node("Root", "Root", "Root", 101, 0, 0, 0, 0, 0, "", "", "", 0, "", "");

                nodeTreeRoot = nodeTree; // keep a root

                nodeTree.Parent = null;
                nodeTree.State = 2;
                // Do any additional setup after loading the view.
                base.ViewDidLoad();
                PostActivation(); // the edition first: initFunc reads strProductType
                initFunc();
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.ViewDidLoad func");
            }
        }

        public void SetWindowTitle(string strTitle)
        {
            try
            {
                View.Window.MakeKeyAndOrderFront(this);
                View.Window.Title = strTitle;
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.SetWindowTitle func");
            }
        }

        public void HideTab2TreeStatusUI()
        {
            Tab2StopButton.Hidden = true;
            Tab2WaitCursor.Hidden = true;
            Tab2WaitMessage.Hidden = true;
            Tab2WaitMessage2.Hidden = true;
        }

        public void UnHideTab2TreeStatusUI()
        {
            Tab2StopButton.Hidden = false;
            Tab2WaitCursor.Hidden = false;
            Tab2WaitMessage.Hidden = false;
            Tab2WaitMessage2.Hidden = false;
        }

        public void UserDefinedExt()
        {
            try
            {
                UserExtList.Clear();

                string userEnterdExt = Tab3AttUserDefinedExtCheckEdit.StringValue;

                int i = -1;
                i = userEnterdExt.LastIndexOf(ConstantsDll.TWOFOUR);

                while ( i != -1)
                {
                    string sTemp0 = userEnterdExt.Substring(i+1);

                    UserExtList.Add(sTemp0);
                    FilterExt.Add(userEnterdExt);

                    userEnterdExt = userEnterdExt.Remove(i);
                    i = userEnterdExt.LastIndexOf(ConstantsDll.TWOFOUR);
                }

                UserExtList.Add(userEnterdExt);
                FilterExt.Add(userEnterdExt);
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in UDE01");
            }
        }

        public bool GetAttSettings()
        {
            try
            {
                if (Tab3AttCheck.State == NSCellStateValue.On)
                {
                    bFilter5 = true;
                }
                else
                {
                    bFilter5 = false;
                }

                bool bExtSelected = false;

                if (bFilter5)
                {
                    if (Tab3AttExtCheck.State == NSCellStateValue.On)
                    {
                        bFilter6 = true;

                        if (Tab3AttDocCheck.State == NSCellStateValue.On)
                        {
                            bFilter61 = true;
                            bExtSelected = true;
                            FilterExt.Add(ConstantsDll.SIXTHREE);
                            FilterExt.Add(ConstantsDll.SIXFOUR);
                        }
                        else
                        {
                            bFilter61 = false;
                            bExtSelected = false;
                        }

                        if (Tab3AttXlsCheck.State == NSCellStateValue.On)
                        {
                            bFilter62 = true;
                            bExtSelected = true;
                            FilterExt.Add(ConstantsDll.SIXFIVE);
                            FilterExt.Add(ConstantsDll.SIXSIX);
                        }
                        else
                        {
                            bFilter62 = false;
                        }

                        if (Tab3AttPdfCheck.State == NSCellStateValue.On)
                        {
                            bFilter63 = true;
                            bExtSelected = true;
                            FilterExt.Add(ConstantsDll.SIXSEVEN);
                        }
                        else
                        {
                            bFilter63 = false;
                        }

                        if (Tab3AttUserDefinedExtCheck.State == NSCellStateValue.On)
                        {
                            if (Tab3AttUserDefinedExtCheckEdit.StringValue.Length > 0)
                            {
                                bExtSelected = true;
                                bFilter64 = true;
                                UserDefinedExt();
                            }
                            else
                            {
                                bFilter64 = false;
                            }
                        }
                        else
                        {
                            bFilter64 = false;
                        }

                        if (!bExtSelected)
                        {
                            var alert = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = ConstantsDll.SIXEIGHT,
                                MessageText = ConstantsDll.SEVENTY,
                                Icon = NSImage.ImageNamed(NSImageName.Caution)
                            };
                            alert.RunModal();
                            iErrorFlag = 6;
                            return false;
                        }
                    }
                    else
                    {
                        bFilter6 = false;
                    }

                    if (Tab3AttSizeCheck.State == NSCellStateValue.On)
                    {
                        bFilter7 = true;
                        string strSize = Tab3AttSizeEdit.StringValue;

                        if (strSize.Length <= 0)
                        {
                            var alert = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = ConstantsDll.SIXNINE,
                                MessageText = ConstantsDll.SEVENTY,
                                Icon = NSImage.ImageNamed(NSImageName.Caution)
                            };
                            alert.RunModal();
                            bFilter71 = false;
                            iErrorFlag = 71;
                            return false;
                        }

                        try
                        {
                            char[] chArr = ConstantsDll.chArrDll;
                            if (strSize.ToUpper().IndexOfAny(chArr) > -1)
                            {
                                var alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    InformativeText = ConstantsDll.SIXNINE,
                                    MessageText = ConstantsDll.SEVENONE,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                                };
                                alert.RunModal();
                                bFilter71 = false;
                                iErrorFlag = 71;
                                return false;
                            }

                            double dSize = double.Parse(strSize);
                            dTab3AttSizeCheckDouble1 = dSize;
                            bFilter71 = true;
                        }
                        catch (Exception e)
                        {
                            string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog(" " + strEx + " in VC.GAS.001");
                            dTab3AttSizeCheckDouble1 = 0;
                            bFilter71 = false;
                        }
                    }
                    else
                    {
                        bFilter7 = false;
                    }

                    if (selectedSource != ConstantsDll.ONEONEONE)
                    {
                        if (Tab3AttSaveCheck.State == NSCellStateValue.On)
                        {
                            bFilter8 = true;
                        }
                        else
                        {
                            bFilter8 = false;
                        }
                    }
                    else
                    {
                        bFilter8 = false;
                    }
                }
                else
                {
                    bFilter6 = false;
                    bFilter7 = false;
                    bFilter8 = false;
                }

                return true;
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.GAS.002");
                return false;
            }
        }

        public void ShowHostBoxForExchangeServer()
        {
            HostHideFlag = false;
            Tab1Host.Hidden = true;
            HostExServer.Hidden = false;
            HostTextExSer.Hidden = false;

            Tab1Port.Hidden = true;
            Tab1HostHelp.Hidden = true;
            Tab1Box2HostText.Hidden = true;
            Tab1Box2PortText.Hidden = true;

            Tab1HostBox.Hidden = false;

            Tab1EmailText.StringValue = ConstantsDll.TENTWOONE;

        }

        public void HideHostBox()
        {
            HostHideFlag = true;
            Tab1Host.Hidden = true;
            Tab1Port.Hidden = true;
            Tab1HostHelp.Hidden = true;
            Tab1Box2HostText.Hidden = true;
            Tab1Box2PortText.Hidden = true;

            Tab1HostBox.Hidden = true;

            HostExServer.Hidden = true;
        }

        public void UnHideHostBox()
        {
            HostHideFlag = false;
            Tab1Host.Hidden = false;
            Tab1Port.Hidden = false;
            Tab1HostHelp.Hidden = false;
            Tab1Box2HostText.Hidden = false;
            Tab1Box2PortText.Hidden = false;

            Tab1HostBox.Hidden = false;

            HostExServer.Hidden = true;
            HostTextExSer.Hidden = true;
        }

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
                // Update the view, if already loaded.
            }
        }

        public bool FindFileInInputList(string fileName)
        {
            try
            {
                bool retValue = true;
                if (inputList.Count == 0)
                {
                    retValue = false;
                }
                if (inputList.Find(x => x.Contains(fileName)) == null)
                {
                    retValue = false;
                }
                return retValue;
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.FindFileInInputList func");
                return false;
            }
        }

        public void HelpButtonClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start("open", ConstantsDll.HELPURL);
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.HelpButtonClick func");
            }
        }

        public void SuportBottonClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start("open", ConstantsDll.SUPPORTURL);
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.SuportBottonClick func");
            }
        }

        public void BuyButtonClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start("open", ConstantsDll.BUYURL);
            }
            catch (Exception e)
            {
                string strEx = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strEx + " in VC.BuyBottonClick func");
            }
        }

        public void UpdateTab2Status()
        {
            Tab2WaitMessage.StringValue = Tab1SourceEmail + " / " + Tab2StatusText;
        }


        public void ChangeColumnName(string name1)
        {
            (Tab2OutlineView.TableColumns().GetValue(0) as NSTableColumn).Title = name1;
        }


    }
}
