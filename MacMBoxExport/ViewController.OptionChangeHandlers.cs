/*
 * Routes option changes on the export view to the controller's refresh routines. The checkbox,
 * filter, tab and naming handlers each call UpdateExportStatus. The two radio handlers call
 * UpdateIntermediateProgressBar, and the incremental-backup handler calls EnableStartBackupButton.
 * None of the handlers takes arguments or keeps state, so the called routines must obtain whatever
 * they need on their own.
 */
using Aspose.Email;
using AppKit;
using static MacMBoxExport.Constants;
using Microsoft.Kiota.Abstractions;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders;
using Microsoft.Graph.Users.Item.MailFolders.Delta;
using Microsoft.Graph.Users.Item.MailFolders.Item.Messages.Item.Attachments;
using Microsoft.Graph.Users.Item.MailFolders.Item.Move;
using Microsoft.Graph.Users.Item.MailFolders.Item.Messages.Item.Move;
using System.IO.Compression;
using static MacMBoxExport.LogDll;
using Foundation;
using System.Security.Cryptography;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// The start, end, from and to date checkboxes each have their own handler, so logic added
        /// to one affects only that box.
        /// </summary>
        private void CheckStartDateChkBox()
        {
            UpdateExportStatus();
        }
        private void CheckEndDateChkBox()
        {
            UpdateExportStatus();
        }
        private void CheckFromDateChkBox()
        {
            UpdateExportStatus();
        }
        private void CheckToDateChkBox()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// The read and unread filters are handled the same way as the date boxes.
        /// </summary>
        private void checkMsgRead()
        {
            UpdateExportStatus();
        }
        private void checkMsgUnRead()
        {
            UpdateExportStatus();
        }
        private void IMAPFilter()
        {
            UpdateExportStatus();
        }
        private void btnSuiteActiveRowClicked()
        {
            UpdateExportStatus();
        }
        private void btnTabControlClicked()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// The naming and folder-layout options also change nothing directly.
        /// </summary>
        private void EmailAsFilesName()
        {
            UpdateExportStatus();
        }
        private void LabelAsFoldername()
        {
            UpdateExportStatus();
        }
        private void Ch_HierarchyOfFolder()
        {
            UpdateExportStatus();
        }
        private void SkipEmtFolder()
        {
            UpdateExportStatus();
        }
        private void GmailAsFolder()
        {
            UpdateExportStatus();
        }
        private void checkDate()
        {
            UpdateExportStatus();
        }
        private void chkContact()
        {
            UpdateExportStatus();
        }
        private void chkCalendar()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// Choosing all messages or the last month refreshes the progress bar, not the export
        /// status.
        /// </summary>
        private void Rb_All_CheckedChanged()
        {
            UpdateIntermediateProgressBar();
        }
        private void RB_LastMonth_CheckedChanged()
        {
            UpdateIntermediateProgressBar();
        }
        /// <summary>
        /// Toggling incremental backup only re-evaluates the start button.
        /// </summary>
        private void IncrementalBackup_CheckedChanged()
        {
            EnableStartBackupButton();
        }
    }
}
