using System.Reflection;
using Xunit;

namespace MacMBoxExport.Tests;

// The window through the start (MainClass.Main and the AppKit stand-in's loop), one line of input
// an action. HOME is a temp folder with Documents and .local/share, which .NET on Linux gives for
// SpecialFolder.Personal and LocalApplicationData only when they exist.
[Collection("HOME")]
public class WindowTests
{
    internal static string[] Run(string lines)
    {
        string home = Directory.CreateTempSubdirectory("mbx-win-").FullName, oldHome = Environment.GetEnvironmentVariable("HOME");
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
        var main = typeof(AppDelegate).Assembly.GetType("MacMBoxExport.MainClass")!.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        var oldIn = Console.In; var oldOut = Console.Out; var output = new StringWriter();
        try
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Console.SetIn(new StringReader(lines + "\nquit\n"));
            Console.SetOut(output);
            main.Invoke(null, new object[] { new string[0] });
        }
        finally { Console.SetIn(oldIn); Console.SetOut(oldOut); Environment.SetEnvironmentVariable("HOME", oldHome); }
        // one part a `show` (each starts with the window title), the first one what came before
        return output.ToString().Split("window: ");
    }

    [Fact]
    public void SourceLoginFieldsDestinationLayoutFiltersReportPageAndEmptyEmailAlert()
    {
        var parts = Run(string.Join("\n",
            "click Tab1LoginButton",
            "pick SourceList IMAP Server", "type Tab1Email user1@localhost", "type Tab1Pass pass1", "type Tab1Host 127.0.0.1", "type Tab1Port 1143",
            "pick Tab2Combo IMAP", "show",
            "pick Tab2Combo PST", "click FilterOptions", "click Tab3Check1", "click Tab3Check1FromCheck", "type Tab3Check1FromText bob", "show",
            "click Tab3Check1", "click EmailBkReports", "show"));

        Assert.Contains("alert: Email is missing", parts[0]);
        Assert.Contains("> 76: IMAP Server", parts[1]);
        Assert.Contains("Tab1Host: \"127.0.0.1\"", parts[1]);
        Assert.Contains("Tab1Email: \"user1@localhost\"", parts[1]);
        Assert.Contains("Tab2Box3EmailEdit: \"\"", parts[1]);          // an account destination asks for its login
        Assert.DoesNotContain("Tab2Box1DestPathEdit", parts[1]);
        Assert.Contains("Tab2Box1DestPathEdit", parts[2]);              // a file destination for its folder
        Assert.DoesNotContain("Tab2Box3EmailEdit", parts[2]);
        Assert.Contains("TabView: Tab3", parts[2]);
        Assert.Contains("Tab3Check1FromText: \"bob\"\n", parts[2]);     // filters on
        Assert.Contains("Tab3Check1FromText: \"bob\" (disabled)", parts[3]);
        Assert.Contains("TabView: Tab4", parts[3]);                     // the report page
    }

    // A recording macOS `open` in BIN (the caller puts BIN first on PATH): each call's arguments become a line of
    // the file it returns.
    internal static string RecordingOpen(string bin)
    {
        File.WriteAllText(Path.Combine(bin, "open"), $"#!/bin/sh\necho \"$@\" >> {bin}/opened\n");
        File.SetUnixFileMode(Path.Combine(bin, "open"), (UnixFileMode)0b111_101_101);
        return Path.Combine(bin, "opened");
    }

    // Help buttons hand their pages to macOS `open` (here a recording one first on PATH).
    [Fact]
    public void HelpButtonsOpenTheirPagesThroughOpen()
    {
        string bin = Directory.CreateTempSubdirectory("mbx-open-").FullName, rec = RecordingOpen(bin), oldPath = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + oldPath);
        try { Run("pick SourceList Gmail\nclick Tab1Help1\nclick Tab1Box1PassHelp\nclick Tab1HostHelp"); }
        finally { Environment.SetEnvironmentVariable("PATH", oldPath); }

        for (var end = DateTime.Now.AddSeconds(10); !(File.Exists(rec) && File.ReadAllLines(rec).Length == 3) && DateTime.Now < end;) Thread.Sleep(50);
        Assert.Equal(new[] { ConstantsDll.GMAIL_HELP_LINK, ConstantsDll.GMAIL_HELP_LINK, ConstantsDll.IMAPHELPURL }.Order(), File.ReadAllLines(rec).Order());
    }
}
