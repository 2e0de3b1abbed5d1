/*
 * Sets an English message and an ArabicFixer-shaped Arabic message on two labels when the object
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

namespace com.FenteRel.KingOfSteering2
{
    public class HeckDetectedView : MonoBehaviour
    {
        public Text messageTextAR;
        public Text messageTextEN;

        void Start() {
            messageTextEN.text = "Something Went Wrong....";
            messageTextAR.text = ArabicFixer.Fix("هناك خطأ ما....");
        }
    }

}
