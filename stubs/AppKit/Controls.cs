// Stand-in for Xamarin.Mac's AppKit views and controls (macOS only, not to be had on Linux):
// plain objects that keep their state (titles, values, check states, items and selection) and
// draw nothing. The host (Host.cs) creates them from Main.storyboard, prints them on `show` and
// clicks them on the user's input lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }
    public enum NSButtonType : ulong { MomentaryLightButton = 0, Switch = 3 }
    public enum NSLineBreakMode : ulong { TruncatingTail = 4 }
    public enum NSWindowButton : ulong { CloseButton = 0 }
    public enum NSImageName { ApplicationIcon, Caution, StatusAvailable }

    public class NSResponder : NSObject
    {
        public virtual bool BecomeFirstResponder() => true;
    }

    public class NSView : NSResponder
    {
        internal NSView Superview;
        internal readonly List<NSView> Subviews = new List<NSView>();
        public NSView() { }
        public NSView(CGRect frameRect) { }
        public virtual bool Hidden { get; set; }
        public string Identifier { get; set; }
        public string ToolTip { get; set; }
        public NSWindow Window { get; internal set; }
        public void AddSubview(NSView aView) { aView.Superview = this; Subviews.Add(aView); }
        public void LayoutSubtreeIfNeeded() { }
        internal bool Visible => !Hidden && (Superview == null || Superview.Visible);
    }

    public class NSWindow : NSResponder
    {
        readonly NSButton closeButton = new NSButton();
        public string Title { get; set; } = "";
        public NSButton StandardWindowButton(NSWindowButton b) => closeButton;
        public void MakeKeyAndOrderFront(NSObject sender) { }
    }

    public class NSControl : NSView
    {
        internal Action<NSObject> SendAction; // the storyboard's action connection, set by the host
        public NSControl() { }
        public NSControl(CGRect frameRect) : base(frameRect) { }
        public event EventHandler Activated;
        public bool Enabled { get; set; } = true;
        public virtual string StringValue { get; set; } = "";
        public double DoubleValue
        {
            get { double.TryParse(StringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var d); return d; }
            set => StringValue = value.ToString(CultureInfo.InvariantCulture);
        }
        public void SizeToFit() { }
        // What a click by the user does after the control changed its own state.
        internal void Send() { SendAction?.Invoke(this); Activated?.Invoke(this, EventArgs.Empty); }
    }

    public class NSCell : NSObject
    {
        public string Title { get; set; } = "";
        public NSLineBreakMode LineBreakMode { get; set; }
    }

    public class NSButtonCell : NSCell
    {
        NSAttributedString attributedTitle;
        public NSColor BackgroundColor { get; set; }
        public NSAttributedString AttributedTitle { get => attributedTitle; set { attributedTitle = value; Title = value.Value; } }
    }

    public class NSTextFieldCell : NSCell { }

    public class NSButton : NSControl
    {
        internal NSButtonType ButtonType;
        public NSButton() { }
        public NSButton(CGRect frameRect) : base(frameRect) { }
        public NSButtonCell Cell { get; } = new NSButtonCell();
        public string Title { get => Cell.Title; set => Cell.Title = value; }
        public NSCellStateValue State { get; set; }
        public bool Bordered { get; set; } = true;
        public bool AllowsMixedState { get; set; }
        public void SetButtonType(NSButtonType aType) => ButtonType = aType;
        // A checkbox flips its state before its action is sent; a mixed box turns on.
        internal void Click()
        {
            if (ButtonType == NSButtonType.Switch) State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            Send();
        }
    }

    public class NSTextField : NSControl
    {
        public NSTextField() { }
        public NSTextField(CGRect frameRect) : base(frameRect) { }
        public NSTextFieldCell Cell { get; } = new NSTextFieldCell();
        public NSColor BackgroundColor { get; set; }
        public bool Bordered { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public bool Editable { get; set; } = true;
        public string PlaceholderString { get; set; }
    }

    public class NSSecureTextField : NSTextField { }

    public class NSMenuItem : NSObject
    {
        public string Title { get; set; } = "";
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
        int selected = -1;
        public NSMenuItem SelectedItem => selected < 0 ? null : Items[selected];
        public nint IndexOfSelectedItem => selected;
        public void SelectItem(nint index) => selected = index >= 0 && index < Items.Count ? (int)index : -1;
        // An item added to an empty popup becomes the selected one, as in AppKit.
        public void AddItem(string title) { Items.Add(new NSMenuItem { Title = title }); if (selected < 0) selected = 0; }
        public void AddItems(string[] itemTitles) { foreach (var t in itemTitles) AddItem(t); }
        public void RemoveAllItems() { Items.Clear(); selected = -1; }
        public void RemoveItem(string title)
        {
            int i = Items.FindIndex(m => m.Title == title);
            if (i < 0) return;
            Items.RemoveAt(i);
            if (i < selected) selected--;
            else if (i == selected) selected = Items.Count > 0 ? 0 : -1;
        }
    }

    public class NSPopUpButtonCell : NSButtonCell { }

    public class NSComboBox : NSTextField
    {
        internal readonly List<NSObject> Items = new List<NSObject>();
        public nint Count => Items.Count;
        public nint SelectedIndex { get; private set; } = -1;
        public void Add(NSObject value) => Items.Add(value);
        public NSObject GetItemObject(nint index) => Items[(int)index];
        public void SelectItem(nint index)
        {
            SelectedIndex = index >= 0 && index < Items.Count ? index : -1;
            if (SelectedIndex >= 0) StringValue = Items[(int)index].ToString();
        }
    }

    public class NSProgressIndicator : NSView
    {
        internal bool Animating;
        public double DoubleValue { get; set; }
        public void StartAnimation(NSObject sender) => Animating = true;
        public void StopAnimation(NSObject sender) => Animating = false;
    }

    public class NSBox : NSView { }
    public class NSScrollView : NSView { }
    public class NSSplitView : NSView { }
    public class NSDatePicker : NSControl { }

    public class NSTabViewItem : NSObject { }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> Items = new List<NSTabViewItem>();
        internal NSTabViewItem Selected;
        public NSTabViewItem Item(nint index) => Items[(int)index];
        public void Select(NSTabViewItem tab) => Selected = tab;
    }

    public class NSImage : NSObject
    {
        internal string Name;
        public static NSImage ImageNamed(string name) => new NSImage { Name = name };
        public static NSImage ImageNamed(NSImageName name) => new NSImage { Name = name.ToString() };
    }

    public class NSImageView : NSControl
    {
        public NSImageView() { }
        public NSImageView(CGRect frameRect) : base(frameRect) { }
        public NSImage Image { get; set; }
    }

    public class NSColor : NSObject
    {
        public static NSColor Blue { get; } = new NSColor();
        public static NSColor Clear { get; } = new NSColor();
        public static NSColor FromCalibratedRgb(double red, double green, double blue) => new NSColor();
    }

    public class NSNotification : NSObject { }
}
