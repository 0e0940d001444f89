/*
 * Runs as a BackgroundWorker DoWork handler that walks every source folder listed in
 * Constants.exporter.inputListFin. For each folder it reads contacts, calendar events or mail page
 * by page through the exporter's Microsoft Graph calls and writes each item into a target folder
 * that it finds or creates through the same exporter. The worker, the exporter and ConstantsDll
 * share counters, flags and per-folder lists, and every per-folder list is indexed by iForIndex,
 * so that index has to advance once for each folder handled. All UI work is queued with
 * BeginInvokeOnMainThread. StopFlag, or a cap tied to strProductType, ends the loops early. Types
 * 20 and 21 finish each folder by waiting for a running flag and then handing the files to an
 * upload helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Aspose.Email;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		#region Background process 
		// *********************************************************************************************************************************
		//             PROCESS #1
		// *********************************************************************************************************************************
		private void bkThreadTab4Next_DoWorkSOTO(object sender, DoWorkEventArgs eArgs)
		{
			string delitem = ConstantsDll.SLASH;
			string PersonalFolderTempFileDirPath = Path.GetTempPath();
			// The run header is logged in its own try block, so a logging failure is recorded and
			// the export still goes ahead.
			try
			{
				LogDll.WriteLog(ConstantsDll.FIVE);
				LogDll.WriteLog(ConstantsDll.SIX);
				LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
				LogDll.WriteLog(ConstantsDll.SIX);
				LogDll.WriteLog(ConstantsDll.CRLF);
			}
			catch (Exception ex)
			{
				string strExceptionName = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + strExceptionName + " in VC.1.001");
			}
			try
			{
				// Everything from here to the end of the folder loop shares one try block. An
				// exception that escapes the inner handlers ends the whole run: it is logged as
				// VC.1.272 and the start button is re-enabled, but MainThreadCompleteProc is not
				// queued.
				string strExportTypeString = Constants.exporter.GetExportTypeString(iExportType);
				LogDll.WriteLog(ConstantsDll.THREE + strExportTypeString);
				LogDll.WriteLog(ConstantsDll.CRLF);

				ThreadInitializaion();

				// Progress, upload and per-run counters are reset before any folder is touched, so
				// values from an earlier run do not carry into this one.
				ConstantsDll.iFileIndexForProgress = 0;

				ConstantsDll.iLastUpload = 0;
				ConstantsDll.lUploadFiles.Clear();

				iUploadCount = 0;

				// The wait loops for types 20 and 21 poll bIsThreadRunning and leave as soon as it
				// reads false.
				bIsThreadRunning = false;
				DateTime dtNow = DateTime.Now;
				// GetDateTimeFormats returns the current time in every standard format of the
				// current culture. Entry 15 is used as the title part of DFP and as
				// RootPathForDropBox.
				string[] asStrings = dtNow.GetDateTimeFormats();

				folderInfo_Write = null;
				FolderInfo subFolderInfo_Write = null;

				ConstantsDll.strDestRoot = strDestFilePathTab3;

				string parentFol = String.Empty;

				// When bDF is false, types 16, 17 and 23 get one top-level target named
				// PRODUCTROOTDIR + UNDERSCORE + that title, and each source folder is later placed
				// under it as DFP + "/" + folder name. When bDF is true, DFP is not set here.
				if (bDF == false)
				{
					if (iExportType == 17 || iExportType == 23)
					{
						string strExTitle2 = asStrings[15];
						DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strExTitle2;
						parentFol = Constants.exporter.CreateFolderOut(DFP);
					}
					if (iExportType == 16)
					{
						string strExTitle2 = asStrings[15];
						DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strExTitle2;
						parentFol = Constants.exporter.CreateFolderOut(DFP);
					}
				}

				iForIndex = 0;
				IntermediateProgress = 0d;

				iCurMsgFilesCount = 0;
				iFileCountForDispaly = 0;

				iCurThreadCount = 0;

				// BeginInvokeOnMainThread only queues the call and does not wait, so the worker
				// carries on while the main thread disables the button.
				BeginInvokeOnMainThread(delegate
				{
					DisableStartBackupButton();
				});

				string strDestRootPath = DFP;
				// PathForDropBox keeps the DFP root, and the type 20 and 21 steps at the end of
				// each folder read their files from it.
				ConstantsDll.PathForDropBox = strDestRootPath;
				ConstantsDll.RootPathForDropBox = asStrings[15];

				Constants.exporter.FromListF.Clear();
				Constants.exporter.ToListF.Clear();
				Constants.exporter.CcListF.Clear();
				Constants.exporter.BccListF.Clear();
				Constants.exporter.BodyList.Clear();
				Constants.exporter.BodyListF.Clear();

				// Each entry of inputListFin is one source folder. iForIndex is its position and
				// indexes inputListFinFID, the count lists and ExportedStatusList. Every path that
				// finishes a folder, including the empty-folder skip, must therefore advance it.
				foreach (string strsTemp in Constants.exporter.inputListFin)
				{
					// A folder is a draft folder when the last five characters of its name,
					// lower-cased, equal DF, or the last six equal DFS. Names shorter than five
					// characters are never drafts. The flag later selects
					// CreateMessageMSGraphInDraft instead of CreateMessageMSGraph.
					bool bDraft = false;
					if (strsTemp.Length >= 5)
					{
						if (strsTemp.Substring(strsTemp.Length - 5).ToLower() == ConstantsDll.DF)
						{
							bDraft = true;
						}
						else if (strsTemp.Length >= 6)
						{
							if (strsTemp.Substring(strsTemp.Length - 6).ToLower() == ConstantsDll.DFS)
							{
								bDraft = true;
							}
						}
					}

					// The exporter's address and body lists are cleared again for every folder, so
					// nothing collected for one folder leaks into the next.
					Constants.exporter.FromListF.Clear();
					Constants.exporter.ToListF.Clear();
					Constants.exporter.CcListF.Clear();
					Constants.exporter.BccListF.Clear();
					Constants.exporter.BodyList.Clear();
					Constants.exporter.BodyListF.Clear();
					Constants.exporter.BodyListSource.Clear();

					string strFolderName = strsTemp;

					int iDeletedAttCount = 0;

					string strFolderMessSubject = String.Empty;
					string strFolderMessDetails = String.Empty;

					ConstantsDll.iFileIndexForProgress = 0;

					// FailedList holds the message numbers that failed in this folder only, so it
					// is emptied before the folder starts.
					FailedList.Clear();

					string p = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + strFolderName;

					int iFirstMessageNumber = 1;
					// The first three characters of the folder's ID choose the kind of data: "Con"
					// means contacts, "Cal" means calendar events, and anything else means mail.
					// An ID shorter than three characters throws here, which ends the run through
					// the outer catch.
					string filtType = Constants.inputListFinFID[iForIndex].Substring(0, 3);

					// Breaking here leaves the folder loop, so folders after the stop get no
					// status slot and no log block.
					if (StopFlag == true)
					{
						break;
					}

					// When strProductType equals TWOFIVE the run is capped. Types 24 and 25 stop
					// once iTotAttDeletedCount reaches 20, and other types stop once the converted
					// count at iForIndex reaches 25. The same test is repeated at the page, item
					// and message level so the cap takes effect quickly. An exception from the
					// list lookup is swallowed and work continues.
					if (iExportType == 24 || iExportType == 25)
					{
						if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
						{
							break;
						}
					}
					else
					{
						try
						{
							if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
							{
								break;
							}
						}
						catch (Exception ex)
						{
						}
					}

					curFolder = strsTemp;

					curFolderList.Insert(iForIndex, strsTemp);

					// With EmptyFolderFlag false, a folder whose total count is zero is not
					// exported. InsertFolderSlots fills its per-folder slots, the skip is logged
					// and counted, and iForIndex advances before continue so the lists stay
					// aligned with inputListFin.
					if ((EmptyFolderFlag == false) && (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0))
					{
						Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
						LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
						LogDll.WriteLog(ConstantsDll.FOURNINE);
						LogDll.WriteLog(ConstantsDll.FIFTY);
						LogDll.WriteLog(ConstantsDll.FIVEONE);
						LogDll.WriteLog(ConstantsDll.CRLF);
						iTotFoldersSkippedCount++;

						iFileCountForDispaly++;

						iForIndex++;
						continue;
					}

					// The column headers are queued for renaming to the converted and failed
					// captions once the folder has items to process.
					BeginInvokeOnMainThread(delegate
					{
						ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
					});

					folderInfo_Write = subFolderInfo_Write;

					// Types 17 and 23 and type 16 below build the destination path the same way.
					// When bDF is set and a language other than NINEONE is chosen, each
					// SLASH-separated segment of the folder path is translated one by one. A segment
					// with no translation (empty result) keeps its text. For example, with SLASH as
					// the separator, "A" + SLASH + "B" becomes tr(A) + SLASH + tr(B).
					if (iExportType == 17 || iExportType == 23)
					{
						string strPath;
						strPath = strFolderName;

						if (bDF == true)
						{
							strPath = strFolderName;
							if (ChangeLangFlag == true && selectedLang != ConstantsDll.NINEONE)
							{
								string strTempPath = strPath;
								string strMergedLableText = string.Empty;
								string strLableText;
								int iTempCount = 1;

								while (iTempCount != -1)
								{
									iTempCount = strTempPath.IndexOf(ConstantsDll.SLASH);
									if (iTempCount != -1)
									{
										strLableText = strTempPath.Substring(0, iTempCount);

										string strOut = string.Empty;

										strOut = Constants.exporter.ReturnLanguageText(
												ref strLableText, selectedLang);
										if (strOut.Length > 0)
										{
											strLableText = strOut;
										}

										if (strMergedLableText.Length == 0)
										{
											strMergedLableText += strLableText;
										}
										else
										{
											strMergedLableText += ConstantsDll.SLASH + strLableText;
										}

										strTempPath = strTempPath.Remove(0, iTempCount + 1);
									}
									else
									{
										string strLastLableText = strTempPath;
										string strOutLast = string.Empty;

										strOutLast = Constants.exporter.ReturnLanguageText(
												ref strLastLableText, selectedLang);
										if (strOutLast.Length > 0)
										{
											strLastLableText = strOutLast;
										}

										if (strMergedLableText.Length == 0)
										{
											strMergedLableText += strLastLableText;
										}
										else
										{
											strMergedLableText += ConstantsDll.SLASH + strLastLableText;
										}
									}
								}

								if (strMergedLableText.Length > 0)
								{
									strPath = strMergedLableText;
								}
							}
						}
						else
						{
							strPath = DFP + "/" + strFolderName;
						}
						// Contact and calendar targets are looked up by path first, and the Create
						// call is made only when the Find call returns an empty string. Each async
						// exporter call runs on the thread pool and this worker blocks on
						// GetAwaiter().GetResult(), which rethrows the original exception rather
						// than an AggregateException.
						if (filtType == "Con" || filtType == "Cal")
						{
							parentFol = "";
							if (filtType == "Con")
							{
								parentFol = Task.Run(async () => { return await Constants.exporter.FindContactFolder(strPath); }).GetAwaiter().GetResult();
								if (parentFol.Length <= 0)
								{
									parentFol = Task.Run(async () => { return await Constants.exporter.CreateContactFolder(strPath); }).GetAwaiter().GetResult();
								}
							}
							else if (filtType == "Cal")
							{
								parentFol = Task.Run(async () => { return await Constants.exporter.FindCalendarFolder(strPath); }).GetAwaiter().GetResult();
								if (parentFol.Length <= 0)
								{
									parentFol = Task.Run(async () => { return await Constants.exporter.CreateCandendarFolder(strPath); }).GetAwaiter().GetResult();
								}
							}
						}
						else
						{
							// For mail, the result of CreateFolderOut becomes parentFol, the
							// folder passed to the create calls below. IMAPDestPath is set only
							// when the call succeeds and names the Desktop subfolder used for EML
							// copies of failed uploads. If the call throws, parentFol and
							// IMAPDestPath keep their earlier values.
							try
							{
								parentFol = Constants.exporter.CreateFolderOut(strPath);
								IMAPDestPath = strPath;
							}
							catch (Exception ex)
							{
								string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
								LogDll.WriteErrorLog(" " + strException + " in VC.1.026");
							}
						}
					}

					if (iExportType == 16)
					{
						string strPath;

						strPath = strFolderName;

						if (bDF == true)
						{
							strPath = strFolderName;
							if (ChangeLangFlag == true && selectedLang != ConstantsDll.NINEONE)
							{
								string strTempPath = strPath;
								string strMergedLableText = string.Empty;
								string strLableText;
								int iTempCount = 1;

								while (iTempCount != -1)
								{
									iTempCount = strTempPath.IndexOf(ConstantsDll.SLASH);
									if (iTempCount != -1)
									{
										strLableText = strTempPath.Substring(0, iTempCount);

										string strOut = string.Empty;

										strOut = Constants.exporter.ReturnLanguageText(
												ref strLableText, selectedLang);
										if (strOut.Length > 0)
										{
											strLableText = strOut;
										}

										if (strMergedLableText.Length == 0)
										{
											strMergedLableText += strLableText;
										}
										else
										{
											strMergedLableText += ConstantsDll.SLASH + strLableText;
										}

										strTempPath = strTempPath.Remove(0, iTempCount + 1);
									}
									else
									{
										string strLastLableText = strTempPath;
										string strOutLast = string.Empty;

										strOutLast = Constants.exporter.ReturnLanguageText(
												ref strLastLableText, selectedLang);
										if (strOutLast.Length > 0)
										{
											strLastLableText = strOutLast;
										}

										if (strMergedLableText.Length == 0)
										{
											strMergedLableText += strLastLableText;
										}
										else
										{
											strMergedLableText += ConstantsDll.SLASH + strLastLableText;
										}
									}
								}

								if (strMergedLableText.Length > 0)
								{
									strPath = strMergedLableText;
								}
							}
						}
						else
						{
							strPath = DFP + "/" + strFolderName;
						}

						if (filtType == "Con" || filtType == "Cal")
						{
							parentFol = "";
							if (filtType == "Con")
							{
								parentFol = Task.Run(async () => { return await Constants.exporter.FindContactFolder(strPath); }).GetAwaiter().GetResult();
								if (parentFol.Length <= 0)
								{
									parentFol = Task.Run(async () => { return await Constants.exporter.CreateContactFolder(strPath); }).GetAwaiter().GetResult();
								}
							}
							else if (filtType == "Cal")
							{
								parentFol = Task.Run(async () => { return await Constants.exporter.FindCalendarFolder(strPath); }).GetAwaiter().GetResult();
								if (parentFol.Length <= 0)
								{
									parentFol = Task.Run(async () => { return await Constants.exporter.CreateCandendarFolder(strPath); }).GetAwaiter().GetResult();
								}
							}
						}
						else
						{
							try
							{
								parentFol = Constants.exporter.CreateFolderOut(strPath);
								IMAPDestPath = strPath;
							}
							catch (Exception ex)
							{
								string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
								LogDll.WriteErrorLog(" " + strException + " in VC.1.026");
							}
						}
					}

					// The display counter advances once for each folder that is processed,
					// matching the increment on the skip path.
					iFileCountForDispaly++;

					iCurConvertedEMailsPerFolder = 0;

					// For types 0, 9, 4, 7 and 8, the field that holds that type's writer or
					// destination is recorded at iForIndex in the matching exporter list. This
					// keeps those lists in step with the folder index.
					if (iExportType == 0)
					{
						Constants.exporter.inputListFinPSTFolderInfo.Insert(iForIndex, folderInfo_Write);
					}
					if (iExportType == 9)
					{
						Constants.exporter.inputListFinOLMFolderInfo.Insert(iForIndex, OLMDestPath);
					}
					if (iExportType == 4)
					{
						Constants.exporter.inputListFinMBOXFileInfo.Insert(iForIndex, mboxrdStorageWriter);
					}
					if (iExportType == 7)
					{
						Constants.exporter.inputListFinCSVFolderInfo.Insert(iForIndex, strCsvFileName);
						Constants.exporter.inputListFinCSVAttFolderInfo.Insert(iForIndex, strCsvAttDir);
					}
					if (iExportType == 8)
					{
						Constants.exporter.inputListFinTBFileInfo.Insert(iForIndex, mboxrdStorageWriterTB);
					}

					// Each folder gets zero converted, deleted-attachment and failed counts and an
					// in-progress status at iForIndex. Every later increment for this folder
					// targets these slots, and the status is overwritten when the folder ends.
					Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
					Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, 0);
					Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
					Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_IN_PROGRESS);

					try
					{
						BeginInvokeOnMainThread(delegate
						{
							UpdateExportStatus();
						});
					}
					catch (Exception oEx)
					{
						string strException = string.Format(ConstantsDll.ERROR_FORMAT, oEx);
						LogDll.WriteErrorLog(" " + strException + " in VC.1.040");
					}

					Microsoft.Graph.Models.MessageCollectionResponse mailFolderObjectList = null;

					iTotalMessages = 0;

					num = 0;

					int iCopyCountPerFolder = 0;

					iFlag1 = 0;

					if (filtType == "Con" || filtType == "Cal")
					{
						// The three-character type prefix is removed from the shared ID list in
						// place. From here on, the entry holds the bare folder ID that the Graph
						// calls take.
						Constants.inputListFinFID[iForIndex] = Constants.inputListFinFID[iForIndex].Remove(0, 3);

						if (filtType == "Con")
						{
							Microsoft.Graph.Models.ContactCollectionResponse mailFolderObjectListContacts = null;

							// An ID of "0" reads contacts from the root, through
							// GetContactsFromRoot and its next-page call. Any other ID reads that
							// contact folder. A failed first fetch leaves the response null, so
							// the folder ends with no items.
							if (Constants.inputListFinFID[iForIndex] == "0")
							{
								try
								{
									mailFolderObjectListContacts = Task.Run(async () => { return await Constants.exporter.GetContactsFromRoot(); }).GetAwaiter().GetResult();
								}
								catch (Exception em)
								{
									string s1 = string.Format(ConstantsDll.ERROR_FORMAT, em);
									LogDll.WriteErrorLog(" " + s1 + " in VC.1.040090");
								}
							}
							else
							{
								try
								{
									mailFolderObjectListContacts = Task.Run(async () => { return await Constants.exporter.GetContactsFromFolders(Constants.inputListFinFID[iForIndex]); }).GetAwaiter().GetResult();
								}
								catch (Exception ex)
								{
									string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
									LogDll.WriteErrorLog(" " + strException + " in VC.1.040091");
								}
							}

							if (mailFolderObjectListContacts != null)
							{
								// Pages are read while the current page has a Value. Every item on
								// the page is handled, and then OdataNextLink decides whether
								// another page is fetched. An empty link, a null next page or an
								// exception from the fetch ends paging for the folder, and only
								// the exception is logged.
								while (mailFolderObjectListContacts.Value != null)
								{
									if (StopFlag == true)
									{
										break;
									}
									if (iExportType == 24 || iExportType == 25)
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
										{
											break;
										}
									}
									else
									{
										try
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
											{
												break;
											}
										}
										catch (Exception ex)
										{
										}
									}

									foreach (Microsoft.Graph.Models.Contact message in mailFolderObjectListContacts.Value)
									{
										if (StopFlag == true)
										{
											break;
										}

										if (iExportType == 24 || iExportType == 25)
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
											{
												break;
											}
										}
										else
										{
											try
											{
												if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
												{
													break;
												}
											}
											catch (Exception ex)
											{
											}
										}

										// A contact counts as converted only when CreateContact
										// returns non-null. A null result is counted neither as
										// converted nor as failed, so the two counts together can
										// be lower than the folder total.
										if (Constants.exporter.CreateContact(parentFol, message) != null)
										{
											try
											{
												Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;

												iTotConvertedEmailsCount++;

												BeginInvokeOnMainThread(delegate {
													UpdateExportStatus();
												});
											}
											catch (Exception ex)
											{
												string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
												LogDll.WriteErrorLog(" " + strException + " in VC.1.117");
											}
										}
									}

									if (StopFlag == true)
									{
										break;
									}
									if (iExportType == 24 || iExportType == 25)
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
										{
											break;
										}
									}
									else
									{
										try
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
											{
												break;
											}
										}
										catch (Exception ex)
										{
										}
									}

									if (string.IsNullOrEmpty(mailFolderObjectListContacts.OdataNextLink))
									{
										break;
									}
									else
									{
										try
										{
											// The next-page call must match the first fetch: root
											// paging for ID "0", folder paging otherwise.
											if (Constants.inputListFinFID[iForIndex] == "0")
											{
												mailFolderObjectListContacts = Task.Run(async () => { return await Constants.exporter.GetContactsFromRootNextPage(mailFolderObjectListContacts); }).GetAwaiter().GetResult();
											}
											else
											{
												mailFolderObjectListContacts = Task.Run(async () => { return await Constants.exporter.GetContactsFromFoldersNextPage(mailFolderObjectListContacts, Constants.inputListFinFID[iForIndex]); }).GetAwaiter().GetResult();
											}
											if (mailFolderObjectListContacts == null)
											{
												break;
											}
										}
										catch (Exception ex)
										{
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
											LogDll.WriteErrorLog(" " + strException + " in VC.2.010901");
											break;
										}
									}
								}//while
							}
						}
						else if (filtType == "Cal")
						{
							Microsoft.Graph.Models.EventCollectionResponse mailFolderObjectListCalendar = null;
							try
							{
								// Calendar folders have no root case, so the ID is always passed
								// to GetCalendarsFromFolders and its next-page call.
								mailFolderObjectListCalendar = Task.Run(async () => { return await Constants.exporter.GetCalendarsFromFolders(Constants.inputListFinFID[iForIndex]); }).GetAwaiter().GetResult();
							}
							catch (Exception ex)
							{
								string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
								LogDll.WriteErrorLog(" " + strException + " in VC.1.040091098");
							}

							if (mailFolderObjectListCalendar != null)
							{
								while (mailFolderObjectListCalendar.Value != null)
								{
									if (StopFlag == true)
									{
										break;
									}
									if (iExportType == 24 || iExportType == 25)
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
										{
											break;
										}
									}
									else
									{
										try
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
											{
												break;
											}
										}
										catch (Exception ex)
										{
										}
									}

									foreach (Microsoft.Graph.Models.Event message in mailFolderObjectListCalendar.Value)
									{
										if (StopFlag == true)
										{
											break;
										}
										if (iExportType == 24 || iExportType == 25)
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
											{
												break;
											}
										}
										else
										{
											try
											{
												if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
												{
													break;
												}
											}
											catch (Exception ex)
											{
											}
										}

										try
										{
											// Each event's attendee list is replaced with an empty
											// list before the copy is made, so the event created
											// in the target carries no attendees. Any error from
											// that assignment is ignored.
											message.Attendees = new List<Microsoft.Graph.Models.Attendee>();
										}
										catch
										{
										}

										// As with contacts, only a non-null result from
										// CreateEventInTarget is counted, and a null result adds
										// to neither count.
										if (Task.Run(async () => { return await Constants.exporter.CreateEventInTarget(message, parentFol); }).GetAwaiter().GetResult() != null)
										{
											try
											{
												Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;

												iTotConvertedEmailsCount++;

												BeginInvokeOnMainThread(delegate {
													UpdateExportStatus();
												});
											}
											catch (Exception ex)
											{
												string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
												LogDll.WriteErrorLog(" " + strException + " in VC.1.117");
											}
										}
									}

									if (StopFlag == true)
									{
										break;
									}
									if (iExportType == 24 || iExportType == 25)
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
										{
											break;
										}
									}
									else
									{
										try
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
											{
												break;
											}
										}
										catch (Exception ex)
										{
										}
									}

									if (string.IsNullOrEmpty(mailFolderObjectListCalendar.OdataNextLink))
									{
										break;
									}
									else
									{
										try
										{
											mailFolderObjectListCalendar = Task.Run(async () => { return await Constants.exporter.GetCalendarsFromFoldersNextPage(mailFolderObjectListCalendar, Constants.inputListFinFID[iForIndex]); }).GetAwaiter().GetResult();
											if (mailFolderObjectListCalendar == null)
											{
												break;
											}
										}
										catch (Exception ex)
										{
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
											LogDll.WriteErrorLog(" " + strException + " in VC.2.010901");
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						try
						{
							// A failed first mail fetch is logged and leaves the response null, so
							// the folder finishes with zero items and a completed status.
							mailFolderObjectList = Task.Run(async () => { return await Constants.exporter.GetMailFromFolders(Constants.inputListFinFID[iForIndex]); }).GetAwaiter().GetResult();
						}
						catch (Exception ex)
						{
							string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
							LogDll.WriteErrorLog(" " + strException + " in VC.2.01090");
						}

						if (mailFolderObjectList != null)
						{
							// curMessageNumberInFolder is advanced once per message in this loop and
							// is used for FailedList entries and the progress term below.
							int curMessageNumberInFolder = iFirstMessageNumber - 1;
							while (mailFolderObjectList.Value != null)
							{
								if (StopFlag == true)
								{
									break;
								}
								if (iExportType == 24 || iExportType == 25)
								{
									if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
									{
										break;
									}
								}
								else
								{
									try
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
										{
											break;
										}
									}
									catch (Exception ex)
									{
									}
								}

								List<string> messageLocation = new List<string>();
								List<int> messageNumber = new List<int>();

								// Messages are handled by index within the page, while
								// curMessageNumberInFolder keeps counting across pages. For
								// example, with 10-message pages, the third message of the second
								// page is number 13.
								for (int Index = 0; Index < mailFolderObjectList.Value.Count; Index++)
								{
									if (StopFlag == true)
									{
										break;
									}
									if (iExportType == 24 || iExportType == 25)
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
										{
											break;
										}
									}
									else
									{
										try
										{
											if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
											{
												break;
											}
										}
										catch (Exception ex)
										{
										}
									}

									Microsoft.Graph.Models.Message mess = mailFolderObjectList.Value[Index];
									curMessageNumberInFolder++;
									System.IO.Stream myStreamMime = null;

									try
									{
										// The raw MIME of the message is fetched by its Id. If
										// this throws, the message is skipped with only an error
										// log: it is not added to the failed counts or to
										// FailedList.
										myStreamMime = Task.Run(async () => { return await Constants.exporter.GetMessageContent(mess.Id); }).GetAwaiter().GetResult();
									}
									catch (Exception ex)
									{
										string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
										LogDll.WriteErrorLog(" " + strException + " in VC.1.117098");
										continue;
									}

									// A null stream counts the message as failed. Its subject and
									// sent date go to the log and to FailedSub and FailedDate, the
									// folder and run failed counts rise, and its number joins
									// FailedList. Each step has its own try, so a missing subject
									// or date does not stop the count.
									if (myStreamMime == null)
									{
										try
										{
											LogDll.WriteErrorLog("Mess.sub:" + mess.Subject);

											FailedSub.Add(mess.Subject);
										}
										catch
										{
										}
										try
										{
											LogDll.WriteErrorLog("Mess.date:" + mess.SentDateTime);
											FailedDate.Add(mess.SentDateTime.ToString());
										}
										catch
										{
										}
										iTotFailedEmailsCount++;
										try
										{
											Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
											FailedList.Add(
												curMessageNumberInFolder
												);

											BeginInvokeOnMainThread(delegate {
												UpdateExportStatus();
											});

											continue;
										}
										catch (Exception ex)
										{
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
											LogDll.WriteErrorLog(" " + strException + " in VC.1.045");
										}
										continue;
									}

									string strMimeContent;
									// Latin1 maps each byte from 0 to 255 to one char and back, so
									// reading with it here and re-encoding with it below gives
									// back the exact original bytes, whatever charset the MIME
									// declares. Byte-order-mark detection is off, so no leading
									// bytes are consumed.
									using (TextReader mimeReader = new System.IO.StreamReader(myStreamMime, System.Text.Encoding.Latin1, false))
									{
										strMimeContent = mimeReader.ReadToEnd();
									}

									if (strMimeContent != null)
									{
										// The MIME text is turned back into its bytes in a memory
										// stream that is used by both the MailMessage and the
										// MapiMessage load.
										System.IO.Stream myStream = new MemoryStream(System.Text.Encoding.Latin1.GetBytes(strMimeContent));

										MailMessage mailMessage = new MailMessage();

										try
										{
											// If the MailMessage cannot be parsed, the message
											// counts as failed and the loop moves on to the next
											// message.
											mailMessage = Aspose.Email.MailMessage.Load(myStream);
										}
										catch (Exception ex)
										{
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
											LogDll.WriteErrorLog(" " + strException + " in VC.1.045045098");
											iTotFailedEmailsCount++;
											try
											{
												Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
												FailedList.Add(
													curMessageNumberInFolder
													);

												BeginInvokeOnMainThread(delegate {
													UpdateExportStatus();
												});
											}
											catch (Exception exe)
											{
												string strException1 = string.Format(ConstantsDll.ERROR_FORMAT, exe);
												LogDll.WriteErrorLog(" " + strException1 + " in VC.1.045098");
											}
											continue;
										}

										Aspose.Email.Mapi.MapiMessage note = new Aspose.Email.Mapi.MapiMessage();

										try
										{
											// If MapiMessage.Load throws, a MapiMessage is built
											// from the already parsed MailMessage using default
											// conversion options. The message is counted as failed
											// and skipped only when that also fails.
											note = Aspose.Email.Mapi.MapiMessage.Load(myStream);
										}
										catch (Exception ex)
										{
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
											LogDll.WriteErrorLog(" " + strException + " in VC.1.02909802098");
											try
											{
												Aspose.Email.Mapi.MapiConversionOptions cf = new Aspose.Email.Mapi.MapiConversionOptions();
												note = Aspose.Email.Mapi.MapiMessage.FromMailMessage(mailMessage, cf);
											}
											catch (Exception exe)
											{
												string strException1 = string.Format(ConstantsDll.ERROR_FORMAT, exe);
												LogDll.WriteErrorLog(" " + strException1 + " in VC.1.02909803098");
												iTotFailedEmailsCount++;

												Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
												FailedList.Add(
													curMessageNumberInFolder
													);

												BeginInvokeOnMainThread(delegate {
													UpdateExportStatus();
												});

												continue;
											}
										}

										strFolderMessSubject = String.Empty;
										string m_strId = String.Empty;

										try
										{
											// The stop and cap tests are repeated inside this try,
											// so break leaves the per-page loop before this
											// message is uploaded.
											if (StopFlag == true)
											{
												break;
											}

											if (iExportType == 24 || iExportType == 25)
											{
												if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
												{
													break;
												}
											}
											else
											{
												try
												{
													if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
													{
														break;
													}
												}
												catch (Exception ex)
												{
												}
											}

											int iCurFolderIndex = iForIndex;
											bool blMailRead = false;
											// IsRead is nullable on the Graph model. The cast
											// throws when it has no value, which lands in the
											// VC.1.171 handler and skips the upload of this
											// message without a failed count.
											blMailRead = (bool)mess.IsRead;

											try
											{
												// A null MAPI message counts as failed, and continue
												// moves on to the next message.
												if (note == null)
												{
													iTotFailedEmailsCount++;
													try
													{
														Constants.exporter.FailedEMailsPerFolderCountList[iCurFolderIndex]++;
														FailedList.Add(
															curMessageNumberInFolder
															);

														BeginInvokeOnMainThread(delegate {
															UpdateExportStatus();
														});
													}
													catch (Exception ex)
													{
														string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
														LogDll.WriteErrorLog(" " + strException + " in VC.1.045");
													}

													continue;
												}
											}
											catch (Exception ex)
											{
												string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
												LogDll.WriteErrorLog(" " + strException + " in VC.1.047");
												LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + curMessageNumberInFolder.ToString() + ConstantsDll.LOG_FAILED_IN_FOLDER + strsTemp);
												iTotFailedEmailsCount++;
												continue;
											}

											System.IO.MemoryStream myNoteStream = new MemoryStream();

											BeginInvokeOnMainThread(delegate
											{
												UpdateExportStatus();
											});

											try
											{
												// The message number and a subject, sender and date
												// string are kept so that the VC.1.171 handler can
												// describe the message that failed.
												m_strId = curMessageNumberInFolder.ToString();
												strFolderMessSubject = mailMessage.Subject +
													ConstantsDll.UNDERSCORE +
													mailMessage.From +
													ConstantsDll.UNDERSCORE +
													mailMessage.Date.ToString();
											}
											catch (Exception ex)
											{
												string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
												LogDll.WriteErrorLog(" " + strException + " in VC.1.051");
											}

											bool boolRes = true;

											// When T3C1 is set, CheckMessageSave uses the T3C1x
											// flags, the two dates, the From and subject texts and
											// the size limit to decide whether the message is
											// kept. A false result skips the message with no count
											// at all. A throw is ignored and leaves boolRes true,
											// so the message is kept.
											if (T3C1)
											{
												try
												{
													boolRes = Constants.exporter.CheckMessageSave(
														mailMessage,
														T3C11,
														nsDate1,
														nsDate2,
														T3C12,
														strFromCtrl,
														T3C13,
														T3C14,
														T3C15,
														T3C16,
														T3C17,
														T3C18,
														strSubCtrl,
														dTab3Check1SizeCheckDouble,
														iTab3Check1SizeCheckType
														);
												}
												catch (Exception ex)
												{
												}
											}

											if (boolRes == true)
											{
												try
												{
													try
													{
														// The body encoding is set to UTF8 on the parsed
														// message before it is changed or uploaded.
														mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
													}
													catch (Exception ex)
													{
														string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
														LogDll.WriteErrorLog(" " + strException + " in VC.1.055");
													}

													// With both T3C2 and T3C22 set, the plain body, HTML
													// body, attachments and linked resources are all
													// removed before upload. Each removal has its own
													// try, so one failure does not stop the others.
													if (T3C2 == true)
													{
														if (T3C22 == true)
														{
															try
															{
																mailMessage.Body = "";
																mailMessage.HtmlBody = "";
															}
															catch (Exception ex)
															{
																string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																LogDll.WriteErrorLog(" " + strException + " in VC.1.056");
															}
															try
															{
																if (mailMessage.Attachments != null)
																	if (mailMessage.Attachments.Count > 0)
																	{
																		mailMessage.Attachments.Clear();
																	}
															}
															catch (Exception ex)
															{
																string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																LogDll.WriteErrorLog(" " + strException + " in VC.1.057");
															}
															try
															{
																if (mailMessage.LinkedResources != null)
																	if (mailMessage.LinkedResources.Count > 0)
																	{
																		mailMessage.LinkedResources.Clear();
																	}
															}
															catch (Exception ex)
															{
																string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																LogDll.WriteErrorLog(" " + strException + " in VC.1.058");
															}
														}
													}

													// Only types 14 to 19 and 23 create the message in
													// the target here. For any other type, the message
													// is parsed and filtered but nothing is written in
													// this loop.
													if (iExportType == 14 || iExportType == 15 ||
														iExportType == 16 || iExportType == 17 ||
														iExportType == 18 || iExportType == 19 ||
														iExportType == 23)
													{
														try
														{
															try
															{
																bool bTwoFive = false;

																try
																{
																	// IsMessageEmptyAsEml is a pre-check on the message. If it
																	// returns false or throws, the message is counted as
																	// failed and the upload below is skipped, but the
																	// loop still runs once.
																	bTwoFive = Constants.exporter.IsMessageEmptyAsEml(mailMessage);

																	if (!bTwoFive)
																	{
																		Constants.exporter.FailedEMailsPerFolderCountList[iCurFolderIndex]++;
																		iTotFailedEmailsCount++;

																		BeginInvokeOnMainThread(delegate {
																			UpdateExportStatus();
																		});
																	}
																}
																catch (Exception ex)
																{
																	string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																	LogDll.WriteErrorLog(" " + strException + " in VC.1.113");

																	try
																	{
																		Constants.exporter.FailedEMailsPerFolderCountList[iCurFolderIndex]++;
																		iTotFailedEmailsCount++;

																		BeginInvokeOnMainThread(delegate {
																			UpdateExportStatus();
																		});
																	}
																	catch (Exception exe)
																	{
																		string strException1 = string.Format(ConstantsDll.ERROR_FORMAT, exe);
																		LogDll.WriteErrorLog(" " + strException1 + " in VC.1.114");
																	}
																}

																// u counts passes and starts at 0, and each pass
																// raises it before trying the upload. A pass with no
																// exception always breaks. After an exception: when
																// u is 2, an EML copy goes to the Desktop folder,
																// the attachments are dropped and the loop runs
																// again. Errors whose text holds a network marker
																// also run again. Other errors break once u is past
																// 2. A pass that starts with u at 3 saves an EML
																// copy, counts the message as failed and ends, so
																// there are at most four passes.
																int u = 0;
																int iReplace2 = 0;
																while (true)
																{
																	try
																	{
																		if (u >= 3)
																		{
																			// The fallback directory is the Desktop folder plus
																			// PRODUCTROOTDIR, PRODUCTNAMEDIR and IMAPDestPath
																			// joined with SLASH, and it is created on first use.
																			string tempCsvFilePath1 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

																			tempCsvFilePath1 = tempCsvFilePath1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR +
																								ConstantsDll.SLASH + IMAPDestPath;
																			if (!Directory.Exists(tempCsvFilePath1))
																			{
																				Directory.CreateDirectory(tempCsvFilePath1);
																			}

																			// A null subject gives a file named only by DOT_EML,
																			// plus a numeric suffix if needed.
																			string strSubjectPart = ToFileNamePart(mailMessage.Subject);
																			string tempCsvAttFilePath1 = tempCsvFilePath1 + ConstantsDll.SLASH + strSubjectPart + ConstantsDll.DOT_EML;
																			int tempCsvAttFilePathcounter1 = 1;
																			// A numeric suffix is added until the file name is
																			// unused, so messages with the same subject do not
																			// overwrite each other. For example, Subject.eml,
																			// then Subject + UNDERSCORE + 1.eml, and so on.
																			while (File.Exists(tempCsvAttFilePath1))
																			{
																				tempCsvAttFilePath1 = tempCsvFilePath1 + ConstantsDll.SLASH + strSubjectPart + ConstantsDll.UNDERSCORE +
																									 tempCsvAttFilePathcounter1.ToString() + ConstantsDll.DOT_EML;
																				tempCsvAttFilePathcounter1++;
																			}
																			mailMessage.Save(tempCsvAttFilePath1, Aspose.Email.SaveOptions.DefaultEml);

																			try
																			{
																				Constants.exporter.FailedEMailsPerFolderCountList[iCurFolderIndex]++;
																				iTotFailedEmailsCount++;

																				BeginInvokeOnMainThread(delegate {
																					UpdateExportStatus();
																				});
																			}
																			catch (Exception ex)
																			{
																				string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																				LogDll.WriteErrorLog(" " + strException + " in VC.1.115");
																			}

																			break;
																		}

																		u++;
																	}
																	catch (Exception ex)
																	{
																		string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																		LogDll.WriteErrorLog(" " + strException + " in VC.1.116");
																	}

																	try
																	{
																		// SkipFile is turned into StopFlag before the
																		// upload, so this message is still sent and the
																		// loops stop after it.
																		if (SkipFile == true)
																		{
																			StopFlag = true;
																		}

																		if (bTwoFive)
																		{
																			Microsoft.Graph.Models.Message saveMessage = null;
																			// The draft flag from the folder name selects the
																			// create call, and either call gets the parsed
																			// message, its read state and parentFol. A non-null
																			// result counts as converted and null counts as
																			// failed; both then leave the loop through the break
																			// below.
																			if (bDraft)
																			{
																				saveMessage = Task.Run(async () => { return await Constants.exporter.CreateMessageMSGraphInDraft(mailMessage, blMailRead, parentFol); }).GetAwaiter().GetResult();
																			}
																			else
																			{
																				saveMessage = Task.Run(async () => { return await Constants.exporter.CreateMessageMSGraph(mailMessage, blMailRead, parentFol); }).GetAwaiter().GetResult();
																			}

																			if (saveMessage != null)
																			{
																				try
																				{
																					Constants.exporter.ConvertedEMailsPerFolderCountList[iCurFolderIndex]++;
																					iTotConvertedEmailsCount++;

																					BeginInvokeOnMainThread(delegate {
																						UpdateExportStatus();
																					});
																				}
																				catch (Exception ex)
																				{
																					string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																					LogDll.WriteErrorLog(" " + strException + " in VC.1.117");
																				}
																			}
																			else
																			{
																				Constants.exporter.FailedEMailsPerFolderCountList[iCurFolderIndex]++;
																				iTotFailedEmailsCount++;
																				BeginInvokeOnMainThread(delegate {
																					UpdateExportStatus();
																				});
																			}
																		}

																		break;
																	}
																	catch (Exception ex)
																	{
																		string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																		LogDll.WriteErrorLog(" " + strException + " in VC.1.118");

																		// This file name joins the sender, as "(display
																		// name) address", with the subject. Both pass
																		// through ToFileNamePart, slashes in the subject
																		// become UNDERSCORE first, and a numeric suffix
																		// prevents overwriting. A null From throws out of
																		// this handler to the VC.1.119 log, which ends the
																		// retries.
																		if (u == 2)
																		{
																			string tempCsvFilePath1 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

																			tempCsvFilePath1 = tempCsvFilePath1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH +
																				ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
																			if (!Directory.Exists(tempCsvFilePath1))
																			{
																				Directory.CreateDirectory(tempCsvFilePath1);
																			}

																			string strTemp = ToFileNamePart("(" + mailMessage.From.DisplayName + ") " + mailMessage.From.Address);

																			string strTemp1 = mailMessage.Subject ?? string.Empty;
																			strTemp1 = strTemp1.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
																			strTemp1 = ToFileNamePart(strTemp1);

																			string tempCsvAttFilePath = tempCsvFilePath1 + ConstantsDll.SLASH + strTemp
																									   + ConstantsDll.UNDERSCORE + strTemp1 + ConstantsDll.DOT_EML;
																			int tempCsvAttFilePathcounter = 1;
																			while (File.Exists(tempCsvAttFilePath))
																			{
																				tempCsvAttFilePath = tempCsvFilePath1 + ConstantsDll.SLASH + strTemp
																										   + ConstantsDll.UNDERSCORE + strTemp1 +
																										 ConstantsDll.UNDERSCORE + tempCsvAttFilePathcounter.ToString() + ConstantsDll.DOT_EML;
																				tempCsvAttFilePathcounter++;
																			}
																			mailMessage.Save(tempCsvAttFilePath, Aspose.Email.SaveOptions.DefaultEml);

																			// The attachments are first copied to a separate
																			// list, because removing items from a collection
																			// while enumerating it can invalidate the
																			// enumeration. With them gone, the next attempt
																			// uploads the message without attachments.
																			List<Aspose.Email.Attachment> myFileInspectorAttColNew = new List<Aspose.Email.Attachment>();
																			foreach (Aspose.Email.Attachment myFileInspectorAttCol in mailMessage.Attachments)
																			{
																				myFileInspectorAttColNew.Add(myFileInspectorAttCol);
																			}

																			foreach (Aspose.Email.Attachment myFileInspectorAttCol in myFileInspectorAttColNew)
																			{
																				mailMessage.Attachments.Remove(myFileInspectorAttCol);
																			}

																			continue;
																		}

																		// Errors whose text contains any of the listed
																		// ConstantsDll markers go straight to another pass,
																		// without the u limit test.
																		if ((strException.IndexOf(ConstantsDll.ERR_SOCKET) != -1) ||
																			(strException.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1) ||
																			(strException.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1) ||
																			(strException.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1) ||
																			(strException.IndexOf(ConstantsDll.FIVEEIGHT) != -1))
																		{
																			continue;
																		}

																		iReplace2++;

																		if (u > 2)
																		{
																			break;
																		}
																	}
																}
															}
															catch (Exception ex)
															{
																string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
																LogDll.WriteErrorLog(" " + strException + " in VC.1.119");
															}
														}
														catch (Exception ex)
														{
															string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
															LogDll.WriteErrorLog(" " + strException + " in VC.1.120");
														}
													}

													try
													{
														if (iExportType != 20 && iExportType != 21)
														{
															// Types 20 and 21 skip this step. Each folder owns
															// ProgressValue units, and each message a share of
															// them. For example, with ProgressValue 20, folder
															// index 2 and message 5 of 10, the value is 2 × 20 +
															// 5 × (20 / 10) = 50.
															IntermediateProgress = iCurFolderIndex * ProgressValue + curMessageNumberInFolder * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iCurFolderIndex]);

															BeginInvokeOnMainThread(delegate {
																UpdateIntermediateProgressBar();
															});
														}
													}
													catch (Exception ex)
													{
														string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
														LogDll.WriteErrorLog(" " + strException + " in VC.1.169");
													}

													if (StopFlag == true)
													{
														break;
													}
												}
												catch (Exception ex)
												{
													string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
													LogDll.WriteErrorLog(" " + strException + " in VC.1.170");
												}

												// The per-folder copy count rises for every message
												// that passed the filter, whether or not its upload
												// succeeded.
												iCopyCountPerFolder++;
											}
										}
										catch (Exception eOte)
										{
											// Exceptions not handled further in, such as a null
											// IsRead, end up here. The message is logged and
											// skipped without a failed count, but the progress
											// update below still runs for it.
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, eOte);
											LogDll.WriteErrorLog(" " + strException + " in VC.1.171");

											try
											{
												string strTemp4 = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();

												if (strFolderMessSubject.Length > 0)
												{
													strTemp4 += ConstantsDll.SEVENFOUR + m_strId.ToString() + "(" +
															strFolderMessSubject +
															ConstantsDll.CLOSE_PAREN;
												}
											}
											catch (Exception ex)
											{
												string strException1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
												LogDll.WriteErrorLog(" " + strException1 + " in VC.1.172");
											}
										}

										try
										{
											// This update runs for every parsed message, including
											// those the filter skipped, so the bar advances even
											// when nothing was uploaded.
											if (iExportType != 20 && iExportType != 21)
											{
												IntermediateProgress = iForIndex * ProgressValue + curMessageNumberInFolder * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);

												BeginInvokeOnMainThread(delegate {
													UpdateIntermediateProgressBar();
												});
											}
										}
										catch (Exception ex)
										{
											string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
											LogDll.WriteErrorLog(" " + strException + " in VC.1.173");
										}
									}
								}

								if (StopFlag == true)
								{
									break;
								}

								if (iExportType == 24 || iExportType == 25)
								{
									if ((strProductType == ConstantsDll.TWOFIVE) && (iTotAttDeletedCount >= 20))
									{
										break;
									}
								}
								else
								{
									try
									{
										if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
										{
											break;
										}
									}
									catch (Exception ex)
									{
									}
								}

								if (string.IsNullOrEmpty(mailFolderObjectList.OdataNextLink))
								{
									break;
								}
								else
								{
									try
									{
										mailFolderObjectList = Task.Run(async () => { return await Constants.exporter.GetMailFromFoldersNextPage(mailFolderObjectList, Constants.inputListFinFID[iForIndex]); }).GetAwaiter().GetResult();
										if (mailFolderObjectList == null)
										{
											break;
										}
									}
									catch (Exception ex)
									{
										string strException = string.Format(ConstantsDll.ERROR_FORMAT, ex);
										LogDll.WriteErrorLog(" " + strException + " in VC.2.01010981");
										break;
									}
								}
								iFlag1 = 0;
							}
						}
					}

					if (iExportType == 20)
					{
						// Type 20 waits for bIsThreadRunning to become false, sleeping FIHUDL
						// milliseconds per check, for at most ONTHDL + 1 sleeps. It then marks the
						// last upload and starts DropBoxImplDll saving.
						int j = 0;
						IEnumerable<string> files;
						while (true)
						{
							if (bIsThreadRunning == false)
							{
								break;
							}

							if (j > ConstantsDll.ONTHDL)
							{
								break;
							}

							Thread.Sleep(ConstantsDll.FIHUDL);

							j++;
						}

						ConstantsDll.iLastUpload = 1;

						DropBoxImplDll.StartDropBoxSaving();
						Constants.nSObject = this;
						// Files in PathForDropBox that match the SEVENSEVEN pattern are renamed by
						// cutting the last seven characters from their full path, so a
						// 20-character path becomes its first 13 characters. If no file is
						// renamed, the whole PathForDropBox tree is deleted.
						files = Directory.Exists(ConstantsDll.PathForDropBox) ? Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN) : new string[0];
						int k = 0;
						foreach (string destinationEMLFile1 in files)
						{
							if (File.Exists(destinationEMLFile1))
							{
								string fileMoveDestinationEML = destinationEMLFile1;
								fileMoveDestinationEML = destinationEMLFile1.Remove(destinationEMLFile1.Length - 7);
								File.Move(destinationEMLFile1, fileMoveDestinationEML);
								k++;
							}
						}

						if (k == 0 && Directory.Exists(ConstantsDll.PathForDropBox))
						{
							Directory.Delete(ConstantsDll.PathForDropBox, true);
						}
					}
					if (iExportType == 21)
					{
						// Type 21 follows the same wait, rename and delete steps as type 20, with
						// GoogleDriveAPIV3Dll.upload in place of the DropBox call.
						int j = 0;
						IEnumerable<string> files;
						while (true)
						{
							if (bIsThreadRunning == false)
							{
								break;
							}

							if (j > ConstantsDll.ONTHDL)
							{
								break;
							}

							Thread.Sleep(ConstantsDll.FIHUDL);

							j++;
						}

						ConstantsDll.iLastUpload = 1;

						GoogleDriveAPIV3Dll.upload();

						Constants.nSObject = this;
						files = Directory.Exists(ConstantsDll.PathForDropBox) ? Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN) : new string[0];
						int k = 0;
						foreach (string destinationEMLFile in files)
						{
							if (File.Exists(destinationEMLFile))
							{
								string fileMoveDestinationEML = destinationEMLFile;
								fileMoveDestinationEML = destinationEMLFile.Remove(destinationEMLFile.Length - 7);
								File.Move(destinationEMLFile, fileMoveDestinationEML);
								k++;
							}
						}

						if (k == 0 && Directory.Exists(ConstantsDll.PathForDropBox))
						{
							Directory.Delete(ConstantsDll.PathForDropBox, true);
						}
					}

					// StopFlag takes priority over iFlag1. An iFlag1 value of 2 marks the folder
					// failed, and anything else marks it completed, even when some of its messages
					// failed.
					if (StopFlag == true)
					{
						Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_STOPPED;
					}
					else if (iFlag1 == 2)
					{
						Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_FAILED;
					}
					else
					{
						Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_COMPLETED;
					}

					// Progress jumps to the end of this folder's share. For example, with
					// ProgressValue 20, finishing folder index 2 sets it to 60, whatever the
					// intermediate value reached.
					Progress = (ProgressValue) * (iForIndex + 1);

					BeginInvokeOnMainThread(delegate {
						UpdateProgressBar();
					});

					LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
					if (iExportType == 24 || iExportType == 25)
					{
						LogDll.WriteLog(ConstantsDll.LOG_PROCESSED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
					}
					else
					{
						LogDll.WriteLog(ConstantsDll.LOG_CONVERTED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
					}

					LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAILS + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]);
					try
					{
						// Subjects and dates are paired by position. A date missing at that
						// position throws inside its own try, and only that line is skipped. The
						// block runs only when FailedSub holds more than one entry.
						if (FailedSub.Count > 1)
						{
							LogDll.WriteLog("Messages failed: ");
							int iCount = 0;
							foreach (var Fail in FailedSub)
							{
								try
								{
									LogDll.WriteLog("Message Sub: " + FailedSub[iCount]);
								}
								catch
								{
								}
								try
								{
									LogDll.WriteLog("Message Date: " + FailedDate[iCount]);
								}
								catch
								{
								}
								LogDll.WriteLog("\n\n");
								iCount++;
							}
						}
					}
					catch (Exception e)
					{
					}
					// The numbers are joined with ", ", so a list of 3, 7 and 9 is logged as "3,
					// 7, 9".
					if (NewFailedList.Count > 0)
					{
						string strtemp11 = "";

						foreach (var FailedMsgCount in NewFailedList)
						{
							if (strtemp11.Length < 1)
							{
								strtemp11 = FailedMsgCount.ToString();
							}
							else
							{
								strtemp11 += ", " + FailedMsgCount.ToString();
							}
						}

						LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + strtemp11);
					}

					// The numbers in FailedList for this folder are logged the same way, but only
					// when iLibFlag is 2.
					if (iLibFlag == 2 && FailedList.Count > 0)
					{
						string strtemp11 = "";

						foreach (var FailedMsgCount in FailedList)
						{
							if (strtemp11.Length < 1)
							{
								strtemp11 = FailedMsgCount.ToString();
							}
							else
							{
								strtemp11 += ", " + FailedMsgCount.ToString();
							}
						}

						LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + strtemp11);
					}

					LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);

					// Types 24 and 25 log iDeletedAttCount under different captions.
					if (iExportType == 24)
					{
						LogDll.WriteLog(ConstantsDll.EIGHTSIX + iDeletedAttCount);
					}

					if (iExportType == 25)
					{
						LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + iDeletedAttCount);
					}

					LogDll.WriteLog(ConstantsDll.SIX);
					LogDll.WriteLog(ConstantsDll.CRLF);
					// Both indexes advance together at the end of a processed folder, keeping the
					// per-folder lists aligned for the next entry.
					iCurMsgFilesCount++;
					iForIndex++;
				}

				// The completion flag is set before the two main-thread calls are queued, so
				// MainThreadCompleteProc runs after it is already true.
				bMainThreadComplete = true;

				BeginInvokeOnMainThread(delegate {
					MainThreadCompleteProc();
				});
				BeginInvokeOnMainThread(delegate {
					EnableStartBackupButton();
				});
			}
			catch (Exception oEx)
			{
				string strException = string.Format(ConstantsDll.ERROR_FORMAT, oEx);
				LogDll.WriteErrorLog(" " + strException + " in VC.1.272");

				BeginInvokeOnMainThread(delegate {
					EnableStartBackupButton();
				});
			}
		}

		/// <summary>
		/// Replaces every character that cannot appear in a file name, as well as both directory
		/// separators, with UNDERSCORE. Null or empty input is returned unchanged.
		/// </summary>
		private static string ToFileNamePart(string strName)
		{
			if (string.IsNullOrEmpty(strName))
			{
				return strName;
			}
			// The invalid set comes from the running platform, so the same name can come out
			// differently on different systems.
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				strName = strName.Replace(c.ToString(), ConstantsDll.UNDERSCORE);
			}
			// Both separators are replaced even when the invalid set does not include them. For
			// example, "Q1/Q2" becomes "Q1" + UNDERSCORE + "Q2".
			return strName.Replace(Path.DirectorySeparatorChar.ToString(), ConstantsDll.UNDERSCORE).Replace(Path.AltDirectorySeparatorChar.ToString(), ConstantsDll.UNDERSCORE);
		}

		#endregion
	}
}
