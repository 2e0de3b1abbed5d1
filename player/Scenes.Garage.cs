using System.Collections.Generic;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage: the car on show under the spawner, the main view up, the other views and panels hidden,
        /// the driver with ten outfits (the last a police one) and a hand point per weapon.</summary>
        static void Garage()
        {
            var paint = Root("CarPaintManager", "CarPaintManager");
            paint.GetComponent<FenteRel.CarPaintManager>().canvasBase = new GameObject("Canvas Base", typeof(SpriteRenderer)).transform;
            paint.GetComponent<FenteRel.CarPaintManager>().canvasBase.SetParent(paint.transform);

            var weapons = DataManager.Instance.weaponConfigs;
            if (weapons == null || weapons.Count == 0)
            {
                weapons = DataManager.Instance.weaponConfigs = JsonUtility.FromJson<List<WeaponConfig>>(Resources.Load<TextAsset>("Garage/Weapons").text);
                foreach (var w in weapons) w.weaponPrefab = Resources.Load<GameObject>("Garage/Weapons/" + w.weaponName);
            }
            var driver = Root("GarageCharacter", "GarageCharacter");
            driver.AddComponent<Rigidbody>();
            var character = driver.GetComponent<GarageCharacter>();
            var body = Child(driver, "Driver");
            body.AddComponent<Animator>();
            character.ikHandler = body.AddComponent<IKHandler>();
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
            Social(ui);
        }
    }
}
