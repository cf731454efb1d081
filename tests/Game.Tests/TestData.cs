using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class TestData
    {
        /// <summary>The tests read the English texts, whatever the machine's language.</summary>
        static TestData()
        {
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        }

        /// <summary>Points persistentDataPath at a new empty folder, as on a new device.</summary>
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            return dir;
        }

        /// <summary>A launch on a new device, then the host's commands; returns what was printed.</summary>
        public static string Play(params string[] commands)
        {
            NewDataDir();
            return Continue(commands);
        }

        /// <summary>A new device of a player who answered the consent before (the splash goes straight on).</summary>
        public static string NewReturningDevice()
        {
            string dir = NewDataDir();
            UnityEngine.PlayerPrefs.SetInt("first_time_open_new", 1);
            return dir;
        }

        /// <summary>A launch on the same device (the same saved data), then the host's commands; the draws are seeded as with --seed.</summary>
        public static string Continue(params string[] commands)
        {
            return Capture(() =>
            {
                Host.Program.Start();
                UnityEngine.Random.InitState(1);
                foreach (string command in commands)
                    Host.Program.Run(command);
            });
        }

        /// <summary>More commands in the session already running.</summary>
        public static string Then(params string[] commands)
        {
            return Capture(() =>
            {
                foreach (string command in commands)
                    Host.Program.Run(command);
            });
        }

        static string Capture(Action session)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Host.Program.InFrames(session);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
