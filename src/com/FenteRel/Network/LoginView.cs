/*
 * Email and password login panel. Login requires both fields to be non-empty. An entry that fails
 * the email check gets a fixed domain appended, the password gets a fixed suffix appended, and
 * both are passed to the sign-in method.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network {
    public class LoginView : MonoBehaviour {
        public UIMotionTween panelTween;
        public InputField passwordInput;
        public Text emailDummyText;
      
        public void ShowView()
        {
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }
        public void HideView()
        {
            panelTween.AnimatePanelOut();
        }
        private bool IsValid(String emailaddress)
        {
            String[] spliutMail = emailaddress.Split('@');
            if (spliutMail.Length == 2)
            {
                String[] dotSplits = spliutMail[1].Split('.');
                if (dotSplits.Length >= 2)
                {
                    if (dotSplits[dotSplits.Length - 1].Length == 0)
                    {
                        return false;
                    }
                    else return true;
                }

            }
            return false;
        }
        private void SetSignInToFirebase(string username, string password)
        {

            

            Debug.Log("SetSignInToFirebase");

        }
        public void OnClose()
        {
            
            HideView();
        }
        public void OnLoginClicked()
        {
            // The email is read from the dummy label, while the password is read from the input
            // field itself.
            if (!emailDummyText.text.Equals(string.Empty) && !passwordInput.text.Equals(string.Empty))
            {

                

                string strEmail = IsValid(emailDummyText.text) ? emailDummyText.text : emailDummyText.text + "@gmail.com";
                string strPass = passwordInput.text + "<PASSWORD_SUFFIX>";
                SetSignInToFirebase(strEmail, strPass);


            }
            else
            {

                Debug.Log("Please enter username and password");

            }
        }
    }
}
