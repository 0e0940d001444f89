/*
 * Runs a second pass over the message numbers held in FailedList for one source IMAP folder,
 * downloading each message again with the MailBee client and sending it to the output that
 * iExportType selects. For one item, the flow is to select the folder and read its envelope flags,
 * download the whole message, and convert it to an Aspose MailMessage and then to a MapiMessage.
 * It may then be filtered or stripped before the branch for the export type writes, saves or
 * uploads it. Progress lives in state shared with the rest of the controller: the per-folder lists
 * on Constants.exporter, the running totals, StopFlag and the connection alert fields, while
 * screen updates are queued to the main thread with BeginInvokeOnMainThread. Most failure paths
 * put the item back into FailedListR, which is emptied when the pass starts. A lost connection
 * makes the worker wait on a main-thread alert, and listed socket errors lead to a fresh login
 * before the loop moves on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using AppKit;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using iText.Html2pdf;
using MailBee.ImapMail;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Retries the items of FailedList in folder item using imapClientObjMailBee, which the
        /// method may disconnect and replace with a fresh login. The parameter is passed by value,
        /// so a replacement client lives only inside this call and the caller's reference is not
        /// updated. tempIndex is a running position that type 9 uses to number its output. It goes
        /// up by one after each item that runs through the export block without continue or break.
        /// Nothing is retried unless iLibFlag is 1.
        /// </summary>
        public void bkThreadTab4Next_DoWork_retry(Imap imapClientObjMailBee, string item, int tempIndex)
        {
            // Cleared before the iLibFlag guard and outside the try, so even when no retry runs
            // the list is empty after this call, and during a pass it holds only the items that
            // failed again in this pass.
            FailedListR.Clear();
            try
            {
                // The whole retry pass is gated on iLibFlag. With any other value, the method ends
                // with FailedListR empty and no counter, status or progress value changed.
                if (iLibFlag == 1)
                {
                    // item2 is the message number taken from FailedList. The same value is passed
                    // to DownloadEnvelopes as text and to DownloadEntireMessage as a number, each
                    // with true as the second argument, and it is the value put back into
                    // FailedListR on another failure. The per-item try below lets one broken item
                    // log and move on instead of ending the pass.
                    foreach (int item2 in FailedList)
                    {
                        string emailDetails = string.Empty;
                        try
                        {
                            // For export types 24, 25 and 27, the per-folder converted count is
                            // raised as soon as an item is taken, before any download. None of the
                            // output branches further down handles these three types, so this is
                            // where they are counted. The status refresh is queued for the main
                            // thread. An error here, such as iForIndex outside the list, is
                            // swallowed without a log entry.
                            if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                            {
                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                BeginInvokeOnMainThread(delegate
                                {
                                    UpdateExportStatus();
                                });
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // StopFlag is checked before any work on the item. A stop requested
                            // while the previous item ran ends the loop here without touching this
                            // item's counters or FailedListR, and later items in FailedList are
                            // not retried.
                            if (StopFlag)
                            {
                                break;
                            }
                            if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                            {
                                // For types 24, 25 and 27, the cap uses iTotAttDeletedCount. With
                                // strProductType equal to ConstantsDll.TWOFIVE, the loop ends once
                                // that total reaches 20: a value of 20 stops the pass before this
                                // item, and 19 lets the item proceed.
                                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                try
                                {
                                    // For the other types, the same product check caps the folder
                                    // at 25 converted messages, read from
                                    // ConvertedEMailsPerFolderCountList[iForIndex]. With 25
                                    // already converted, the loop ends before this item is
                                    // downloaded, while 24 lets it through. An index error in the
                                    // lookup is swallowed, and the item then proceeds as if there
                                    // were no cap.
                                    if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                    {
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // folderIndex and messageIndex capture iForIndex and tempIndex as they
                            // stand when the item starts. folderIndex selects the slot in the
                            // per-folder lists used by the export branches, and messageIndex is
                            // read only by type 9 when it builds a folder name.
                            int folderIndex = iForIndex;
                            int messageIndex = tempIndex;
                            Aspose.Email.MailMessage objMailMessage = null;
                            MailBee.Mime.MailMessage message = null;
                            // isFlag starts true and becomes false only when the envelope was read
                            // and its flag text lacks ConstantsDll.FOURTHREE. If the envelope step
                            // throws, isFlag stays true. The upload branches pass MailBee's Seen
                            // flag while isFlag is true and an empty flag string otherwise.
                            bool isFlag = true;
                            try
                            {
                                // The folder is selected again for every item, so a client that
                                // replaced the old one after a reconnect is positioned on folder
                                // item before the envelope is read. Only the first envelope of the
                                // returned collection is inspected, and its flag set is turned
                                // into text for the IndexOf search.
                                imapClientObjMailBee.SelectFolder(item);
                                EnvelopeCollection envelopesMailBee = imapClientObjMailBee.DownloadEnvelopes(item2.ToString(), true);
                                MessageFlagSet flags = envelopesMailBee[0].Flags;
                                if (flags.ToString().IndexOf(ConstantsDll.FOURTHREE, 0) == -1)
                                {
                                    isFlag = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                // errorText keeps the formatted exception text. The test further
                                // down searches it for the socket, closed, reset and timeout
                                // markers from ConstantsDll and for a not-connected phrase to
                                // decide whether the source client must log in again.
                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.048148");
                                // check1TimeAlertFlag records whether the connection alert was
                                // shown for this item, which decides below whether the item is
                                // counted as failed. Connection1AlertFlag is reset to true before
                                // the wait, and a false value read afterwards stops the pass.
                                int check1TimeAlertFlag = 0;
                                Connection1AlertFlag = true;
                                try
                                {
                                    // While CheckForInternetConnection1 reports no connection, the
                                    // worker queues Connection1Alert on the main thread and then
                                    // polls Connection1AlertResponse, sleeping ConstantsDll.ONHUDL
                                    // between checks. BeginInvokeOnMainThread returns at once, so
                                    // the poll is what makes this background thread wait. The poll
                                    // ends only when other code sets Connection1AlertResponse to
                                    // 1. The connection is tested again afterwards, so the alert
                                    // can appear several times in a row.
                                    while (!CheckForInternetConnection1())
                                    {
                                        check1TimeAlertFlag = 1;
                                        // The response is set to 0 before the alert is queued.
                                        // Without this reset, a 1 left over from an earlier alert
                                        // would end the poll immediately, before the new alert is
                                        // answered.
                                        Connection1AlertResponse = 0;
                                        BeginInvokeOnMainThread(delegate
                                        {
                                            Connection1Alert();
                                        });
                                        while (Connection1AlertResponse != 1)
                                        {
                                            Thread.Sleep(ConstantsDll.ONHUDL);
                                        }
                                        // A false Connection1AlertFlag after the answer sets
                                        // StopFlag and leaves the connection loop. The same test
                                        // after the try then breaks out of the item loop as well.
                                        if (!Connection1AlertFlag)
                                        {
                                            StopFlag = true;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception innerEx)
                                {
                                    // Errors from the connection check or the alert are only
                                    // logged. The code after this block still reads
                                    // Connection1AlertFlag to decide whether to stop, so a throw
                                    // here does not by itself end the pass.
                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.046098");
                                }
                                // This break leaves the foreach over FailedList, not just the
                                // catch, so the remaining items are not retried and nothing is
                                // added to FailedListR for them.
                                if (!Connection1AlertFlag)
                                {
                                    StopFlag = true;
                                    break;
                                }
                                // When no alert was shown, the item counts as failed again and
                                // goes back into FailedListR. When an alert was shown and answered
                                // with the flag still true, this block is skipped. In that case
                                // the item is not counted, no continue runs, and the code goes on
                                // to download the whole message with isFlag still true.
                                if (check1TimeAlertFlag == 0)
                                {
                                    iTotFailedEmailsCount++;
                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                    FailedListR.Add(item2);
                                    BeginInvokeOnMainThread(delegate
                                    {
                                        UpdateExportStatus();
                                    });
                                    // Only these error texts lead to a reconnect, and other
                                    // failures leave imapClientObjMailBee as it was. Each marker
                                    // is searched in errorText as written, while the not-connected
                                    // phrase is matched against a lower-case copy, so that one
                                    // test ignores case.
                                    if (errorText.IndexOf(ConstantsDll.ERR_SOCKET) != -1 || errorText.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || errorText.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || errorText.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1 || errorText.ToLower().IndexOf("not yet connected to the server") != -1)
                                    {
                                        try
                                        {
                                            // Disconnect errors are ignored because the client
                                            // reference is dropped right after, whether or not the
                                            // disconnect worked.
                                            imapClientObjMailBee.Disconnect();
                                        }
                                        catch
                                        {
                                        }
                                        imapClientObjMailBee = null;
                                        try
                                        {
                                            // Tab1NextThread_LoginForLib2 receives the Tab1 source
                                            // account, host, port and selectedSource and fills
                                            // imapClientObjMailBee through ref. If it throws, the
                                            // client is set to null. A null client makes the next
                                            // item's SelectFolder throw, so that item enters this
                                            // same catch path and its connection check.
                                            Constants.exporter.Tab1NextThread_LoginForLib2(ref imapClientObjMailBee, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                        }
                                        catch (Exception innerEx)
                                        {
                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.049149");
                                            imapClientObjMailBee = null;
                                        }
                                        // After a successful login, the folder is selected right
                                        // away so that the next item starts in the right folder.
                                        // If SelectFolder throws here, the exception leaves this
                                        // catch and is logged by the per-item handler at the end
                                        // of the loop body.
                                        if (imapClientObjMailBee != null)
                                        {
                                            LogDll.WriteErrorLog("Server Connected again");
                                            imapClientObjMailBee.SelectFolder(item);
                                        }
                                    }
                                    // continue moves to the next FailedList item. It skips the
                                    // progress update at the bottom of the loop body and does not
                                    // advance tempIndex.
                                    continue;
                                }
                            }
                            try
                            {
                                // A null result from DownloadEntireMessage is treated as a failed
                                // download. It is counted, added to FailedListR and skipped, but
                                // without the connection wait or the reconnect that a thrown
                                // exception triggers.
                                message = imapClientObjMailBee.DownloadEntireMessage(item2, true);
                                if (message == null)
                                {
                                    iTotFailedEmailsCount++;
                                    try
                                    {
                                        // The per-folder increment, the FailedListR add and the
                                        // status refresh share one try. An index error on the
                                        // per-folder list therefore skips the add, while
                                        // iTotFailedEmailsCount, raised just before the try, stays
                                        // incremented.
                                        Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                        FailedListR.Add(item2);
                                        BeginInvokeOnMainThread(delegate
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + errorText + " in VC.1.045");
                                    }
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.047");
                                // This is the same connection wait as in the envelope path,
                                // without a check1TimeAlertFlag. Connection1AlertFlag is read as
                                // it stands when this catch is entered, and a false value after
                                // the wait stops the pass.
                                try
                                {
                                    while (!CheckForInternetConnection1())
                                    {
                                        Connection1AlertResponse = 0;
                                        BeginInvokeOnMainThread(delegate
                                        {
                                            Connection1Alert();
                                        });
                                        while (Connection1AlertResponse != 1)
                                        {
                                            Thread.Sleep(ConstantsDll.ONHUDL);
                                        }
                                        if (!Connection1AlertFlag)
                                        {
                                            StopFlag = true;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception innerEx)
                                {
                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.046");
                                }
                                if (!Connection1AlertFlag)
                                {
                                    StopFlag = true;
                                    break;
                                }
                                // Unlike the envelope path, the item is counted as failed here
                                // even when the connection alert was shown and answered, because
                                // nothing before this point tests whether the alert ran.
                                iTotFailedEmailsCount++;
                                try
                                {
                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                    FailedListR.Add(item2);
                                    BeginInvokeOnMainThread(delegate
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception innerEx)
                                {
                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.048");
                                }
                                // The same reconnect rule applies as in the envelope path. For
                                // matching socket, closed, reset, timeout or not-connected texts,
                                // the client is disconnected, dropped and logged in again with the
                                // Tab1 settings, and the folder is reselected if the login
                                // returned a client.
                                if (errorText.IndexOf(ConstantsDll.ERR_SOCKET) != -1 || errorText.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || errorText.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || errorText.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1 || errorText.ToLower().IndexOf("not yet connected to the server") != -1)
                                {
                                    try
                                    {
                                        imapClientObjMailBee.Disconnect();
                                    }
                                    catch
                                    {
                                    }
                                    imapClientObjMailBee = null;
                                    try
                                    {
                                        Constants.exporter.Tab1NextThread_LoginForLib2(ref imapClientObjMailBee, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                    }
                                    catch (Exception innerEx)
                                    {
                                        string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                        LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.049");
                                        imapClientObjMailBee = null;
                                    }
                                    if (imapClientObjMailBee != null)
                                    {
                                        LogDll.WriteErrorLog("Server Connected again");
                                        imapClientObjMailBee.SelectFolder(item);
                                    }
                                }
                                // The item has already been counted as failed above, whether or
                                // not the reconnect worked. The loop continues with the next
                                // FailedList item, and the new client, if any, serves that item.
                                continue;
                            }
                            // ConvertMailBeeToAsposeMessage fills objMailMessage from the MailBee message. If
                            // objMailMessage comes back null, the conversion failed and the
                            // message is counted as a failure.
                            MemoryStream tempMS = new MemoryStream();
                            Constants.exporter.ConvertMailBeeToAsposeMessage(ref message, ref objMailMessage, ref tempMS);
                            // A null converted message is counted as failed and the item is
                            // skipped. The downloaded MailBee message in message is not used for
                            // this item after that.
                            if (objMailMessage == null)
                            {
                                iTotFailedEmailsCount++;
                                try
                                {
                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                    FailedListR.Add(item2);
                                    BeginInvokeOnMainThread(delegate
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception ex)
                                {
                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.050");
                                }
                                continue;
                            }
                            // This refresh runs before any counter changes for the item, so it
                            // shows the counts as they stood after the previous item.
                            BeginInvokeOnMainThread(delegate
                            {
                                UpdateExportStatus();
                            });
                            try
                            {
                                // emailDetails is built from subject, sender and date joined with
                                // ConstantsDll.UNDERSCORE. A failure here is only logged, and the export
                                // goes on.
                                emailDetails = objMailMessage.Subject + ConstantsDll.UNDERSCORE + objMailMessage.From + ConstantsDll.UNDERSCORE + objMailMessage.Date.ToString();
                            }
                            catch (Exception ex)
                            {
                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.R.1.051");
                            }
                            // saveMessage starts true, so filtering happens only when T3C1 is set.
                            // If CheckMessageSave throws, the assignment never happens and the
                            // message is exported as if it had passed the filter. A false result
                            // skips the whole export block: the item is neither counted nor added
                            // to FailedListR, and tempIndex is not advanced.
                            bool saveMessage = true;
                            if (T3C1)
                            {
                                try
                                {
                                    // CheckMessageSave receives the message together with T3C11 to
                                    // T3C18, nsDate1, nsDate2, strFromCtrl, strSubCtrl,
                                    // dTab3Check1SizeCheckDouble and iTab3Check1SizeCheckType. Its
                                    // bool result alone decides whether the item goes on to the
                                    // export branches.
                                    saveMessage = Constants.exporter.CheckMessageSave(objMailMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (saveMessage)
                            {
                                try
                                {
                                    MapiMessage mapiMessage;
                                    try
                                    {
                                        // BodyEncoding is set to UTF-8 before the MapiMessage
                                        // conversion and before any branch reads objMailMessage. A
                                        // failure is only logged, and the message then keeps its
                                        // previous encoding.
                                        objMailMessage.BodyEncoding = Encoding.UTF8;
                                    }
                                    catch (Exception ex)
                                    {
                                        string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.055");
                                    }
                                    // With T3C2 and T3C22 both set, the text body, HTML body,
                                    // attachments and linked resources are removed from
                                    // objMailMessage before conversion. The MapiMessage and the
                                    // outputs built from objMailMessage or mapiMessage therefore
                                    // come from the emptied message. The upload branches send the
                                    // MailBee object in message, which these lines do not change.
                                    if (T3C2 && T3C22)
                                    {
                                        try
                                        {
                                            // Both bodies are set to empty strings rather than
                                            // null, and each clearing step has its own try, so a
                                            // failure in one still lets the others run.
                                            objMailMessage.Body = "";
                                            objMailMessage.HtmlBody = "";
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.056");
                                        }
                                        try
                                        {
                                            // Null and empty collections are skipped, so Clear
                                            // runs only when there is something to remove.
                                            if (objMailMessage.Attachments != null && objMailMessage.Attachments.Count > 0)
                                            {
                                                objMailMessage.Attachments.Clear();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.057");
                                        }
                                        try
                                        {
                                            if (objMailMessage.LinkedResources != null && objMailMessage.LinkedResources.Count > 0)
                                            {
                                                objMailMessage.LinkedResources.Clear();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.058");
                                        }
                                    }
                                    // mapiMessage is reset to null before conversion, and the
                                    // conversion asks for UnicodeFormat.
                                    mapiMessage = null;
                                    try
                                    {
                                        mapiMessage = MapiMessage.FromMailMessage(objMailMessage, MapiConversionOptions.UnicodeFormat);
                                        // A null MapiMessage is counted as failed even though no
                                        // exception was thrown. Here FailedListR.Add comes before
                                        // the per-folder try, so the item is recorded even if the
                                        // per-folder increment fails.
                                        if (mapiMessage == null)
                                        {
                                            LogDll.WriteErrorLog(" mapiMessage is null in VC.R.1.060");
                                            iTotFailedEmailsCount++;
                                            FailedListR.Add(item2);
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.061");
                                            }
                                            continue;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // When an exception is thrown, the message is counted as
                                        // failed and the loop moves to the next message.
                                        string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.062");
                                        iTotFailedEmailsCount++;
                                        FailedListR.Add(item2);
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception innerEx)
                                        {
                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.063");
                                        }
                                        continue;
                                    }
                                    // Type 0 adds the MapiMessage to the folder object kept at
                                    // inputListFinPSTFolderInfo[folderIndex]. The converted
                                    // counters go up only after AddMessage returns.
                                    if (iExportType == 0)
                                    {
                                        try
                                        {
                                            Constants.exporter.inputListFinPSTFolderInfo[folderIndex].AddMessage(mapiMessage);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.065");
                                            try
                                            {
                                                // On an AddMessage failure, the per-folder failed
                                                // count, the running total and FailedListR are
                                                // updated together in one try, and the status
                                                // refresh is queued after them.
                                                Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                iTotFailedEmailsCount++;
                                                FailedListR.Add(item2);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception innerEx)
                                            {
                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.066");
                                            }
                                            // The folder is marked finished when converted plus
                                            // failed reaches its total. For example, 97 converted
                                            // and 3 failed against a total of 100 gives 100, so
                                            // ExportedStatusList[folderIndex] becomes
                                            // ConstantsDll.STATUS_COMPLETED, UpdateLog is started
                                            // and Progress jumps to the end of this folder's
                                            // share. Within this method, this completion check
                                            // appears only in this failure path of type 0.
                                            if (Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex] + Constants.exporter.FailedEMailsPerFolderCountList[folderIndex] >= Constants.exporter.TotEMailsPerFolderCountList[folderIndex])
                                            {
                                                LogDll.WriteErrorLog("1=Constants.exporter.ConvertedEMailsPerFolderCountList[index] :" + Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex] + "Constants.exporter.FailedEMailsPerFolderCountList[index]" + Constants.exporter.FailedEMailsPerFolderCountList[folderIndex] + "TotEMailsPerFolderCountList[index]" + Constants.exporter.TotEMailsPerFolderCountList[folderIndex]);
                                                Constants.exporter.ExportedStatusList[folderIndex] = ConstantsDll.STATUS_COMPLETED;
                                                ThreadParam logParam = new ThreadParam("", folderIndex, 0);
                                                // RunWorkerAsync returns without waiting, so
                                                // UpdateLog runs alongside the retry loop. The
                                                // ThreadParam carries folderIndex, with an empty
                                                // string and 0 as its other values.
                                                BackgroundWorker logWorker = new BackgroundWorker();
                                                logWorker.DoWork += UpdateLog;
                                                logWorker.RunWorkerAsync(logParam);
                                                // Progress is set to the end of this folder's share.
                                                // With ProgressValue 10 and folderIndex 2, it
                                                // becomes 10 × 3 = 30, and the main-thread bar is
                                                // refreshed from it.
                                                Progress = ProgressValue * (folderIndex + 1);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateProgressBar();
                                                });
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // The intermediate bar is placed inside the folder's
                                                    // share: folderIndex × ProgressValue plus item2
                                                    // scaled by ProgressValue divided by the folder
                                                    // total. With folderIndex 2, ProgressValue 10, a
                                                    // total of 100 and item2 40, a fractional division
                                                    // gives 20 + 40 × 0.1 = 24. Errors here are only
                                                    // logged.
                                                    IntermediateProgress = folderIndex * ProgressValue + item2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[folderIndex]);
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateIntermediateProgressBar();
                                                    });
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.068");
                                                }
                                                // With the ConstantsDll.TWOFIVE product type, the
                                                // folder is also closed once converted plus failed
                                                // reaches 25, for example 24 converted and 1 failed.
                                                // The same status, log worker and progress steps run
                                                // as for a full folder.
                                                if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex] + Constants.exporter.FailedEMailsPerFolderCountList[folderIndex] >= 25)
                                                {
                                                    Constants.exporter.ExportedStatusList[folderIndex] = ConstantsDll.STATUS_COMPLETED;
                                                    ThreadParam limitLogParam = new ThreadParam("", folderIndex, 0);
                                                    BackgroundWorker limitLogWorker = new BackgroundWorker();
                                                    limitLogWorker.DoWork += UpdateLog;
                                                    limitLogWorker.RunWorkerAsync(limitLogParam);
                                                    Progress = ProgressValue * (folderIndex + 1);
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateProgressBar();
                                                    });
                                                }
                                            }
                                            // continue skips the converted counters below and the
                                            // progress update at the end of the loop body, so a
                                            // failed AddMessage is counted only as failed.
                                            continue;
                                        }
                                        // These counters run only when AddMessage succeeded
                                        // above.
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                            // The running total iTotConvertedEmailsCount moves
                                            // together with the per-folder count, and both sit in
                                            // one try, so a failed per-folder increment also
                                            // leaves the total unchanged.
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.070");
                                        }
                                    }
                                    else if (iExportType == 1 || iExportType == 2 || iExportType == 20 || iExportType == 21)
                                    {
                                        // Types 1, 2, 20 and 21 write files through
                                        // ResolveEmlFilePath and SaveMessageAsEmlOrEmlx.
                                        // GetSavingName is given
                                        // ConvertedEMailsPerFolderCountList[folderIndex] as its
                                        // counter. After a GetSavingName error, however, the
                                        // fallback name is iCurConvertedEMailsPerFolder as text.
                                        string saveName = string.Empty;
                                        string tempPath = string.Empty;
                                        try
                                        {
                                            saveName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex], SelectedNamingCon);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.071");
                                            saveName = iCurConvertedEMailsPerFolder.ToString();
                                        }
                                        // tempPath2 is a second target next to tempPath. The
                                        // resolver call that fills both sits outside any try in
                                        // this branch, so if it throws, the handler around the
                                        // whole export block logs it and the item is counted
                                        // neither as converted nor as failed.
                                        string tempPath2 = "";
                                        // ResolveEmlFilePath fills tempPath and tempPath2. These are the
                                        // targets SaveMessageAsEmlOrEmlx writes to.
                                        Constants.exporter.ResolveEmlFilePath(ref tempPath, DFP, curFolderList[folderIndex], saveName, folderIndex, ref tempPath2, iExportType);
                                        try
                                        {
                                            // objMailMessage goes in by ref, and iExportType picks
                                            // the format inside SaveMessageAsEmlOrEmlx. A throw
                                            // marks the item as failed and continues, so for types
                                            // 20 and 21 no upload count is taken for it.
                                            Constants.exporter.SaveMessageAsEmlOrEmlx(iExportType, ref objMailMessage, tempPath, tempPath2);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.072");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                iTotFailedEmailsCount++;
                                                FailedListR.Add(item2);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception innerEx)
                                            {
                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.073");
                                            }
                                            continue;
                                        }
                                        try
                                        {
                                            // Types 1 and 2 count the item as converted. Types 20
                                            // and 21 leave the converted counters alone here and
                                            // raise iUploadCount, which drives the upload batch
                                            // below.
                                            if (iExportType == 1 || iExportType == 2)
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                iTotConvertedEmailsCount++;
                                            }
                                            else
                                            {
                                                iUploadCount++;
                                            }
                                            // An upload batch starts once 10 files have been saved
                                            // and no upload thread is flagged as running. For
                                            // example, the tenth save of type 20 rebuilds
                                            // ConstantsDll.lUploadFiles, sets
                                            // ConstantsDll.iLastUpload to 0, sets
                                            // bIsThreadRunning, starts ThreadDPUpload and zeroes
                                            // iUploadCount. While bIsThreadRunning is true, the
                                            // count keeps growing past 10 and the check is
                                            // repeated after later saves.
                                            if (iUploadCount >= 10 && bIsThreadRunning == false)
                                            {
                                                if (iExportType == 20)
                                                {
                                                    ConstantsDll.lUploadFiles.Clear();
                                                    ConstantsDll.iLastUpload = 0;
                                                    // The file list is rebuilt from scratch on each
                                                    // batch: every file under DFP, in all subfolders,
                                                    // whose name matches ConstantsDll.FOURSEVEN is
                                                    // added, not only the files saved since the last
                                                    // batch.
                                                    foreach (string uploadFile in Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                                                    {
                                                        ConstantsDll.lUploadFiles.Add(uploadFile);
                                                    }
                                                    // bIsThreadRunning is set before the thread starts,
                                                    // so later saves in this loop do not start a second
                                                    // upload thread while the flag stays true.
                                                    bIsThreadRunning = true;
                                                    new Thread(ThreadDPUpload).Start();
                                                    iUploadCount = 0;
                                                }
                                                // Type 21 follows the same steps as type 20, with
                                                // the same file list and counters, but starts
                                                // ThreadGDUpload.
                                                if (iExportType == 21)
                                                {
                                                    ConstantsDll.lUploadFiles.Clear();
                                                    ConstantsDll.iLastUpload = 0;
                                                    foreach (string uploadFile in Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                                                    {
                                                        ConstantsDll.lUploadFiles.Add(uploadFile);
                                                    }
                                                    bIsThreadRunning = true;
                                                    new Thread(ThreadGDUpload).Start();
                                                    iUploadCount = 0;
                                                }
                                            }
                                            // The status refresh is queued whether or not a batch
                                            // started. An error while enumerating DFP or starting
                                            // the thread is logged below, and by then the save has
                                            // already been counted.
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.074");
                                        }
                                    }
                                    else if (iExportType == 3)
                                    {
                                        // Type 3 names the file with iCurConvertedEMailsPerFolder,
                                        // which this method does not change, rather than the
                                        // per-folder converted count that types 1 and 2 pass.
                                        // Items in one retry pass therefore receive the same
                                        // counter value, and any distinction between their names
                                        // comes from GetSavingName and the resolver.
                                        string saveName = string.Empty;
                                        string tempPath = string.Empty;
                                        try
                                        {
                                            saveName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.075");
                                            saveName = iCurConvertedEMailsPerFolder.ToString();
                                        }
                                        // ResolveMsgFilePath builds tempPath from DFP, the folder name and
                                        // saveName, and SaveMessageAsMsg writes to that path.
                                        Constants.exporter.ResolveMsgFilePath(ref tempPath, DFP, curFolderList[folderIndex], saveName, iCurConvertedEMailsPerFolder);
                                        try
                                        {
                                            // SaveMessageAsMsg takes objMailMessage by ref and
                                            // writes it to tempPath. A failure is counted as
                                            // failed, recorded in FailedListR and skipped with
                                            // continue.
                                            Constants.exporter.SaveMessageAsMsg(ref objMailMessage, tempPath);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.076");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                iTotFailedEmailsCount++;
                                                FailedListR.Add(item2);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception innerEx)
                                            {
                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.077");
                                            }
                                            continue;
                                        }
                                        // The converted counters go up only when SaveMessageAsMsg
                                        // succeeded. Types 4, 5, 6 and 7 count converted even
                                        // after a write failure.
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.078");
                                        }
                                    }
                                    else if (iExportType == 4)
                                    {
                                        // Type 4 writes through the MboxStorageWriter held in
                                        // inputListFinMBOXFileInfo[folderIndex]. The list element
                                        // is cast, so an element of another type throws
                                        // InvalidCastException and is handled like a failed write:
                                        // counted, added to FailedListR and logged, with no
                                        // continue.
                                        try
                                        {
                                            ((MboxStorageWriter)Constants.exporter.inputListFinMBOXFileInfo[folderIndex]).WriteMessage(objMailMessage);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.080");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                iTotFailedEmailsCount++;
                                                FailedListR.Add(item2);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception innerEx)
                                            {
                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.081");
                                            }
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.082");
                                        }
                                    }
                                    else if (iExportType == 5 || iExportType == 6)
                                    {
                                        // Type 6 writes through ResolveUniquePdfFileName and SaveMessageAsMhtml. Type 5 writes
                                        // through ResolveAttachmentPath and SaveMessageAsHtml, then passes the result to
                                        // WrapMessageFileAsHtmlPage.
                                        if (iExportType == 6)
                                        {
                                            // Type 6 names the output with GetSavingName or the
                                            // iCurConvertedEMailsPerFolder fallback.
                                            // ResolveUniquePdfFileName then turns DFP, that name
                                            // and the folder entry into saveLocation.
                                            string saveName = string.Empty;
                                            string saveLocation = string.Empty;
                                            try
                                            {
                                                saveName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.083");
                                                saveName = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            // This call is outside any try in the branch. If it
                                            // throws, the handler around the whole export block
                                            // logs the error and skips both counters, while
                                            // tempIndex still advances.
                                            Constants.exporter.ResolveUniquePdfFileName(ref saveLocation, DFP, saveName, curFolderList[folderIndex], iCurConvertedEMailsPerFolder);
                                            try
                                            {
                                                // A SaveMessageAsMhtml failure is logged and
                                                // recorded in FailedListR, but no continue follows,
                                                // so control falls through into the counter block
                                                // right after.
                                                Constants.exporter.SaveMessageAsMhtml(objMailMessage, saveLocation);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.084");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotFailedEmailsCount++;
                                                    FailedListR.Add(item2);
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.085");
                                                }
                                            }
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.086");
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // Type 5 wraps its whole sequence in one try, so an
                                                // error in ResolveAttachmentPath, the read of tpath
                                                // or the wrapping step is only logged at the end of
                                                // this branch.
                                                string saveName = string.Empty;
                                                string path = string.Empty;
                                                try
                                                {
                                                    saveName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.087");
                                                    saveName = iCurConvertedEMailsPerFolder.ToString();
                                                }
                                                string attachmentSaveLocation = DFP;
                                                // ResolveAttachmentPath sets both the attachment location and the
                                                // target path. attachmentSaveLocation starts as DFP
                                                // and may be changed by ResolveAttachmentPath.
                                                Constants.exporter.ResolveAttachmentPath(ref attachmentSaveLocation, ref path, DFP, saveName, curFolderList[folderIndex], iCurConvertedEMailsPerFolder);
                                                // tpath keeps the path that ResolveAttachmentPath
                                                // produced. It is the file that is read back and
                                                // then handed to WrapMessageFileAsHtmlPage.
                                                string tpath = path;
                                                try
                                                {
                                                    // A failure here is counted and added to
                                                    // FailedListR. Control then still reaches the
                                                    // counter block and the read of tpath, which is
                                                    // where a missing file stops the branch.
                                                    Constants.exporter.SaveMessageAsHtml(objMailMessage, path);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.088");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                        iTotFailedEmailsCount++;
                                                        FailedListR.Add(item2);
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception innerEx)
                                                    {
                                                        string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                        LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.089");
                                                    }
                                                }
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.090");
                                                }
                                                // The file is read and the bytes are discarded. If
                                                // the file is missing, this throws, and WrapMessageFileAsHtmlPage is
                                                // skipped.
                                                File.ReadAllBytes(tpath);
                                                // WrapMessageFileAsHtmlPage receives the saved file,
                                                // both message forms and attachmentSaveLocation as
                                                // ResolveAttachmentPath left it.
                                                Constants.exporter.WrapMessageFileAsHtmlPage(tpath, mapiMessage, objMailMessage, attachmentSaveLocation);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.091");
                                            }
                                        }
                                    }
                                    else if (iExportType == 7)
                                    {
                                        try
                                        {
                                            // Type 7 writes a header only when strCsvFileName does
                                            // not exist. File.WriteAllText then creates or
                                            // replaces inputListFinCSVFolderInfo[folderIndex] with
                                            // Constants.exporter.strContentsDll, encoded as UTF-8.
                                            // A failure here is only logged, and the row is still
                                            // appended below.
                                            if (!File.Exists(strCsvFileName))
                                            {
                                                string value = Constants.exporter.strContentsDll;
                                                File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[folderIndex], value, Encoding.UTF8);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.092");
                                        }
                                        string csvLine = string.Empty;
                                        try
                                        {
                                            // GetCSVStringFromEmail builds one row from both
                                            // message forms and the folder's entry in
                                            // inputListFinCSVAttFolderInfo. If it throws, csvLine
                                            // stays empty and the append below writes just the
                                            // separator.
                                            csvLine = Constants.exporter.GetCSVStringFromEmail(mapiMessage, objMailMessage, Constants.exporter.inputListFinCSVAttFolderInfo[folderIndex]);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.093");
                                        }
                                        try
                                        {
                                            // A separator from ConstantsDll.CRLF is written before
                                            // each row, so rows are delimited by their leading
                                            // separator.
                                            File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[folderIndex], ConstantsDll.CRLF);
                                            // The separator and the row are written by two
                                            // separate appends. If the second fails after the
                                            // first succeeded, the file keeps a bare separator and
                                            // the item is counted as failed.
                                            File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[folderIndex], csvLine);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.094");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                iTotFailedEmailsCount++;
                                                FailedListR.Add(item2);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception innerEx)
                                            {
                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.095");
                                            }
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.097");
                                        }
                                    }
                                    else if (iExportType == 12)
                                    {
                                        // Type 12 builds a PDF in steps. It saves the message as
                                        // HTML, converts that HTML with iText and falls back to
                                        // Aspose.Words if the conversion throws. It then embeds or
                                        // merges attachments, watermarks the file for the
                                        // ConstantsDll.TWOFIVE product, counts the item, and
                                        // finally deletes the temporary HTML and attachment files.
                                        // An error that reaches the outer catch before the
                                        // counting step leaves the item counted neither as
                                        // converted nor as failed.
                                        string telePath = string.Empty;
                                        string htmlPathToDelete = string.Empty;
                                        string tempName = string.Empty;
                                        string emailInfoFileName = string.Empty;
                                        string ForPDF = "";
                                        try
                                        {
                                            try
                                            {
                                                tempName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.098");
                                                // The fallback name after a GetSavingName error is
                                                // iCurConvertedEMailsPerFolder as text, the same
                                                // value for the items of this pass.
                                                tempName = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            // PrepareHtmlAndPdfFileNames sets the attachment folder (telePath), the HTML
                                            // file name and the PDF path (ForPDF) for this
                                            // message.
                                            Constants.exporter.PrepareHtmlAndPdfFileNames(ref telePath, ref emailInfoFileName, tempName, DFP, curFolderList[folderIndex], ref ForPDF, folderIndex);
                                            // htmlFileName is the HTML path from
                                            // PrepareHtmlAndPdfFileNames. It is the source file
                                            // for the iText conversion and is deleted during
                                            // cleanup at the end of the branch.
                                            string htmlFileName = emailInfoFileName;
                                            try
                                            {
                                                objMailMessage.BodyEncoding = Encoding.UTF8;
                                                // Aspose saves objMailMessage as HTML with
                                                // SaveOptions.DefaultHtml after UTF-8 is set again.
                                                // If this fails, the item is counted, added to
                                                // FailedListR and skipped with continue, which
                                                // bypasses the PDF steps and the cleanup of
                                                // telePath.
                                                objMailMessage.Save(htmlFileName, SaveOptions.DefaultHtml);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.099");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotFailedEmailsCount++;
                                                    FailedListR.Add(item2);
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.100");
                                                }
                                                continue;
                                            }
                                            try
                                            {
                                                mapiMessage.DeliveryTime.ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                objMailMessage.Date.ToString();
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.101");
                                            }
                                            string attachmentFolder = string.Empty;
                                            string htmlContent = string.Empty;
                                            // SaveAttachmentsAndBody fills attachmentFolder and htmlContent. An empty
                                            // attachmentFolder means no attachments are embedded
                                            // later.
                                            Constants.exporter.SaveAttachmentsAndBody(telePath, mapiMessage, ref attachmentFolder, objMailMessage, htmlFileName, ref htmlContent);
                                            // htmlStream is a fixed-size MemoryStream over the
                                            // UTF-8 bytes of htmlContent. It is used as input only
                                            // by the Aspose.Words fallback in the catch below.
                                            MemoryStream htmlStream = new MemoryStream(Encoding.UTF8.GetBytes(htmlContent));
                                            try
                                            {
                                                // Writing through the StreamWriter moves the stream
                                                // position to the end of the written bytes, which is
                                                // why the fallback sets the position back to 0
                                                // before loading.
                                                StreamWriter streamWriter = new StreamWriter(htmlStream);
                                                streamWriter.Write(htmlContent);
                                                streamWriter.Flush();
                                                ConverterProperties converterProperties = new ConverterProperties();
                                                // The PDF is made from the saved HTML file, not from
                                                // htmlStream. FileMode.CreateNew throws if ForPDF
                                                // already exists. These file streams are
                                                // disposed when the conversion ends.
                                                using (FileStream htmlInput = new FileStream(htmlFileName, FileMode.Open, FileAccess.Read))
                                                using (FileStream pdfOutput = new FileStream(ForPDF, FileMode.CreateNew, FileAccess.Write))
                                                {
                                                    // HtmlConverter reads the saved HTML file and writes
                                                    // the PDF stream with default ConverterProperties. A
                                                    // throw from the conversion or from opening either
                                                    // file leads to the fallback below.
                                                    HtmlConverter.ConvertToPdf(htmlInput, pdfOutput, converterProperties);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.102");
                                                try
                                                {
                                                    // The fallback first deletes whatever the failed
                                                    // conversion left at ForPDF, including a file that
                                                    // already existed and made FileMode.CreateNew throw.
                                                    // It then loads htmlStream into an Aspose.Words
                                                    // document, with HTMLCallBack set on the load
                                                    // options and on the document for resource loads,
                                                    // and saves it as PDF to the same path. A fallback
                                                    // failure is only logged, and the attachment and
                                                    // watermark steps still run.
                                                    if (File.Exists(ForPDF))
                                                    {
                                                        File.Delete(ForPDF);
                                                    }
                                                    Aspose.Words.Loading.HtmlLoadOptions htmlLoadOptions = new Aspose.Words.Loading.HtmlLoadOptions();
                                                    htmlLoadOptions.ResourceLoadingCallback = new HTMLCallBack();
                                                    htmlStream.Position = 0;
                                                    Aspose.Words.Document wordDocument = new Aspose.Words.Document(htmlStream, htmlLoadOptions);
                                                    wordDocument.ResourceLoadingCallback = new HTMLCallBack();
                                                    wordDocument.Save(ForPDF, Aspose.Words.SaveFormat.Pdf);
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.103");
                                                }
                                            }
                                            // dest is ForPDF with its last four characters
                                            // replaced by ConstantsDll.FIVETWO. For a ForPDF of
                                            // out/msg.pdf, it is out/msg followed by that
                                            // constant. A ForPDF shorter than four characters
                                            // makes Remove throw, which ends the branch in the
                                            // outer catch.
                                            string dest = ForPDF.Remove(ForPDF.Length - 4);
                                            dest += ConstantsDll.FIVETWO;
                                            if (bPDFFlag == false)
                                            {
                                                try
                                                {
                                                    // Embedding runs only when SaveAttachmentsAndBody
                                                    // returned a non-empty attachmentFolder. The files
                                                    // that get embedded, however, are the top-level
                                                    // files of telePath.
                                                    if (attachmentFolder.Length > 0)
                                                    {
                                                        // The reader opens the finished PDF at ForPDF, and
                                                        // the writer produces a PDF 2.0 file at dest. A
                                                        // PdfDocument built from both carries the existing
                                                        // pages over, and file attachments added to it end
                                                        // up in dest.
                                                        iText.Kernel.Pdf.PdfReader pdfReader = new iText.Kernel.Pdf.PdfReader(ForPDF);
                                                        iText.Kernel.Pdf.WriterProperties writerProperties = new iText.Kernel.Pdf.WriterProperties();
                                                        writerProperties.SetPdfVersion(iText.Kernel.Pdf.PdfVersion.PDF_2_0);
                                                        iText.Kernel.Pdf.PdfWriter writer = new iText.Kernel.Pdf.PdfWriter(dest, writerProperties);
                                                        iText.Kernel.Pdf.PdfDocument pdfDocument = new iText.Kernel.Pdf.PdfDocument(pdfReader, writer);
                                                        try
                                                        {
                                                            _ = new iText.Layout.Document(pdfDocument);
                                                            foreach (string attachmentPath in Directory.EnumerateFiles(telePath, "*.*", SearchOption.TopDirectoryOnly))
                                                            {
                                                                FileInfo fileInfo = new FileInfo(attachmentPath);
                                                                byte[] fileBytes = File.ReadAllBytes(attachmentPath);
                                                                // Each file is read fully into memory and embedded
                                                                // under its file name, with null for the remaining
                                                                // specification values. The same name is the key
                                                                // passed to AddFileAttachment.
                                                                iText.Kernel.Pdf.Filespec.PdfFileSpec pdfFileSpec = iText.Kernel.Pdf.Filespec.PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, fileBytes, null, fileInfo.Name, null, null, null);
                                                                pdfDocument.AddFileAttachment(fileInfo.Name, pdfFileSpec);
                                                            }
                                                        }
                                                        finally
                                                        {
                                                            // Closing in finally writes out dest and releases
                                                            // ForPDF even when an embed throws. In that case,
                                                            // the throw skips the swap below and is logged,
                                                            // leaving the original ForPDF in place.
                                                            pdfDocument.Close();
                                                        }
                                                        // The original PDF is replaced by the version with
                                                        // attachments: ForPDF is deleted and dest is moved
                                                        // onto its name.
                                                        File.Delete(ForPDF);
                                                        File.Move(dest, ForPDF);
                                                        File.Delete(dest);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.104");
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // With bPDFFlag set, the attachment step is
                                                    // MergeAttachmentsIntoPdf on the same ForPDF and
                                                    // telePath. attachmentFolder is not checked on this
                                                    // path, and errors are only logged.
                                                    Constants.exporter.MergeAttachmentsIntoPdf(ForPDF, telePath);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.105");
                                                }
                                            }
                                            if (strProductType == ConstantsDll.TWOFIVE)
                                            {
                                                try
                                                {
                                                    // For the ConstantsDll.TWOFIVE product type,
                                                    // WaterMarkPdf runs on ForPDF after the attachment
                                                    // step has replaced or changed it. A watermark error
                                                    // is only logged.
                                                    Constants.exporter.WaterMarkPdf(ForPDF);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.106");
                                                }
                                            }
                                            try
                                            {
                                                // Counting comes after the PDF steps, whose errors
                                                // were only logged, so the item counts as converted
                                                // even when the conversion, the fallback or the
                                                // attachment step failed.
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.107");
                                            }
                                            // Cleanup removes the temporary HTML file and then
                                            // every top-level file in telePath. A delete error
                                            // jumps to the outer catch, which removes
                                            // htmlPathToDelete if that path exists.
                                            if (File.Exists(htmlFileName))
                                            {
                                                File.Delete(htmlFileName);
                                            }
                                            htmlPathToDelete = htmlFileName;
                                            foreach (string tempFile in Directory.EnumerateFiles(telePath, "*.*", SearchOption.TopDirectoryOnly))
                                            {
                                                File.Delete(tempFile);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.108");
                                            if (File.Exists(htmlPathToDelete))
                                            {
                                                File.Delete(htmlPathToDelete);
                                            }
                                        }
                                    }
                                    else if (iExportType == 8)
                                    {
                                        try
                                        {
                                            // Type 8 writes through the MboxStorageWriter held in
                                            // inputListFinTBFileInfo[folderIndex]. The converted
                                            // counters sit inside the same try as the write, so
                                            // they run only when WriteMessage returns. A write
                                            // failure, including a failed cast of the list
                                            // element, is counted as failed and recorded in
                                            // FailedListR.
                                            try
                                            {
                                                ((MboxStorageWriter)Constants.exporter.inputListFinTBFileInfo[folderIndex]).WriteMessage(objMailMessage);
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.109");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.110");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotFailedEmailsCount++;
                                                    FailedListR.Add(item2);
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.111");
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.112");
                                        }
                                    }
                                    else if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23)
                                    {
                                        try
                                        {
                                            // Types 14 to 19 and 23 upload the MailBee message to
                                            // the destination client objMailBeeDest under
                                            // IMAPDestPath, with message.Date as the date
                                            // argument. uploadFlag ends true only when the first
                                            // upload or its one retry succeeded.
                                            bool uploadFlag = true;
                                            try
                                            {
                                                // flags is MailBee's Seen flag text when isFlag is
                                                // true and an empty string otherwise. A message is
                                                // therefore stored as seen when its source envelope
                                                // showed ConstantsDll.FOURTHREE or when the envelope
                                                // could not be read.
                                                string flags = MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                                                if (!isFlag)
                                                {
                                                    flags = "";
                                                }
                                                try
                                                {
                                                    objMailBeeDest.UploadMessage(message, IMAPDestPath, flags, message.Date);
                                                    uploadFlag = true;
                                                }
                                                catch (Exception uploadEx)
                                                {
                                                    uploadFlag = false;
                                                    string uploadErrorText = string.Format(ConstantsDll.ERROR_FORMAT, uploadEx);
                                                    LogDll.WriteErrorLog(" " + uploadErrorText + " in VC.R.1.113");
                                                    // A failed first upload gets one of three
                                                    // recoveries, chosen by the error text, each
                                                    // followed by a single retry. Socket, closed, reset
                                                    // or timeout errors log in again, and texts with
                                                    // ConstantsDll.FIVEEIGHT or
                                                    // ConstantsDll.FIVEEIGHTONE create the destination
                                                    // folder. Any other error strips the attachments.
                                                    // The not-connected phrase used for the source
                                                    // client is not part of this test.
                                                    if (uploadErrorText.IndexOf(ConstantsDll.ERR_SOCKET) != -1 || uploadErrorText.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || uploadErrorText.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || uploadErrorText.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
                                                    {
                                                        try
                                                        {
                                                            // objMailBeeDest is set to null only if Disconnect
                                                            // returns. If Disconnect throws, the old client
                                                            // object stays in place while Tab2MailBeeLoginRe
                                                            // runs.
                                                            objMailBeeDest.Disconnect();
                                                            objMailBeeDest = null;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        // A return value of 1 from Tab2MailBeeLoginRe is
                                                        // read as a failed login, and no retry is made. Any
                                                        // other result leads to one more upload on
                                                        // objMailBeeDest, whose failure is logged and leaves
                                                        // uploadFlag false.
                                                        int loginResult = Tab2MailBeeLoginRe();
                                                        if (loginResult == 1)
                                                        {
                                                            uploadFlag = false;
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                // The retry reuses the same flags, target path and
                                                                // date. A failure is logged and uploadFlag stays
                                                                // false from the first attempt.
                                                                objMailBeeDest.UploadMessage(message, IMAPDestPath, flags, message.Date);
                                                                uploadFlag = true;
                                                            }
                                                            catch (Exception innerEx)
                                                            {
                                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.114");
                                                            }
                                                        }
                                                    }
                                                    else if (uploadErrorText.IndexOf(ConstantsDll.FIVEEIGHT) != -1 || uploadErrorText.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)
                                                    {
                                                        // CreateIMAPFolderMailBee receives IMAPDestPath by
                                                        // ref together with ind, and the retry here reads
                                                        // IMAPDestPath after that call. The folder creation
                                                        // itself has no try, so a throw from it leaves
                                                        // uploadFlag false and is logged by the catch around
                                                        // this upload block, which then skips both the
                                                        // failure handling and the counters.
                                                        Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                        try
                                                        {
                                                            objMailBeeDest.UploadMessage(message, IMAPDestPath, flags, message.Date);
                                                            uploadFlag = true;
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.115");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            // Attachment names are copied to a list first and
                                                            // removed in a second loop, because removing from
                                                            // message.Attachments while enumerating it would
                                                            // change the collection under the enumerator. The
                                                            // stripped message is then uploaded once more, and
                                                            // the removal stays on message.
                                                            List<string> attachmentNames = new List<string>();
                                                            foreach (MailBee.Mime.Attachment attachment in (CollectionBase)message.Attachments)
                                                            {
                                                                attachmentNames.Add(attachment.Filename);
                                                            }
                                                            foreach (string attachmentName in attachmentNames)
                                                            {
                                                                message.Attachments.Remove(attachmentName);
                                                            }
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.116");
                                                        }
                                                        try
                                                        {
                                                            objMailBeeDest.UploadMessage(message, IMAPDestPath, flags, message.Date);
                                                            uploadFlag = true;
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.117");
                                                        }
                                                    }
                                                }
                                                // A message that still failed is counted as failed
                                                // but is not added to FailedListR. Instead, a copy
                                                // is saved as a file under a Desktop folder.
                                                if (!uploadFlag)
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                    try
                                                    {
                                                        // The failed copy goes to a Desktop folder built
                                                        // from ConstantsDll.PRODUCTROOTDIR,
                                                        // ConstantsDll.PRODUCTNAMEDIR and IMAPDestPath,
                                                        // joined with ConstantsDll.SLASH. CreateDirectory
                                                        // also builds any missing parent levels.
                                                        string failedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                        failedFolder = failedFolder + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                        if (!Directory.Exists(failedFolder))
                                                        {
                                                            Directory.CreateDirectory(failedFolder);
                                                        }
                                                        // sender has the form of the display name in
                                                        // parentheses followed by the address, taken from
                                                        // the MailBee message. If building the name or
                                                        // saving throws, for example on a name the file
                                                        // system rejects, the copy is not written and only
                                                        // the error is logged.
                                                        string sender = "(" + message.From.DisplayName + ") " + message.From.Email;
                                                        sender = sender.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
                                                        string subject = message.Subject;
                                                        subject = subject.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
                                                        // The file name is built from sender and subject,
                                                        // joined with ConstantsDll.UNDERSCORE, with
                                                        // ConstantsDll.SLASH replaced by ConstantsDll.UNDERSCORE so
                                                        // that no extra path levels are created. A counter
                                                        // is appended until the name is unused, for example
                                                        // base, then base+UNDERSCORE+1, then base+UNDERSCORE+2.
                                                        string failedFile = failedFolder + ConstantsDll.SLASH + sender + ConstantsDll.UNDERSCORE + subject + ConstantsDll.DOT_EML;
                                                        int counter = 1;
                                                        while (File.Exists(failedFile))
                                                        {
                                                            failedFile = failedFolder + ConstantsDll.SLASH + sender + ConstantsDll.UNDERSCORE + subject + ConstantsDll.UNDERSCORE + counter + ConstantsDll.DOT_EML;
                                                            counter++;
                                                        }
                                                        // The saved copy is objMailMessage, the Aspose form
                                                        // built earlier, written with
                                                        // SaveOptions.DefaultEml. It is not the MailBee
                                                        // message that may have lost its attachments during
                                                        // the retries.
                                                        objMailMessage.Save(failedFile, SaveOptions.DefaultEml);
                                                    }
                                                    catch (Exception innerEx)
                                                    {
                                                        string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                        LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.118");
                                                    }
                                                }
                                                else
                                                {
                                                    // A successful first upload or retry counts the item
                                                    // as converted. These increments are not wrapped in
                                                    // their own try, so an index error here lands in the
                                                    // surrounding catch after the upload already
                                                    // happened.
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.119");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.120");
                                        }
                                    }
                                    else if (iExportType == 13)
                                    {
                                        try
                                        {
                                            bool uploadFlag = true;
                                            // Type 13 uploads the same way as types 14 to 19 and
                                            // 23, but to imapDestPath, a local copy of
                                            // IMAPDestPath that may gain a prefix below.
                                            string imapDestPath = IMAPDestPath;
                                            // When ind is 1, the path is prefixed with INBOX.
                                            // unless its first five characters read inbox in any
                                            // letter case. For example, Work is shorter than five
                                            // characters, is compared whole and becomes
                                            // INBOX.Work. Inbox/Sub and InboxOld both start with
                                            // Inbox and are kept as they are.
                                            if (ind == 1)
                                            {
                                                string destPrefix = IMAPDestPath;
                                                if (destPrefix.Length >= 5)
                                                {
                                                    destPrefix = IMAPDestPath.Substring(0, 5);
                                                }
                                                if (destPrefix.ToLower() != "inbox")
                                                {
                                                    imapDestPath = "INBOX." + IMAPDestPath;
                                                }
                                            }
                                            try
                                            {
                                                // The flag rule is the same as for the other upload
                                                // branch: the Seen text while isFlag is true and an
                                                // empty string otherwise.
                                                string flags = MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                                                if (!isFlag)
                                                {
                                                    flags = "";
                                                }
                                                try
                                                {
                                                    objMailBeeDest.UploadMessage(message, imapDestPath, flags, message.Date);
                                                    uploadFlag = true;
                                                }
                                                catch (Exception uploadEx)
                                                {
                                                    uploadFlag = false;
                                                    string uploadErrorText = string.Format(ConstantsDll.ERROR_FORMAT, uploadEx);
                                                    LogDll.WriteErrorLog(" " + uploadErrorText + " in VC.R.1.121");
                                                    if (uploadErrorText.IndexOf(ConstantsDll.ERR_SOCKET) != -1 || uploadErrorText.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || uploadErrorText.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || uploadErrorText.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
                                                    {
                                                        try
                                                        {
                                                            objMailBeeDest.Disconnect();
                                                            objMailBeeDest = null;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        // The login test and the single retry follow the
                                                        // rules of the branch for types 14 to 19 and 23,
                                                        // with imapDestPath as the upload target.
                                                        int loginResult = Tab2MailBeeLoginRe();
                                                        if (loginResult == 1)
                                                        {
                                                            uploadFlag = false;
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                objMailBeeDest.UploadMessage(message, imapDestPath, flags, message.Date);
                                                                uploadFlag = true;
                                                            }
                                                            catch (Exception innerEx)
                                                            {
                                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.122");
                                                            }
                                                        }
                                                    }
                                                    else if (uploadErrorText.IndexOf(ConstantsDll.FIVEEIGHT) != -1 || uploadErrorText.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)
                                                    {
                                                        Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                        try
                                                        {
                                                            objMailBeeDest.UploadMessage(message, imapDestPath, flags, message.Date);
                                                            uploadFlag = true;
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.123");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            // Names are collected before removal for the same
                                                            // reason as in the other upload branch, and the
                                                            // stripped message is uploaded once more to
                                                            // imapDestPath.
                                                            List<string> attachmentNames = new List<string>();
                                                            foreach (MailBee.Mime.Attachment attachment in (CollectionBase)message.Attachments)
                                                            {
                                                                attachmentNames.Add(attachment.Filename);
                                                            }
                                                            foreach (string attachmentName in attachmentNames)
                                                            {
                                                                message.Attachments.Remove(attachmentName);
                                                            }
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.124");
                                                        }
                                                        try
                                                        {
                                                            objMailBeeDest.UploadMessage(message, imapDestPath, flags, message.Date);
                                                            uploadFlag = true;
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.125");
                                                        }
                                                    }
                                                }
                                                // Failure handling matches types 14 to 19 and 23.
                                                // The item is counted as failed, not put into
                                                // FailedListR, and saved under a Desktop folder
                                                // named after IMAPDestPath rather than the prefixed
                                                // imapDestPath.
                                                if (!uploadFlag)
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                    try
                                                    {
                                                        string failedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                        failedFolder = failedFolder + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                        if (!Directory.Exists(failedFolder))
                                                        {
                                                            Directory.CreateDirectory(failedFolder);
                                                        }
                                                        string sender = "(" + message.From.DisplayName + ") " + message.From.Email;
                                                        sender = sender.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
                                                        string subject = message.Subject;
                                                        subject = subject.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
                                                        string failedFile = failedFolder + ConstantsDll.SLASH + sender + ConstantsDll.UNDERSCORE + subject + ConstantsDll.DOT_EML;
                                                        int counter = 1;
                                                        while (File.Exists(failedFile))
                                                        {
                                                            failedFile = failedFolder + ConstantsDll.SLASH + sender + ConstantsDll.UNDERSCORE + subject + ConstantsDll.UNDERSCORE + counter + ConstantsDll.DOT_EML;
                                                            counter++;
                                                        }
                                                        objMailMessage.Save(failedFile, SaveOptions.DefaultEml);
                                                    }
                                                    catch (Exception innerEx)
                                                    {
                                                        string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                        LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.126");
                                                    }
                                                }
                                                else
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.127");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.129");
                                        }
                                    }
                                    else if (iExportType == 10)
                                    {
                                        try
                                        {
                                            // Type 10 first saves the message as HTML at the path
                                            // from ResolveAttachmentPath. It then hands that file
                                            // to ExportMessageAsDocx together with the name that
                                            // BuildDocFileName derives from path.
                                            string saveName = string.Empty;
                                            string path = string.Empty;
                                            try
                                            {
                                                saveName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.130");
                                                // The fallback name after a GetSavingName error is
                                                // iCurConvertedEMailsPerFolder as text, as in the
                                                // other file branches.
                                                saveName = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            string attachmentSaveLocation = DFP;
                                            Constants.exporter.ResolveAttachmentPath(ref attachmentSaveLocation, ref path, DFP, saveName, curFolderList[folderIndex], iCurConvertedEMailsPerFolder);
                                            string tpath = path;
                                            // errorr is set to 1 when SaveMessageAsHtml fails. In that case
                                            // the second conversion step is skipped, so the
                                            // message is counted only once.
                                            int errorr = 0;
                                            try
                                            {
                                                Constants.exporter.SaveMessageAsHtml(objMailMessage, path);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.131");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    // errorr is set after the per-folder increment, so
                                                    // if that increment throws, errorr stays 0 and the
                                                    // conversion step below is still attempted.
                                                    errorr = 1;
                                                    iTotFailedEmailsCount++;
                                                    FailedListR.Add(item2);
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.132");
                                                }
                                            }
                                            if (errorr == 0)
                                            {
                                                string telePath = "";
                                                // BuildDocFileName fills telePath from path.
                                                // ExportMessageAsDocx then receives telePath along
                                                // with tpath, the saved HTML file, and
                                                // attachmentSaveLocation as ResolveAttachmentPath
                                                // left it.
                                                Constants.exporter.BuildDocFileName(ref telePath, path);
                                                // ExportMessageAsDocx returns 0 on success. Any other value
                                                // counts the message as failed.
                                                int convertResult = Constants.exporter.ExportMessageAsDocx(mapiMessage, attachmentSaveLocation, objMailMessage, tpath, telePath);
                                                try
                                                {
                                                    // A non-zero result and an exception inside this
                                                    // block both count the item as failed and add it to
                                                    // FailedListR, while a zero result counts it as
                                                    // converted.
                                                    if (convertResult == 0)
                                                    {
                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                            iTotConvertedEmailsCount++;
                                                            BeginInvokeOnMainThread(delegate
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.133");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                        FailedListR.Add(item2);
                                                        iTotFailedEmailsCount++;
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.134");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                        FailedListR.Add(item2);
                                                        iTotFailedEmailsCount++;
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception innerEx)
                                                    {
                                                        string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                        LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.135");
                                                    }
                                                }
                                            }
                                            // tpath is the intermediate file written by SaveMessageAsHtml. It
                                            // is removed whether the conversion succeeded or not,
                                            // and delete errors are ignored.
                                            try
                                            {
                                                if (File.Exists(tpath))
                                                {
                                                    File.Delete(tpath);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.137");
                                        }
                                    }
                                    else if (iExportType == 11)
                                    {
                                        try
                                        {
                                            string saveName = string.Empty;
                                            string path = string.Empty;
                                            try
                                            {
                                                saveName = Constants.exporter.GetSavingName(mapiMessage, objMailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.140");
                                                saveName = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            string attachmentSaveLocation = DFP;
                                            Constants.exporter.ResolveAttachmentPath(ref attachmentSaveLocation, ref path, DFP, saveName, curFolderList[folderIndex], iCurConvertedEMailsPerFolder);
                                            string tpath = path;
                                            // In this branch, errorr is set to 1 first in the
                                            // catch, before any counter update, so even when the
                                            // counters throw, the conversion step is skipped.
                                            int errorr = 0;
                                            try
                                            {
                                                Constants.exporter.SaveMessageAsHtml(objMailMessage, path);
                                            }
                                            catch (Exception ex)
                                            {
                                                string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.141");
                                                try
                                                {
                                                    errorr = 1;
                                                    Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                    FailedListR.Add(item2);
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception innerEx)
                                                {
                                                    string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                    LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.142");
                                                }
                                            }
                                            if (errorr == 0)
                                            {
                                                string telePath = "";
                                                // Type 11 follows the same steps as type 10, using
                                                // BuildUniqueHtmlFileName and ExportMessageAsHtmlDocument as the conversion pair.
                                                Constants.exporter.BuildUniqueHtmlFileName(ref telePath, path);
                                                // ExportMessageAsHtmlDocument is read like
                                                // ExportMessageAsDocx in type 10. Zero counts the
                                                // item as converted, and any other value counts it
                                                // as failed and adds it to FailedListR.
                                                int convertResult = Constants.exporter.ExportMessageAsHtmlDocument(mapiMessage, attachmentSaveLocation, objMailMessage, tpath, telePath);
                                                try
                                                {
                                                    if (convertResult == 0)
                                                    {
                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                            iTotConvertedEmailsCount++;
                                                            BeginInvokeOnMainThread(delegate
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception innerEx)
                                                        {
                                                            string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                            LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.143");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                        FailedListR.Add(item2);
                                                        iTotFailedEmailsCount++;
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.144");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[folderIndex]++;
                                                        iTotFailedEmailsCount++;
                                                        FailedListR.Add(item2);
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception innerEx)
                                                    {
                                                        string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                        LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.145");
                                                    }
                                                }
                                            }
                                            try
                                            {
                                                if (File.Exists(tpath))
                                                {
                                                    File.Delete(tpath);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.146");
                                        }
                                    }
                                    else if (iExportType == 9)
                                    {
                                        try
                                        {
                                            // Type 9 builds folderName by joining the folder's
                                            // entry in inputListFinOLMFolderInfo,
                                            // ConstantsDll.SLASH, ConstantsDll.FIVENINE,
                                            // messageIndex and ConstantsDll.SIXTY. messageIndex is
                                            // tempIndex as it stood when the item started. With
                                            // tempIndex at 7, the number 7 sits between the two
                                            // constants, and the next item that runs through the
                                            // export block gets 8.
                                            string folderName = Constants.exporter.inputListFinOLMFolderInfo[folderIndex] + ConstantsDll.SLASH + ConstantsDll.FIVENINE + messageIndex + ConstantsDll.SIXTY;
                                            // CreateXMLFile receives both message forms,
                                            // folderName, the folder entry and DFP. If it throws,
                                            // the outer catch only logs: the item is counted
                                            // neither as converted nor as failed and is not added
                                            // to FailedListR.
                                            Constants.exporter.CreateXMLFile(objMailMessage, mapiMessage, folderName, Constants.exporter.inputListFinOLMFolderInfo[folderIndex], DFP);
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[folderIndex]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception innerEx)
                                            {
                                                string innerErrorText = string.Format(ConstantsDll.ERROR_FORMAT, innerEx);
                                                LogDll.WriteErrorLog(" " + innerErrorText + " in VC.R.1.150");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.151");
                                        }
                                    }
                                    try
                                    {
                                        // After the branch, the intermediate bar is moved with the
                                        // same formula as in type 0. Types 20 and 21 leave the bar
                                        // alone, and errors are only logged.
                                        if (iExportType != 20 && iExportType != 21)
                                        {
                                            IntermediateProgress = folderIndex * ProgressValue + item2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[folderIndex]);
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateIntermediateProgressBar();
                                            });
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.169");
                                    }
                                    // A StopFlag set elsewhere while this item ran ends the loop
                                    // here. Because the break skips the increment below, tempIndex
                                    // is not advanced for this item.
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors escaping an export branch are logged here, and
                                    // tempIndex is still advanced below, so the next type 9 item
                                    // gets the next number.
                                    string errorText = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + errorText + " in VC.R.1.170");
                                }
                                // tempIndex goes up for an item that ran through the export block,
                                // including one whose branch failed without continue. Items
                                // skipped by continue, by a false saveMessage or by break do not
                                // advance it.
                                tempIndex++;
                            }
                        }
                        catch (Exception loopEx)
                        {
                            // Exceptions thrown inside the catch handlers above end up here, for
                            // example a SelectFolder failure right after a reconnect or an index
                            // error while counting a failure. The loop then moves on to the next
                            // item.
                            string loopErrorText = string.Format(ConstantsDll.ERROR_FORMAT, loopEx);
                            LogDll.WriteErrorLog(" " + loopErrorText + " in VC.R.1.171");
                        }
                        try
                        {
                            // This update also runs for items whose block threw into the catch
                            // above, and again for items that already moved the bar after their
                            // export branch, while continue and break skip it. It reads iForIndex
                            // directly instead of the folderIndex copy, and its errors are only
                            // logged.
                            if (iExportType != 20 && iExportType != 21)
                            {
                                IntermediateProgress = iForIndex * ProgressValue + item2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                                BeginInvokeOnMainThread(delegate
                                {
                                    UpdateIntermediateProgressBar();
                                });
                            }
                        }
                        catch (Exception progressEx)
                        {
                            string progressErrorText = string.Format(ConstantsDll.ERROR_FORMAT, progressEx);
                            LogDll.WriteErrorLog(" " + progressErrorText + " in VC.1.173");
                        }
                    }
                }
            }
            catch (Exception retryEx)
            {
                // Anything that escapes the per-item handlers, such as an error from enumerating
                // FailedList, ends the pass here. The start button is re-enabled on the main
                // thread, and FailedListR keeps the items collected up to that point.
                string retryErrorText = string.Format(ConstantsDll.ERROR_FORMAT, retryEx);
                LogDll.WriteErrorLog(" " + retryErrorText + " in VC.R.1.272");
                BeginInvokeOnMainThread(delegate
                {
                    EnableStartBackupButton();
                });
            }
        }
    }
}
