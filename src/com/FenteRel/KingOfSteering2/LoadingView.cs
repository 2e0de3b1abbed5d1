/*
 * Shows and hides a loading overlay whose panels animate in and out through tweens, and can swap
 * scenes behind it. A scene swap unloads the old scene, frees unused assets and waits two seconds.
 * It then loads the new scene additively, pausing before and after, and hides the overlay. Hiding
 * waits for the slowest tween, then deactivates the object and releases the background texture.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace com.FenteRel.KingOfSteering2
{
    public class LoadingView : MonoBehaviour
    {
        public UIMotionTween[] tweens;
        public Text loadingText;
        public Image bgImage;
        public int totalBGCount = 4;
        public float sceneLoadingWaitTime = 1.0f;
        public void ShowView(string text = "LOADING...")
        {
            // Activation and tween-in happen only when hidden, so a repeat call just updates the
            // text without restarting animations.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                    tweens[i].AnimatePanelIn();
                // Integer Random.Range excludes its upper bound, so with totalBGCount 4 the index
                // runs 1 to 4, picking BG1 through BG4.
                bgImage.sprite = Resources.Load<Sprite>("GameBG/BG" + Random.Range(1, totalBGCount + 1));
            }
            loadingText.text = text;
        }
        public void ShowView(string text, string loadScene,string unloadScene)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                    tweens[i].AnimatePanelIn();
            }
            loadingText.text = text;
            
            // A null unloadScene skips the scene swap, leaving only the overlay shown.
            if (unloadScene != null) StartCoroutine(UnLoadLevelAsync(unloadScene, loadScene));
        }
        public void LoadSceneInBackground(string loadScene, string unloadScene)
        {
            if (unloadScene != null) StartCoroutine(UnLoadLevelAsync(unloadScene, loadScene));
        }
        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < tweens.Length; i++)
                    tweens[i].AnimatePanelOut();
                StartCoroutine(AnimateOutHelper());
            }
        }
        public void HideView(float delayTime)
        {
            StartCoroutine(HideByDelay(delayTime));
        }
        IEnumerator AnimateInHelper()
        {
            int i = 0;
            while (i < tweens.Length)
            {
                tweens[i].AnimatePanelIn();
                yield return new WaitForSeconds(0.05f);
                i++;
            }
        }
        IEnumerator AnimateOutHelper()
        {
            //find max time
            float totalTime = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                // The wait is the largest animationTime plus delayTime; tweens of 0.3+0.1 and
                // 0.5+0 give 0.5 seconds.
                if (totalTime < (tweens[i].animationTime + tweens[i].delayTime)) totalTime = (tweens[i].animationTime + tweens[i].delayTime);
            }
            yield return new WaitForSeconds(totalTime);
            gameObject.SetActive(false);
            // The Image drops its sprite before the texture is unloaded, so nothing still displays
            // the freed texture.
            Sprite temp = bgImage.sprite;
            bgImage.sprite = null;
            if (temp) Resources.UnloadAsset(temp.texture);
        }
        IEnumerator HideByDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < tweens.Length; i++)
                    tweens[i].AnimatePanelOut();
                StartCoroutine(AnimateOutHelper());
            }
        }
        IEnumerator LoadLevelAsync(string scene)
        {
            yield return new WaitForSeconds(sceneLoadingWaitTime);
            // Additive mode keeps scenes that are already loaded, and yielding 0 polls once per
            // frame until the load is done.
            AsyncOperation ope = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            while (!ope.isDone)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(sceneLoadingWaitTime);
            HideView();
        }
        IEnumerator UnLoadLevelAsync(string sceneToUnload, string sceneToLoad)
        {
            AsyncOperation ope = SceneManager.UnloadSceneAsync(sceneToUnload);
            while (!ope.isDone)
            {
                yield return 0;
            }
            // This runs only after the unload finishes, so assets used only by the old scene are
            // no longer referenced.
            Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(2.0f);
            // An empty sceneToLoad ends the swap after the unload, without loading a scene or
            // hiding the overlay.
            if (sceneToLoad != string.Empty) StartCoroutine(LoadLevelAsync(sceneToLoad));
        }
    }
}
