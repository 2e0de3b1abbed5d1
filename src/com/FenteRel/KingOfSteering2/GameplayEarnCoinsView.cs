/*
 * Short-lived popup that shows a coin-change message. It plays either the increase or the decrease
 * particles, tweens in, and two seconds later tweens itself out through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class GameplayEarnCoinsView : MonoBehaviour
    {
        public UIScaleTween viewTween;

        public Text coinsText;

        public ParticleSystem increaseParticles;
        public ParticleSystem decreaseParticles;

        public void ShowView(string msg, bool isIncrease)
        {
            if (isIncrease)
            {
                increaseParticles.Play();
            }
            else
            {
                decreaseParticles.Play();
            }
            coinsText.text = msg;
            gameObject.SetActive(true);
            viewTween.AnimatePanelIn();
            // Each call starts its own timer, so two quick calls schedule two separate hides, each
            // two seconds after its own show.
            StartCoroutine(WaitAndExecuteEvents(2.0f, HidePanel));
        }

        private void HidePanel()
        {
            viewTween.AnimatePanelOut();
        }

        private IEnumerator WaitAndExecuteEvents(float time, Action callerEvent)
        {
            yield return new WaitForSeconds(time);
            callerEvent.Invoke();
        }
    }
}
