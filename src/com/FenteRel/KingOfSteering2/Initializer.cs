/*
 * Boots the game: Awake keeps dontDestroyMeObj and this object alive across scene loads and shows
 * the loading view. The component then waits for DataManager to report that data initialization
 * succeeded. That event shows the loader again, yields once and loads the CarGarage scene
 * additively; when the load reports done, the loader is hidden two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public partial class Initializer : MonoBehaviour
    {
        private bool isInitializerLoaded;
        [SerializeField] private GameObject dontDestroyMeObj;

        void Awake()
        {
            DontDestroyOnLoad(dontDestroyMeObj);
            if (!isInitializerLoaded)
            {
                AdditiveUIManager.instance.loadingView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOADING"));
                DontDestroyOnLoad(this);
                isInitializerLoaded = true;
            }
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a success event raised while this component is
            // disabled does not load the garage.
            DataManager.onDataInitilizationSuccess += DataManagerOnDataInitilizationSuccess;
        }

        private void OnDisable()
        {
            DataManager.onDataInitilizationSuccess -= DataManagerOnDataInitilizationSuccess;
        }

        private void DataManagerOnDataInitilizationSuccess()
        {
            Debug.Log("Load Garage Scene");
            Init();
        }

        void Init()
        {
            AdditiveUIManager.instance.loadingView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOADING"));
            StartCoroutine(RaiseOnInitialsedByDelay());
        }

        void LoadGarage()
        {
            SceneController.Instance.LoadSyncSceneAdditive("CarGarage", 0,SceneLoadingProgress);
        }

        IEnumerator RaiseOnInitialsedByDelay()
        {
            // WaitForSeconds(0) still suspends the coroutine, so the load starts on a later frame
            // instead of inside the event handler.
            yield return new WaitForSeconds(0);
            LoadGarage();
        }

        IEnumerator HideLoaderByDelay()
        {
            yield return new WaitForSeconds(2);
            AdditiveUIManager.instance.loadingView.HideView();
        }

        private void SceneLoadingProgress(float progress, bool isDone)
        {
            if (isDone)
            {
                StartCoroutine(HideLoaderByDelay());
            }
        }
    }
}
