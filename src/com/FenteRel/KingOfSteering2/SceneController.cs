/*
 * Switches between the garage scene and one of the network city scenes, and loads or unloads extra
 * scenes additively, through coroutines on a single shared instance. The Load and UnLoad entry
 * points store a delay and one-shot callbacks in fields and start a coroutine, which invokes and
 * clears them, so a second call before the first finishes replaces the callbacks both coroutines
 * will use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

namespace com.FenteRel.KingOfSteering2
{
    public class SceneController : MonoBehaviour
    {
        #region Serialisations
        /// <summary>
        /// Assigned in Awake; whichever instance wakes last becomes the shared one.
        /// </summary>
        public static SceneController Instance;
        public readonly string carGarageScene = "CarGarage";
        /// <summary>
        /// Order matters: SelectedNetworkCityScene reads entries 0 to 3 by position, so the list
        /// needs at least four names.
        /// </summary>
        public List<string> NetworkCityScenes = new List<string>() { "Main", "City 01", "HighWayLevel", "Tafger" };

        internal GameLevelScene selectedSceneLevel;

        private float loadingDelay;

        /// <summary>
        /// One-shot: fired and set to null by the loading coroutines, including the additive
        /// LoadSceneAsync if it is still set there.
        /// </summary>
        private System.Action SceneLoadingComplete;
        private System.Action<float, bool> AsyncSceneLoadingProgress;
        #endregion


        #region System Methods

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Loads sceneName additively after the loadingDelay field's current value, reporting
        /// (progress, isDone) to the callback each frame and once more at the end.
        /// </summary>
        public void LoadSyncSceneAdditive(string sceneName, float loadingDelay = 0f, System.Action<float, bool> loadingProgressCallback = null)
        {
            this.AsyncSceneLoadingProgress = loadingProgressCallback;
            StartCoroutine(LoadSceneAsync(sceneName));
        }

        /// <summary>
        /// Unloads sceneName after the loadingDelay field's value, reporting progress to the
        /// callback while it runs.
        /// </summary>
        public void UnLoadSyncSceneAdditive(string sceneName, float loadingDelay = 0f, System.Action<float, bool> loadingProgressCallback = null)
        {
            this.AsyncSceneLoadingProgress = loadingProgressCallback;
            StartCoroutine(UnLoadSceneAsync(sceneName));
        }

        /// <summary>
        /// Unloads the garage, then replaces everything with the selected city scene.
        /// </summary>
        public void LoadGamePlay(float loadingDelay = 0.5f, System.Action loadingCallback = null)
        {
            this.loadingDelay = loadingDelay;
            this.SceneLoadingComplete = loadingCallback;
            StartCoroutine(UnLoadSceneAsyncInternal(carGarageScene, this.SelectedNetworkCityScene));
        }

        public void LoadGarage(float loadingDelay = 0.5f, System.Action loadingCallback = null)
        {
            this.loadingDelay = loadingDelay;
            this.SceneLoadingComplete = loadingCallback;
            StartCoroutine(UnLoadSceneAsyncInternal(this.SelectedNetworkCityScene, carGarageScene));
        }

        /// <summary>
        /// Unlike LoadGarage, this does not unload the city first; the single-mode load of the
        /// garage replaces it.
        /// </summary>
        public void LoadGarageFromMultiplayer(float loadingDelay = 0.5f, System.Action loadingCallback = null)
        {
            this.loadingDelay = loadingDelay;
            this.SceneLoadingComplete = loadingCallback;
            StartCoroutine(UnLoadSceneAsyncInternalMulti(this.SelectedNetworkCityScene, carGarageScene));
        }
        public void UnloadGarage()
        {
            SceneManager.UnloadSceneAsync(carGarageScene);
        }

        /// <summary>
        /// Maps selectedSceneLevel to a list entry: City to 1, Highway to 2, Tafger to 3, and any
        /// other value to 0.
        /// </summary>
        public string SelectedNetworkCityScene
        {
            get
            {
                string sceneToLoad = NetworkCityScenes[0];
                switch (selectedSceneLevel)
                {
                    case GameLevelScene.City:
                        sceneToLoad = NetworkCityScenes[1];
                        break;
                    case GameLevelScene.Highway:
                        sceneToLoad = NetworkCityScenes[2];
                        break;
                    case GameLevelScene.Tafger:
                        sceneToLoad = NetworkCityScenes[3];
                        break;
                    default:
                        sceneToLoad = NetworkCityScenes[0];
                        break;
                }
                Debug.Log("Scene mane to load : " + sceneToLoad);
                return sceneToLoad;
            }
        }
        #endregion
        #region Different GameLevel Loading

        void HouseSkipMemory()
        {
        }
        
        IEnumerator UnLoadSceneAsyncInternal(string sceneToUnload, string sceneToLoad)
        {
            // UnloadSceneAsync can return null, in which case no waiting happens and the flow goes
            // straight to the pause.
            var ope = SceneManager.UnloadSceneAsync(sceneToUnload);
            if (ope != null)
            {
                while (!ope.isDone)
                {
                    yield return 0;
                }
            }
            HouseSkipMemory();
            yield return new WaitForSeconds(0.5f);

            // An empty scene name ends the flow after the unload, without loading or firing the
            // callback.
            if (sceneToLoad != string.Empty)
            {
                // A single-mode load replaces all open scenes and completes on the next frame, so
                // the callback below runs before the new scene has finished loading.
                SceneManager.LoadScene(sceneToLoad);
                if (SceneLoadingComplete != null)
                {
                    SceneLoadingComplete();
                    SceneLoadingComplete = null;
                }
            }
        }

        IEnumerator UnLoadSceneAsyncInternalMulti(string sceneToUnload, string sceneToLoad)
        {
            yield return 0;
            HouseSkipMemory();
            yield return new WaitForSeconds(0.5f);

            if (sceneToLoad != string.Empty)
            {
                SceneManager.LoadScene(sceneToLoad);
                if (SceneLoadingComplete != null)
                {
                    SceneLoadingComplete();
                    SceneLoadingComplete = null;
                }
            }
        }

        IEnumerator UnLoadSceneAsync(string sceneToUnload)
        {
            // Uses the loadingDelay field, last set by LoadGamePlay, LoadGarage or
            // LoadGarageFromMultiplayer, and zero before any of them.
            yield return new WaitForSeconds(loadingDelay);

            var ope = SceneManager.UnloadSceneAsync(sceneToUnload);
            if (ope != null)
            {
                while (!ope.isDone)
                {
                    if (AsyncSceneLoadingProgress != null)
                    {
                        AsyncSceneLoadingProgress(ope.progress, ope.isDone);
                    }
                    yield return 0;
                }
            }
            HouseSkipMemory();
            yield return new WaitForSeconds(0.5f);
            // Reads ope after the null check block; if the unload returned null, no final
            // progress is reported and the callback is only cleared.
            if (AsyncSceneLoadingProgress != null)
            {
                if (ope != null)
                {
                    AsyncSceneLoadingProgress(ope.progress, ope.isDone);
                }
                AsyncSceneLoadingProgress = null;
            }
        }

        IEnumerator LoadSceneAsync(string sceneToLoad)
        {
            yield return new WaitForSeconds(loadingDelay);
            // Additive mode keeps the already loaded scenes open alongside the new one.
            var ope = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
            {
                while (!ope.isDone)
                {
                    if (AsyncSceneLoadingProgress != null)
                    {
                        AsyncSceneLoadingProgress(ope.progress, ope.isDone);
                    }
                    yield return 0;
                }
            }
            // A final report after the loop delivers the finished state, with isDone true.
            if (AsyncSceneLoadingProgress != null)
            {
                AsyncSceneLoadingProgress(ope.progress, ope.isDone);
                AsyncSceneLoadingProgress = null;
            }
            if (SceneLoadingComplete != null)
            {
                SceneLoadingComplete();
                SceneLoadingComplete = null;
            }
        }

        #endregion
    }

}
