using System.Linq;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage's multiplayer views: the network login (RegistrationView) hidden, each view sliding itself in
        /// and out, the room list's row (under a hidden holder) and the room's player row as templates.</summary>
        static void MultiplayerViews(GameObject ui)
        {
            var manager = ui.GetComponent<UIManager>();
            var login = Child(ui, "networkLoginView", "RegistrationView");
            login.SetActive(false);
            manager.networkLoginView = login;

            foreach (var type in new[] { typeof(RegistrationView), typeof(CreateJoinGameView), typeof(GameNameView), typeof(GameStatView) })
                if (ui.GetComponentInChildren(type, true) is Component view)
                    type.GetField("panelTween").SetValue(view, view.gameObject.AddComponent<UIMotionTween>());

            var list = ui.GetComponentInChildren<GameListView>(true);
            var templates = Child(list.gameObject, "Templates");
            templates.SetActive(false);
            var row = Child(templates, "GameElement", "GameElementView");
            row.GetComponent<GameElementView>().weatherIconList = System.Enum.GetNames(typeof(WeatherTypes)).Select(n => Resources.Load<Sprite>("Weather/" + n)).ToList();
            var scroll = Child(list.gameObject, "Scroll", "LoopVerticalScrollRect").GetComponent<LoopScrollRect>();
            scroll.itemPrefab = row;
            scroll.content = (RectTransform)Child(scroll.gameObject, "Content").transform;
            list.loopScrollRect = scroll;

            var stat = ui.GetComponentInChildren<GameStatView>(true).gameObject;
            var player = Child(stat, "PlayerElement", "PlayerView");
            player.SetActive(false);
            Set(ui, "GameStatView", "playerListObject", player);
            Set(ui, "GameStatView", "startGameBtnObj", Child(stat, "StartGame").AddComponent<Button>().gameObject);
        }

        /// <summary>What a level holds in a networked match, beside the level itself: the manager that spawns this player's
        /// networked car and character at the spawn points, seen by the level's car camera, names shown over the cars; the
        /// ammo refill button hidden until the ammo is out.</summary>
        static void Multiplayer()
        {
            var match = Root("MultiplayerGameManager");
            var manager = match.AddComponent<MultiplayerGameManager>();
            EngineHost.LeaveEmpty(manager, "playerCar", "networkCharacter");
            manager.spawnPoints = new[] { Child(match, "SpawnPoint 1").transform, Child(match, "SpawnPoint 2").transform };
            manager.spawnPoints[1].position = new Vector3(10, 0, 0);
            manager.carCamera = Object.FindObjectOfType<FenteRel.VehicleCamera.CameraController>();
            manager.carsNameCanvs = Child(match, "CarNames").transform;
            var gameplay = Object.FindObjectOfType<GameplayView>(true);
            gameplay.refillAmmoButton = Child(gameplay.gameObject, "refillAmmoButton");
            gameplay.refillAmmoButton.AddComponent<Button>().onClick.AddListener(gameplay.OnRefillAmmo);
            gameplay.refillAmmoButton.SetActive(false);
            Restaurant();
        }
    }
}
