/*
 * Parses the command-line options, starts a Session and feeds it standard input one line at a
 * time. Each non-blank command is echoed with a "> " prefix before it runs.
 */
using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// dotnet run --project host [-- --data DIR] [--scene NAME] [--clear-prefs]
    /// Reads one command a line until "quit" or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Without --data, saved data lives in a .throwing-game folder in the user's home
            // folder.
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".throwing-game");
            string scene = "0";
            bool clear = false;
            for (int i = 0; i < args.Length; i++)
            {
                // An option whose value is missing at the end of the arguments is ignored, and
                // unknown arguments are skipped.
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else if (args[i] == "--clear-prefs") clear = true;
            }
            var session = new Session(data, Console.Out) { ClearPrefsOnStart = clear };
            session.Start(scene);
            string line;
            // The loop also stops when a command makes the runtime request a quit.
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                session.Run(line);
            }
            return 0;
        }
    }
}
