using System;
using System.IO;

namespace Player
{
    /// <summary>The start: loads scene 0, then runs the typed commands from a file (the first argument) or standard input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Start();
            using var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Host.Run(line)) break;
            Host.Stop();
            return 0;
        }
    }
}
