/*
 * Reloads the first scene from scratch in two cases: when the app resumes after a pause longer
 * than restartActionTime minutes, and when a scene named Restart is loaded. Both paths disconnect
 * the network manager, unload unused assets, force a garbage collection and destroy this object's
 * whole root hierarchy before loading build index 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.FenteRel.KingOfSteering2
{
    public class GameRestartManager : MonoBehaviour
    {
        public int restartActionTime=5;//in minute
        DateTime m_PauseTime;
		
        private void OnEnable()
        {
            // Seeding the time here means a resume with no recorded pause is measured from when
            // the component was enabled.
            m_PauseTime = DateTime.Now;
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                m_PauseTime = DateTime.Now;
            }
            else
            {
                var currentTime = DateTime.Now;
                var timeSpan = currentTime.Subtract(m_PauseTime);
                // The comparison is strict: six minutes away with the default of 5 restarts,
                // exactly five does not.
                if (timeSpan.TotalMinutes > restartActionTime)
                {
                    Debug.Log("Load Restart Scene");
                    Network.NetworkManager.Instance.Disconnect();
                    Resources.UnloadUnusedAssets();
                    GC.Collect();
                    UnityEngine.Object.Destroy(transform.root.gameObject);
                    SceneManager.LoadScene(0);
                }
            }
        }

        private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            if(scene.name.Equals("Restart"))
            {
                Debug.LogError("Restarting Game..");
                Network.NetworkManager.Instance.Disconnect();
                Resources.UnloadUnusedAssets();
                GC.Collect();
                UnityEngine.Object.Destroy(transform.root.gameObject);
                SceneManager.LoadScene(0);
            }
        }
    }
}
