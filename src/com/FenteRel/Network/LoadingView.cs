/*
 * Message overlay: showing sets the text and activates the object, and hiding deactivates it at
 * once without animation.
 */
using UnityEngine;
using UnityEngine.UI;


namespace com.FenteRel.Network {
    public class LoadingView : MonoBehaviour {
        public Text messageText;

        public void ShowView(string message)
        {
            messageText.text = message;
            gameObject.SetActive(true);
        }
        public void HideView()
        {
            gameObject.SetActive(false);
        }

    }
}
