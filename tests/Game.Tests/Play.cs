using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A player's session through the host, with its own data folder and captured output.</summary>
    public sealed class Play : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly Session Session;
        readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public Play(string scene = "0", Action<Session> before = null)
        {
            System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            Session = new Session(folder, Output);
            before?.Invoke(Session);
            Session.Start(scene);
        }

        /// <summary>Runs typed commands, one a line, as a player would type them.</summary>
        public Play Do(params string[] commands)
        {
            foreach (string c in commands) Session.Run(c);
            return this;
        }

        /// <summary>Pauses the game and goes back to the menu.</summary>
        public Play Menu() { return Do("click Pause", "click PauseHome", "wait 1"); }
        /// <summary>Plays, then goes back to the menu, as a player returns from a game.</summary>
        public Play Home() { return Do("click Play", "wait 2").Menu(); }

        /// <summary>Starts the program again on the same saved data.</summary>
        public void Restart(string scene = "0")
        {
            Output.GetStringBuilder().Clear();
            Session.Start(scene);
        }

        public string Text(string name) { return Session.TextOf(name); }

        /// <summary>A window is open when it exists and its animator's "End" is not set.</summary>
        public bool Open(string window)
        {
            GameObject go = Session.Find(window + "(Clone)");
            return go != null && !go.GetComponent<Animator>().GetBool("End");
        }
        public bool Shown(string name) { return Session.Find(name) != null; }
        public string Screen() { return Session.Screen(); }
        public string Log { get { return Output.ToString(); } }
        /// <summary>The printed lines that are exactly this one.</summary>
        public string[] Lines(string line) { return Log.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l == line).ToArray(); }
        public int Int(string key) { return PlayerPrefs.GetInt(key); }

        public void NoErrors() { Assert.True(Runtime.Errors.Count == 0, string.Join("\n", Runtime.Errors.Select(e => e.ToString()))); }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
