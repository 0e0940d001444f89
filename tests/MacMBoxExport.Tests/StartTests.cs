using System.Reflection;
using Xunit;

namespace MacMBoxExport.Tests;

public class StartTests
{
    // The start: MainClass.Main runs through the AppKit stand-in, loads Main.storyboard and
    // reads the user's lines from standard input until quit.
    [Fact]
    public void MainLoadsTheStoryboardAndEndsOnQuit()
    {
        var main = typeof(MacMBoxExport.AppDelegate).Assembly.GetType("MacMBoxExport.MainClass")!
            .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        var oldIn = Console.In; var oldOut = Console.Out;
        var output = new StringWriter();
        try
        {
            Console.SetIn(new StringReader("quit\n"));
            Console.SetOut(output);
            main.Invoke(null, new object[] { new string[0] });
        }
        finally { Console.SetIn(oldIn); Console.SetOut(oldOut); }
        Assert.Contains("ViewController", output.ToString());
    }
}
