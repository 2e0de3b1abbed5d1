/*
 * While enabled, loops showing one randomly chosen translated hint. Each pass rebuilds the hint
 * list, tweens the text in, holds it for waitTime, tweens it out and starts itself again;
 * disabling stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class RandomInstructionsView : MonoBehaviour
    {
        public UIMotionTween viewTween;
        public List<string> instructions;
        public Text instructionText;
        public float waitTime;

        private void OnEnable()
        {
            StartCoroutine("RandomizeInstructions");
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void SetInstruction()
        {
            instructions = new List<string>();
            instructions.Add(LocalizationManager.GetTermTranslation("EARN_FREE_GOLD_REWARD"));
            instructions.Add(LocalizationManager.GetTermTranslation("FOLLOW_US_GOLD_REWARD"));
        }

        IEnumerator RandomizeInstructions()
        {
            SetInstruction();

            yield return new WaitForSeconds(0.5f);
            int totalToCount = instructions.Count;

            // Once the app is rated, the last hint is left out. With the two hints above,
            // Random.Range(0, 1) can then only return 0, so only EARN_FREE_GOLD_REWARD is shown.
            if (SMManager.Instance.IsAppRated())
                totalToCount -= 1;

            instructionText.text = instructions[Random.Range(0, (totalToCount))];
            viewTween.AnimatePanelIn();

            yield return new WaitForSeconds(waitTime);
            viewTween.AnimatePanelOut();

            yield return new WaitForSeconds(0.5f);

            // Each pass starts a fresh coroutine for the next one, and StopAllCoroutines in
            // OnDisable ends the chain.
            StartCoroutine("RandomizeInstructions");
        }
    }
}
