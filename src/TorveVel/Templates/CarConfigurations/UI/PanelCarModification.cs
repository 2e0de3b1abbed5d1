/*
 * Drives the garage car-customization panel. Start takes the cameras from UIManager, binds each
 * floating popup to an anchor on the selected car, collects the tyre transforms and points the
 * tyre popup at the nearest visible tyre. The binding is redone when the static car-changed event
 * fires, and the tyre search reruns when the showcase camera moves; that subscription is active
 * only while the panel is enabled. Opening, closing and the view buttons open or close the popups
 * in stagger through coroutines and announce interior or outer view through a static event. The
 * save button checks decals and the collection limit before uploading.
 */
using com.FenteRel.KingOfSteering2;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorveVel.Templates.CarConfigurations.UI
{
    public class PanelCarModification : MonoBehaviour
    {
        public delegate void OnCameraViewChangedToInterior(bool isInterior);

        public static event OnCameraViewChangedToInterior onCameraViewChangedToInterior;

        public CarElementFloatPopup tyrePopup;
        public CarElementFloatPopup carBodyPopup;
        public CarElementFloatPopup carDecalsPopup;
        public CarElementFloatPopup characterConfigPopup;
        public CarElementFloatPopup carEyesPopup;
        public UIMotionTween[] motionTweens;
        public Image outerViewButton;
        public Image interiorViewButton;
        public Color selectedColor;
        public Color disabledColor;

        CarPropertyAssigner selectedCar;
        Camera uiCamera;
        internal Camera showCaseCamera;
        List<Transform> carTyresReferences;
        int currentDisplayTyre;
        int currentDisplayNumberPlate;

        public void RaiseOnCameraViewChangedToInterior(bool isInterior)
        {
            // The null check avoids invoking a static event that has no subscribers.
            if (onCameraViewChangedToInterior != null)
            {
                onCameraViewChangedToInterior(isInterior);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // The cameras must be fetched before Initialize, which passes them to every popup.
            // UpdateCarProperties needs the selectedCar that Initialize sets.
            uiCamera = UIManager.Instance.uiCamera;
            showCaseCamera = UIManager.Instance.showCaseCamera;
            Initialize();
            UpdateCarProperties();
            RegisterDelegateEvents();
        }

        private void OnEnable()
        {
            ShowcaseCamera.onShowcaseCameraDisplace += ShowcaseCamera_onShowcaseCameraDisplace;
        }

        private void OnDisable()
        {
            ShowcaseCamera.onShowcaseCameraDisplace -= ShowcaseCamera_onShowcaseCameraDisplace;
        }


        private void OnDestroy()
        {
            DeRegisterDelegateEvents();
        }

        public void DisableUiForCaptureScreenshot()
        {
            // Deactivating runs OnDisable, which drops the camera-displace subscription;
            // reactivating adds it back.
            this.gameObject.SetActive(false);
        }

        public void EnableUiForCaptureScreenshot()
        {
            this.gameObject.SetActive(true);
        }

        bool CanUploadCarInCarCollection()
        {
            // True as soon as any decal layer list is non-empty; an empty dictionary gives false.
            foreach (KeyValuePair<string, List<FenteRel.DecalLayer>> decal in FenteRel.CarPaintManager.Instance.decalLayerData)
            {
                if (decal.Value.Count > 0)
                {
                    return true;
                }
            }
            return false;

        }

        #region DELEGATE_EVENTS

        private void RegisterDelegateEvents()
        {
            UIManager.onCarChanged += UIManager_onCarChanged;
        }

        private void DeRegisterDelegateEvents()
        {
            UIManager.onCarChanged -= UIManager_onCarChanged;
        }
        #endregion
        void Initialize()
        {
            selectedCar = UIManager.Instance.SelectedCar;
            tyrePopup.Initialize(showCaseCamera, uiCamera, selectedCar.carTyre.frontAxle.leftWheel);
            carBodyPopup.Initialize(showCaseCamera, uiCamera, selectedCar.carBodyUIViewer);
            carDecalsPopup.Initialize(showCaseCamera, uiCamera, selectedCar.carDecalsUIViewer);
            characterConfigPopup.Initialize(showCaseCamera, uiCamera, GarageCharacter.Instance.characterUIIndicator);
            // The eyes popup is bound only for cars that have eyes.
            if (selectedCar.HasCarEyes())
                carEyesPopup.Initialize(showCaseCamera, uiCamera, selectedCar.carEyesUIPositioner);

        }

        void SearchForClosestTyre()
        {
            List<Transform> activeTyres = GetObjectOnCameraView(carTyresReferences);
            // The search starts with no candidate; indices below refer to activeTyres, so the
            // stored index belongs to the visible subset.
            currentDisplayTyre = 0;
            float minimumDis = float.MaxValue;
            for (int i = 0; i < activeTyres.Count; i++)
            {
                float dis = Vector3.Distance(showCaseCamera.transform.position, activeTyres[i].position);
                if (minimumDis > dis)
                {
                    currentDisplayTyre = i;
                    minimumDis = Vector3.Distance(showCaseCamera.transform.position, activeTyres[currentDisplayTyre].position);
                }
            }
            // activeTyres is empty only when the car has no tyre transforms at all, because
            // GetObjectOnCameraView falls back to the full list. Example: tyres at distances 4,
            // 2.5 and 3 from the camera select index 1.
            tyrePopup.SetTarget(activeTyres[Mathf.Clamp(currentDisplayTyre, 0, activeTyres.Count - 1)]);
        }

        List<Transform> GetObjectOnCameraView(List<Transform> allObjects)
        {
            List<Transform> activeObjects = new List<Transform>();
            for (int i = 0; i < allObjects.Count; i++)
            {
                Vector3 screenPoint = showCaseCamera.WorldToViewportPoint(allObjects[i].position);
                // Viewport coordinates from 0 to 1 mean inside the view; anything outside that
                // range on x or y is left out.
                if (screenPoint.x < 0 || screenPoint.y < 0 || screenPoint.x > 1 || screenPoint.y > 1)
                {
                }
                else
                {
                    activeObjects.Add(allObjects[i]);
                }
            }

            // When nothing is in view, the caller's own list is returned, not a copy, so the
            // search still has candidates.
            if (activeObjects.Count == 0)
                activeObjects = allObjects;
            return activeObjects;
        }

        void UpdateCarProperties()
        {
            carTyresReferences = selectedCar.carTyre.GetAllTyreTransforms();
            currentDisplayTyre = 0;
            currentDisplayNumberPlate = 0;
            SearchForClosestTyre();
        }

        void ActivateOnlyPopups()
        {
            // A locked car shows no popups.
            if (!DataManager.Instance.CarConfig.IsCarLocked)
                StartCoroutine(ActivatePopups());
        }

        void DeActivateOnlyPopups()
        {
            StartCoroutine(ClosePopups());
        }

        IEnumerator ActivatePopups()
        {
            // Popups open 0.2 s apart, and the character popup follows 1 s after the last of the
            // others.
            tyrePopup.OpenPopup();
            yield return new WaitForSeconds(0.2f);
            carBodyPopup.OpenPopup();
            yield return new WaitForSeconds(0.2f);
            carDecalsPopup.OpenPopup();
            yield return new WaitForSeconds(0.2f);
            if (UIManager.Instance.SelectedCar.HasCarEyes())
                carEyesPopup.OpenPopup();
            yield return new WaitForSeconds(1f);
            characterConfigPopup.OpenPopup();
        }

        IEnumerator ClosePopups()
        {
            // The character and tyre popups close at once and the rest close 0.1 s apart. Closing
            // a popup that is already inactive does nothing, so the eyes popup is safe to close on
            // cars without eyes.
            characterConfigPopup.ClosePopups();
            tyrePopup.ClosePopups();
            yield return new WaitForSeconds(0.1f);
            carBodyPopup.ClosePopups();
            yield return new WaitForSeconds(0.1f);
            carDecalsPopup.ClosePopups();
            yield return new WaitForSeconds(0.1f);
            carEyesPopup.ClosePopups();
        }

        IEnumerator AnimateViewItems(bool isActive)
        {
            if (isActive)
            {
                // Both directions wait 0.5 s before tweening the view items.
                yield return new WaitForSeconds(0.5f);
                for (int i = 0; i < motionTweens.Length; i++)
                {
                    motionTweens[i].AnimatePanelIn();
                }
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                for (int i = 0; i < motionTweens.Length; i++)
                {
                    motionTweens[i].AnimatePanelOut();
                }
            }
        }

        #region CALL_BACK_FUNCTIONS
        public void ClosePanel()
        {
            // The coroutines run on this component, so the panel object must stay active until
            // they finish.
            StartCoroutine(ClosePopups());
            StartCoroutine(AnimateViewItems(false));
            RaiseOnCameraViewChangedToInterior(false);
        }

        public void OnCloseButton()
        {
            ClosePanel();
            UIManager.Instance.carSelectionView.ShowView();
            UIManager.Instance.carShowcaseCamera.SetCameraToMainView();
            GarageAudioController.Instance.SetMenuSnapshot();
        }

        public void OpenPanel()
        {
            gameObject.SetActive(true);
            SetOuterView();
            StartCoroutine(AnimateViewItems(true));
            ActivateOnlyPopups();
        }

        public void SetInteriorView()
        {
            UIManager.Instance.carShowcaseCamera.SetInteriorView();
            outerViewButton.color = disabledColor;
            interiorViewButton.color = selectedColor;
            DeActivateOnlyPopups();
            RaiseOnCameraViewChangedToInterior(true);
        }

        public void SetOuterView()
        {
            UIManager.Instance.carShowcaseCamera.SetOuterView();
            outerViewButton.color = selectedColor;
            interiorViewButton.color = disabledColor;
            ActivateOnlyPopups();
            RaiseOnCameraViewChangedToInterior(false);
        }

        public void OnSaveCarInCollection()
        {
            if (CanUploadCarInCarCollection() == true)
            {
                //Player will not be allowed to save more than max car, Now he has to first retrive one then save new car
                if (PlayerManager.instance.carGallery.carCollectionList != null &&
                   PlayerManager.instance.carGallery.carCollectionList.Count >= DataManager.Instance.gameSettings.carCollectionLimit)
                {
                    // Reached when the gallery already holds at least carCollectionLimit cars; a
                    // null list counts as having room.
                    AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("COLLECTION LIMIT REACHED. REMOVE OLD COLLECTION TO SAVE NEW COLLECTION"));
                }
                else
                {
                    AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("UPLOADING CAR IN CAR COLLECTION"), false, 1.5f);
                    // The callback hides the loading popup first and then reports success or
                    // failure.
                    PlayerManager.instance.AddCarInCarGallery(DataManager.Instance.CarConfig.SelectedCarName, DataManager.Instance.CarConfig.SelectedCarConfig,
                        (bool isSuccess) =>
                        {
                            AdditiveUIManager.instance.loadingPopup.HideView();
                            if (isSuccess == true)
                            {
                                AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation( "CAR UPLOAD SUCCESS"));
                            }
                            else
                            {
                                AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("CAR UPLOAD FAILED"));
                            }
                        });
                }

            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView( I2.Loc.LocalizationManager.GetTermTranslation( "TO SAVE CAR IN CAR COLLECTION PLEASE PLACE DECALS ON IT"));
            }

        }

        #endregion

        #region CALL_BACK_DELEGATE_REGISTERED_EVENTS

        private void ShowcaseCamera_onShowcaseCameraDisplace()
        {
            SearchForClosestTyre();
        }

        private void UIManager_onCarChanged()
        {
            // Rebinds the popups and the tyre list for the new car; the cameras from Start are
            // reused.
            Initialize();
            UpdateCarProperties();
        }
        #endregion
    }
}
