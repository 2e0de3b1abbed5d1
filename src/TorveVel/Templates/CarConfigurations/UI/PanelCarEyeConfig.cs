using com.FenteRel.KingOfSteering2;
using UnityEngine;

namespace TorveVel.Templates.CarConfigurations.UI
{
    /// <summary>
    /// Cycles the selected car's eye style through the count reported by the selected car, wrapping
    /// in both directions. Each step saves the index into the DataManager car config and applies it
    /// to the car. OnEnable refreshes the count and resets an index that is out of range.
    /// </summary>
    public class PanelCarEyeConfig : MonoBehaviour
    {
        public UIMotionTween[] allTweensRect;

        int totalCarEyes;
        int currentSelectedCarEye;

        private void OnEnable()
        {
             totalCarEyes = UIManager.Instance.SelectedCar.GetTotalCarEyesCount();
             if (currentSelectedCarEye >= totalCarEyes)
             {
                 currentSelectedCarEye = 0;
             }
        }

        public void ShowPanel()
        {
            gameObject.SetActive(true);
            for (int i = 0; i < allTweensRect.Length; i++)
            {
                allTweensRect[i].AnimatePanelIn();
            }
        }

        public void HidePanel()
        {
            for (int i = 0; i < allTweensRect.Length; i++)
            {
                allTweensRect[i].AnimatePanelOut();
            }
        }

        public void OnLoadNextEye()
        {
            currentSelectedCarEye++;
            // Wraps forward: with 3 eye styles, index 2 becomes 0.
            if (currentSelectedCarEye >= totalCarEyes)
            {
                currentSelectedCarEye = 0;
            }
            DataManager.Instance.CarConfig.SelectedCarEyesIndex = currentSelectedCarEye;
            UIManager.Instance.SelectedCar.SetCarEyes(currentSelectedCarEye);
        }

        public void OnLoadPrevEye()
        {
            currentSelectedCarEye--;
            // Wraps backward: with 3 eye styles, index 0 becomes 2.
            if (currentSelectedCarEye < 0)
            {
                currentSelectedCarEye = totalCarEyes - 1;
            }
            DataManager.Instance.CarConfig.SelectedCarEyesIndex = currentSelectedCarEye;
            UIManager.Instance.SelectedCar.SetCarEyes(currentSelectedCarEye);
        }
    }

}
