/*
 * Controls a dialog that closes itself through the controller that presented it. The presenter
 * must store itself in Presentor before the dialog's button is pressed, because ButtonClick calls
 * DismissViewController on it directly.
 */
using System;

using Foundation;
using AppKit;

namespace MacMBoxExport
{
    [Register("CustomDialogController")]
    public partial class CustomDialogController : NSViewController
    {
        /// <summary>
        /// Backing field for Presentor, null until a presenter assigns it.
        /// </summary>
        private NSViewController _presentor;
        #region Constructors
        /// <summary>
        /// The native runtime uses this handle constructor when it creates the controller from a
        /// storyboard under the registered name CustomDialogController.
        /// </summary>
        public CustomDialogController (IntPtr handle) : base (handle)
        {
        }

        // Get or sets the controller that presented the current controller to its caller.
        public NSViewController Presentor
        {
            get
            {
                return _presentor;
            }
            set
            {
                _presentor = value;
            }
        }

        #endregion

        /// <summary>
        ///     Called after the current view appears onscreen
        /// </summary>
        public override void ViewWillAppear()
        {
            // Call to Base Method
            base.ViewWillAppear();

          }

        #region Buttons - Click
        /// <summary>
        ///     Button - Click event handler
        /// </summary>
        /// <param name="sender">
        ///     An <see cref="NSObject"/> argument that contains information
        ///     pertaining to the object model which has invoked the event.
        /// </param>
        [Action("ButtonClick:")]
        private void ButtonClick(NSObject sender)
        {
            // Dismiss the current dalog view controller
            Presentor.DismissViewController(this);
        }
        #endregion
    }
}
