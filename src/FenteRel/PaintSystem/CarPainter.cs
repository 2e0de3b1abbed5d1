/*
 * Keeps one car's paint settings in step with the colour picker and the stored config. Colour and
 * gloss input from ColorSettingsView is written to DataManager's CarConfig and CarPaintManager,
 * then rebroadcast through four static events that receiver components filter by car instance ID.
 * Several entry points load a whole look at once: from the local config, a network config, a
 * collection CarConfig or a texture URL. Each sets the rim colour directly on the tyre and sends
 * the rest through the events. Awake must run before any of these, since it caches the ID and the
 * property assigner that they all use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using JetBrains.Annotations;
using Photon.Pun;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;

namespace FenteRel.PaintSystem
{
    [DisallowMultipleComponent]
    public partial class CarPainter : SerializedMonoBehaviour
    {
        public delegate void OnWindshieldPaintDataUpdated(int carGOInstanceID, Color color);
        /// <summary>
        /// Static, so receivers can subscribe without holding a reference to this painter; each
        /// subscriber gets every car's events and must compare the ID itself.
        /// </summary>
        public static event OnWindshieldPaintDataUpdated onWindshieldPaintDataUpdated;

        public delegate void OnBodyGlossUpdated(int carGOInstanceID, float gloss);
        public static event OnBodyGlossUpdated onBodyGlossUpdated;

        public delegate void OnCarPaintTextureUpdated(int carGOInstanceID, Texture carBodyTexture);
        public static event OnCarPaintTextureUpdated onCarPaintTextureUpdated;

        public delegate void OnBodyColorUpdated(int carGOInstanceID, Color bodyColor);
        public static event OnBodyColorUpdated onBodyColorUpdated;

        /// <summary>
        /// Instance ID of this object's GameObject, read through its Rigidbody; it travels with
        /// every event so only this car's receivers apply the value.
        /// </summary>
        private int m_ThisGOInstanceID;

        /// <summary>
        /// Local windshield colour; the glossy slider changes only its alpha, so the last picked
        /// RGB is kept.
        /// </summary>
        private Color m_WindshieldColor;

        private CarPropertyAssigner m_CarPropertyAssigner;
        /// <summary>
        /// Created in the constructor, so the field holds an empty dictionary rather than null when
        /// nothing is serialized into it.
        /// </summary>
        public Dictionary<PaintCameraMode, Vector3> paintInitPositionList;

        public CarPainter()
        {
            paintInitPositionList = new Dictionary<PaintCameraMode, Vector3>();
        }
        
        private void RaiseOnWindshieldPaintDataUpdated(int carGOInstanceID, Color color)
        {
            // With no subscribers the event delegate is null, and invoking it would throw; the
            // same check guards every Raise method below.
            if (onWindshieldPaintDataUpdated != null)
            {
                onWindshieldPaintDataUpdated.Invoke(carGOInstanceID , color);
            }
        }

        private void RaiseOnBodyGlossUpdated(int carGOInstanceID, float gloss)
        {
            if (onBodyGlossUpdated != null)
            {
                onBodyGlossUpdated.Invoke(carGOInstanceID , gloss);
            }
        }

        private void RaiseOnCarPaintTextureUpdated(int carGOInstanceID, Texture carBodyTexture)
        {
            if (onCarPaintTextureUpdated != null)
            {
                onCarPaintTextureUpdated.Invoke(carGOInstanceID, carBodyTexture);
            }
        }
        
        private void RaiseOnBodyColorUpdated(int carGOInstanceID, Color bodyColor)
        {
            if (onBodyColorUpdated != null)
            {
                onBodyColorUpdated.Invoke(carGOInstanceID, bodyColor);
            }
        }

        private void Awake()
        {
            // Needs a Rigidbody on this same object; without one, reading .gameObject throws.
            m_ThisGOInstanceID = GetComponent<Rigidbody>().gameObject.GetInstanceID();
            m_CarPropertyAssigner = GetComponent<CarPropertyAssigner>();
        }

        private void OnEnable()
        {
            // Reloaded from the stored config on each enable, so a later alpha-only edit starts
            // from the saved RGB.
            m_WindshieldColor = DataManager.Instance.CarConfig.WindShieldColor;
            ColorSettingsView.onColorChange += ColorSettingsViewOnOnColorChange;
            ColorSettingsView.onGlossyPick += ColorSettingsViewOnOnGlossyPick;
        }

        private void OnDisable()
        {
            ColorSettingsView.onColorChange -= ColorSettingsViewOnOnColorChange;
            ColorSettingsView.onGlossyPick -= ColorSettingsViewOnOnGlossyPick; 
        }

        private void ColorSettingsViewOnOnColorChange(Color color, ColorPickerType colorPickerType)
        {
            switch (colorPickerType)
            {
                case ColorPickerType.Body:
                    Debug.Log("set Body Color");
                    DataManager.Instance.CarConfig.BodyPaintColor = color;
                    // Body colour is not raised through onBodyColorUpdated; it becomes the base
                    // colour of CarPaintManager's canvas.
                    CarPaintManager.Instance.SetCanvasBaseColor(DataManager.Instance.CarConfig.BodyPaintColor);
                    break;
                case ColorPickerType.WindShield:
                    Debug.Log("set Glass Color");
                    // The picker sets only the hue. Transparency is kept from the stored value and
                    // changed only through the glossy slider.
                    color.a = DataManager.Instance.CarConfig.WindShieldColor.a;
                    m_WindshieldColor = color;
                    DataManager.Instance.CarConfig.WindShieldColor = color;
                    UpdateWindShieldColorColor(color);
                    break;
                case ColorPickerType.Rims:
                    Debug.Log("set Rim Color");
                    DataManager.Instance.CarConfig.RimColor = color;
                    m_CarPropertyAssigner.carTyre.SetTyreRimColor(color);
                    break;
                case ColorPickerType.Decal:
                    Debug.Log("set Decal Color");
                    // Decal colour only tints the brush cursor and is not written to CarConfig.
                    CarPaintManager.Instance.brushCursor.color = color;
                    break;
                default:
                    // Any enum value not handled above throws.
                    throw new ArgumentOutOfRangeException(nameof(colorPickerType), colorPickerType, null);
            }
        }

        private void ColorSettingsViewOnOnGlossyPick(float value, Color reflectcolor, ColorPickerType type)
        {
            switch (type)
            {
                case ColorPickerType.Body:
                    // Only changes larger than 0.01 are applied. For example, stored 0.50 and a
                    // slider value of 0.505 differ by 0.005, so nothing is raised; a value of 0.52
                    // is saved and broadcast.
                    if (Math.Abs(DataManager.Instance.CarConfig.Glossiness - value) > 0.01f)
                    {
                        DataManager.Instance.CarConfig.Glossiness = value;
                        RaiseOnBodyGlossUpdated(m_ThisGOInstanceID, value);
                    }
                    break;
                case ColorPickerType.WindShield:
                    // The same 0.01 threshold applies to windshield transparency, measured against
                    // the stored alpha.
                    if (Math.Abs(DataManager.Instance.CarConfig.WindShieldColor.a - value) > 0.01f)
                    {
                        m_WindshieldColor.a = value;
                        DataManager.Instance.CarConfig.WindShieldColor = m_WindshieldColor;
                        UpdateWindShieldColorColor(m_WindshieldColor);
                    }
                    break;
                // Rims and decals have no gloss setting, so values sent for them are ignored.
                case ColorPickerType.Rims:
                    break;
                case ColorPickerType.Decal:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public void UpdateDecalData()
        {
            // CarPaintManager gets this painter and the saved paint data first, so it holds the
            // new data before SetupCarData reads its canvasTexture.
            CarPaintManager.Instance.SetupNewCarData(this , DataManager.Instance.CarConfig.CarPaintData);
            SetupCarData();
        }

        public void UpdateLoaclCarPaintData()
        {
            // Same order as UpdateDecalData: refresh CarPaintManager first, then broadcast from
            // the config.
            CarPaintManager.Instance.RefreshPaintData();
            SetupCarData();
        }

        public void UpdateWindShieldColorColor(Color windShieldColor)
        {
            RaiseOnWindshieldPaintDataUpdated(m_ThisGOInstanceID , windShieldColor);
        }
        
        public void UpdateNetworkCarPaintData(NetworkCarConfig networkCarConfig)
        {
            // Network colours arrive as hex without '#', so one is prepended for HTML parsing;
            // "FF0000" becomes "#FF0000". This path sets windshield, rim and gloss only, and
            // leaves body colour and texture as they are.
            ColorUtility.TryParseHtmlString("#" + networkCarConfig.gColor, out var windShieldColor);
            RaiseOnWindshieldPaintDataUpdated(m_ThisGOInstanceID, windShieldColor);

            ColorUtility.TryParseHtmlString("#" + networkCarConfig.rColor, out var rimColor);
            m_CarPropertyAssigner.carTyre.SetTyreRimColor(rimColor);
            RaiseOnBodyGlossUpdated(m_ThisGOInstanceID, networkCarConfig.bGloss);
        }

        public void UpdateCarCollectionPaintData(CarConfig carData)
        {
            ColorUtility.TryParseHtmlString("#" + carData.CarBodyConfig.RimColor, out var rimColor);
            m_CarPropertyAssigner.carTyre.SetTyreRimColor(rimColor);
            
            ColorUtility.TryParseHtmlString("#" + carData.CarBodyConfig.G_Color, out var windShieldColor);
            RaiseOnWindshieldPaintDataUpdated(m_ThisGOInstanceID, windShieldColor);
            
            RaiseOnBodyGlossUpdated(m_ThisGOInstanceID , carData.CarBodyConfig.Glosiness);
            
            ColorUtility.TryParseHtmlString("#" + carData.CarBodyConfig.B_Color, out var bodyColor);
            // The base colour goes to CarPaintManager before its canvasTexture is broadcast, the
            // same order SetupCarData uses.
            CarPaintManager.Instance.SetCanvasBaseColor(bodyColor);
            RaiseOnCarPaintTextureUpdated(m_ThisGOInstanceID , CarPaintManager.Instance.canvasTexture);
        }

        public void OnCarTextureLinkReceived(string carTextureUrl)
        {
            // The coroutine runs on this component, so it stops if the GameObject is deactivated
            // or destroyed before the download finishes.
            StartCoroutine(LoadCarTexture(carTextureUrl));
        }

        private void SetupCarData()
        {
            // Rim colour goes straight to the tyre; windshield, gloss and texture reach their
            // parts through the ID-filtered events.
            m_CarPropertyAssigner.carTyre.SetTyreRimColor(DataManager.Instance.CarConfig.RimColor);
            RaiseOnWindshieldPaintDataUpdated(m_ThisGOInstanceID, DataManager.Instance.CarConfig.WindShieldColor);
            RaiseOnBodyGlossUpdated(m_ThisGOInstanceID , DataManager.Instance.CarConfig.Glossiness);
            CarPaintManager.Instance.SetCanvasBaseColor(DataManager.Instance.CarConfig.BodyPaintColor);
            RaiseOnCarPaintTextureUpdated(m_ThisGOInstanceID , CarPaintManager.Instance.canvasTexture);
        }

        private IEnumerator LoadCarTexture(string url)
        {
            // A null or empty URL does nothing, and receivers keep their current texture.
            if (!string.IsNullOrEmpty(url))
            {
                var w = new WWW(url);
                yield return w;
                // A 2x2 placeholder; LoadImage resizes it to the downloaded image's dimensions.
                var carTexture = new Texture2D(2, 2);
                if (string.IsNullOrEmpty(w.error) && carTexture.LoadImage(w.bytes))
                {
                    // The new texture is handed to the receivers and is not destroyed here.
                    RaiseOnCarPaintTextureUpdated(m_ThisGOInstanceID , carTexture);
                }
                else
                {
                    // On a download error or bytes that cannot be decoded, the unused texture is
                    // destroyed so it does not linger in memory.
                    Destroy(carTexture);
                }
            }
        }

       

        public void SetDecalDefaultPositionList()
        {
        }

        [Button("Set Left Decal Position", ButtonSizes.Medium)]
        private void SetLeftDecalPosition()
        {
        }

        [Button("Set Right Decal Position", ButtonSizes.Medium)]
        private void SetRightDecalPosition()
        {
        }

        [Button("Set Top Decal Position", ButtonSizes.Medium)]
        private void SetTopDecalPosition()
        {
        }

        [Button("Set Hood Decal Position", ButtonSizes.Medium)]
        private void SetHoodDecalPosition()
        {
        }

        [Button("Set Back Decal Position", ButtonSizes.Medium)]
        private void SetBackDecalPosition()
        {
        }

        private void SetDecalInitPosition(PaintCameraMode cameraMode)
        {
        }
    }
}
