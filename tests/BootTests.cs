/*
 * End-to-end checks of the game's start-up path. Every test begins with Play.Start, then drives
 * the game with Play.Login or Play.Run script lines (press, wait, frames, app pause/resume, show),
 * and asserts on loaded scenes, active views and the managers' singleton state. Several tests call
 * Play.Start again with Play.DataDir to check what a later start keeps from an earlier one. Some
 * first change server-side state through PlayFabServer or its JSON file. The text returned by
 * Play.Run and Play.Login is searched for log lines and shown fields, so the scripted waits must
 * let enough frames run for those lines to appear.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.FenteRel.KingOfSteering2;
using CodeStage.AntiCheat.ObscuredTypes;
using FenteRel.KOS.Profiles;
using Newtonsoft.Json.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        static AdditiveUIManager Ui => AdditiveUIManager.instance;
        /// <summary>
        /// A name that is not loaded gives an invalid scene whose isLoaded is false, so the same
        /// helper serves the negative checks.
        /// </summary>
        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        [Fact]
        public void SceneControllerLoadsASceneAdditivelyAndReportsProgressUntilDone()
        {
            Play.Start();
            var reports = new List<(float progress, bool isDone)>();
            SceneController.Instance.LoadSyncSceneAdditive("CarGarage", 0, (p, done) => reports.Add((p, done)));
            EngineHost.RunSeconds(1);
            // At least one report must come before completion with progress below 1, so the load
            // has to take more than one frame inside the one second run.
            Assert.Contains(reports, r => !r.isDone && r.progress < 1);
            Assert.Equal((1f, true), reports.Last());
            Assert.True(Loaded("CarGarage"));
            // The scene that was loaded first stays loaded, which shows the load was additive and
            // not a replacement.
            Assert.True(Loaded(Player.Scenes.First));
        }

        [Fact]
        public void FirstStartShowsTheTermsThenTheLoginAndAGuestReachesTheGarage()
        {
            Play.Start();
            // Nothing has been accepted yet, so the terms view is up before any login.
            Assert.True(Ui.termsAndConditionView.gameObject.activeSelf);
            Play.Run("press TermsAndConditionView.OnContinueButton");
            Assert.True(ProfileManager.Instance.IsTermsViewShown);
            Assert.True(Ui.gameLoginView.gameObject.activeSelf);
            Play.Run("press GameLoginView.OnPlayAsGuestButton", "press ConfirmationView.OnPossitiveReply", "wait 5");
            Assert.True(Loaded("CarGarage"));
            Assert.Equal(ProfileType.Guest, ProfileManager.Instance.SelectedProfileType);
            // The PlayFab id of this login is saved as the last one, and the assertion after it
            // requires one config per listed car.
            Assert.Equal(PlayfabManager.Instance.PlayfabID, DataManager.Instance.LastPlayfabID);
            Assert.Equal(DataManager.Instance.carListContainer.carList.Count, DataManager.Instance.CarConfig.Configs.Count);
        }

        [Fact]
        public void ASecondStartLogsInByItselfToTheSameAccount()
        {
            Play.Start();
            Assert.Contains("Data Update Success", Play.Login()); // the server's car data cleaned up once, not at every login
            var id = PlayfabManager.Instance.PlayfabID;
            // Same data folder, no presses: the login has to happen on its own within the 5 s
            // wait, and the car data must not be updated again.
            Play.Start(Play.DataDir);
            Assert.DoesNotContain("Data Update Success", Play.Run("wait 5"));
            Assert.False(Ui.termsAndConditionView.gameObject.activeSelf);
            Assert.Equal(id, PlayfabManager.Instance.PlayfabID);
            Assert.True(Loaded("CarGarage"));

            var failures = 0;
            // The delegate counts only replies with ok false; the -= below keeps this handler on
            // the static event from outliving the test.
            PlayfabManager.OnPlayfabTimeReceived count = ok => failures += ok ? 0 : 1;
            PlayfabManager.onPlayfabTimeReceived += count;
            PlayFabServer.session = "offline"; // the server stops answering this client's time requests
            // Raising login-done by hand starts the time requests again without logging in a
            // second time.
            PlayfabManager.Instance.RaiseOnPlayfabLoginDone(true, false);
            Play.Run("wait 6");
            PlayfabManager.onPlayfabTimeReceived -= count;
            Assert.Equal(2, failures); // asked again 5 s later, not every frame
        }

        [Fact]
        public void AnOldFormatSaveIsConvertedWhenTheDataIsInitialised()
        {
            Play.Start();
            // Single-quoted JSON in the old layout, written before Play.Login so the conversion
            // runs during login's data set-up.
            ObscuredPrefs.SetString("CarConfigData", "{'SelectedCarId':1,'Configs':{'np':{'Name':'Nissan Patrol','ShortName':'NP','CarEyeId':2,"
                + "'WheelConfig':{'RimId':3,'FrontAxle':{'RimSize':0.7},'RearAxle':{}},'CarBodyConfig':{'PaintColor':'FF0000FF'}},'lc':{'Name':'Toyota Land Cruiser'}}}"); // the Land Cruiser's config has no wheels: skipped, the Nissan still converted
            Play.Login();
            var car = DataManager.Instance.CarConfig.Configs["Nissan Patrol"];
            // Old names map to new ones: RimId to R_Id, PaintColor to B_Color and
            // FrontAxle.RimSize to F_Axle.R_Size, and the entry is keyed by the car's full Name,
            // not by "np".
            Assert.Equal((1, 3, 2, "FF0000FF", 0.7f), (DataManager.Instance.CarConfig.SelectedCarId, car.WheelConfig.R_Id, car.CarEyeId, car.CarBodyConfig.B_Color, car.WheelConfig.F_Axle.R_Size));
            Assert.Equal(DataManager.Instance.carListContainer.carList.Count, DataManager.Instance.CarConfig.Configs.Count);
        }

        [Fact]
        public void AnOlderAppIsSentToTheForceUpdateViewAndGoesNoFurther()
        {
            Play.Start();
            // Changed before login so the version check made during login sees it; the garage must
            // then never load.
            DataManager.Instance.forceUpdateVersion = 0;
            Play.Login();
            Assert.True(Ui.forceUpdateGameView.gameObject.activeSelf);
            Assert.False(Loaded("CarGarage"));
        }

        [Fact]
        public void ALongPauseRestartsFromSceneZeroWithEachKeptObjectOnce()
        {
            Play.Start();
            Play.Login();
            // With restartActionTime at 0, the pause followed at once by a resume counts as long
            // enough to restart.
            Object.FindObjectOfType<GameRestartManager>().restartActionTime = 0;
            var output = Play.Run("app pause", "app resume", "wait 5");
            Assert.Contains("Load Restart Scene", output);
            // Exactly one garage load, one Initializer and one DataManager: a duplicate would mean
            // that objects kept across scenes were created again by the restart.
            Assert.Single(Regex.Matches(output, "Load Garage Scene"));
            Assert.Equal(new[] { Player.Scenes.First, "CarGarage" }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
            Assert.Single(Object.FindObjectsOfType<Initializer>());
            Assert.Single(Object.FindObjectsOfType<DataManager>());
        }

        [Fact]
        public void ABannedAccountEndsInTheBanSceneWithTheReasonAtItsNextStart()
        {
            Play.Start();
            Play.Login();
            PlayFabServer.Ban(PlayfabManager.Instance.PlayfabID, "cheating");
            Play.Start(Play.DataDir);
            // The second start runs against the banned account, and showing messageTextEN puts the
            // ban text, reason included, into the output.
            var output = Play.Run("wait 3", "show messageTextEN");
            Assert.True(Loaded("UserBanned"));
            Assert.Contains("Reason : cheating", output);
        }

        [Fact]
        public void AnotherDeviceLoggingInToTheAccountEndsInTheMultipleLoginScene()
        {
            Play.Start();
            Play.Login();
            // A second start sharing the server file logs in to the account: its LastLogin changes in the file.
            var file = Path.Combine(Play.DataDir, "playfab-server.json");
            var server = JObject.Parse(File.ReadAllText(file));
            server[PlayfabManager.Instance.PlayfabID]["LastLogin"] = System.DateTime.UtcNow.AddSeconds(1);
            File.WriteAllText(file, server.ToString());
            // The client has to notice the changed LastLogin within 11 s of play.
            Play.Run("wait 11");
            Assert.True(Loaded("MultipleLogin"));
        }

        [Fact]
        public void ADetectedHackEndsInTheHackScene()
        {
            Play.Start();
            Play.Login();
            // The two extra frames give the scene switch and the destruction of DataManager time
            // to finish.
            Play.Run("press DataManager.OnGameHack SpeedHack", "frames 2");
            Assert.True(Loaded("UserHacked"));
            Assert.Null(Object.FindObjectOfType<DataManager>());
        }
    }
}
