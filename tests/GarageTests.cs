/*
 * Drives the game's garage end to end through the Play helper and checks the results in the data
 * layer, the live scene and the in-process PlayFab server account. Each test calls Garage or
 * Customize, which start a new game in a fresh data folder, log in as guest and then run typed UI
 * commands in order. Commands return what they print, so tests read panels and messages through
 * "show" and assert on the text. Some tests restart with Play.Start(Play.DataDir), which keeps the
 * saved folder, to check what persists. Tests never share a player, and parallel runs are disabled
 * in Play.cs because all of this state is static.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.FenteRel.KingOfSteering2;
using PlayFab;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GarageTests
    {
        /// <summary>
        /// Read on each use, so a test sees whatever singleton the current run of the game has
        /// built.
        /// </summary>
        static DataManager Data => DataManager.Instance;
        /// <summary>
        /// The car configuration of the current data manager, which holds the selection, lock
        /// state, paint and wheel values the tests assert.
        /// </summary>
        static CarConfigData Cars => Data.CarConfig;

        /// <summary>
        /// Starts a new game in a new temporary data folder, so every test begins as a first-time
        /// player. It then logs in as guest and lets one second pass before running the test's
        /// commands, so the garage is up when they start.
        /// </summary>
        static void Garage(params string[] commands)
        {
            Play.Start();
            Play.Login();
            Play.Run("wait 1");
            Play.Run(commands);
        }

        /// <summary>
        /// Looks up the server account for the logged-in PlayFab ID on every read, so after a
        /// restart or a session swap it follows whichever ID the game currently holds.
        /// </summary>
        static PlayFabServer.Account Server => PlayFabServer.Find(PlayfabManager.Instance.PlayfabID);

        [Fact]
        public void J8_BrowsingSwapsTheCarOnShowAndSelectsIt()
        {
            Garage("press MainView.LoadNextCar", "press MainView.LoadNextCar", "wait 1");
            Assert.Equal(1, Cars.SelectedCarId); // a second press within 0.7 s is ignored
            Assert.Contains("followUsObj (inactive)", Play.Run("show followUsObj")); // and its prompts: this car asks for no follow
            // Next and then previous comes back to the same car, so the selection must still be 1
            // and the spawner must hold exactly one car.
            Play.Run("press MainView.LoadNextCar", "wait 1", "press MainView.LoadPreviousCar", "wait 1");
            Assert.Equal(1, Cars.SelectedCarId);
            // Single also fails if the old car was not removed when the new one was spawned.
            var car = UIManager.Instance.carSpawnerParent.GetComponentsInChildren<CarPropertyAssigner>().Single();
            Assert.Same(UIManager.Instance.SelectedCar, car);
            Assert.Equal("Nissan Patrol", car.carName);
            var lockPanel = Play.Run("show lockPanel", "show unlockGoldPriceText"); // each car shown sets the lock panel
            Assert.Contains("lockPanel (active)", lockPanel);
            Assert.Contains("unlockGoldPriceText: 15000", lockPanel);

            // Restarting on the same folder resets the PlayFab session and the Photon servers but
            // keeps the saved data.
            Play.Start(Play.DataDir); // the next start shows the car last selected, its price and the top bar
            Assert.Contains("unlockGoldPriceText: 15000", Play.Run("wait 6", "show unlockGoldPriceText"));
            Assert.Equal("Nissan Patrol", UIManager.Instance.SelectedCar.carName);
            Assert.True(AdditiveUIManager.instance.topBarView.gameObject.activeSelf);
        }

        [Fact]
        public void J9_BuyingACarTakesCoinsOnTheServerAndUnlocksIt()
        {
            // With no coins, the confirmed purchase must fail with a message and leave the car
            // locked.
            Garage("press MainView.LoadNextCar", "wait 1", "press MainView.OnUnlockCurrentLoadingCar", "press ConfirmationView.OnPossitiveReply", "wait 2");
            Assert.Contains("NOT_ENOUGH_MONEY", Play.Run("show messageView"));
            Assert.True(Cars.IsCarLocked);

            // The empty callback is passed because this only needs to run; the two-second wait
            // that follows lets the new balance arrive before the next purchase.
            Data.AddUserVirtualCurrency(CurrencyType.Coin, 20000, (ok, amount) => { });
            Play.Run("wait 2", "press MainView.OnUnlockCurrentLoadingCar", "press ConfirmationView.OnPossitiveReply", "wait 3");
            Assert.False(Cars.Configs["Nissan Patrol"].IsLocked);
            // Consistent with the 15000 price shown in J8: 20000 added less 15000 leaves 5000
            // under the KC key.
            Assert.Equal(5000, Server.Currency["KC"]);
            Assert.Contains("Nissan Patrol", Server.Data["UnlockedCar"]);
            Assert.Contains("lockPanel (inactive)", Play.Run("show lockPanel")); // the bought car may be played at once

            Play.Run("press MainView.OnGarageButton", "wait 1"); // J8: the garage's list holds the unlocked cars, each with its image
            var items = UIManager.Instance.carSelectionView.GetComponentsInChildren<CarListElement>();
            // The list order is the starting car first and then the bought one, each with its
            // render texture.
            Assert.Equal(new[] { "Car Render/Kia Optima", "Car Render/Nissan Patrol" }, items.Select(i => i.itemIcon.texture.name));
            // Clicking a list item selects the car on show, here the first item.
            Play.Run("press CarListElement.OnClickItem", "wait 1");
            Assert.Equal("Kia Optima", UIManager.Instance.SelectedCar.carName);
        }

        [Fact]
        public void J10_AdSurveyAndSocialFollowLetTheirCarsBePlayed()
        {
            Garage("press MainView.LoadNextCar", "wait 1", "press MainView.LoadNextCar", "wait 1");
            // Car 2 is gated by an ad, so it is unusable until an ad is watched.
            Assert.False(Data.CanUseUnlockedByWatchAdCar(2));
            Assert.Contains("watchVideoAd (active)", Play.Run("show watchVideoAd"));
            // Watching the ad, then moving on to car 3, leaves car 2 usable.
            Play.Run("press MainView.OnWatchVideoAd", "wait 2", "press MainView.LoadNextCar", "wait 1");
            Assert.True(Data.CanUseUnlockedByWatchAdCar(2));

            Assert.Contains("serveyObj (active)", Play.Run("show serveyObj"));
            // Car 3 has both the survey and the social-follow prompts, and neither may count
            // before its button is pressed.
            Assert.False(Data.CanUseUnlockedBySurveyCar(3) || PlayerManager.instance.IsCarFollowedOnSocial(3));
            Play.Run("press MainView.OnFillServeyForm", "wait 2", "press MainView.OnSocialFollow", "wait 4");
            Assert.True(Data.CanUseUnlockedBySurveyCar(3));
            Assert.True(PlayerManager.instance.IsCarFollowedOnSocial(3));

            Data.AddUserVirtualCurrency(CurrencyType.Coin, 25000, (ok, amount) => { }); // a play of the ad car (bought, so it may be played) counts
            // LoadPreviousCar returns from car 3 to car 2, which is bought with the added coins. A
            // single-player drift race on the offline highway is then started with it.
            Play.Run("wait 2", "press MainView.LoadPreviousCar", "wait 1", "press MainView.OnUnlockCurrentLoadingCar", "press ConfirmationView.OnPossitiveReply", "wait 3",
                "press MainView.OnPlayClick", "press GameModeView.OnSinglePlayer", "press EnvironmentSelectionView.OnSelectDriftModes", "press DriftModeSelectionView.OnSelectDriftMode 1",
                "wait 1", "press EnvironmentSelectionView.OnOfflineHighwaySelect", "wait 3");
            // After the ad watch and the started race, the play count for car 2 reads 2.
            Assert.Equal(2, Data.GetPlayCountForWatchAdOfCar(2));
        }

        /// <summary>
        /// Closes the modification panel and then the car selection to reach the main view; tests
        /// append further main-view commands to it.
        /// </summary>
        static readonly string[] BackToMain = { "press PanelCarModification.OnCloseButton", "press CarSelectionView.OnCloseButton", "wait 1" };

        /// <summary>
        /// Prefixes the route into the garage's customisation panel. The commands are concatenated
        /// into one array because Garage takes a params array.
        /// </summary>
        static void Customize(params string[] commands) =>
            Garage(new[] { "press MainView.OnGarageButton", "wait 1", "press CarSelectionView.OnCustomisationButton", "wait 2" }.Concat(commands).ToArray());

        [Fact]
        public void J11_PaintingBodyAndWindshieldSavesTheColoursInTheCarConfig()
        {
            // Palette index 2 paints the body. Holding the glossy gradient at touch 40,40 sets the
            // gloss and its angle; "touch none" releases the finger.
            Customize("click BodyPaint", "wait 1", "press PanelColorPicker.OnSelectColorFromPallete 2", "pointer glossyColorPickerGradient down",
                "touch 40 40", "wait 1", "pointer glossyColorPickerGradient up", "touch none");
            Assert.Equal(0.72f, Cars.Glossiness, 2);
            Assert.Equal(315f, Cars.BodyGlossinessAngle, 0);
            Play.Run("pointer glossyColorPickerGradient down", "touch 10 40", "wait 1", "pointer glossyColorPickerGradient up", "touch none");
            Assert.Equal(0.58f, Cars.Glossiness, 2); // the gloss follows the finger
            // Toggling the paint target makes palette 3 colour the windshield rather than the
            // body. The hex colour set after "click Wheels" goes to the rims.
            Play.Run("press PanelColorPicker.OnTogglePaintClick", "press PanelColorPicker.OnSelectColorFromPallete 3",
                "press PanelColorPicker.HidePanel", "wait 1", "click Wheels", "wait 1", "press ColorSettingsView.SetCustomColor #00FF00");
            Assert.Equal(Color.red, Cars.BodyPaintColor);
            var glass = Cars.WindShieldColor;
            // Only the RGB parts are compared, so the glass alpha may differ from 1.
            Assert.Equal((0f, 0f, 1f), (glass.r, glass.g, glass.b));
            Assert.True(Cars.Configs["Kia Optima"].IsUpdated);
            AssertPainted(UIManager.Instance.SelectedCar);
            // Leaving the garage and loading the next car is what triggers the upload checked
            // below.
            Play.Run(BackToMain.Concat(new[] { "press MainView.LoadNextCar", "wait 2" }).ToArray());
            // The server keeps the config as JSON text in Internal under the car's name, so the
            // checks match exact key and value fragments.
            Assert.Contains("\"B_Color\":\"FF0000FF\"", Server.Internal["Kia Optima"]);
            Assert.Contains("\"B_Alpha\":284", Server.Internal["Kia Optima"]);
            Assert.Contains("\"RimColor\":\"00FF00FF\"", Server.Internal["Kia Optima"]);
            Assert.False(Cars.Configs["Kia Optima"].IsUpdated);
            // Going back to the painted car and starting a race checks that the paint carries over
            // to the level's player car.
            Play.Run("press MainView.LoadPreviousCar", "wait 1", "press MainView.OnPlayClick", "press GameModeView.OnSinglePlayer", "press EnvironmentSelectionView.OnSelectDriftModes",
                "press DriftModeSelectionView.OnSelectDriftMode 1", "wait 1", "press EnvironmentSelectionView.OnOfflineHighwaySelect", "wait 3");
            AssertPainted(GameManager.Instance.playerCar); // and the level car after play
        }

        /// <summary>The painted body texture and gloss are on the body's material, the glass colour on the glass's (the engine keeps what the game sets there).</summary>
        static void AssertPainted(Component car)
        {
            // Reads the material's non-public "properties" dictionary through reflection and
            // indexes it, so a property that was never set throws KeyNotFoundException instead of
            // returning a default.
            object Set(string part, string property) => ((Dictionary<string, object>)typeof(Material).GetField("properties", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(car.transform.Find(part).GetComponent<MeshRenderer>().material))[property];
            // Same requires the paint manager's very canvas texture instance, not an equal copy.
            Assert.Same(FenteRel.CarPaintManager.Instance.canvasTexture, Set("Body", "_MainTex"));
            Assert.Equal(0.58f, (float)Set("Body", "_Glossiness"), 2);
            Assert.Equal(Cars.WindShieldColor, Set("Glass", "_Color"));
        }

        [Fact]
        public void J16_CarEyesAndInteriorView()
        {
            // One press of next eye moves the eye index from 0 to 1. Interior view then hides the
            // driver's skinned mesh.
            Customize("click CarEyes", "press PanelCarEyeConfig.OnLoadNextEye", "press PanelCarModification.SetInteriorView");
            Assert.Equal(1, Cars.SelectedCarEyesIndex);
            Assert.True(UIManager.Instance.SelectedCar.GetCarEyes()[1].activeSelf);
            Assert.False(UIManager.Instance.SelectedCar.GetCarEyes()[0].activeSelf);
            Assert.False(GarageCharacter.Instance.ikHandler.GetComponent<SkinnedMeshRenderer>().enabled); // the driver is hidden inside
            Play.Run("wait 1");
            Assert.Equal(80, UIManager.Instance.carShowcaseCamera.clampAngle);
            var seat = GarageCharacter.Instance.characterUIIndicator.position;
            // After the one-second move, the camera sits 0.5 to the right of the seat indicator,
            // and its clamp angle is 80.
            Assert.Equal(seat.x + 0.5f, UIManager.Instance.carShowcaseCamera.transform.position.x, 2);
            // Back out before the 0.6 s move inside has finished: the camera ends outside
            Play.Run("press PanelCarModification.SetOuterView", "wait 1", "press PanelCarModification.SetInteriorView", "wait 0.2", "press PanelCarModification.SetOuterView", "wait 1");
            // A local position of magnitude 0 means the camera is back at its parent's origin, so
            // the cancelled move did not leave it part-way inside.
            Assert.Equal(0f, UIManager.Instance.carShowcaseCamera.transform.localPosition.magnitude, 2);
        }
    
        [Fact]
        public void J14_PickingARimRebuildsTheWheelsAndSavesRimId()
        {
            Customize("click Wheels", "wait 1", "press PanelWheelConfig.OnRimsSelected", "wait 1");
            // OnSelectRim is called directly on the second item found, which gives RimId 1.
            Object.FindObjectsOfType<UIRimItem>()[1].OnSelectRim();
            Play.Run("wait 1");
            Assert.Equal(1, Cars.RimId);
            var wheel = UIManager.Instance.SelectedCar.carTyre.frontAxle.leftWheel;
            // The rebuilt rim is the wheel's last child, a clone of "Rim 2".
            Assert.Equal("Rim 2(Clone)", wheel.GetChild(wheel.childCount - 1).name);
            Play.Run("press ColorSettingsView.SetCustomColor #00FF00");
            Assert.Equal(Color.green, Cars.RimColor);
            // The rim colour must reach both the config and the wheel's Tyre component.
            Assert.Equal(Color.green, wheel.GetComponentInChildren<Tyre>().rimColor);
            // Selecting the third tyre item gives TyreId 2 and its texture, "wheel 2".
            Play.Run("press PanelWheelConfig.OnTyreListSelected", "wait 1", "press UITyreItem#3.OnSelectTyre", "wait 1");
            Assert.Equal(2, Cars.TyreId);
            Assert.Equal("CarParts/CarTyres/wheel 2", wheel.GetComponentInChildren<Tyre>().tyreTexture.name);
        }
    
        [Fact]
        public void J15_SuspensionAndWheelSizeFollowTheSlidersAndReset()
        {
            // Suspension slider 0.9 and rim slider 0.8 are set in two views, with a wait between
            // switches so each view is up before its slider moves.
            Customize("click Wheels", "wait 1", "press PanelWheelConfig.OnSupsensionSelected", "wait 1", "slide suspensionSlider 0.9",
                "press PanelWheelConfig.OnWheelSettingsSelected", "wait 1", "slide rimSizeSlider 0.8", "wait 1");
            var front = UIManager.Instance.SelectedCar.carTyre.frontAxle;
            // The suspension value is stored the same in the config and the axle, 0.28 for slider
            // 0.9.
            Assert.Equal(0.28f, Cars.FrontAxleSuspension, 3);
            Assert.Equal(0.28f, front.suspensionTargetValue, 3);
            Assert.Equal(0.8f, Cars.FrontAxelRimSize, 3);
            // The config keeps the slider value while the axle gets a mapped size: 0.8 gives 0.48
            // and the reset 0.5 gives 0.45, which fits 0.4 + 0.1 × slider.
            Assert.Equal(0.48f, front.rimSize, 3);
            Play.Run("slide tireHeightSlider 1", "wait 1"); // a wheel of (0.48 + 0.25) / 2 outgrows targetWheelRadius 0.36: rolled back
            // The tyre diameter stays at 0.5 because the oversized wheel was rolled back.
            Assert.Equal(0.5f, Cars.FrontAxelTyreDiameter, 3);
            Play.Run("press PanelWheelConfig.OnResetTyreConfigSelected", "wait 1");
            Assert.Equal(0.5f, Cars.FrontAxelRimSize, 3);
            Assert.Equal(0.45f, front.rimSize, 3);
            Play.Run("press PanelWheelConfig.OnSupsensionSelected", "press PanelWheelConfig.OnWheelSettingsSelected", "wait 1"); // back within the fade-out
            // The tire settings view must still be active after the quick switch back.
            Assert.True(UIManager.Instance.wheelConfigPanel.tireSettingsView.gameObject.activeSelf);
            Play.Run("press PanelWheelConfig.OnSupsensionSelected", "wait 1", "slide suspensionSlider 0.9", "press PanelWheelConfig.OnResetTyreConfigSelected", "wait 1");
            Assert.Equal(0.3f, front.leftWheelCollider.suspensionDistance, 3); // the default 0.5, within the range 0.1-0.3, also with the suspension view up
        }
    
        [Fact]
        public void J17_PoliceOutfitTakesAWeaponAndAnUsedOneComesBackByAds()
        {
            // Enters customisation with no extra commands, so the weapon can be used from code
            // before the character panel opens.
            Customize();
            var rifle = Data.GetWeaponConfigById(2);
            // Using the rifle beforehand makes it unusable, so the later ad prompts have to bring
            // it back.
            rifle.OnWeaponUse();
            Play.Run("click Character", "wait 2", "press PanelCharacterConfig.ChangeClothes", "wait 1", "click Pistol", "wait 1");
            // ChangeClothes gives cloth ID 9, which the data manager treats as police, and the
            // pistol (weapon 1) is equipped on the garage character.
            Assert.Equal(9, PlayerManager.instance.playerData.PlayerClothID);
            Assert.True(Data.IsPolice);
            Assert.Equal(1, Data.selectedWeaponID);
            Assert.Equal("Pistol(Clone)", GameObject.Find("GarageCharacter").transform.Find("Pistol Point").GetChild(0).name);

            var lockIcon = UIManager.Instance.characterConfigPanel.customizeWeaponButtons[1].lockIcon;
            Assert.True(lockIcon.activeSelf);
            Play.Run("press PanelCharacterConfig.OnWeaponSelected 2", "press ConfirmationView.OnPossitiveReply", "wait 2");
            Assert.False(rifle.CanUse);
            Play.Run("press PanelCharacterConfig.OnWeaponSelected 2", "press ConfirmationView.OnPossitiveReply", "wait 2");
            Assert.True(rifle.IsUnlocked && rifle.CanUse);
            Assert.False(lockIcon.activeSelf);
            Assert.Equal(2, Data.selectedWeaponID); // equipped by its button after the unlocking ad
            Assert.Contains("no active Button named Pistol", Play.Run("press PanelCharacterConfig.ChangeClothes", "wait 1", "click Pistol")); // outfit 0: the weapon list hides
        }
    
        /// <summary>
        /// Adds a layer, opens the first decal category and picks its first decal. Tests reuse it
        /// to place each decal.
        /// </summary>
        static readonly string[] PlaceDecal = { "press CarDecalsLayerView.OnAddDecalLayer", "wait 1", "press DecalCategoryViewItem.OnDecalCategoryClick", "wait 1",
            "press DecalViewItem.OnDecalClick", "wait 1" };

        /// <summary>
        /// The paint manager's live decal layers, keyed by car side such as "Right" and "Left".
        /// </summary>
        static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<FenteRel.DecalLayer>> Layers => FenteRel.CarPaintManager.Instance.decalLayerData;

        [Fact]
        public void J12_DecalsArePlacedMirroredFlippedColouredReorderedAndDeleted()
        {
            // The pinch starts with fingers 100 px apart, widens to 102, and then the right finger
            // moves to 200.5,110. That gives a vector of 101.5 by 10, whose angle atan(10 / 101.5)
            // is about 5.6 degrees. Mirror then copies the decal to the left side.
            Customize(new[] { "click BodyPaint", "press PanelColorPicker.OnSelectColorFromPallete 2", "press PanelColorPicker.HidePanel", "click Decals", "wait 1" }
                .Concat(PlaceDecal).Concat(new[] { "press CarDecalsPaintView.OnFlip", "press CarDecalsPaintView.OnHorizontalScale",
                "pointer TouchArea down", "touch 100 100 200 100", "touch 99 100 201 100 moved", "touch 99 100 200.5 110 moved", "touch none", "pointer TouchArea up", "wait 1", "press CarDecalsPaintView.OnMirror" }).ToArray());
            Assert.Equal(FenteRel.ScaleMode.Horizontal, FenteRel.CarPaintManager.Instance.ScaleMode); // a 2 px wider pinch: 1 unit wider
            Assert.Equal(Color.red, Cars.BodyPaintColor); // picking a decal leaves the body's colour
            Play.Run(new[] { "press CarDecalsPaintView.OnColorButton", "press ColorSettingsView.SetCustomColor #FF0000", "press CarDecalsPaintView.OnPaintDecal", "wait 1" }
                .Concat(PlaceDecal).Concat(new[] { "press CarDecalsPaintView.OnPaintDecal", "wait 1" }).ToArray());
            Assert.Equal(new[] { ("#FF0000", false), ("#FFFFFF", true) }, Layers["Right"].Select(l => (l.DecalColor, l.FlipX)));
            Assert.Equal("#FF0000", Layers["Left"].Single().DecalColor);
            // Both the first right decal and its left mirror are 2 by 1 after the horizontal
            // pinch, while the second decal stays 1 by 1.
            Assert.Equal(new[] { "(2.00, 1.00)", "(1.00, 1.00)", "(2.00, 1.00)" }, Layers["Right"].Concat(Layers["Left"]).Select(l => l.DecalScale.ToString()));
            Assert.Equal(5.6f, Layers["Right"][0].DecalAngle, 0.1f); // the fingers twisted 5.6 degrees: so is the decal

            Play.Run("press DecalLayerViewItem.OnSortRight", "wait 1");
            // Sorting the right side swaps the two layers, so the white one takes order 1 and the
            // red one order 2.
            Assert.Equal(new[] { ("#FFFFFF", 1), ("#FF0000", 2) }, Layers["Right"].Select(l => (l.DecalColor, l.DecalLayerOrder)));
            Play.Run("press DecalLayerViewItem.OnDeleteLayer", "wait 1");
            // Deleting a layer also reaches the car config's paint data, where only the red 2 by 1
            // decal remains.
            Assert.Equal(("#FF0000", "(2.00, 1.00)"), Cars.CarPaintData["Right"].Select(l => (l.DecalColor, l.DecalScale.ToString())).Single());
            Play.Run(new[] { "press CarDecalsView.SetCameraView 2" }.Concat(PlaceDecal).Concat(new[] { "press CarDecalsPaintView.OnMirror", "wait 2" }).ToArray());
            Assert.Equal(FenteRel.PaintCameraMode.Top, FenteRel.CarPaintManager.Instance.PaintCameraMode); // mirroring on the top goes back to it
        }
    
        [Fact]
        public void J13_PayingForDecalsTakesCoinsAndSavesThemLeavingUnpaidDropsThem()
        {
            // One decal and its mirror are placed and painted, and then the cart opens.
            Customize(new[] { "click Decals", "wait 1" }.Concat(PlaceDecal).Concat(new[] { "press CarDecalsPaintView.OnMirror", "press CarDecalsPaintView.OnPaintDecal",
                "wait 1", "press CarDecalsView.OnCart", "wait 1" }).ToArray());
            Assert.Contains("coinCostText: 600", Play.Run("show carDecalsCartView"));
            var rows = UIManager.Instance.carDecalsView.carDecalsCartView.GetComponentsInChildren<FenteRel.PaintSystem.DecalCartViewItem>(); // a row per layer, in the cart
            Assert.Equal(2, rows.Length);
            Assert.Equal("Garage/Decals/Flames/Flame 1", rows[0].previewImage.sprite.name);
            // The close command fails because opening Decals hid the modification panel.
            Assert.Contains("no active PanelCarModification", Play.Run("press PanelCarModification.OnCloseButton")); // Decals closed it
            Play.Run("press CarDecalsCartView.OnPay", "wait 2");
            Assert.Contains("NOT_ENOUGH_MONEY", Play.Run("show messageView"));

            Data.AddUserVirtualCurrency(CurrencyType.Coin, 1000, (ok, amount) => { });
            Play.Run("wait 2", "press CarDecalsCartView.OnPay", "wait 3");
            // 1000 added less the 600 cart leaves 400 KC, and the paid flag is saved both locally
            // and in the server's JSON.
            Assert.Equal(400, Server.Currency["KC"]);
            Assert.True(Cars.CarPaintData["Right"].Single().IsPaid);
            Assert.Contains("\"paid\":true", Server.Internal["Kia Optima"]);

            // A second decal is placed but left unpaid. Backing out and refusing the confirmation
            // drops it, so only the paid layer remains, and the modification panel comes back.
            Play.Run(PlaceDecal.Concat(new[] { "press CarDecalsPaintView.OnPaintDecal", "wait 1", "press CarDecalsView.OnBack", "press ConfirmationView.OnNegativeReply", "wait 1" }).ToArray());
            Assert.Single(Layers["Right"]);
            Assert.Single(Cars.CarPaintData["Right"]);
            Assert.True(UIManager.Instance.carModificationView.gameObject.activeSelf);
        }
    
        [Fact]
        public void J18_GallerySavesShowsRemovesAndCopiesAFriendsCar()
        {
            // Saving to the gallery with no decals is refused with a message.
            Customize(new[] { "press PanelCarModification.OnSaveCarInCollection", "wait 1" });
            Assert.Contains("PLEASE PLACE DECALS", Play.Run("show messageView"));
            // 300 coins pay for exactly one decal, so the balance is back to 0 after the cart.
            Data.AddUserVirtualCurrency(CurrencyType.Coin, 300, (ok, amount) => { }); // the decal is paid, so the way back keeps it
            Play.Run(new[] { "click Decals", "wait 1" }.Concat(PlaceDecal).Concat(new[] { "press CarDecalsPaintView.OnPaintDecal", "wait 1",
                "press CarDecalsView.OnCart", "press CarDecalsCartView.OnPay", "wait 2", "press CarDecalsView.OnBack", "wait 1", "click BodyPaint",
                "press PanelColorPicker.OnSelectColorFromPallete 2", "press PanelCarModification.OnSaveCarInCollection", "wait 2" }).ToArray());
            Assert.Contains("CAR UPLOAD SUCCESS", Play.Run("show messageView"));
            var gallery = Server.Data["CarGalleryData"];
            Assert.Contains("Kia Optima", gallery);
            Play.Run("press PanelColorPicker.OnSelectColorFromPallete 3");
            // Repainting after saving must not change the saved gallery entry.
            Assert.Equal("FF0000FF", PlayerManager.instance.carGallery.carCollectionList["Kia Optima"].CarBodyConfig.B_Color); // the gallery keeps what was saved

            // The profile's car collection shows a Dummy car that carries the gallery's decals.
            Play.Run(BackToMain.Concat(new[] { "press TopBarView.OnProfileButton", "wait 2", "press PlayerProfileView.OnCarCollectionButton", "wait 2" }).ToArray());
            var shown = UIManager.Instance.carSpawnerParent.GetComponentInChildren<CarPropertyAssigner>();
            Assert.Equal(CarType.Dummy, shown.GetComponent<CarConfigController>().carType);
            Assert.Equal("Garage/Decals/Flames/Flame 1", FenteRel.CarPaintManager.Instance.decalLayerData["Right"].Single().DecalPath);
            Play.Run("press CarCollectionView.OnRemoveCarFromCollectionButton", "wait 2");
            Assert.Contains("CAR REMOVE SUCCESS", Play.Run("show messageView"));
            // TryGetValue falls back to an empty string, so the check holds whether the key was
            // emptied or removed.
            Assert.DoesNotContain("Kia Optima", Server.Data.TryGetValue("CarGalleryData", out var left) ? left : "");
            // After closing the collection, the paint manager must use the garage car's own decal
            // dictionary again, the same instance.
            Assert.Same(Cars.Configs["Kia Optima"].DecalData, FenteRel.CarPaintManager.Instance.decalLayerData); // closed: the garage car's decals again

            // Palette 3 without the toggle paints the body blue here, and deleting the one layer
            // empties the right side before the copy.
            Play.Run("press PanelColorPicker.OnSelectColorFromPallete 3", "click Decals", "wait 1", "press DecalLayerViewItem.OnDeleteLayer", "wait 1");
            Assert.Empty(Cars.Configs["Kia Optima"].DecalData["Right"]);
            Assert.Equal("0000FFFF", Cars.Configs["Kia Optima"].CarBodyConfig.B_Color);
            Cars.RimId = 2; // this car's own wheels: kept by a paint copy and uploaded with it
            // Login replaces the active session, so it is stored before and restored after; the
            // friend's account is then filled directly on the server.
            var me = PlayFabServer.session;
            var friend = PlayFabServer.Login("CustomId", "friend", true).account;
            PlayFabServer.session = me;
            friend.Data["CarGalleryData"] = gallery;
            friend.Data["PlayerProfile"] = Server.Data["PlayerProfile"];
            // The friend's saved gallery matches this player's earlier upload, so the copy brings
            // back the red body and the one decal.
            UIManager.Instance.playerProfileView.ShowProfilebyId(friend.Id, "Friend");
            Data.AddUserVirtualCurrency(CurrencyType.Coin, 1000, (ok, amount) => { });
            Play.Run("wait 2", "press PlayerProfileView.OnCarCollectionButton", "wait 2", "press CarCollectionView.OnCopyPaintData", "press ConfirmationView.OnPossitiveReply", "wait 2");
            Assert.Contains("PAINT DATA UPDATED", Play.Run("show messageView"));
            Assert.Equal("FF0000FF", Cars.Configs["Kia Optima"].CarBodyConfig.B_Color);
            Assert.Single(Cars.Configs["Kia Optima"].DecalData["Right"]);
            Assert.Equal(700, Server.Currency["KC"]);
            Assert.Contains("\"R_Id\":2", Server.Internal["Kia Optima"]);

            // The full copy asks twice: the first confirmation leads to the 300 decal payment
            // prompt, and the second confirms it.
            Play.Run("press CarCollectionView.OnCopyFullCarData", "press ConfirmationView.OnPossitiveReply", "wait 1");
            Assert.Contains("TO PLACE ALL DECALS YOU HAVE TO PAY 300", Play.Run("show confirmationView")); // asked after REPLACE CAR DECAL DATA, it stays up
            Assert.Contains("CAR DATA UPDATED", Play.Run("press ConfirmationView.OnPossitiveReply", "wait 2", "show messageView"));
            // The full copy took another 300, from 700 to 400.
            Assert.Equal(400, Server.Currency["KC"]);

            Play.Start(Play.DataDir); // a new start: the car on show brings its decals (uploaded with the copy) to the paint manager
            // Saving to the gallery right after the restart only succeeds if the car on show
            // brought its decals back.
            Play.Run("wait 6", "press MainView.OnGarageButton", "wait 1", "press CarSelectionView.OnCustomisationButton", "wait 2", "press PanelCarModification.OnSaveCarInCollection", "wait 2");
            Assert.Contains("CAR UPLOAD SUCCESS", Play.Run("show messageView"));

            // The saved gallery JSON is deserialized so that a variant without decal data can be
            // stored on the friend's account.
            var bare = Newtonsoft.Json.JsonConvert.DeserializeObject<CarGalleryData>(gallery);
            bare.carCollectionList["Kia Optima"].DecalData = null; // a car saved with no decal data at all
            PlayFabServer.Find(friend.Id).Data["CarGalleryData"] = Newtonsoft.Json.JsonConvert.SerializeObject(bare);
            // The profile is shown again so the collection reloads the changed gallery from the
            // server.
            UIManager.Instance.playerProfileView.ShowProfilebyId(friend.Id, "Friend");
            Assert.Contains("CAR DATA UPDATED", Play.Run("wait 2", "press PlayerProfileView.OnCarCollectionButton", "wait 2", "press CarCollectionView.OnCopyFullCarData",
                "press ConfirmationView.OnPossitiveReply", "wait 1", "show messageView"));
            Assert.Equal(400, Server.Currency["KC"]); // nothing to pay for
        }
    }
}
