// Runs the player in-process the way a user does: opens the start scene, feeds input lines, keeps what was printed.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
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

        public PlayerSession(string install, string scene, params string[] installFields)
        {
            StartFresh();
            Console.SetOut(log);
            StartScene.Open(install, scene, installFields);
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
            StartFresh();
        }

        /// <summary>What a new process of the program starts without: objects, registries, loaded bundles, view models.</summary>
        public static void StartFresh()
        {
            Host.Reset();
            SimpleContext.Clear();
            AssetBundle.UnloadAllAssetBundles(true);
            ((IDictionary)typeof(ViewModelBinder).GetField("dicViewModel", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            GameRoot.audioLoad = false;
            FileDialogHost.PendingChoice = null;
        }
    }
}
