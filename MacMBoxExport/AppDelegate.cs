/*
 * Registers an empty application delegate under the Objective-C name AppDelegate.
 */
using AppKit;
using Foundation;

namespace MacMBoxExport {
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate {
        public AppDelegate ()
        {
        }
    }
}
