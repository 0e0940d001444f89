// Starts the Graph replacement over the mailboxes in DIR and prints its service root (for MACMBOX_GRAPH_URL).
using System;
using System.Threading;

class Program
{
    static void Main(string[] args)
    {
        var server = new Stubs.GraphServer(args[0]);
        Console.WriteLine(server.Start(args.Length > 1 ? int.Parse(args[1]) : 0));
        Thread.Sleep(Timeout.Infinite);
    }
}
