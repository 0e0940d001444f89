using Xunit;

namespace MacMBoxExport.Tests;

[Collection("HOME")]
public class StartTests
{
    // The start: MainClass.Main runs through the AppKit stand-in, loads Main.storyboard, opens the
    // window (initFunc, then the edition: the trial without a record) and reads the user's lines
    // until quit; an unknown outlet is said and the loop goes on.
    [Fact]
    public void MainOpensTheTrialWindowAndGoesOnPastAnUnknownOutlet()
    {
        string output = string.Join("window: ", WindowTests.Run("click NoSuchButton\nshow"));
        Assert.Contains("no outlet NoSuchButton", output);
        Assert.Contains("window: " + ConstantsDll.PRODUCTNAMEDEMO, output);
        Assert.Contains("Tab2Combo: <" + ConstantsDll.SP + ">", output);
        Assert.DoesNotContain("not in the build", output);
    }
}
