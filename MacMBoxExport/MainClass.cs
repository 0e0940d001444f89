/*
 * Initializes AppKit, installs AppDelegate as the application delegate, then enters the blocking
 * main event loop, which must come last.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace MacMBoxExport {
    static class MainClass {
        static void Main (string [] args)
        {
            NSApplication.Init ();
            NSApplication.SharedApplication.Delegate = new AppDelegate ();
            NSApplication.Main (args);
        }
    }
}
