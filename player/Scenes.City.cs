using com.FenteRel.KingOfSteering2;
using com.FenteRel.VehicleInput;
using FenteRel.VehicleCamera;
using Photon.Pun;
using UnityEngine;
using CarCamera = FenteRel.VehicleCamera.CameraController;
using PlayerCamera = Opsive.ThirdPersonController.Wrappers.CameraController;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The levels: one builder for each level's name; in a room the networked match is built instead.</summary>
        static void City()
        {
            var camera = Root("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            foreach (var c in new[] { "CameraSwitcher", "CameraMonitor", "CameraZoomHandler", "CameraHandler" }) camera.AddComponent(Type(c));
            camera.AddComponent<PlayerCamera>();
            var carCamera = camera.AddComponent<CarCamera>();
            carCamera.cameraModes = new VehicleCameraMode[] { Mode<DriftPro>("Drift Pro", "View"), Mode<Drift>("Drift", "View"), Mode<Hood>("Hood", "Hood"), Mode<AttachTo>("Interior", "Interior") };
            carCamera.attachedCamera = camera.GetComponent<Camera>();
            camera.GetComponent<CameraSwitcher>().carCameraController = carCamera;

            var game = Root("GameManager", "TimeTravelController");
            var manager = game.AddComponent<GameManager>();
            manager.raccCamera = carCamera;
            EngineHost.LeaveEmpty(manager, "player", "currentSpawnCar", "playerCar");
            manager.spawnPoints = new[] { Child(game, "SpawnPoint").transform };

            var input = Root("VehicleInput", "VehicleInputManager", "MobileInput");
            foreach (var buttons in new[] { "throttleButton", "brakeButton", "handBrakeButton", "clutchButtons", "leftButton", "rightButton", "reverseButton", "gearUpButtons", "gearDownButtons", "inputPanels" })
                Elements(input, "MobileInput", buttons, 3);
            for (int i = 0; i < 3; i++)
            {
                var panel = input.transform.Find("inputPanels" + i).gameObject;
                panel.AddComponent<UnityEngine.CanvasGroup>();
                panel.AddComponent<UIMotionTween>();
            }
            var ui = Root("InGameUI");
            ui.AddComponent<InGameUIManager>();
            Views(ui);
            ui.transform.Find("gameplayView").gameObject.SetActive(true);
            if (PhotonNetwork.InRoom) Multiplayer();
        }

        static T Mode<T>(string name, string config) where T : VehicleCameraMode
        {
            var mode = ScriptableObject.CreateInstance<T>();
            mode.name = name;
            mode.configName = config;
            return mode;
        }
    }
}
