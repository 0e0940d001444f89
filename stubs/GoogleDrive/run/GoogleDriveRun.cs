// "serve DIR [PORT]": starts the Google Drive replacement over the drives in DIR and prints its base URI (for
// MACMBOX_DRIVE_URL). "signin CREDFILE STORE ACCOUNT": the sign-in stand-in writes ACCOUNT's token.
using System;
using System.Threading;

class GoogleDriveRun
{
    static void Main(string[] args)
    {
        if (args[0] == "signin") { Stubs.GoogleDriveServer.SignIn(args[1], args[2], args[3]); return; }
        Console.WriteLine(new Stubs.GoogleDriveServer(args[1]).Start(args.Length > 2 ? int.Parse(args[2]) : 0));
        Thread.Sleep(Timeout.Infinite);
    }
}
