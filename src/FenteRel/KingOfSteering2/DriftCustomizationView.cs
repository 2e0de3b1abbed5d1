/*
 * Edits the player's drift tuning through three tabs of sliders and toggles: tires, driveline and
 * gears. ShowView opens on the tires tab and loads the stored DriftCustomizationsContainer from
 * PlayerManager into the controls. Nothing is written back until the apply dialog is confirmed;
 * SaveCustomizations then builds a fresh container from the controls and hands it to
 * PlayerManager. Reset refills the controls from a default asset in Resources without saving. The
 * per-gear handlers nudge neighbouring gear sliders so that a higher gear does not exceed the gear
 * before it, and TotalGearsModified shows only as many gear rows as the gear count slider asks
 * for.
 */
using UnityEngine;
using UnityEngine.UI;
using VPP.Extension;
using Photon.Pun;
using com.FenteRel.KingOfSteering2;
using I2.Loc;

namespace FenteRel.KingOfSteering2
{
    public partial class DriftCustomizationView : MonoBehaviour
    {
        public UIMotionTween panelTween;
        public DriftCustomizeTab tiresTab;
        public DriftCustomizeTab drivelineTab;
        public DriftCustomizeTab gearsTab;
        [Header("Tire Modifiers")]
        public Slider tireMassSlider;
        public Slider tireStiffnessSlider;
        public Slider toeAngleSlider;
        public Slider springRateSlider;
        public Slider springDampSlider;
        [Header("Driveline Modifiers")]
        public ToggleGroup drivelineGroup;
        public Toggle FWDToggle;
        public Toggle RWDToggle;
        public Toggle AWDToggle;
        public Slider brakingAxleSlider;

        [Header("Gears Modifiers")]
        public Slider totalGearsSlider;
        public Slider finalDriveSlider;
        public Slider[] gearSliders;
        [SerializeField] private GameObject[] gearsParent;

        void OnEnable()
        {
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
            SelectTiresTab();
            // The stored container is read again on every open, so the saved tuning values are
            // reloaded into the controls each time the view is shown.
            InitData(PlayerManager.instance.playerData.DriftCustomizationsContainer);
        }

        public void HideView()
        {
            panelTween.AnimatePanelOut();
        }

        /// <summary>
        /// Copies a container into the controls, for both the player's saved settings and the
        /// default asset. data.gearRatios must have at least one entry and no more entries than
        /// gearSliders, because every ratio is written to the slider with the same index.
        /// </summary>
        private void InitData(DriftCustomizationsContainer data)
        {
            //Init Tires
            tireMassSlider.value = data.tireMass;
            tireStiffnessSlider.value = data.tireStiffness;
            toeAngleSlider.value = data.toeAngle;
            springRateSlider.value = data.springRate;
            springDampSlider.value = data.springDamp;

            //Init Driveline
            brakingAxleSlider.value = data.handBrakeControl;
            // SetAllTogglesOff clears the group first. Turning allowSwitchOff off afterwards means
            // that once a toggle is on, the user cannot turn it off without picking another. A
            // driveLine value outside the three cases leaves all three toggles off.
            drivelineGroup.SetAllTogglesOff();
            drivelineGroup.allowSwitchOff = false;
            // Each case turns the other two toggles off before turning the chosen one on.
            switch (data.driveLine)
            {
                case CustomizeDriveLine.AWD:
                    FWDToggle.isOn = false;
                    RWDToggle.isOn = false;
                    AWDToggle.isOn = true;
                    break;
                case CustomizeDriveLine.FWD:
                    AWDToggle.isOn = false;
                    RWDToggle.isOn = false;
                    FWDToggle.isOn = true;
                    break;
                case CustomizeDriveLine.RWD:
                    FWDToggle.isOn = false;
                    AWDToggle.isOn = false;
                    RWDToggle.isOn = true;
                    break;
            }

            //Init Gears
            var totalGears = data.gearRatios.Length;
            totalGearsSlider.value = totalGears;
            finalDriveSlider.value = data.finalDriveRatio;
            // First gear is assigned before the loops, so the caps below come from the stored
            // first-gear ratio rather than whatever the slider held.
            gearSliders[0].value = data.gearRatios[0];
            // maxValue is raised on the later gear sliders before any of their values are written,
            // because a Slider clamps an assigned value into its range. With first gear stored as
            // 3.0 and a stale max of 2.0, a stored second-gear ratio of 2.4 would otherwise be cut
            // to 2.0. Only sliders below totalGears are touched.
            for (var i = totalGears - 1; i > 0; i--)
            {
                gearSliders[i].maxValue = gearSliders[0].value;
            }
            for (var i = 0; i < totalGears; i++)
            {
                gearSliders[i].value = data.gearRatios[i];
            }
        }

        private void SaveCustomizations()
        {
            // The gear count slider decides how many ratios are saved: a value of 6 stores
            // gearSliders[0] to [5] and drops the rest, whatever they hold.
            var totalGears = (int)totalGearsSlider.value;
            var gears = new float[totalGears];
            for(var i = 0; i < totalGears; i++)
            {
                gears[i] = gearSliders[i].value;
            }

            DriftCustomizationsContainer data = new DriftCustomizationsContainer();
            // Mass, spring rate and spring damping are stored as whole numbers, and the cast
            // truncates, so a slider at 12.7 saves 12.
            data.tireMass = (int)tireMassSlider.value;
            data.tireStiffness = tireStiffnessSlider.value;
            data.toeAngle = toeAngleSlider.value;
            data.springRate = (int)springRateSlider.value;
            data.springDamp = (int)springDampSlider.value;
            data.handBrakeControl = brakingAxleSlider.value;
            // The toggles are checked in the order AWD, RWD, FWD, and the first one found on wins.
            // If none is on, driveLine keeps the value a new container starts with.
            if (AWDToggle.isOn)
            {
                data.driveLine = CustomizeDriveLine.AWD;
            }
            else if (RWDToggle.isOn)
            {
                data.driveLine = CustomizeDriveLine.RWD;
            }
            else if (FWDToggle.isOn)
            {
                data.driveLine = CustomizeDriveLine.FWD;
            }
            data.gearRatios = gears;
            data.finalDriveRatio = finalDriveSlider.value;

            PlayerManager.instance.SetDriftCustomisationSettings(data);
        }

        private void ResetData()
        {
            // Loads the defaults asset on each reset and only refills the controls; the stored
            // settings change only if Apply is confirmed afterwards. The asset must exist at this
            // Resources path, or setting is null when the next line reads it.
            DrifDefaulttCustomization setting = Resources.Load<DrifDefaulttCustomization>("DriftModes/DriftCustomizations");
            InitData(setting.driftConfig);
        }

        public void OnClose()
        {
            HideView();
        }

        /// <summary>
        /// Exactly one of the three tabs is shown at a time; the three Select methods differ only
        /// in which tab gets ShowView.
        /// </summary>
        public void SelectTiresTab()
        {
            tiresTab.ShowView();
            drivelineTab.HideView();
            gearsTab.HideView();
        }

        public void SelectDrivelineTab()
        {
            tiresTab.HideView();
            drivelineTab.ShowView();
            gearsTab.HideView();
        }

        public void SelectGearsTab()
        {
            tiresTab.HideView();
            drivelineTab.HideView();
            gearsTab.ShowView();
        }

        public void OnResetCustomizations()
        {
            // The reset goes through the yes/no confirmation view rather than running directly,
            // with ResetData handed over as a callback next to a null one.
            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("CONFIRM_RESET_DRIFT_CUSTOMIZATIONS"), ResetData, null, ConfirmationDialogType.YesNo);
        }

        public void OnApplyCustomizations()
        {
            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("CONFIRM_SAVE_DRIFT_CUSTOMIZATIONS"), SaveCustomizations, null, ConfirmationDialogType.YesNo);
        }

        /// <summary>
        /// Shows the first totalGears gear rows and hides the rest, resetting each hidden slider to
        /// the last slider's minValue. With eight sliders and a count of 5, rows 0 to 4 are shown
        /// and rows 5 to 7 are hidden and reset. gearsParent needs as many entries as gearSliders.
        /// </summary>
        public void TotalGearsModified()
        {
            var totalGears = (int)totalGearsSlider.value;
            for (var i = 0; i < totalGears; i++)
            {
                gearsParent[i].SetActive(true);
            }

            for (var i = gearSliders.Length - 1; i >= totalGears; i--)
            {
                gearsParent[i].SetActive(false);
                gearSliders[i].value = gearSliders[gearSliders.Length-1].minValue;
            }
        }

        /// <summary>
        /// Called when the 1st Gear Slider is modified.
        /// </summary>
        public void FirstGearModified()
        {
            // Pulls second gear down to the new first-gear value if it now exceeds it. Assigning
            // Slider.value raises onValueChanged when the value changes, so any handler wired to
            // that slider runs as well.
            gearSliders[1].value = Mathf.Clamp(gearSliders[1].value, gearSliders[1].minValue, gearSliders[0].value);
            // Every later slider's maxValue becomes the first-gear ratio, so no later gear can be
            // dragged above it; each Slider also clamps its current value into the new range.
            for(var i = gearSliders.Length-1; i > 0; i--)
            {
                gearSliders[i].maxValue = gearSliders[0].value;
            }
        }

        /// <summary>
        /// Called when the 2nd Gear Slider is modified.
        /// </summary>
        public void SecondGearModified()
        {
            // Second gear's own maxValue is already capped at first gear, so only third gear needs
            // clamping, down to second gear's value.
            gearSliders[2].value = Mathf.Clamp(gearSliders[2].value, gearSliders[2].minValue, gearSliders[1].value);
        }

        /// <summary>
        /// Called when the 3rd Gear Slider is modified.
        /// </summary>
        public void ThirdGearModified()
        {
            // From this handler on, each one does two things: it caps the next gear at this gear's
            // ratio and raises the previous gear to at least this ratio. With the bounds reversed
            // on the second line, Mathf.Clamp returns gearSliders[1] unchanged unless it is below
            // gearSliders[2], in which case it returns gearSliders[2]. For example, gearSliders[1]
            // at 2.0 and gearSliders[2] moved to 2.5 leaves gearSliders[1] at 2.5.
            gearSliders[3].value = Mathf.Clamp(gearSliders[3].value, gearSliders[3].minValue, gearSliders[2].value);
            gearSliders[1].value = Mathf.Clamp(gearSliders[1].value, gearSliders[2].value, gearSliders[1].value);
        }

        /// <summary>
        /// Called when the 4th Gear Slider is modified.
        /// </summary>
        public void FourthGearModified()
        {
            gearSliders[4].value = Mathf.Clamp(gearSliders[4].value, gearSliders[4].minValue, gearSliders[3].value);
            gearSliders[2].value = Mathf.Clamp(gearSliders[2].value, gearSliders[3].value, gearSliders[2].value);
        }

        /// <summary>
        /// Called when the 5th Gear Slider is modified.
        /// </summary>
        public void FifthGearModified()
        {
            gearSliders[5].value = Mathf.Clamp(gearSliders[5].value, gearSliders[5].minValue, gearSliders[4].value);
            gearSliders[3].value = Mathf.Clamp(gearSliders[3].value, gearSliders[4].value, gearSliders[3].value);
        }

        /// <summary>
        /// Called when the 6th Gear Slider is modified.
        /// </summary>
        public void SixthGearModified()
        {
            gearSliders[6].value = Mathf.Clamp(gearSliders[6].value, gearSliders[6].minValue, gearSliders[5].value);
            gearSliders[4].value = Mathf.Clamp(gearSliders[4].value, gearSliders[5].value, gearSliders[4].value);
        }

        /// <summary>
        /// Called when the 7th Gear Slider is modified.
        /// </summary>
        public void SeventhGearModified()
        {
            // This handler and the next read gearSliders[7], so gearSliders needs eight entries
            // when either of them runs.
            gearSliders[7].value = Mathf.Clamp(gearSliders[7].value, gearSliders[7].minValue, gearSliders[6].value);
            gearSliders[5].value = Mathf.Clamp(gearSliders[5].value, gearSliders[6].value, gearSliders[5].value);
        }

        /// <summary>
        /// Called when the 8th Gear Slider is modified.
        /// </summary>
        public void EightthGearModified()
        {
            // As the last gear has no next slider to cap, only gearSliders[6] is raised to at
            // least gearSliders[7].
            gearSliders[6].value = Mathf.Clamp(gearSliders[6].value, gearSliders[7].value, gearSliders[6].value);
        }
    }

}
