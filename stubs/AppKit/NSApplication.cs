// Stand-in for Xamarin.Mac's NSApplication, NSViewController and NSStoryboardSegue (macOS only,
// not to be had on Linux). NSApplication.Main does the host's part on a terminal: Host.cs loads
// Main.storyboard, makes the controller and its controls and reads the user's lines.
using System;
using Foundation;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject { }

    public class NSApplication : NSResponder
    {
        public static NSApplication SharedApplication { get; private set; }
        public NSApplicationDelegate Delegate { get; set; }
        public static void Init() => SharedApplication ??= new NSApplication();
        public static void Main(string[] args) => Host.Run();
        public void ActivateIgnoringOtherApps(bool flag) { }
    }

    public class NSViewController : NSResponder
    {
        NSView view;
        public NSViewController() { }
        protected NSViewController(IntPtr handle) { }
        public NSView View => view ??= new NSView { Window = new NSWindow() };
        public virtual NSObject RepresentedObject { get; set; }
        public NSViewController PresentingViewController { get; internal set; } // the controller whose segue showed this one
        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }
        public void PerformSegue(string identifier, NSObject sender) => Host.PerformSegue(this, identifier, sender);
        public void DismissViewController(NSViewController viewController) => Host.Dismiss(viewController);
    }

    public class NSStoryboardSegue : NSObject
    {
        public NSStoryboardSegue(string identifier, NSObject sourceController, NSObject destinationController)
        {
            Identifier = identifier; SourceController = sourceController; DestinationController = destinationController;
        }
        public string Identifier { get; }
        public NSObject SourceController { get; }
        public NSObject DestinationController { get; }
    }
}
