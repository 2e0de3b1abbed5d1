/*
 * Stores each car's saved config in a dictionary keyed by car name, and SelectedCarId picks one
 * car by its position in key order. GetDefaultData builds a fresh set from the car list, and
 * FixData reconciles loaded data with it; both fill Configs in list order, which the index relies
 * on. Every public property reaches the selected car through SelectedCarConfig, so Configs must be
 * set and SelectedCarId in range before any property is used. Default configs come from each car's
 * prefab in Resources.
 */
using System.Collections.Generic;
using System.Linq;
using FenteRel;
using Newtonsoft.Json;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    // All cars' saved state, in car list order, and the selected car. The properties read and
    // write the selected car's config; each change marks that car for upload.
    public class CarConfigData
    {
        /// <summary>
        /// Position of the selected car in the key order of Configs; for example, 0 is the first
        /// listed car.
        /// </summary>
        public int SelectedCarId;
        public Dictionary<string, CarConfig> Configs;

        /// <summary>
        /// Walks the keys up to SelectedCarId on each call: with cars A, B and C, id 2 gives C.
        /// </summary>
        [JsonIgnore] public string SelectedCarName { get { return Configs.Keys.ElementAt(SelectedCarId); } }
        [JsonIgnore] public CarConfig SelectedCarConfig { get { return Configs[SelectedCarName]; } }

        /// <summary>
        /// Every setter goes through here, so any assignment flags the car as updated, even one
        /// that leaves the value the same. Getters use SelectedCarConfig directly and flag nothing.
        /// </summary>
        CarConfig Changed { get { SelectedCarConfig.IsUpdated = true; return SelectedCarConfig; } }
        /// <summary>
        /// Read-only shortcuts used only by getters; setters take the full path through Changed
        /// instead.
        /// </summary>
        WheelAxleData Front { get { return SelectedCarConfig.WheelConfig.F_Axle; } }
        WheelAxleData Rear { get { return SelectedCarConfig.WheelConfig.R_Axle; } }
        BodyConfigData Body { get { return SelectedCarConfig.CarBodyConfig; } }

        [JsonIgnore] public bool IsCarLocked { get { return SelectedCarConfig.IsLocked; } set { Changed.IsLocked = value; } }
        [JsonIgnore] public uint PlayCount { get { return SelectedCarConfig.PlayCount; } set { Changed.PlayCount = value; } }
        [JsonIgnore] public int PresetDecalId { get { return SelectedCarConfig.PresetDecalId; } set { Changed.PresetDecalId = value; } }
        [JsonIgnore] public int SelectedCarEyesIndex { get { return SelectedCarConfig.CarEyeId; } set { Changed.CarEyeId = value; } }
        [JsonIgnore] public bool BodyCoverActivateState { get { return SelectedCarConfig.IsBCEnabled; } set { Changed.IsBCEnabled = value; } }
        [JsonIgnore] public Dictionary<string, List<DecalLayer>> CarPaintData { get { return SelectedCarConfig.DecalData; } set { Changed.DecalData = value; } }
        /// <summary>
        /// Rim and tyre ids live on WheelConfig itself rather than on an axle.
        /// </summary>
        [JsonIgnore] public int RimId { get { return SelectedCarConfig.WheelConfig.R_Id; } set { Changed.WheelConfig.R_Id = value; } }
        [JsonIgnore] public int TyreId { get { return SelectedCarConfig.WheelConfig.T_Id; } set { Changed.WheelConfig.T_Id = value; } }

        /// <summary>
        /// Property names differ from the stored field names: TyreDiameter reads T_Height,
        /// TrackWidth reads Tr_Width, Suspension reads S_Dist.
        /// </summary>
        [JsonIgnore] public float FrontAxelRimSize { get { return Front.R_Size; } set { Changed.WheelConfig.F_Axle.R_Size = value; } }
        [JsonIgnore] public float FrontAxelTrackWidth { get { return Front.Tr_Width; } set { Changed.WheelConfig.F_Axle.Tr_Width = value; } }
        [JsonIgnore] public float FrontAxelTyreDiameter { get { return Front.T_Height; } set { Changed.WheelConfig.F_Axle.T_Height = value; } }
        [JsonIgnore] public float FrontAxelWheelWidth { get { return Front.TWidth; } set { Changed.WheelConfig.F_Axle.TWidth = value; } }
        [JsonIgnore] public float FrontAxleSuspension { get { return Front.S_Dist; } set { Changed.WheelConfig.F_Axle.S_Dist = value; } }
        [JsonIgnore] public float RearAxelRimSize { get { return Rear.R_Size; } set { Changed.WheelConfig.R_Axle.R_Size = value; } }
        [JsonIgnore] public float RearAxelTrackWidth { get { return Rear.Tr_Width; } set { Changed.WheelConfig.R_Axle.Tr_Width = value; } }
        [JsonIgnore] public float RearAxelTyreDiameter { get { return Rear.T_Height; } set { Changed.WheelConfig.R_Axle.T_Height = value; } }
        [JsonIgnore] public float RearAxelWheelWidth { get { return Rear.TWidth; } set { Changed.WheelConfig.R_Axle.TWidth = value; } }
        [JsonIgnore] public float RearAxleSuspension { get { return Rear.S_Dist; } set { Changed.WheelConfig.R_Axle.S_Dist = value; } }

        /// <summary>
        /// Colours are stored as RGBA hex through ToHtmlStringRGBA: setting Color(1, 0, 0, 1)
        /// stores FF0000FF, and the getter parses it back with ToColor.
        /// </summary>
        [JsonIgnore] public Color BodyPaintColor { get { return ToColor(Body.B_Color); } set { Changed.CarBodyConfig.B_Color = ColorUtility.ToHtmlStringRGBA(value); } }
        [JsonIgnore] public Color WindShieldColor { get { return ToColor(Body.G_Color); } set { Changed.CarBodyConfig.G_Color = ColorUtility.ToHtmlStringRGBA(value); } }
        [JsonIgnore] public Color RimColor { get { return ToColor(Body.RimColor); } set { Changed.CarBodyConfig.RimColor = ColorUtility.ToHtmlStringRGBA(value); } }
        /// <summary>
        /// Return the stored hex text as it is, with no parse.
        /// </summary>
        [JsonIgnore] public string WindShieldColorHtmlString { get { return Body.G_Color; } }
        [JsonIgnore] public string RimColorHtmlString { get { return Body.RimColor; } }
        [JsonIgnore] public float Glossiness { get { return Body.Glosiness; } set { Changed.CarBodyConfig.Glosiness = value; } }
        /// <summary>
        /// Named as angles, but stored in the B_Alpha and G_Alpha fields.
        /// </summary>
        [JsonIgnore] public float BodyGlossinessAngle { get { return Body.B_Alpha; } set { Changed.CarBodyConfig.B_Alpha = value; } }
        [JsonIgnore] public float WindShieldAlphaAngle { get { return Body.G_Alpha; } set { Changed.CarBodyConfig.G_Alpha = value; } }

        static Color ToColor(string html)
        {
            Color color;
            // Hex input to TryParseHtmlString needs a leading '#', and the stored strings have
            // none, so one is prefixed here.
            ColorUtility.TryParseHtmlString("#" + html, out color);
            return color;
        }

        /// <summary>
        /// Fresh data for a first run: one default config per listed car, with the first car
        /// selected. A name listed twice yields a single entry.
        /// </summary>
        public static CarConfigData GetDefaultData(CarListContainer carListContainer)
        {
            CarConfigData data = new CarConfigData { SelectedCarId = 0, Configs = new Dictionary<string, CarConfig>() };
            foreach (CarsContainer car in carListContainer.carList)
            {
                data.Configs[car.carName] = GetDefaultCarConfig(car.carName);
            }
            return data;
        }

        // Keeps the configs of the listed cars, in list order, adds defaults for new cars, drops
        // cars no longer listed and fills parts missing from older saves.
        public void FixData(CarListContainer carListContainer)
        {
            // The new dictionary is filled in carList order, so key positions follow the list;
            // configs for cars no longer listed are left behind.
            Dictionary<string, CarConfig> configs = new Dictionary<string, CarConfig>();
            foreach (CarsContainer car in carListContainer.carList)
            {
                CarConfig config;
                // When Configs is null, as before any load, every car gets a default.
                if (Configs == null || !Configs.TryGetValue(car.carName, out config))
                {
                    config = GetDefaultCarConfig(car.carName);
                }
                // Defaults are built at most once per car, on first need, because each build loads
                // the car's prefab.
                CarConfig defaults = null;
                // If either axle is missing, the whole wheel config is replaced, including the
                // other axle and the rim and tyre ids.
                if (config.WheelConfig == null || config.WheelConfig.F_Axle == null || config.WheelConfig.R_Axle == null)
                {
                    defaults = defaults ?? GetDefaultCarConfig(car.carName);
                    config.WheelConfig = defaults.WheelConfig;
                }
                // An empty body colour counts as missing, and the whole body config returns to its
                // defaults, windshield and glossiness included.
                if (config.CarBodyConfig == null || string.IsNullOrEmpty(config.CarBodyConfig.B_Color))
                {
                    defaults = defaults ?? GetDefaultCarConfig(car.carName);
                    config.CarBodyConfig = defaults.CarBodyConfig;
                }
                // The name is set to the list's name, whatever the saved config held.
                config.Name = car.carName;
                // Saves without decals get an empty map, so reads after FixData find a map instead
                // of null.
                if (config.DecalData == null)
                {
                    config.DecalData = new Dictionary<string, List<DecalLayer>>();
                }
                configs[car.carName] = config;
            }
            Configs = configs;
            // Only an out-of-range id is reset: with 2 listed cars, id 2 becomes 0, while id 1
            // keeps pointing at whichever car is now second.
            if (SelectedCarId < 0 || SelectedCarId >= Configs.Count)
            {
                SelectedCarId = 0;
            }
        }

        // Built from the car's prefab (Resources/<carName>): its lock, level, colours and wheels.
        // A car without a prefab gets plain values and stays locked.
        static CarConfig GetDefaultCarConfig(string carName)
        {
            // Plain values come first; IsUpdated starts true, so a new default counts as changed.
            CarConfig config = new CarConfig
            {
                Name = carName, IsLocked = true, IsUpdated = true, PaintData = string.Empty,
                DecalData = new Dictionary<string, List<DecalLayer>>(), PresetDecalId = -1,
                CarBodyConfig = new BodyConfigData { B_Color = "FFFFFFFF", G_Color = "00000078", G_Alpha = 1.05f, RimColor = "FFFFFFFF", Glosiness = 0.5f },
                WheelConfig = new WheelConfigData { F_Axle = new WheelAxleData(0.5f, 0.5f, 0.5f, 0.5f, 0.5f), R_Axle = new WheelAxleData(0.5f, 0.5f, 0.5f, 0.5f, 0.5f) }
            };
            // Loaded by car name from a Resources folder; a prefab without CarPropertyAssigner
            // also returns the plain values.
            GameObject prefab = Resources.Load<GameObject>(carName);
            CarPropertyAssigner car = prefab != null ? prefab.GetComponent<CarPropertyAssigner>() : null;
            if (car == null)
            {
                return config;
            }
            // Prefab values override the lock, level, body colour, glossiness and rim colour;
            // windshield colour and alpha keep the plain values.
            config.IsLocked = car.isLocked;
            config.CarLevel = car.carLevel;
            config.CarBodyConfig.B_Color = ColorUtility.ToHtmlStringRGBA(car.defaultColor);
            config.CarBodyConfig.Glosiness = car.defaultGlosiness;
            config.CarBodyConfig.RimColor = ColorUtility.ToHtmlStringRGBA(car.defaultRimColor);
            Axle front = car.carTyre.frontAxle;
            Axle rear = car.carTyre.rearAxle;
            // The wheel config comes entirely from the prefab's tyre setup. The WheelAxleData
            // arguments go in the same order as the plain ones: suspension, rim size, tyre
            // diameter, width, alignment.
            config.WheelConfig = new WheelConfigData
            {
                R_Id = car.carTyre.defaultRimIndex, T_Id = car.carTyre.defaultTyreId,
                F_Axle = new WheelAxleData(front.suspensionTargetValue, front.rimSize, front.tyreDiameter, front.wheelWidth, front.wheelAlignment),
                R_Axle = new WheelAxleData(rear.suspensionTargetValue, rear.rimSize, rear.tyreDiameter, rear.wheelWidth, rear.wheelAlignment)
            };
            return config;
        }
    }
}
