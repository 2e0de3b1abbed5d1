/*
 * Builds a list of rim previews, one per asset found under Resources "CarParts/CarRims", and keeps
 * one of them marked as selected. Start builds the list through Initialize and RefreshContent,
 * then subscribes to UIManager.onCarChanged so the highlight follows the car's stored RimId, and
 * OnDestroy removes that subscription. When an item reports a click, OnChangeRimCallBack writes
 * the index to DataManager's car config, raises the static onSelectRim event for other listeners,
 * and moves the highlight.
 */
using com.FenteRel.KingOfSteering2;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.UI;

namespace TorveVel.Templates.CarConfigurations
{
    public partial class PanelRimList : MonoBehaviour
    {
        public delegate void OnSelectRim(int index);

        public RectTransform container;
        [SerializeField] private GameObject uiRimItemPrefab;

        private int selectedTyreIndex;

        private List<UIRimItem> tyres;

        /// <summary>
        /// Static, so a subscriber hears selections from any panel instance and has to unsubscribe
        /// itself.
        /// </summary>
        public static event OnSelectRim onSelectRim;

        public static void OnChangeRim(int index)
        {
            if (onSelectRim != null)
            {
                onSelectRim(index);
            }
        }

  

        // Start is called before the first frame update
        void Start()
        {
            Initialize();
            RegisterEvents();
        }

        private void OnDestroy()
        {
            DeRegisterEvents();
        }

        public void RefreshContent()
        {
            // The count is taken before the old items are destroyed and the list replaced.
            int totalCount = GetTotalRimCount();

            if (tyres != null)
            {
                for (int i = 0; i < tyres.Count; i++)
                {
                    Destroy(tyres[i].gameObject);
                }
            }

            tyres = new List<UIRimItem>();

            for (int i = 0; i < totalCount; i++)
            {
                GameObject obj = Instantiate(uiRimItemPrefab);

                obj.transform.SetParent(container);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localEulerAngles = Vector3.zero;

                obj.GetComponent<UIRimItem>().SpawnTyre(i, OnChangeRimCallBack);

                tyres.Add(obj.GetComponent<UIRimItem>());
            }

            // RimId has to lie in 0 to totalCount - 1, or the indexing below throws; three rims
            // give valid ids 0, 1 and 2.
            selectedTyreIndex = DataManager.Instance.CarConfig.RimId;
            tyres[selectedTyreIndex].SetSelected(true);

            // Frees assets that were loaded only for counting and are no longer referenced.
            Resources.UnloadUnusedAssets();
        }

        int GetTotalRimCount()
        {
            UnityEngine.Object[] objs = Resources.LoadAll("CarParts/CarRims");
            int totalCount = objs.Length;

            Resources.UnloadUnusedAssets();
            return totalCount;
        }

        public void SetTyre(int index)
        {
            selectedTyreIndex = index;

            // If the index is in range, exactly one item ends up selected; an out-of-range index
            // clears every item.
            for (int i = 0; i < tyres.Count; i++)
            {
                tyres[i].SetSelected(selectedTyreIndex == i);
            }
        }

        public void ShowPanel()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                GetComponent<UIMotionTween>().AnimatePanelIn();
            }

        }
        public void HidePanel()
        {
            if (gameObject.activeSelf)
            {
                GetComponent<UIMotionTween>().AnimatePanelOut();
            }

        }

        /// <summary>
        /// The id is stored before the event fires, so listeners that read CarConfig already see
        /// the new value.
        /// </summary>
        void OnChangeRimCallBack(int index)
        {
            DataManager.Instance.CarConfig.RimId = index;
            PanelRimList.OnChangeRim(index);
            SetTyre(index);
        }

        void Initialize()
        {
            RefreshContent();

        }

        void RegisterEvents()
        {
            UIManager.onCarChanged += UIManager_onCarChanged;
        }

        void DeRegisterEvents()
        {
            UIManager.onCarChanged -= UIManager_onCarChanged;
        }




        /// <summary>
        /// Only moves the highlight; the items themselves are not rebuilt when the car changes.
        /// </summary>
        private void UIManager_onCarChanged()
        {
            SetTyre(DataManager.Instance.CarConfig.RimId);
        }
    }

}
