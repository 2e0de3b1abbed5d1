/*
 * Shows one button per sprite under Resources "CarParts/CarTyres", lets the player pick one by
 * clicking or by stepping forward and back, and stores the pick as the car config's TyreId. Start
 * builds the items, then Initialize caches the count and highlights the stored TyreId, and then
 * the panel subscribes to UIManager.onCarChanged, which reruns Initialize. Every change, whatever
 * its source, goes through OnChangeTyreCallBack, which writes DataManager, raises the static
 * onSelectTyre event and updates the highlight. The items are built once in Start and not rebuilt
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;
using TorveVel.Templates.CarConfigurations;

namespace TorveVel.Templates.CarConfigurations
{
    public class PanelTyreList : MonoBehaviour
    {
        public delegate void OnSelectTyre(int index);

        public RectTransform container;
        [SerializeField] private GameObject uiTyreItemPrefab;

        /// <summary>
        /// LoadNext and LoadPrevious step from this value, so Initialize has to set it before they
        /// are used.
        /// </summary>
        private int selectedTyreIndex;

        /// <summary>
        /// Cached by Initialize; the wrap-around in LoadNext and LoadPrevious depends on it being
        /// current.
        /// </summary>
        private int totalTyres;

        private List<UITyreItem> tyres;

        public static event OnSelectTyre onSelectTyre;
  

        public static void OnChangeTyre(int index)
        {
            if (onSelectTyre != null)
            {
                onSelectTyre(index);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            RefreshContent();
            Initialize();
            RegisterEvents();
        }

        private void OnDestroy()
        {
            DeRegisterEvents();
        }

        public void SetTyre(int index)
        {
            selectedTyreIndex = index;

            // Lets SetTyre run before the list exists; the index is still stored for later
            // stepping.
            if (tyres == null)
            {
                return;
            }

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

        void OnChangeTyreCallBack(int index)
        {

            DataManager.Instance.CarConfig.TyreId = index;
            PanelTyreList.OnChangeTyre(index);
            SetTyre(index);
        }
      
        void Initialize()
        {
     
            totalTyres = GetTyreCount();
            SetTyre(DataManager.Instance.CarConfig.TyreId);
          
        }

        /// <summary>
        /// Built as the rim list is: one item per tyre texture, item i showing "wheel i".
        /// </summary>
        void RefreshContent()
        {
            tyres = new List<UITyreItem>();

            // GetTyreCount runs in the loop condition, so the folder is loaded and counted once
            // per item plus once more.
            for (int i = 0; i < GetTyreCount(); i++)
            {
                GameObject obj = Instantiate(uiTyreItemPrefab);

                obj.transform.SetParent(container);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                // The sprite name comes from the zero-based index, so the folder is expected to
                // hold "wheel 0" through "wheel n-1".
                obj.GetComponent<UITyreItem>().Initialize(Resources.Load<Sprite>("CarParts/CarTyres/wheel " + i), i, OnChangeTyreCallBack);

                tyres.Add(obj.GetComponent<UITyreItem>());
            }
        }

        int GetTyreCount()
        {
            UnityEngine.Object[] objs = Resources.LoadAll("CarParts/CarTyres");
            int totalCount = objs.Length;

            Resources.UnloadUnusedAssets();
            return totalCount;
        }

        void RegisterEvents()
        {
            UIManager.onCarChanged += UIManager_onCarChanged;
        }

        void DeRegisterEvents()
        {
            UIManager.onCarChanged -= UIManager_onCarChanged;
        }

        public void LoadNext()
        {
            // Wraps past the end: with 4 tyres, index 3 becomes 0.
            selectedTyreIndex++;

            if (selectedTyreIndex > (totalTyres - 1))
            {
                selectedTyreIndex = 0;
            }

            OnChangeTyreCallBack(selectedTyreIndex);
        }


        public void LoadPrevious()
        {
            // Wraps before the start: with 4 tyres, index 0 becomes 3.
            selectedTyreIndex--;

            if (selectedTyreIndex < 0)
            {
                selectedTyreIndex = totalTyres - 1;
            }

            OnChangeTyreCallBack(selectedTyreIndex);
        }
        /// <summary>
        /// Rereads both the tyre count and the stored TyreId for the new car.
        /// </summary>
        private void UIManager_onCarChanged()
        {
            Initialize();
        }
    }

}
