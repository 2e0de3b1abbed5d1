using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the game as the player does, in a fresh data folder, and runs typed commands, returning what they print.</summary>
    static class Play
    {
        public static string DataDir { get; private set; }

        public static string Start(string dataDir = null)
        {
            DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test-").FullName;
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Photon.Pun.PhotonServer.Reset(); // the in-process Photon servers start afresh with the program
            PlayFab.PlayFabServer.session = null; // and the PlayFab client is not logged in yet
            return Capture(Host.Start);
        }

        /// <summary>J1-J3 on a first start: accept the terms, play as guest, confirm, and wait for the garage.</summary>
        public static string Login() => Run("press TermsAndConditionView.OnContinueButton", "press GameLoginView.OnPlayAsGuestButton",
            "press ConfirmationView.OnPossitiveReply", "wait 5");

        public static string Run(params string[] commands) => Capture(() => { foreach (var c in commands) Host.Run(c); });

        static string Capture(Action action)
        {
            var old = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(old); }
            return writer.ToString();
        }
    }
}
