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

        private int selectedTyreIndex;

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

            // Nothing ever assigns tyres here, so this always returns early after storing the
            // index.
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
            // Unlike the rim panel, this does not call SetTyre; the highlight is left to listeners
            // or the next SetTyre call.
            PanelTyreList.OnChangeTyre(index);
        }
      
        /// <summary>
        /// Also runs when the car changes, re-reading the count and the saved tyre so stepping
        /// continues from the current car's value.
        /// </summary>
        void Initialize()
        {
     
            totalTyres = GetTyreCount();
            selectedTyreIndex = DataManager.Instance.CarConfig.TyreId;
          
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

        /// <summary>
        /// Wraps past the last tyre back to 0. With 4 tyres, index 3 goes to 0.
        /// </summary>
        public void LoadNext()
        {
            selectedTyreIndex++;

            if (selectedTyreIndex > (totalTyres - 1))
            {
                selectedTyreIndex = 0;
            }

            OnChangeTyreCallBack(selectedTyreIndex);
        }


        /// <summary>
        /// Wraps below 0 to the last tyre. With zero tyres, this sets -1 and still reports it.
        /// </summary>
        public void LoadPrevious()
        {
            selectedTyreIndex--;

            if (selectedTyreIndex < 0)
            {
                selectedTyreIndex = totalTyres - 1;
            }

            OnChangeTyreCallBack(selectedTyreIndex);
        }
        private void UIManager_onCarChanged()
        {
            Initialize();
        }
    }

}
