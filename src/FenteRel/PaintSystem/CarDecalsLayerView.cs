/*
 * Manages the decal layer screen, which lists the placed decals for the currently selected paint
 * layer and switches between standard decals and car presets. While it is shown, it listens to
 * CarPaintManager's camera layer event so that the list is rebuilt when the active layer changes,
 * and Hide removes that listener again. It also steps through the selected car's decal presets and
 * turns the car's body cover on or off, writing each choice into DataManager's car config before
 * applying it to the car.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.ForbiddenByte.OSA.CustomParams;
using Com.ForbiddenByte.OSA.DataHelpers;
using Com.ForbiddenByte.OSA.Util;
using Newtonsoft.Json;
using com.FenteRel.KingOfSteering2;
using I2.Loc;

namespace FenteRel.PaintSystem
{
    public class CarDecalsLayerView : MonoBehaviour
    {
        public LoopHorizontalScrollRect decalsLayerScrollRect;
        public UIMotionTween carViewListParent;
        public UIMotionTween decalToggle;
        public UIMotionTween presetsDecal;
        public UIMotionTween normalDecal;

        public Text decalToggleText;

        public Toggle bodyCoverToggle;

        /// <summary>
        /// True while the standard decal panel is the active one; SetButtonTitle reads it to decide
        /// which panel to animate in.
        /// </summary>
        bool isNormalDecal = true;

        void Start()
        {
        }

        /// <summary>
        /// Each Show resets the screen to standard decals and hides the preset panel. The preset
        /// toggle is visible only when the selected car has decal presets, and the body cover
        /// toggle is synced from the saved config.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            FillLayers();
            CarPaintManager.Instance.CameraLayerModeEvent.AddListener(CameraLayerModeChange);
            carViewListParent.gameObject.SetActive(true);
            
            bodyCoverToggle.isOn = DataManager.Instance.CarConfig.BodyCoverActivateState;
            presetsDecal.AnimatePanelOut();
            isNormalDecal = true;
            SetPresetButton();
            SetButtonTitle();
        }

        /// <summary>
        /// Removing the listener here keeps a hidden view from refilling its list on camera changes
        /// and stops a second listener from being added on the next Show.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            CarPaintManager.Instance.CameraLayerModeEvent.RemoveListener(CameraLayerModeChange);
            carViewListParent.AnimatePanelOut();
            presetsDecal.AnimatePanelOut();
        }

        public void RefillLayers()
        {
            FillLayers();
        }

        /// <summary>
        /// Uses the decal list stored for the current layer key and shows an empty list when that
        /// layer has no entry yet, then redraws from the first cell.
        /// </summary>
        void FillLayers()
        {
            if (CarPaintManager.Instance.decalLayerData.ContainsKey(CarPaintManager.Instance.Layer))
            {
                decalsLayerScrollRect.totalCount = CarPaintManager.Instance.decalLayerData[CarPaintManager.Instance.Layer].Count;
            }
            else
            {
                decalsLayerScrollRect.totalCount = 0;
            }

            decalsLayerScrollRect.RefreshCells();
            decalsLayerScrollRect.RefillCells(0);
        }

        /// <summary>
        /// The button label names the mode the toggle would switch to: in standard mode it reads
        /// the PRESET term, and in preset mode it reads the STANDARD term.
        /// </summary>
        public void SetButtonTitle()
        {
            if (isNormalDecal)
            {
                decalToggleText.text = LocalizationManager.GetTermTranslation("PRESET");
                normalDecal.AnimatePanelIn();
                presetsDecal.AnimatePanelOut();
            }
            else
            {
                decalToggleText.text = LocalizationManager.GetTermTranslation("STANDARD");
                normalDecal.AnimatePanelOut();
                presetsDecal.AnimatePanelIn();
            }
        }

        void SetPresetButton()
        {
            decalToggle.gameObject.SetActive(UIManager.Instance.SelectedCar.hasDecalPresets);
        }

        public void OnAddDecalLayer()
        {
            Hide();
            UIManager.Instance.carDecalsView.ShowView<CarDecalsCategoryView>();
        }

        public void ToggleDecale()
        {
            isNormalDecal = !isNormalDecal;
            SetButtonTitle();
        }

        /// <summary>
        /// Clamps the upper end to the last preset index; with 3 presets, id 2 stays at 2. From -1,
        /// the next step goes to 0.
        /// </summary>
        public void NextDecalPreset()
        {
            DataManager.Instance.CarConfig.PresetDecalId = Mathf.Clamp(DataManager.Instance.CarConfig.PresetDecalId + 1, 0, UIManager.Instance.SelectedCar.decalPresets.Length -1);

            UIManager.Instance.SelectedCar.SetPresetDecal(DataManager.Instance.CarConfig.PresetDecalId);
        }

        /// <summary>
        /// The lower bound is -1 rather than 0, so stepping back from preset 0 sets the id to -1
        /// and passes that value to the car.
        /// </summary>
        public void PrevDecalPreset()
        {
            DataManager.Instance.CarConfig.PresetDecalId = Mathf.Clamp(DataManager.Instance.CarConfig.PresetDecalId - 1, -1, UIManager.Instance.SelectedCar.decalPresets.Length -1);

            UIManager.Instance.SelectedCar.SetPresetDecal(DataManager.Instance.CarConfig.PresetDecalId);
        }

        /// <summary>
        /// Stores the state in the car config first, so the next Show restores the toggle from it,
        /// and then applies it to the selected car.
        /// </summary>
        public void ToggleCarPosters(bool state)
        {
          DataManager.Instance.CarConfig.BodyCoverActivateState = state;
            
            UIManager.Instance.SelectedCar.ToggleCarPoster(state);
        }

        /// <summary>
        /// The layer id argument is ignored; the list is refilled from CarPaintManager's current
        /// Layer.
        /// </summary>
        void CameraLayerModeChange(string layerId)
        {
            FillLayers();
        }
    }
}
