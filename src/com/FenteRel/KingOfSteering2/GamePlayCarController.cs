/*
 * Strips burnout and engine-stall effects from a car when the session uses neither the Tafger
 * level nor the Burnout drift mode. Awake publishes the component through a static field, and
 * Start runs the check once. Removal works through the visual FX, burnout manager and engine
 * staller components on the same GameObject, and skips any that are missing.
 */
using UnityEngine;
using TorveVel.Templates.CarConfigurations;
using FenteRel.VPExtensions;
using VPP.Extension;

namespace com.FenteRel.KingOfSteering2
{
    public class GamePlayCarController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no check, so when several cars exist this holds whichever one woke
        /// last.
        /// </summary>
        public static GamePlayCarController instance;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            UpdateCarScriptAccordingToSelectedLevel();
        }

        void UpdateCarScriptAccordingToSelectedLevel()
        {
            // If the drift mode is not tafger.
            if (SceneController.Instance.selectedSceneLevel != GameLevelScene.Tafger && DataManager.Instance.SelectedDriftMode != (int)DriftMode.Burnout)
            {
                //Remove stuffs related to effect.
                RemoveTafgerScripts();
            }
        }

        void RemoveTafgerScripts()
        {
            var _vpVisualFX = GetComponent<VPVisualFX>();
            if (_vpVisualFX != null)
            {
                //VPAudioFmoD
                var _isExcudedInVpAudioFmod = DataManager.Instance.tafgerCarData.IsCarExcluded(GetComponent<CarPropertyAssigner>()
                        .carName);
                if (_isExcudedInVpAudioFmod)
                {
                    foreach (var _exhaustFireParticle in _vpVisualFX.exhaustFireParticles)
                    {
                        Destroy(_exhaustFireParticle.gameObject);
                    }
                }

                // Stall fire and smoke are removed from every car that has VPVisualFX, whether
                // excluded or not.
                Destroy(_vpVisualFX.engineStallFireParticles.gameObject);

                Destroy(_vpVisualFX.engineStallSmoke.gameObject);

                

                if (_isExcudedInVpAudioFmod)
                {
                    // Turns off the exhaust fire sound before the effect component goes.
                    // GetComponent here expects a VPAudioFmod whenever the car is excluded.
                    GetComponent<VPAudioFmod>().enableExhaustFireSound = false;
                    Destroy(_vpVisualFX);
                }
            }

            VPBurnoutManager _vPBurnoutManager = GetComponent<VPBurnoutManager>();
            if (_vPBurnoutManager != null)
            {
                foreach (var _v in _vPBurnoutManager.burnoutTyres)
                {
                    Destroy(_v.burnoutParticle.gameObject);

                    Destroy(_v.rimSkidParticle.gameObject);

                    Destroy(_v.rimHeatCircleParticle.gameObject);

                    Destroy(_v.tireBlastParticles.gameObject);

                    // Unity defers Destroy until the end of the frame, so the list can still be
                    // walked after its entries are queued.
                    Destroy(_v);
                }
                
                Destroy(_vPBurnoutManager);
            }

            VPEngineStaller _engineStaller = GetComponent<VPEngineStaller>();
            if (_engineStaller != null)
            {
                Destroy(_engineStaller);
            }
        }

        

    }
}
