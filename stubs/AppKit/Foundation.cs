// Stand-in for Xamarin.Mac's Foundation, CoreGraphics and ObjCRuntime (macOS only, not to be had
// on Linux): plain .NET objects with only the members the window's code calls. There is no
// Objective-C runtime; the attributes are read by reflection in stubs/AppKit/Host.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        public NSObject() { }
        // Queues the work for the host's main loop, which runs it as it comes (Host.cs).
        public void BeginInvokeOnMainThread(Action action) => AppKit.Host.Post(action);
        public void Dispose() { }
    }

    public class NSString : NSObject
    {
        readonly string value;
        public NSString() : this("") { }
        public NSString(string str) { value = str; }
        public static explicit operator NSString(string str) => new NSString(str);
        public override string ToString() => value;
    }

    public class NSUrl : NSObject
    {
        internal NSUrl(string path) { Path = path; }
        public string Path { get; }
    }

    public struct NSRange
    {
        public nint Location, Length;
        public NSRange(nint start, nint len) { Location = start; Length = len; }
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string str) { Value = str; }
        public string Value { get; }
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string str) : base(str) { }
        // Attributes (colours) have nothing to show on a terminal; only the text is kept.
        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) { }
    }

    public static class NSStringAttributeKey
    {
        public static readonly NSString ForegroundColor = new NSString("NSColor");
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }
}

namespace CoreGraphics
{
    public struct CGRect
    {
        public double X, Y, Width, Height;
        public CGRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
    }
}

namespace ObjCRuntime
{
    // Finds the class registered under an Objective-C name ([Register("X")]) in the loaded
    // assemblies, as the runtime does when a storyboard names a class.
    public static class Runtime
    {
        public static Type GetType(string registeredName) =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
                .FirstOrDefault(t => t.GetCustomAttribute<Foundation.RegisterAttribute>(false)?.Name == registeredName);

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
