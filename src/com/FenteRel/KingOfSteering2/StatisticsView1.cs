/*
 * Slides a highlight between buttons in a two-row statistics selector. Each SelectionEffect holds
 * one row's highlight object, the buttons it can sit under, and the curve for its slide. Each
 * public category method picks a button index and a row, then starts EffectAnimation. That
 * coroutine reparents the highlight under the chosen button and moves it from its old world
 * position to the button's position. While a slide runs, isCoroutineActive makes every click do
 * nothing.
 */
using System.Collections;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    [System.Serializable]
    public partial class SelectionEffect
    {
        /// <summary>
        /// The curve is sampled with the slide's progress, and its output is the Lerp weight.
        /// </summary>
        public AnimationCurve AnimationCurve;
        /// <summary>
        /// Row 1 is used with type indices up to 3, so its list needs at least four buttons; row 0
        /// needs three.
        /// </summary>
        public Transform[] childList;
        public GameObject SelectionEffectObject;
    }
    public partial class StatisticsView1 : MonoBehaviour
    {
        public SelectionEffect[] selectionEffectList;
        public int currentstatisticsTypeIndex;
        public int currentstatisticsEffectIndex;
        bool isCoroutineActive;
        GameObject currentSelectionEffect;
        public void AllCategorySelected()
        {
            // The type index is set before the row index because EffectAnimation reads both when
            // it starts.
            OnStatisticsTypeSelected(0);
            OnSelectionEffectIndexClicked(0);
        }

        public void WeeklyCategorySelected()
        {
            OnStatisticsTypeSelected(1);
            OnSelectionEffectIndexClicked(0);
        }

        public void DailyCategorySelected()
        {
            OnStatisticsTypeSelected(2);
            OnSelectionEffectIndexClicked(0);
        }

        public void DonationCategorySelected()
        {
            OnStatisticsTypeSelected(0);
            OnSelectionEffectIndexClicked(1);
        }

        public void LikesCategorySelected()
        {
            OnStatisticsTypeSelected(1);
            OnSelectionEffectIndexClicked(1);
        }

        public void WinCategorySelected()
        {
            OnStatisticsTypeSelected(2);
            OnSelectionEffectIndexClicked(1);
        }

        public void XPCategorySelected()
        {
            OnStatisticsTypeSelected(3);
            OnSelectionEffectIndexClicked(1);
        }
        void OnStatisticsTypeSelected(int selectedButtonIndex)
        {
            // During a slide this type change is dropped too, so the two indices stay matched to
            // the slide in progress.
            if (!isCoroutineActive)
            {
                currentstatisticsTypeIndex = selectedButtonIndex;
            }
        }

        void OnSelectionEffectIndexClicked(int selectedEffectIndex)
        {
            if (!isCoroutineActive)
            {
                currentstatisticsEffectIndex = selectedEffectIndex;
                currentSelectionEffect = selectionEffectList[selectedEffectIndex].SelectionEffectObject;
                // StartCoroutine runs EffectAnimation up to its first yield right away, so the
                // flag is already set when this returns. A second click in the same frame is
                // therefore ignored.
                StartCoroutine(EffectAnimation());
            }
        }
        IEnumerator EffectAnimation()
        {
            isCoroutineActive = true;
            yield return null;

            float duration = 0;
            float speed = 2;

            Vector3 tempScenarioCurrentPosition = currentSelectionEffect.transform.position;
            Vector3 tempScenarioTargetPosition = selectionEffectList[currentstatisticsEffectIndex].childList[currentstatisticsTypeIndex].transform.position;
            // SetParent keeps the world position by default, so the slide starts from where the
            // highlight was last shown.
            currentSelectionEffect.transform.SetParent(selectionEffectList[currentstatisticsEffectIndex].childList[currentstatisticsTypeIndex]);
            currentSelectionEffect.transform.SetAsFirstSibling();
            int evaluateIndex = currentstatisticsEffectIndex;
            // Moving the chosen button to the end of its siblings makes it draw above them in the
            // UI.
            selectionEffectList[currentstatisticsEffectIndex].childList[currentstatisticsTypeIndex].SetAsLastSibling();
            while (duration < 1)
            {
                duration += Time.deltaTime * speed;
                // Example: at speed 2, after about a quarter second the weight is the curve's
                // value at 0.5.
                currentSelectionEffect.transform.position = Vector3.Lerp(tempScenarioCurrentPosition, tempScenarioTargetPosition, selectionEffectList[evaluateIndex].AnimationCurve.Evaluate(duration));
                yield return null;
            }
            // If the GameObject is disabled mid-slide, its coroutines stop and this line never
            // runs, leaving every later click ignored.
            isCoroutineActive = false;
        }
    }
}
