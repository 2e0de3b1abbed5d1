/*
 * Shows or hides every object in burnoutObjects once, at Start: they are hidden in Burnout drift
 * mode or on the Tafger level, and shown in every other case.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using VPP.Extension;

namespace com.FenteRel.KingOfSteering2
{
    public partial class GroundMaterialControl : MonoBehaviour
    {
        [SerializeField] private GameObject[] burnoutObjects;
        private void Start()
        {
            // Either condition alone is enough to hide them.
            if (DataManager.Instance.SelectedDriftMode == (int)DriftMode.Burnout || SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger)
            {
               for(int i=0;i<burnoutObjects.Length;i++)
                {
                    burnoutObjects[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < burnoutObjects.Length; i++)
                {
                    burnoutObjects[i].SetActive(true);
                }
            }
        }
    }
}
