using System.Collections.Generic;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using FenteRel;
using FenteRel.PaintSystem;
using TorveVel.Templates.CarConfigurations;
using TorveVel.Templates.CarConfigurations.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage: the car on show under the spawner, the main view up, the other views and panels hidden,
        /// the driver with ten outfits (the last a police one) and a hand point per weapon.</summary>
        static void Garage()
        {
            // The paint system: its canvas, the brushes (hidden until a decal is picked), the decal packs and where a brush starts on each side.
            var paint = Root("CarPaintManager", "CarPaintManager");
            var painter = paint.GetComponent<CarPaintManager>();
            painter.canvasBase = Child(paint, "Canvas Base").AddComponent<SpriteRenderer>().transform;
            painter.brushCursor = Child(paint, "Brush").AddComponent<SpriteRenderer>();
            painter.mirrorBrushCursor = Child(paint, "Mirror Brush").AddComponent<SpriteRenderer>();
            painter.brushCursor.gameObject.SetActive(false);
            painter.mirrorBrushCursor.gameObject.SetActive(false);
            var transformer = paint.AddComponent<CarPaintTransformController>();
            (transformer.target, transformer.enabled) = (painter.brushCursor.transform, false); // on while a decal is picked
            Set(paint, "CarPaintManager", "paintInitPositionList", System.Enum.GetValues(typeof(PaintCameraMode)).Cast<PaintCameraMode>().ToDictionary(m => m, m => Vector3.zero));
            painter.decalData = Resources.Load<DecalData>("Garage/Decals/DecalData");

            var weapons = DataManager.Instance.weaponConfigs;
            var driver = Root("GarageCharacter", "GarageCharacter");
            driver.AddComponent<Rigidbody>();
            var character = driver.GetComponent<GarageCharacter>();
            var body = Child(driver, "Driver");
            body.AddComponent<Animator>();
            character.ikHandler = body.AddComponent<IKHandler>();
            body.AddComponent<ApplyCharacterTexture>().renderer = body.AddComponent<SkinnedMeshRenderer>(); // the driver's mesh, hidden in the interior view
            character.playerClothConfigs = Enumerable.Range(0, 10).Select(i => new PlayerClothConfig { clothTextureName = "Outfit " + i, isPolice = i == 9,
                clothObect = new GameObject("Outfit " + i, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>(), connectedObject = new GameObject[0] }).ToList();
            foreach (var c in character.playerClothConfigs) c.clothObect.transform.SetParent(driver.transform);
            character.weaponPoint = weapons.Select(w => new WeaponPoint { name = w.weaponName, weaponPoint = Child(driver, w.weaponName + " Point").transform }).ToList();

            var ui = Root("GarageUI", "UIManager");
            Views(ui);
            ModeViews(ui);
            foreach (var shown in new[] { "mainView", "carShowcaseCamera", "playerSelectorCamera" })
                ui.transform.Find(shown).gameObject.SetActive(true);
            Set(ui, "UIManager", "carSpawnerParent", Child(ui, "CarSpawner").transform);
            Set(ui, "ShowcaseCamera", "positionCurve", AnimationCurve.Linear(0, 0, 1, 1));
            Root("GarageAudio", "GarageAudioController");
            var main = ui.GetComponentInChildren<MainView>(true);
            Panel(main, "lockPanel", null, false);
            Hidden(main, "followUsObj"); // shown for a car's follow unlock
            Hidden(main, "chatObj"); // another player's chat message, for 1.5 s
            Hidden(ui.GetComponent<UIManager>(), "unlockedCarParticles"); // a car unlocked
            // The main view's own tween hides it for the garage and brings it back (its OnEnable shows the top bar again).
            main.gameObject.AddComponent<CanvasGroup>();
            main.allPanelTwins = new[] { main.gameObject.AddComponent<UIMotionTween>() };
            main.allPanelTwins[0].autoAnimate = false;
            Elements(ui, "MainView", "removeAdsPopups", 2);
            foreach (var popup in main.removeAdsPopups) popup.gameObject.AddComponent<CanvasGroup>();

            var picker = ui.GetComponentInChildren<PanelColorPicker>(true);
            Elements(ui, "PanelColorPicker", "allCurvedRect", 1);
            picker.allCurvedRect[0].gameObject.AddComponent<CanvasGroup>();
            Panel(picker, "colorSettingsView"); // its own, not the decal editor's
            picker.presetColorList = new List<Color> { Color.white, new Color(0, 0, 0), Color.red, new Color(0, 0, 1), new Color(1, 1, 0) };
            // The gloss slider: its arm (anchorPoint) turns toward the finger with the thumb at its end; the pixel point in the gradient
            // tracks the thumb and gives the gloss by its height there.
            var gloss = Child(picker.gameObject, "glossyColorPickerGradient", "CurvedGlossySlider").GetComponent<TorveVel.Templates.ColorPicker.CurvedGlossySlider>();
            (gloss.damp, gloss.glossCurve) = (10, AnimationCurve.Linear(0, 0, 1, 1));
            EngineHost.Later(() =>
            {
                gloss.thumb.transform.SetParent(gloss.anchorPoint, false);
                gloss.thumb.transform.localPosition = new Vector3(0, 30, 0);
                gloss.pixelPoint.SetParent(gloss.gradientRect, false);
                gloss.pixelPoint.gameObject.AddComponent<PositionTracker>().target = gloss.thumb.transform;
            });
            foreach (var panel in new[] { "wheelConfigPanel", "characterConfigPanel" }) ui.transform.Find(panel).gameObject.AddComponent<CanvasGroup>();
            // The weapon list view, its own (not the game mode view's), hidden until a police outfit: a button a weapon by its id, each with its lock icon.
            var characterPanel = ui.GetComponentInChildren<PanelCharacterConfig>(true);
            var weaponList = Panel(characterPanel, "weaponListView");
            characterPanel.customizeWeaponButtons = weapons.Select(w => Child(weaponList.gameObject, w.weaponName, "InventoryItemView").GetComponent<InventoryItemView>()).ToArray();
            foreach (var (button, weapon) in characterPanel.customizeWeaponButtons.Zip(weapons))
            {
                button.inventoryId = weapon.weaponID;
                button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnClickInventory);
            }
            var wheels = ui.GetComponentInChildren<PanelWheelConfig>(true);
            var rims = Panel(wheels, "rimListView", typeof(UIMotionTween));
            Set(rims.gameObject, "PanelRimList", "uiRimItemPrefab", Resources.Load<GameObject>("Garage/UI/Rim Item"));
            var tyres = Panel(wheels, "tyreListView", typeof(UIMotionTween));
            Set(tyres.gameObject, "PanelTyreList", "uiTyreItemPrefab", Resources.Load<GameObject>("Garage/UI/Tyre Item"));
            Panel(wheels, "colorPicker");
            Panel(wheels, "tireSettingsView");
            var suspension = (PanelSuspensionConfig)Panel(wheels, "suspensionView");
            suspension.suspensionSlider = Child(suspension.gameObject, "suspensionSlider").AddComponent<Slider>();
            suspension.suspensionSlider.onValueChanged.AddListener(_ => suspension.OnSliderChange());
            var modification = ui.transform.Find("carModificationView").GetComponent<PanelCarModification>();
            foreach (var popup in new[] { "tyrePopup", "carBodyPopup", "carDecalsPopup", "characterConfigPopup", "carEyesPopup" })
            {
                var p = (CarElementFloatPopup)Panel(modification, popup, null, false);
                p.animationTarget = (RectTransform)Child(p.gameObject, "animationTarget").AddComponent<CanvasGroup>().transform;
            }
            var decals = ui.GetComponentInChildren<CarDecalsView>(true);
            decals.gameObject.AddComponent<CanvasGroup>();
            Child(decals.gameObject, "TouchArea", "DragGesture"); // the screen behind the decal views: fingers on it move and pinch the decal
            var layers = (CarDecalsLayerView)Panel(decals, "carDecalsLayerView");
            foreach (var tween in new[] { "carViewListParent", "decalToggle", "presetsDecal", "normalDecal" }) Panel(layers, tween, null, false);
            layers.decalsLayerScrollRect = Scroll<LoopHorizontalScrollRect>(layers, "Decal Layer Item");
            ((CarDecalsCategoryView)Panel(decals, "carDecalsCategoryView")).decalsCategoryScrollRect = Scroll<LoopHorizontalScrollRect>(decals.carDecalsCategoryView, "Decal Category Item");
            ((CarDecalsListView)Panel(decals, "carDecalsListView")).decalsListScrollRect = Scroll<LoopHorizontalScrollRect>(decals.carDecalsListView, "Decal Item");
            ((ColorSettingsView)Panel(Panel(decals, "carDecalsPaintView"), "colorSettingsView")).colorPickerType = ColorPickerType.Decal;
            ((CarDecalsCartView)Panel(decals, "carDecalsCartView")).decalsCartScrollRect = Scroll<LoopVerticalScrollRect>(decals.carDecalsCartView, "Decal Cart Item");
            // The car's popups open the panels (their buttons on the modification view); the eye panel hangs there hidden.
            var eyes = Child(modification.gameObject, "PanelCarEyeConfig", "PanelCarEyeConfig");
            eyes.SetActive(false);
            var manager = ui.GetComponent<UIManager>();
            // Decals closes the modification view: the decal view's way back opens it again.
            foreach (var (name, open) in new (string, UnityEngine.Events.UnityAction)[] { ("BodyPaint", () => manager.colorPickerView.ShowPanel()),
                ("Wheels", () => manager.wheelConfigPanel.ShowPanel()), ("Decals", () => { modification.gameObject.SetActive(false); manager.carDecalsView.Show(); }), ("CarEyes", () => eyes.GetComponent<PanelCarEyeConfig>().ShowPanel()),
                ("Character", () => manager.characterConfigPanel.ShowPanel()) })
                Child(modification.gameObject, name).AddComponent<Button>().onClick.AddListener(open);
            var carItem = Child(ui, "Car Item", "CarListElement");
            carItem.SetActive(false);
            Set(ui, "CarSelectionView", "carItemObj", carItem);
            var selection = ui.GetComponentInChildren<CarSelectionView>(true);
            var carList = selection.scrollSnap = Child(selection.gameObject, "Car List").AddComponent<CustomHorizontalScrollsnap>(); // its own, not the shop's
            carList.content = carList.transform;
            MultiplayerViews(ui);
            Social(ui);
            // Every tween fades the CanvasGroup on its own object; the tweens the fill makes for the views get theirs once the scene is up.
            EngineHost.Later(() => { foreach (var t in ui.GetComponentsInChildren<UIMotionTween>(true)) if (!t.GetComponent<CanvasGroup>()) t.gameObject.AddComponent<CanvasGroup>(); });
        }

        /// <summary>A scroll list on its own child: its cells made from a prefab under Resources/Garage/UI, as many as a 1000 wide view shows.</summary>
        static T Scroll<T>(Component owner, string item) where T : LoopScrollRect
        {
            var scroll = Child(owner.gameObject, "Scroll").AddComponent<T>();
            scroll.content = (RectTransform)Child(scroll.gameObject, "Content").transform;
            scroll.viewport = (RectTransform)Child(scroll.gameObject, "Viewport").transform;
            scroll.viewport.sizeDelta = new Vector2(1000, 1000);
            scroll.itemPrefab = Resources.Load<GameObject>("Garage/UI/" + item);
            return scroll;
        }

        /// <summary>The panel a component's field names, on its own child, hidden until shown, with the CanvasGroup its fades use.</summary>
        static Component Panel(Component owner, string field, System.Type extra = null, bool hidden = true)
        {
            var f = owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var go = Child(owner.gameObject, field);
            go.AddComponent<CanvasGroup>();
            if (extra != null) go.AddComponent(extra);
            var c = go.AddComponent(f.FieldType);
            f.SetValue(owner, c);
            go.SetActive(!hidden);
            return c;
        }
    }
}
