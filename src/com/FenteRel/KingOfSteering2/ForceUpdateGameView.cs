/*
 * Shows a message with a single OK button after dismissing the loading view. Pressing OK runs the
 * stored callback and then hides the panel.
 */
using System;
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class ForceUpdateGameView : MonoBehaviour
    {
        public Text messageText;
        Action positiveAction;
        public void ShowView(string text, Action okAction)
        {
            // The loading view is closed first so this message is not shown behind it.
            AdditiveUIManager.instance.loadingView.HideView();
            gameObject.SetActive(true);
            messageText.text = text;
            positiveAction = okAction;
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }

        #region EVENT FUNCTIONS
        public void OnPossitiveReply()
        {
            // The callback runs before the panel hides. A null callback just closes the panel.
            positiveAction?.Invoke();
            HideView();
        }
        #endregion
    }
}
