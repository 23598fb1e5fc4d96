// The host's part of the player: opens the start scene the way Unity does and feeds it typed input.
using System;
using System.IO;
using System.Linq;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both the install class name and the scene id are required; any further arguments are
            // passed on as install field settings.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project player -- <InstallClass> <SceneId> [field=value ...]");
                return 2;
            }
            StartScene start;
            try
            {
                // An unknown install class or scene field makes Open throw ArgumentException,
                // which ends the run with exit code 2, like the usage error.
                start = StartScene.Open(args[0], args[1], args.Skip(2).ToArray());
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
            var console = new PlayerConsole(Console.Out);
            string line;
            // Input stops at end of stream, once a quit is requested, or when Execute returns
            // false for a line.
            while (!start.Quit && (line = Console.In.ReadLine()) != null)
            {
                if (!console.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
