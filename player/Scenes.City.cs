/*
 * Builds the city level in code. It makes the main camera, which carries both the walking and the
 * car camera controllers and its list of scriptable camera modes, and the game manager with its
 * spawn point. It adds trigger boxes for the city's services, the police checkpoints with two
 * hidden chase cars, and a cafe. Then come the mobile input panels and the in-game UI, whose
 * fields are filled through reflection by name. The car camera is built first because the game
 * manager, the camera switcher and the gameplay view all take it or one of its modes. ModeViews
 * and Tweens are also used by the garage builder.
 */
using System.Collections.Generic;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.KingOfSteering2.CityBuilder;
using FenteRel.KingOfSteering2;
using com.FenteRel.VehicleInput;
using FenteRel.VehicleCamera;
using UnityEngine;
using UnityEngine.UI;
using CarCamera = FenteRel.VehicleCamera.CameraController;
using PlayerCamera = Opsive.ThirdPersonController.Wrappers.CameraController;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The levels: one builder for each level's name, the networked match's parts in each (the game's own mode checks switch them on or off).</summary>
        static void City()
        {
            var camera = Root("Main Camera");
            // The tag lets Camera.main find this camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            foreach (var c in new[] { "CameraSwitcher", "CameraMonitor", "CameraZoomHandler", "CameraHandler" }) camera.AddComponent(Type(c));
            camera.AddComponent<PlayerCamera>();
            // The car controller is the one the switcher and the game manager are pointed at
            // below.
            var carCamera = camera.AddComponent<CarCamera>();
            // The chase modes' ranges: the view widens (and Drift Pro's distance closes in) up to 200 km/h, its damping follows the turn.
            var pro = new[] { Mode<DriftPro>("Drift Pro", "View"), Mode<DriftPro>("Capture", "View") };
            // Capture is a second DriftPro instance under another name, and it gets the same
            // ranges as Drift Pro.
            foreach (var mode in pro)
            {
                mode.fovRange = Range(55, 70); mode.fovVelocityRange = Range(0, 200); mode.distanceRange = Range(7, 10);
                mode.rotationDampingRange = Range(2, 5); mode.rotationVelocityRange = Range(0, 200); mode.offsetVelocityRange = Range(0, 200);
            }
            var drift = Mode<Drift>("Drift", "View");
            // Drift gets no distance or damping ranges, only field of view and offset.
            drift.fovRange = Range(55, 70); drift.fovVelocityRange = Range(0, 200); drift.offsetVelocityRange = Range(0, 200);
            // The order fixes the indices: index 4 is the Capture mode, which the gameplay view
            // takes as its capture camera further down.
            carCamera.cameraModes = new VehicleCameraMode[] { pro[0], drift, Mode<Hood>("Hood", "Hood"), Mode<AttachTo>("Interior", "Interior"), pro[1] };
            carCamera.attachedCamera = camera.GetComponent<Camera>();
            camera.GetComponent<CameraSwitcher>().carCameraController = carCamera;

            var game = Root("GameManager", "TimeTravelController");
            var manager = game.AddComponent<GameManager>();
            manager.raccCamera = carCamera;
            EngineHost.LeaveEmpty(manager, "player", "currentSpawnCar", "playerCar");
            // The manager gets exactly one spawn point, a child of its own object.
            manager.spawnPoints = new[] { Child(game, "SpawnPoint").transform };

            // Each trigger is a 6 by 3 by 6 box: fuel at 60 and the car wash at 120 along z, the
            // ATM at -20 on x.
            Trigger("FuelStation", new Vector3(0, 0, 60), "FuelTrigger");
            Trigger("CarWash", new Vector3(0, 0, 120), "CarWashTrigger");
            Trigger("ATM", new Vector3(-20, 0, 0), "ATMTrigger");

            Police(manager);
            Shop();

            var input = Root("VehicleInput", "VehicleInputManager", "MobileInput");
            foreach (var buttons in new[] { "throttleButton", "brakeButton", "handBrakeButton", "clutchButtons", "leftButton", "rightButton", "reverseButton", "gearUpButtons", "gearDownButtons", "inputPanels" })
                Elements(input, "MobileInput", buttons, 3);
            for (int i = 0; i < 3; i++)
            {
                // Relies on Elements having made children named inputPanels0 to inputPanels2; Find
                // would return null otherwise.
                var panel = input.transform.Find("inputPanels" + i).gameObject;
                // Each input panel gets the canvas group and tween that a panel tween fades.
                panel.AddComponent<UnityEngine.CanvasGroup>();
                panel.AddComponent<UIMotionTween>();
            }
            var ui = Root("InGameUI");
            var uiManager = ui.AddComponent<InGameUIManager>();
            Views(ui);
            Hidden(ui.GetComponentInChildren<CaptureView>(true), "logo"); // on the screenshot only
            Child(ui.transform.Find("shopView").gameObject, "selectionOptionView", "ShopSelectedItemView").SetActive(false); // the shop's own item panel
            // Tweens only wires behaviours already on the tree, so it runs after Views has filled
            // ui.
            Tweens(ui);
            var info = ui.GetComponentInChildren<InformationView>(true);
            // One tween serves both the information view's entry and its exit.
            info.inTween = info.endTween = Tween(info.gameObject);
            var popup = ui.GetComponentInChildren<CarInfoPopupView>(true);
            popup.targetTween = Tween(popup.gameObject);
            var over = ui.GetComponentInChildren<PanelGameOver>(true); // its banner and its two states, each a panel of its own
            (over.bannerTween, over.reviveStatePanel, over.gameStatePanel) = (Tween(Child(over.gameObject, "bannerTween")), Tween(Child(over.gameObject, "reviveStatePanel")), Tween(Child(over.gameObject, "gameStatePanel")));
            // The dashboard's warning icons sit in their gauges, which it hides outside drift mode 3 and Tafger.
            var dashboard = ui.transform.Find("dashboardView").gameObject;
            foreach (var (gauge, icons) in new[] { ("engineStallNeedleObject", new[] { "engineStallWarningIcon" }), ("tyreBurnoutSliderObject", new[] { "burnoutWarningIcon", "clickToRepairIcon" }) })
            {
                var go = Child(dashboard, gauge);
                // The field named by the gauge string gets the gauge object, and each icon is made
                // as a child of its gauge.
                Set(dashboard, "DashboardView", gauge, go);
                foreach (var icon in icons) Set(dashboard, "DashboardView", icon, Child(go, icon));
            }
            var shops = uiManager.shopItemPacks = Resources.Load<ShopConfig>("City/ShopItems");
            // Each item's prefab is looked up by its itemName; Resources.Load gives null for a
            // missing asset.
            foreach (var item in shops.shopItemPacks.SelectMany(p => p.items)) item.itemPrefab = Resources.Load<GameObject>("City/ShopItems/" + item.itemName);
            Set(ui, "ShopView", "itemPrefab", Resources.Load<GameObject>("City/ShopUIItem"));
            // The four icons are loaded in this fixed order into one array.
            Set(ui, "CarInfoPopupView", "icons", new[] { "Default", "Camera", "Fuel", "Coin" }.Select(n => Resources.Load<Sprite>("Icons/" + n)).ToArray());
            var gameplay = ui.transform.Find("gameplayView").gameObject;
            // The gameplay view starts shown, and its pause button opens the pause view.
            gameplay.SetActive(true);
            Child(gameplay, "PauseButton").AddComponent<Button>().onClick.AddListener(() => uiManager.pauseView.ShowView());
            gameplay.GetComponent<GameplayView>().captureCam = carCamera.cameraModes[4];
            var coins = gameplay.GetComponent<GameplayView>().coinsAnimationView = Child(gameplay, "coinsAnimationView").AddComponent<GameplayEarnCoinsView>();
            coins.viewTween = Tween(coins.gameObject);
            // The coins animation view is wired first and then hidden until coins are earned.
            coins.gameObject.SetActive(false);
            var pause = ui.transform.Find("pauseView").GetComponent<PauseView>();
            (pause.sfxSlider = Child(pause.gameObject, "sfxSlider").AddComponent<Slider>()).onValueChanged.AddListener(pause.OnSFXSliderValueChange);
            (pause.musicSlider = Child(pause.gameObject, "musicSlider").AddComponent<Slider>()).onValueChanged.AddListener(pause.OnMusicSliderValueChange);
            Multiplayer();
        }

        /// <summary>In the garage: the level, weather and drift mode choices with their slots, and the drift customization controls with their ranges.</summary>
        static void ModeViews(GameObject ui)
        {
            // Each of the three selection views gets its tween fields wired before its children
            // are added.
            foreach (var view in new[] { "gameModeView", "environmentSelectionView", "driftModeSelectionView" }) Tweens(ui.transform.Find(view).gameObject);
            var env = ui.GetComponentInChildren<EnvironmentSelectionView>(true);
            Hidden(env, "driftModeSelectInstructions"); // when a level is picked with no drift mode
            // Each weather slot adds to three lists at the same time, so entry i in every list
            // belongs to Weather i.
            for (int i = 0; i < 4; i++)
            {
                var weather = Child(env.gameObject, "Weather" + i);
                env.wetherSystemTransformList.Add(weather.transform);
                env.wetherSystemImageList.Add(Child(weather, "Image").AddComponent<Image>().transform);
                env.selectedWetherTextBGList.Add(Child(weather, "TextBG").AddComponent<Image>());
            }
            var drift = ui.GetComponentInChildren<DriftModeSelectionView>(true);
            drift.driftModeRects = new List<RectTransform>();
            // Six rects, DriftMode0 to DriftMode5, replace whatever list the view held.
            for (int i = 0; i < 6; i++) drift.driftModeRects.Add((RectTransform)Child(drift.gameObject, "DriftMode" + i).transform);
            var custom = Child(drift.gameObject, "DriftCustomizationView").AddComponent<DriftCustomizationView>();
            custom.gameObject.SetActive(false);
            drift.customizeView = custom;
            // This runs before the tabs exist, so each tab's panel tween is set in the loop below.
            Tweens(custom.gameObject);
            foreach (var name in new[] { "tiresTab", "drivelineTab", "gearsTab" }) // each tab a panel of its own
            {
                var tab = Child(custom.gameObject, name).AddComponent<DriftCustomizeTab>();
                (tab.panelTween, tab.onGradient, tab.offGradient) = (Tween(tab.gameObject), Child(tab.gameObject, "onGradient").AddComponent<UnityEngine.UI.Extensions.Gradient>(),
                    Child(tab.gameObject, "offGradient").AddComponent<UnityEngine.UI.Extensions.Gradient>());
                // Each tab name must match a public field of the customization view.
                typeof(DriftCustomizationView).GetField(name).SetValue(custom, tab);
            }
            Elements(custom.gameObject, "DriftCustomizationView", "gearsParent", 8);
            custom.gearSliders = new Slider[8];
            // Slider i sits on child Gear(i+1), so index 0 is Gear1.
            for (int i = 0; i < 8; i++) custom.gearSliders[i] = Child(custom.gameObject, "Gear" + (i + 1)).AddComponent<Slider>();
            // Each name must match a public Slider field; for example, the spring rate slider runs
            // from 10000 to 100000.
            foreach (var (name, min, max) in new[] { ("tireMassSlider", 10, 60), ("tireStiffnessSlider", 0, 20), ("toeAngleSlider", -5, 5), ("springRateSlider", 10000, 100000),
                ("springDampSlider", 1000, 10000), ("brakingAxleSlider", 0, 1), ("totalGearsSlider", 3, 8), ("finalDriveSlider", 2, 6) })
            {
                var slider = Child(custom.gameObject, name).AddComponent<Slider>();
                slider.minValue = min; slider.maxValue = max;
                typeof(DriftCustomizationView).GetField(name).SetValue(custom, slider);
            }
            // Every gear ratio slider runs from 0.5 to 5.
            foreach (var slider in custom.gearSliders) { slider.minValue = 0.5f; slider.maxValue = 5; }
            var gearModified = new System.Action[] { custom.FirstGearModified, custom.SecondGearModified, custom.ThirdGearModified, custom.FourthGearModified,
                custom.FifthGearModified, custom.SixthGearModified, custom.SeventhGearModified, custom.EightthGearModified };
            // Copying the handler into a local gives each lambda its own gear; a lambda capturing
            // i would see the loop's final value 8 and index past the array. The slider's new
            // value is dropped.
            for (int i = 0; i < 8; i++) { var modified = gearModified[i]; custom.gearSliders[i].onValueChanged.AddListener(_ => modified()); }
            custom.totalGearsSlider.onValueChanged.AddListener(_ => custom.TotalGearsModified());
        }

        /// <summary>Each view animates itself: its tween fields point at a tween on its own object, with the canvas group it fades.</summary>
        static void Tweens(GameObject ui)
        {
            // Inactive children are included, and every public field typed UIMotionTween or
            // UIMotionTween[] is filled.
            foreach (var view in ui.GetComponentsInChildren<MonoBehaviour>(true))
                foreach (var f in view.GetType().GetFields())
                    if (f.FieldType == typeof(UIMotionTween) || f.FieldType == typeof(UIMotionTween[]))
                    {
                        // An object gets at most one tween from here: later fields on the same
                        // view find and reuse the first one.
                        var tween = view.GetComponent<UIMotionTween>();
                        if (tween == null)
                        {
                            view.gameObject.AddComponent<CanvasGroup>();
                            tween = view.gameObject.AddComponent<UIMotionTween>();
                            // New tweens take 0.2 s with a 0.01 s delay and do not start by
                            // themselves.
                            tween.animationTime = 0.2f;
                            tween.delayTime = 0.01f;
                            tween.autoAnimate = false;
                        }
                        // Array fields receive a one-element array holding that same tween.
                        f.SetValue(view, f.FieldType.IsArray ? new[] { tween } : (object)tween);
                    }
        }

        /// <summary>The police: a checkpoint on the road (its site's first four children are its barriers) with its officer,
        /// and two police cars with a cop each, waiting hidden for a chase.</summary>
        static void Police(GameManager manager)
        {
            manager.checkPointPolice = Resources.Load<GameObject>("City/CheckPointPolice");
            // The oncoming and highway sites sit 8 over on x and are turned 180 degrees.
            CheckPointSite("CheckPoint", new Vector3(0, 0, 200), 0);
            CheckPointSite("OncomingCheckPoint", new Vector3(8, 0, 200), 180);
            CheckPointSite("HighwayCheckPoint", new Vector3(8, 0, 400), 180);
            Root("Outskirts").transform.position = new Vector3(0, 0, 1500);

            var cars = new List<GameObject>();
            manager.aiCops = new List<AICharacterController>();
            // Car i and cop i form a pair: each cop's interaction control is attached to its own
            // car, and both start inactive.
            for (int i = 0; i < 2; i++)
            {
                var car = Object.Instantiate(Resources.Load<GameObject>("City/PoliceCar"));
                car.name = "PoliceCar" + i;
                car.SetActive(false);
                cars.Add(car);
                var cop = Object.Instantiate(Resources.Load<GameObject>("City/Cop"));
                cop.name = "Cop" + i;
                cop.SetActive(false);
                cop.GetComponent<PlayerCarInteractionControl>().attachedCar = car.GetComponent<TorveVel.Templates.CarConfigurations.CarPropertyAssigner>();
                manager.aiCops.Add(cop.GetComponent<AICharacterController>());
            }
            // aiCars is non-public, so it is set by reflection, and the list must match the
            // field's type.
            typeof(GameManager).GetField("aiCars", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, cars);
        }

        /// <summary>A cafe with its counter: walking up to the counter opens its item list.</summary>
        static void Shop()
        {
            var shop = Root("Cafe", "ShopDetails").GetComponent<ShopDetails>();
            shop.transform.position = new Vector3(30, 0, 0);
            shop.supportedItemsPackId = "Cafe";
            shop.shopIndentifier = 1;
            // The counter sign is the shop's interaction trigger and gets a renderer of its own.
            shop.interactionTrigger = Child(shop.gameObject, "CounterSign");
            shop.interactionTrigger.AddComponent<MeshRenderer>();
            // The entrance trigger sits 5 behind the counter on z, and both triggers point at the
            // same shop.
            Trigger("CafeEntrance", new Vector3(30, 0, -5), "ShopEnterTrigger").GetComponent<ShopEnterTrigger>().targetShop = shop;
            Trigger("CafeCounter", new Vector3(30, 0, 0), "ShopBuyTrigger").GetComponent<ShopBuyTrigger>().targetShop = shop;
        }

        static void CheckPointSite(string name, Vector3 position, float yaw)
        {
            var site = Root(name + "Site");
            site.transform.position = position;
            site.transform.rotation = Quaternion.Euler(0, yaw, 0);
            // The barriers are made first, so they come before Lane as the site's first four
            // children.
            for (int i = 0; i < 4; i++) Child(site, "Barrier" + i);
            var gate = Child(Child(site, "Lane"), "Gate");
            // The checkpoint object takes the site's name without the "Site" suffix and sits under
            // Lane/Gate.
            var post = Child(gate, name);
            Child(Child(Child(post, "Post"), "PoliceStand"), "PoliceCar");
            var box = post.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The checkpoint is given the post's trigger box and the sign under Gate/Instructions.
            var checkPoint = post.AddComponent<CheckPoint>();
            checkPoint.checkPointCollider = box;
            checkPoint.checkPointInstruction = Child(Child(gate, "Instructions"), "Sign").transform;
        }

        /// <summary>A place in the city the car or the driver can reach: a trigger box holding the given components.</summary>
        static GameObject Trigger(string name, Vector3 position, params string[] components)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // Every trigger has the same 6 by 3 by 6 size, and components are added by name.
            box.size = new Vector3(6, 3, 6);
            foreach (var c in components) go.AddComponent(Type(c));
            return go;
        }

        static RangedFloat Range(float min, float max) => new RangedFloat { minValue = min, maxValue = max };

        static T Mode<T>(string name, string config) where T : VehicleCameraMode
        {
            // Camera modes are created in memory as ScriptableObject instances, each named and
            // given its config name.
            var mode = ScriptableObject.CreateInstance<T>();
            mode.name = name;
            mode.configName = config;
            return mode;
        }
    }
}
