using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class ButtonClickSound : MonoBehaviour
    {
        
        //Button refference
        private Button button;

        /// <summary>
        /// The listener is added on each enable and removed on each disable, so clicks never stack
        /// duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            //Get the button component refference
            if (button == null)
            {
                button = GetComponent<Button>();
            }

            //add click event to button component
            button.onClick.AddListener(OnClickButton);
        }

        private void OnDisable()
        {
            //remove click event from button component
            button.onClick.RemoveListener(OnClickButton);
        }


        private void OnDestroy()
        {
            button = null;
        }

        //Event callback function
        private void OnClickButton()
        {
            //play simple click sound
            if (AudioController.Instance != null)
            {
                AudioController.Instance.PlayButtonClick();
            }
        }
    }
}
