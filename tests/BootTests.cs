using System.Collections.Generic;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void SceneControllerLoadsASceneAdditivelyAndReportsProgressUntilDone()
        {
            Play.Start();
            var reports = new List<(float progress, bool isDone)>();
            SceneController.Instance.LoadSyncSceneAdditive("CarGarage", 0, (p, done) => reports.Add((p, done)));
            EngineHost.RunSeconds(1);
            Assert.Contains(reports, r => !r.isDone && r.progress < 1);
            Assert.Equal((1f, true), reports.Last());
            Assert.True(SceneManager.GetSceneByName("CarGarage").isLoaded);
            Assert.True(SceneManager.GetSceneByName(Player.Scenes.First).isLoaded);
        }
    }
}
