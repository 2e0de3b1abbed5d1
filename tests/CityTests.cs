/*
 * Single-player gameplay checks. Drive takes a fresh start through login, the garage's play
 * button, the drift-mode and level choice and engine start. Each test then scripts touches,
 * pointer holds, axis input, goto moves and waits through Play.Run, and asserts on the car, fuel,
 * coins, police, camera and UI. Car and Fuel look up components of GameManager.Instance.playerCar
 * on every access, so they always follow the car the current level spawned. The text from show
 * commands lists objects as "name (active)" or "name (inactive)" along with their text fields, and
 * that text is what the Contains and Matches checks search.
 */
using com.FenteRel.KingOfSteering2;
using com.FenteRel.VehicleInput;
using UnityEngine;
using VehiclePhysics;
using Xunit;

namespace Tests
{
    public class CityTests
    {
        /// <summary>From a first start through the garage's play button to a single-player level with the engine running.</summary>
        static string Drive(string level = "OnOfflineHighwaySelect", params string[] drift)
        {
            Play.Start();
            Play.Login();
            Assert.Contains("driftModeSelectInstructions (inactive)", Play.Run("press MainView.OnPlayClick", "press GameModeView.OnSinglePlayer", "show driftModeSelectInstructions")); // no level picked yet
            Play.Run("press EnvironmentSelectionView.OnSelectDriftModes");
            // A caller's drift script replaces the default choice of mode 1; its output goes in
            // front of the rest so a test can search what its own steps showed.
            var shown = Play.Run(drift.Length > 0 ? drift : new[] { "press DriftModeSelectionView.OnSelectDriftMode 1" });
            // level names a method of EnvironmentSelectionView and is pressed only after the drift
            // choice; the 3 s wait lets the level load before the engine is started.
            return shown + Play.Run("wait 1", "press EnvironmentSelectionView." + level, "wait 3",
                "press DashboardView.OnStartEngine", "wait 1");
        }

        static VPVehicleController Car => GameManager.Instance.playerCar.GetComponent<VPVehicleController>();

        [Fact]
        public void J19_CustomDriftSettingsAndWeatherAreSavedAndDriveTheCar()
        {
            var shown = Drive("OnOfflineHighwaySelect", "press DriftModeSelectionView.OnSelectCustomizeView", "wait 1", "show tiresTab", "show drivelineTab", "slide finalDriveSlider 4.5", "slide Gear1 2",
                "slide totalGearsSlider 4", "show gearsParent4", "press DriftCustomizationView.OnApplyCustomizations", "press ConfirmationView.OnPossitiveReply", "press DriftCustomizationView.OnClose",
                "press DriftModeSelectionView.OnClose", "press EnvironmentSelectionView.OnWetherSystem 2");
            // Applying custom settings leaves drift mode 5 selected, and weather button 2 gives
            // Night.
            Assert.Equal(5, DataManager.Instance.SelectedDriftMode);
            Assert.Equal(WeatherTypes.Night, DataManager.Instance.SelectedWeather);
            // A total of four gears hides gearsParent4.
            Assert.Contains("gearsParent4 (inactive)", shown);
            Assert.Matches("tiresTab \\(active\\)(.|\n)*drivelineTab \\(inactive\\)", shown); // the tyres tab up, each tab a panel of its own
            Assert.Equal(new[] { 2f, 2f, 1.5f, 1.1f }, PlayerManager.instance.playerData.DriftCustomizationsContainer.gearRatios); // the second gear follows the first down
            // The saved first ratio reaches the car's gearbox and the 4.5 final drive reaches its
            // differential, so the settings act on the car, not only on the save.
            Assert.Equal(2f, Car.gearbox.forwardGearRatios[0]);
            Assert.Equal(4.5f, Car.differential.gearRatio);
            Assert.Equal(0.5f, Car.tractionControl.ratio); // the default rear-wheel drive eases traction control with the wheel centred

            // A second fresh start and login, this time to check eight gears and a level that
            // refuses the car.
            Play.Start();
            Play.Login();
            Play.Run("press MainView.OnPlayClick", "press GameModeView.OnSinglePlayer", "press EnvironmentSelectionView.OnSelectDriftModes", "press DriftModeSelectionView.OnSelectCustomizeView", "wait 1",
                "slide totalGearsSlider 8", "slide Gear8 1", "slide Gear7 0.8", "press DriftCustomizationView.OnApplyCustomizations", "press ConfirmationView.OnPossitiveReply");
            Assert.Equal(0.8f, PlayerManager.instance.playerData.DriftCustomizationsContainer.gearRatios[7]); // the eighth gear follows the seventh down
            // Listing the selected car's name in tafgerExcludeCarList makes the Tafger level
            // refuse it.
            DataManager.Instance.tafgerCarData.tafgerExcludeCarList.Add(new CarData { carName = DataManager.Instance.CarConfig.SelectedCarName });
            Play.Run("press DriftCustomizationView.OnClose", "press DriftModeSelectionView.OnClose", "press EnvironmentSelectionView.OnWetherSystem 1", "press EnvironmentSelectionView.OnTafgerSelect");
            Assert.Equal(WeatherTypes.Evening, DataManager.Instance.SelectedWeather); // the night level refused this car: the chosen weather stays
        }

        [Fact]
        public void J20_ThrottleMovesTheCarAndTheDashboardShowsTheSpeed()
        {
            Drive();
            var start = Car.transform.position;
            // The throttle stays held from pointer down for the whole 3 s wait.
            var shown = Play.Run("pointer throttleButton0 down", "wait 3", "show speedText");
            Assert.True(Vector3.Distance(start, Car.transform.position) > 10);
            // A nonzero digit followed by another digit: a speed of at least 10 matches, and one
            // of 5 does not.
            Assert.Matches("speedText: [1-9][0-9]", shown);
            Assert.InRange(Vector3.Distance(Camera.main.transform.position, Car.transform.position), 7, 11); // Drift Pro follows behind
            Assert.False(MultiplayerGameManager.Instance.enabled); // the match's manager is in every level, off in single player
            Assert.DoesNotContain("Icon (active)", Play.Run("show engineStallWarningIcon", "show burnoutWarningIcon")); // hidden with their gauges outside mode 3
        }

        [Fact]
        public void EngineStallsOnlyInBurnoutMode()
        {
            Drive();
            // This is the same brake-and-throttle hold that stalls the engine in mode 3 in J27,
            // but here it runs in the default mode 1 from Drive, and the engine must keep running.
            Play.Run("pointer brakeButton0 down", "pointer throttleButton0 down", "wait 40");
            Assert.True(VehicleInputManager.Instance.IsEngineStarted);
        }
    
        [Fact]
        public void J21_ControlChoiceManualGearsAndEngineStop()
        {
            Drive();
            Play.Run("click PauseButton", "press PauseView.OnSelectSteeringControl");
            // Opening the pause view sets the time scale to 0, and hiding the view sets it back to
            // 1, as checked below.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(ControlType.SteeringInput, VehicleInputManager.Instance.CurrentInputType);
            Assert.True(GameObject.Find("inputPanels1").activeSelf);
            // ToggleGearSystem false switches to manual gears, after which the two gear-up presses
            // must show gear 2 on the dashboard.
            Play.Run("press PauseView.OnSelectGyroControl", "press PauseView.HideView", "press DashboardView.ToggleGearSystem false",
                "press MobileInput.OnGearUpButton", "press MobileInput.OnGearUpButton", "wait 1");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(ControlType.AccelerometerInput, VehicleInputManager.Instance.CurrentInputType);
            Assert.Contains("currentGearNumberText: 2", Play.Run("show dashboardView"));
            Play.Run("press MobileInput.OnStopEngine", "wait 2");
            Assert.False(VehicleInputManager.Instance.IsEngineStarted);
        }
    
        [Fact]
        public void J22_GetOutOfTheCarWalkAndGetBackIn()
        {
            Drive();
            var player = GameManager.Instance.player;
            Assert.Contains("Get out from driving", Play.Run("press GameplayView.OnToggleDrivingMode", "wait 3"));
            Assert.Equal(PlayerAbilityTypes.FreeRoam, player.runningAbility);
            // Getting out detaches the player from the car; getting back in re-parents the player
            // under the car, so the car becomes the root.
            Assert.Null(player.transform.parent);
            Assert.True(InGameUIManager.Instance.playerMovementView.gameObject.activeSelf);
            Assert.False(VehicleInputManager.Instance.IsInputEnabled);
            // A short walk first, so the player gets back in from a moved position.
            Play.Run("axis Horizontal 1", "wait 0.3", "axis Horizontal 0", "press GameplayView.OnToggleDrivingMode", "wait 3");
            Assert.Equal(PlayerAbilityTypes.Driving, player.runningAbility);
            Assert.Same(GameManager.Instance.playerCar.transform, player.transform.root);
            Assert.True(VehicleInputManager.Instance.IsInputEnabled);
        }
    
        static long Coins => DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin);
        static FuelController Fuel => GameManager.Instance.playerCar.GetComponent<FuelController>();

        [Fact]
        public void J23_RefuelAtThePumpByAdAndAnEmptyTankEndsTheGame()
        {
            Drive();
            // Two seconds at full throttle, then coasting: enough to burn some fuel before the
            // pump.
            Play.Run("pointer throttleButton0 down", "wait 2", "pointer throttleButton0 up", "wait 2");
            Assert.True(Fuel.currentFuel < Fuel.fuelCapacity);
            // goto puts the car at the pump; the throttle is held there 2 s, yet the distance
            // check below finds it still within 6 units.
            Assert.Contains("PAY_FOR_REFUEL", Play.Run("goto Kia Optima(Clone) FuelStation", "pointer throttleButton0 down", "wait 2", "pointer throttleButton0 up", "show popUpView"));
            Assert.InRange(Vector3.Distance(GameObject.Find("FuelStation").transform.position, Car.transform.position), 0, 6); // held at the pump
            Assert.Contains("REFUILING_COMPLETE", Play.Run("press InGamePopupView.OnVideoAd", "wait 1.6", "show carInfoPopupView"));
            // Within 0.1 of capacity after the ad refuel.
            Assert.True(Fuel.currentFuel > Fuel.fuelCapacity - 0.1f);
            Play.Run("goto Kia Optima(Clone) Outskirts", "pointer throttleButton0 down", "wait 5");
            Fuel.currentFuel = 0; // at full throttle above 60 km/h: held, it stops
            Assert.Contains("titleText: OUT_OF_FUEL", Play.Run("wait 8", "show gameOverPanel"));
            // The out-of-fuel game over takes control away from the player.
            Assert.False(GameManager.Instance.playerCar.vehicleControllerHelper.CanControll);
        }

        [Fact]
        public void DrivingPastThePumpLetsTheCarGo()
        {
            Drive();
            Assert.Contains("popUpView (inactive)", Play.Run("pointer throttleButton0 down", "wait 7", "show popUpView"));
            // No goto here: the car drives 7 s from where it starts and must end between 70 and
            // 1000 along z, with no refuel popup and with control kept.
            Assert.InRange(Car.transform.position.z, 70, 1000);
            Assert.True(GameManager.Instance.playerCar.vehicleControllerHelper.CanControll);
        }

        [Fact]
        public void J24_CarWashAndAtmCashOnFoot()
        {
            Drive();
            Assert.Contains("WATCH_AD_AND_WASH_CAR", Play.Run("goto Kia Optima(Clone) CarWash", "wait 1", "show confirmationView"));
            Assert.Contains("CAR_WASHED_SUCCESSFULLY", Play.Run("press ConfirmationView.OnPossitiveReply", "wait 12", "show messageView"));
            Play.Run("press GameplayView.OnToggleDrivingMode", "wait 3", "goto John-Opsive(Clone) ATM", "wait 1", "press ConfirmationView.OnPossitiveReply", "wait 3");
            // The ATM is the only income in this run, so the total is exactly 500.
            Assert.Equal(500, Coins);
        }

        [Fact]
        public void RefuelByCoinsNeedsAHundred()
        {
            Drive();
            Play.Run("goto Kia Optima(Clone) FuelStation", "wait 2");
            // Paying while short of 100 coins gives this message instead of a refuel.
            Assert.Contains("NO_ENOUGH_GOLD_REFUEL_WATCH_AD", Play.Run("press InGamePopupView.OnPositiveCallBack", "show messageView"));
            // Get out, take 500 from the ATM, walk, get back in, then move the car to the pump and
            // pay with coins.
            Play.Run("press InGamePopupView.OnNegativeCallback", "press GameplayView.OnToggleDrivingMode", "wait 3", "goto John-Opsive(Clone) ATM", "wait 1",
                "press ConfirmationView.OnPossitiveReply", "wait 3", "axis Horizontal 1", "wait 0.3", "axis Horizontal 0", "goto John-Opsive(Clone) Kia Optima(Clone)",
                "press GameplayView.OnToggleDrivingMode", "wait 3", "goto Kia Optima(Clone) ATM", "goto Kia Optima(Clone) FuelStation", "wait 2", "press InGamePopupView.OnPositiveCallBack", "wait 3");
            // 500 from the ATM minus the 100 refuel leaves 400.
            Assert.Equal(400, Coins);
        }
    
        [Fact]
        public void J25_CheckPointStopChaseBountyAndFine()
        {
            Drive();
            Assert.Contains("CHECKING_INITIATED", Play.Run("goto Kia Optima(Clone) CheckPoint", "wait 4", "show informationView"));
            // Control is held during the check and given back when CHECKING_DONE shows.
            Assert.False(GameManager.Instance.playerCar.vehicleControllerHelper.CanControll);
            Assert.Contains("CHECKING_DONE", Play.Run("wait 6", "show informationView"));
            Assert.True(GameManager.Instance.playerCar.vehicleControllerHelper.CanControll);

            Assert.Contains("WRONG_DIRECTION", Play.Run("goto Kia Optima(Clone) OncomingCheckPoint", "wait 1", "show popUpView"));
            // With no coins, paying fails, and refusing to pay starts the chase.
            Assert.Contains("NOT_ENOUGH_MONEY", Play.Run("press InGamePopupView.OnPositiveCallBack", "show messageView"));
            Assert.Contains("PURSUIT_STARTED", Play.Run("press InGamePopupView.OnNegativeCallback", "wait 1", "show informationView"));
            Assert.True(GameManager.Instance.isPoliceChasing);
            var police = GameObject.Find("PoliceCar0");
            var siren = police.GetComponent<PoliceSound>().policeSound;
            Assert.True(siren.isPlaying);
            Play.Run("wait 3", "press GameplayView.OnTogglePoliceSiren false");
            Assert.InRange(Vector3.Distance(police.transform.position, Car.transform.position), 0, 15); // the police close in
            Assert.False(siren.isPlaying);
            Play.Run("press GameplayView.OnTogglePoliceSiren true");
            Assert.True(siren.isPlaying);
            Assert.Contains("BOUNTY", Play.Run("goto Kia Optima(Clone) ATM", "wait 7", "goto Kia Optima(Clone) Outskirts", "wait 8", "show gameplayView")); // away from them a while, then out of reach
            Assert.False(GameManager.Instance.isPoliceChasing);
            var bounty = Coins;
            // The bounty is paid in coins, and with no other income here it is the whole balance.
            Assert.InRange(bounty, 100, 400);

            Play.Run("goto Kia Optima(Clone) HighwayCheckPoint", "wait 1", "press InGamePopupView.OnPositiveCallBack", "wait 2");
            // Paying at the highway checkpoint costs 100 and starts no chase.
            Assert.Equal(bounty - 100, Coins);
            Assert.False(GameManager.Instance.isPoliceChasing);

            Play.Run("press GameplayView.OnTogglePoliceSiren false");
            GameManager.Instance.SetPoliceAI(Car.transform, GameObject.Find("CheckPoint").transform); // a second chase
            Play.Run("wait 1");
            Assert.False(siren.isPlaying); // switched off between chases: the sirens come back off
        }
    
        [Fact]
        public void J27_BurnoutWearsTheTyreAndStallsTheEngineBothRepairedByAds()
        {
            Drive("OnOfflineHighwaySelect", "press DriftModeSelectionView.OnSelectDriftMode 3");
            var tyres = GameManager.Instance.playerCar.GetComponent<VPBurnoutManager>();
            // Forty seconds of brake and throttle together in mode 3 stall the engine and wear the
            // front-left tyre (index 0) below 90.
            Assert.Contains("ENGINE_STALLED", Play.Run("pointer brakeButton0 down", "pointer throttleButton0 down", "wait 40", "pointer throttleButton0 up", "pointer brakeButton0 up", "show carInfoPopupView"));
            Assert.False(VehicleInputManager.Instance.IsEngineStarted);
            Assert.True(tyres.GetTireStrength(0) < 90);
            Assert.Contains("NEW_TIRE_APPLIED", Play.Run("press DashboardView.OnRepairTyre", "press ConfirmationView.OnPossitiveReply", "wait 2", "show informationView"));
            // The ad repair restores the tyre to exactly 100.
            Assert.Equal(100, tyres.GetTireStrength(0));
            Assert.Empty(AdditiveUIManager.instance.GetComponentsInChildren<UIScaleTween>()); // the level's banner animates itself: no kept view comes up
            Assert.Contains("WATCH_AD_TO_START_STALLED_ENGINE", Play.Run("press DashboardView.OnStartEngine", "show confirmationView"));
            Assert.Matches("informationView \\(active\\)(.|\n)*ENGINE_REPAIRED", Play.Run("press ConfirmationView.OnPossitiveReply", "wait 2", "show informationView")); // not closed by the tyre banner's hide
            Play.Run("press DashboardView.OnStartEngine", "wait 2");
            Assert.True(VehicleInputManager.Instance.IsEngineStarted);
        }
    
        [Fact]
        public void J26_ReviveByAdOrBackToTheGarage()
        {
            Drive();
            // An empty tank ends the game within the 1 s wait.
            Fuel.currentFuel = 0;
            Assert.Contains("OUT_OF_FUEL", Play.Run("wait 1", "show gameOverPanel"));
            Assert.All(Object.FindObjectsOfType<UIScaleTween>(), t => Assert.Same(InGameUIManager.Instance.gameOverPanel.transform, t.transform.parent)); // its own panels up, no other view
            // With no coins, a paid revive is refused and the message offers an ad.
            Assert.Contains("NO_ENOUGH_GOLD_WATCH_AD", Play.Run("press PanelGameOver.OnRevive", "show messageView"));
            Play.Run("press PanelGameOver.OnWatchAdAndRevive", "wait 2");
            Assert.False(InGameUIManager.Instance.gameOverPanel.gameObject.activeSelf);
            // Equal after rounding to one decimal place: the ad revive refills the tank.
            Assert.Equal(Fuel.fuelCapacity, Fuel.currentFuel, 1);
            Assert.True(GameManager.Instance.playerCar.vehicleControllerHelper.CanControll);
            Fuel.currentFuel = 0;
            Assert.Contains("gameStatePanel (active)", Play.Run("wait 13", "show gameStatePanel")); // the revive offer runs out after 10 s
            // Back to the garage: the level is unloaded and its GameManager instance is gone.
            Play.Run("wait 1", "press PanelGameOver.OnMainMenu", "wait 5");
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("CarGarage").isLoaded);
            Assert.Null(GameManager.Instance);
        }
    
        /// <summary>Out of the car and to the ATM: 500 coins to spend on foot.</summary>
        static void WalkWithCash() => Play.Run("press GameplayView.OnToggleDrivingMode", "wait 3", "goto John-Opsive(Clone) ATM", "wait 1", "press ConfirmationView.OnPossitiveReply", "wait 3");

        [Fact]
        public void J28_BuyAtTheCafeCounter()
        {
            Drive();
            WalkWithCash();
            var shop = Play.Run("goto John-Opsive(Clone) CafeCounter", "wait 1", "show shopView");
            Assert.Contains("itemNameText: Karak Tea", shop);
            Assert.Contains("itemNameText: Shawarma", shop);
            // Without an argument the select press picks Karak Tea, as the confirmation text
            // shows; that text runs the localised key straight into the item name.
            var selected = Play.Run("press ShopUIItem.OnSelectItem", "wait 1", "show inputPanels0", "press ShopSelectedItemView.OnBuyItem", "show confirmationView");
            Assert.Contains("DO_YOU_WANT_TO_PURCHASEKarak Tea ?", selected);
            Assert.Contains("inputPanels0 (inactive)", selected); // the item panel animates itself, not the car's controls
            Assert.Contains("PURCHASE_SUCCESS", Play.Run("press ConfirmationView.OnPossitiveReply", "wait 2", "show informationView"));
            // 500 from the ATM minus 150 for the tea.
            Assert.Equal(350, Coins);
            Assert.Same(AdditiveUIManager.instance.informationView.gameObject, Assert.Single(AdditiveUIManager.instance.GetComponentsInChildren<UIScaleTween>()).gameObject); // the banner's own tween, no other view's
            // The bought item is spawned into the level as a clone.
            Assert.NotNull(GameObject.Find("Karak Tea(Clone)"));
        }
    
        [Fact]
        public void J30_ScreenshotIsSharedAndTheGameGoesOn()
        {
            Drive();
            Assert.Contains("logo (inactive)", Play.Run("press GameplayView.OnCaptureScreenShot", "show logo")); // the logo is on the screenshot only
            // Capturing switches to the Capture camera and pauses time until the share is done.
            Assert.Equal("Capture", GameManager.Instance.raccCamera.CurrentCameraName);
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("NativeShare: image", Play.Run("press CaptureView.OnCaptureScreenShot", "wait 2"));
            // The screenshot file is written into the data folder that Play uses.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Play.DataDir, "MyImage.png")));
            Assert.Equal(1, Time.timeScale);
            // After sharing, the Drift Pro camera, normal time and the gameplay view all come
            // back.
            Assert.Equal("Drift Pro", GameManager.Instance.raccCamera.CurrentCameraName);
            Assert.True(InGameUIManager.Instance.gameplayView.gameObject.activeSelf);
        }

        [Fact]
        public void J31_InGameTogglesAndVolumes()
        {
            Drive();
            Play.Run("press GameplayView.OnCameraChange", "press GameplayView.OnToggleTime false", "wait 2");
            // One camera change moves from Drift Pro to Drift, and the time toggle set to false
            // slows time to 0.25.
            Assert.Equal("Drift", GameManager.Instance.raccCamera.CurrentCameraName);
            Assert.InRange(Camera.main.fieldOfView, 55, 70);
            Assert.Equal(0.25f, Time.timeScale);
            // With music off, next track stays on track 0; once music is on again, the next press
            // moves it to 1.
            Play.Run("press GameplayView.OnToggleTime true", "wait 2", "press GameplayView.OnToggleMusic false", "press GameplayView.OnNextTrack");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(0, GameMusic.Instance.currentTrack);
            Play.Run("press GameplayView.OnToggleMusic true", "press GameplayView.OnNextTrack", "press GameplayView.OnTogglePoliceSiren true");
            Assert.Equal(1, GameMusic.Instance.currentTrack);
            // The reset logs the car's eulerAngles.
            Assert.Contains("eulerAngles", Play.Run("press GameplayView.OnResetVehicle"));
            Play.Run("click PauseButton", "slide sfxSlider 0.3", "slide musicSlider 0.2", "press PauseView.HideView");
            Assert.Equal(0.2f, InGameUIManager.Instance.pauseView.musicAudio.volume);
            Assert.Equal(0.3f, PlayerManager.instance.playerData.SFXVol);
            // The slider values are both applied to the music source and saved to playerData.
            Assert.Equal(0.2f, PlayerManager.instance.playerData.MusicVol);
        }
    
        [Fact]
        public void J32_BackToTheGarageSendsThePlayDuration()
        {
            Drive();
            Play.Run("wait 125", "click PauseButton", "press PauseView.OnJumpToGarage", "wait 5");
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("CarGarage").isLoaded);
            // The level scene "Main" is unloaded once the garage is up.
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Main").isLoaded);
            Assert.Equal(1, Time.timeScale);
            // The range above 125 allows for the waits spent in Drive and the menus.
            Assert.InRange(PlayerManager.instance.profileData.PDuration, 125u, 140u);
            // A stat of 2 is consistent with whole minutes: anything from 125 to 140 s divided by
            // 60 and rounded down gives 2.
            Assert.Equal(2, PlayFab.PlayFabServer.Me.Stats["PlayDuration"].Value);
            // Sharing from the garage afterwards still works.
            Assert.Contains("NativeShare: image", Play.Run("press MainView.OnShare", "wait 2"));
        }
    }
}
