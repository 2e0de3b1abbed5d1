/*
 * Passes the label's existing text once through ArabicFixer at Start so its Arabic message
 * displays correctly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class MultipleLoginFoundView : MonoBehaviour {
        public Text messageTextAR;

        private void Start()
        {       
            messageTextAR.text = ArabicSupport.ArabicFixer.Fix(messageTextAR.text);
        }
    }
}
