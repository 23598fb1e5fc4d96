// Runs the player in-process the way a user does: opens the start scene, feeds input lines, keeps what was printed.
using System;
using System.IO;
using Player;
using SELBETO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class PlayerSession : IDisposable
    {
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter previous = Console.Out;
        private readonly PlayerConsole console;

        public PlayerSession(string install, string scene, params string[] fields)
        {
            Host.Reset();
            SimpleContext.Clear();
            Console.SetOut(log);
            StartScene.Open(install, scene, fields);
            console = new PlayerConsole(log);
        }

        public string Log { get { return log.ToString(); } }

        public PlayerSession Input(params string[] lines)
        {
            foreach (string line in lines)
            {
                console.Execute(line);
            }
            return this;
        }

        public void Dispose()
        {
            Console.SetOut(previous);
            Host.Reset();
            SimpleContext.Clear();
        }
    }
}
