/*
 * Drives the options tab of the main view: a master filter checkbox turns every filter control on
 * or off, and each filter's own checkbox turns on only its own entry fields. When the master
 * switch turns on, every control is enabled first and then each per-filter handler runs again, so
 * fields whose own checkbox is unchecked are disabled once more. Help buttons show a blocking
 * caution alert with the matching ConstantsDll text and send any exception to the error log.
 * Starting the export here goes through the same handler as the previous tab, so both tabs share a
 * single export path.
 */
namespace MacMBoxExport {
    using System;
    using Foundation;
    using AppKit;
    using Aspose.Email.Mapi;

    using Microsoft.Kiota.Abstractions;
    using Microsoft.Identity.Client;
    using Microsoft.Graph;
    using System.Security.Cryptography;
    using Aspose.Words;

    public partial class ViewController : NSViewController {
        /// <summary>
        /// Master filter switch; each filter's checkbox and field, the size field, and the date
        /// pickers and labels all follow its state.
        /// </summary>
        [Action("Tab3Check1Click:")]
        void Tab3Check1Click (NSObject sender)
        {
            if (Tab3Check1.State == NSCellStateValue.On) {
                Tab3Check1DateRangeCheck.Enabled = true;
                Tab3Check1FromCheck.Enabled = true;
                Tab3Check1FromText.Enabled = true;
                SDLabel.Enabled = true;
                EDLabel.Enabled = true;
                SDate.Enabled = true;
                EDate.Enabled = true;
                SMonth.Enabled = true;
                EMonth.Enabled = true;
                SYear.Enabled = true;
                EYear.Enabled = true;
                Tab3Check1ToCheck.Enabled = true;
                Tab3Check1ToText.Enabled = true;
                Tab3Check1SubCheck.Enabled = true;
                Tab3Check1SubText.Enabled = true;
                Tab3Check1CcCheck.Enabled = true;
                Tab3Check1CcText.Enabled = true;
                Tab3Check1BccCheck.Enabled = true;
                Tab3Check1BccText.Enabled = true;
                Tab3Check1BodyCheck.Enabled = true;
                Tab3Check1BodyText.Enabled = true;
                Tab3Check1SizeCheck.Enabled = true;
                Tab3Check1SizeText.Enabled = true;

                // These calls must come after the blanket enable above, because they narrow it
                // back to each filter's own checkbox; without them an unchecked filter would keep
                // an editable field. Each handler ignores the sender it is given.
                Tab3Check1Date1Click (this);
                Tab3FromClick (this);
                Tab3ToClcik (this);
                Tab3SubClick (this);
                Tab3CcClick (this);
                Tab3BccClick (this);
                Tab3BodyClick (this);
                Tab3SizeClick (this);
            }

            // NSCellStateValue.Off equals 0; a mixed state matches neither branch and leaves every
            // control as it was.
            if (Tab3Check1.State == 0) {
                Tab3Check1DateRangeCheck.Enabled = false;
                Tab3Check1FromCheck.Enabled = false;
                Tab3Check1FromText.Enabled = false;
                SDLabel.Enabled = false;
                EDLabel.Enabled = false;
                SDate.Enabled = false;
                EDate.Enabled = false;
                SMonth.Enabled= false;
                EMonth.Enabled= false;
                SYear.Enabled= false;
                EYear.Enabled= false;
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

            }

        }

        /// <summary>
        /// Keeps the start and end day, month and year fields and their labels in step with the
        /// date range checkbox, so both ends of the range are on or off together.
        /// </summary>
        [Action("Tab3Check1Date1Click:")]
        void Tab3Check1Date1Click (NSObject sender)
        {
            if (Tab3Check1DateRangeCheck.State == NSCellStateValue.On ) 
            {
                SDate.Enabled = true;
                SMonth.Enabled = true;
                SYear.Enabled = true;
                SDLabel.Enabled = true;
                EDate.Enabled = true;
                EMonth.Enabled = true;
                EYear.Enabled = true;
                EDLabel.Enabled = true;
            } 
            else 
            {
                SDate.Enabled = false;
                SMonth.Enabled = false;
                SYear.Enabled = false;
                SDLabel.Enabled = false;
                EDate.Enabled = false;
                EMonth.Enabled = false;
                EYear.Enabled = false;
                EDLabel.Enabled = false;
            }
        }

        /// <summary>
        /// Each help button follows the same pattern: a caution alert whose body comes from
        /// ConstantsDll, run modally so the call returns only after the user dismisses it.
        /// </summary>
        [Action("Tab3Check1FromHelpClick:")]
        void Tab3Check1FromHelpClick (NSObject sender)
        {

            try {
                var myAlert = new NSAlert () {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed (NSImageName.Caution),
                    MessageText = "From Help",
                    InformativeText = ConstantsDll.From_HELP,

                };
                myAlert.RunModal ();
            } catch (Exception ex) {
                // Failures are logged instead of rethrown, so a broken alert cannot stop the view;
                // the message holds the full exception text followed by a location tag.
                var res = string.Format (ConstantsDll.ERROR_FORMAT, ex);
                var  msg = " " + res + " in T3C1FHC01";
                LogDll.WriteErrorLog (msg);
            }
        }

        /// <summary>
        /// Same pattern as the From help, showing Size_HELP.
        /// </summary>
        [Action("Tab3Check1SizeHelpClick:")]
        void Tab3Check1SizeHelpClick (NSObject sender)
        {

            try {
                var myAlert = new NSAlert () {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed (NSImageName.Caution),
                    MessageText = "Size Help",
                    InformativeText = ConstantsDll.Size_HELP,

                };
                myAlert.RunModal ();
            } catch (Exception ex) {
                var res = string.Format (ConstantsDll.ERROR_FORMAT, ex);
                var  msg = " " + res + " in T3C1THC01";
                LogDll.WriteErrorLog (msg);
            }
        }

        [Action("Tab3Check1SubHelpClick:")]
        void Tab3Check1SubHelpClick (NSObject sender)
        {

            try {
                var myAlert = new NSAlert () {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed (NSImageName.Caution),
                    MessageText = "Subject Help",
                    InformativeText = ConstantsDll.Sub_HELP,
                };
                myAlert.RunModal ();
            } catch (Exception ex) {
                var res = string.Format (ConstantsDll.ERROR_FORMAT, ex);
                var  msg = " " + res + " in T3C1THC01";
                LogDll.WriteErrorLog (msg);
            }
        }

        [Action("Tab3Check1ToHelpClick:")]
        void Tab3Check1ToHelpClick (NSObject sender)
        {
            

            try {
                var myAlert = new NSAlert () {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed (NSImageName.Caution),
                    MessageText = "To Help",
                    InformativeText = ConstantsDll.To_HELP,
                };
                myAlert.RunModal ();
            } catch (Exception ex) {
                var res = string.Format (ConstantsDll.ERROR_FORMAT, ex);
                var  msg = " " + res + " in T3C1THC01";
                LogDll.WriteErrorLog (msg);
            }
        }


        /// <summary>
        /// Enables or disables the two sub-options together with the second checkbox; as with the
        /// master switch, a mixed state changes nothing.
        /// </summary>
        [Action("Tab3Check2Click:")]
        void Tab3Check2Click (NSObject sender)
        {
            if (Tab3Check2.State == NSCellStateValue.On) {
                Tab3Check21.Enabled = true;
                Tab3Check22.Enabled = true;
            }

            if (Tab3Check2.State == 0) {
                Tab3Check21.Enabled = false;
                Tab3Check22.Enabled = false;
            }
        }

        /// <summary>
        /// Runs both on a direct click and from Tab3Check1Click, so the text field follows its
        /// checkbox in either case.
        /// </summary>
        [Action("Tab3FromClick:")]
        void Tab3FromClick (NSObject sender)
        {
            if (Tab3Check1FromCheck.State == NSCellStateValue.On) {
                Tab3Check1FromText.Enabled = true;
            } else {
                Tab3Check1FromText.Enabled = false;
            }
        }

        /// <summary>
        /// Besides the text field, also switches the size popup and its label, so all three size
        /// controls turn on and off together.
        /// </summary>
        [Action("Tab3SizeClick:")]
        void Tab3SizeClick (NSObject sender)
        {
            if (Tab3Check1SizeCheck.State == NSCellStateValue.On) {
                Tab3Check1SizeText.Enabled = true;
                Tab3Check1SizePopup.Enabled = true;
                Tab3Check1SizeLabel.Enabled = true;
            } else {
                Tab3Check1SizeText.Enabled = false;
                Tab3Check1SizePopup.Enabled = false;
                Tab3Check1SizeLabel.Enabled = false;
            }
        }

        /// <summary>
        /// Hands off to the other tab's export handler so one code path runs the export whichever
        /// button starts it; it passes this rather than the clicked button.
        /// </summary>
        [Action("Tab3StartBackupClick:")]
        void Tab3StartBackupClick (NSObject sender)
        {
            Tab2StartBackupClick (this);
        }

        /// <summary>
        /// Ties the subject text field to its checkbox, like the other per-filter handlers.
        /// </summary>
        [Action("Tab3SubClick:")]
        void Tab3SubClick (NSObject sender)
        {
            if (Tab3Check1SubCheck.State == NSCellStateValue.On) {
                Tab3Check1SubText.Enabled = true;
            } else {
                Tab3Check1SubText.Enabled = false;
            }
        }

        /// <summary>
        /// Ties the recipient text field to its checkbox; Tab3Check1Click also calls it by this
        /// name.
        /// </summary>
        [Action("Tab3ToClcik:")]
        void Tab3ToClcik (NSObject sender)
        {
            if (Tab3Check1ToCheck.State == NSCellStateValue.On) {
                Tab3Check1ToText.Enabled = true;
            } else {
                Tab3Check1ToText.Enabled = false;
            }
        }

    }
}
