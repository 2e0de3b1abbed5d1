using System.Linq;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage's multiplayer views: the network login (RegistrationView) hidden, a weather button per
        /// weather, the room list's row and the room's player row as hidden templates.</summary>
        static void MultiplayerViews(GameObject ui)
        {
            var manager = ui.GetComponent<UIManager>();
            var login = Child(ui, "networkLoginView", "RegistrationView");
            login.SetActive(false);
            manager.networkLoginView = login;

            var environment = ui.GetComponentInChildren<FenteRel.KingOfSteering2.EnvironmentSelectionView>(true);
            var weathers = System.Enum.GetNames(typeof(WeatherTypes)).Select(n => Rect(environment.gameObject, n, typeof(Image))).ToList();
            environment.wetherSystemTransformList = weathers;
            environment.wetherSystemImageList = weathers;
            environment.selectedWetherTextBGList = weathers.Select(w => w.GetComponent<Image>()).ToList();

            var drift = ui.GetComponentInChildren<FenteRel.KingOfSteering2.DriftModeSelectionView>(true);
            drift.driftModeRects = Enumerable.Range(0, 6).Select(i => (RectTransform)Rect(drift.gameObject, "Mode " + i)).ToList();

            var list = ui.GetComponentInChildren<GameListView>(true);
            var row = Child(list.gameObject, "GameElement", "GameElementView");
            row.SetActive(false);
            row.GetComponent<GameElementView>().weatherIconList = weathers.Select(w => Resources.Load<Sprite>("Weather/" + w.name)).ToList();
            var scroll = Child(list.gameObject, "Scroll", "LoopVerticalScrollRect").GetComponent<LoopScrollRect>();
            scroll.itemPrefab = row;
            scroll.content = (RectTransform)Child(scroll.gameObject, "Content").transform;
            list.loopScrollRect = scroll;

            var stat = ui.GetComponentInChildren<GameStatView>(true).gameObject;
            var player = Child(stat, "PlayerElement", "PlayerView");
            player.SetActive(false);
            Set(ui, "GameStatView", "playerListObject", player);
            Set(ui, "GameStatView", "startGameBtnObj", Rect(stat, "StartGame", typeof(Button)).gameObject);
        }

        static Transform Rect(GameObject parent, string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go.transform;
        }

        /// <summary>What a level holds in a networked match, beside the level itself: the manager that spawns this player's
        /// networked car and character at the spawn points, seen by the level's car camera, names shown over the cars.</summary>
        static void Multiplayer()
        {
            var match = Root("MultiplayerGameManager");
            var manager = match.AddComponent<MultiplayerGameManager>();
            EngineHost.LeaveEmpty(manager, "playerCar", "networkCharacter");
            manager.spawnPoints = new[] { Child(match, "SpawnPoint 1").transform, Child(match, "SpawnPoint 2").transform };
            manager.spawnPoints[1].position = new Vector3(10, 0, 0);
            manager.carCamera = Object.FindObjectOfType<FenteRel.VehicleCamera.CameraController>();
            manager.carsNameCanvs = Child(match, "CarNames").transform;
        }
    }
}
