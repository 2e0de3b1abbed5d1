/*
 * Snaps a horizontal scroll list so a chosen item lines up with a focus marker. Starting a drag
 * stops any pending velocity wait and any running snap, and re-enables input. Ending a drag starts
 * a wait for the ScrollRect to stop, then snaps to the item nearest the focus point. Only one snap
 * runs at a time, tracked in moveTotheFocusedArea. While it runs, a blocking object is shown and
 * further snap requests are ignored; the snap clears the handle itself when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
namespace com.FenteRel.KingOfSteering2
{
    public partial class SnapScrollView : MonoBehaviour
    {
        public ScrollRect userScrollRect;
        public Vector2 thresholdVelocity = Vector2.one * 0.1f;
        [SerializeField] private List<GameObject> allItems;
        [SerializeField] private GameObject focusPoint, blockInputObject;
        bool isFintgerOnScreen;

        //Focus item index
        int focusedObjectIndex;
        //Nearest item index to the "middle point"
        int nearestObjectIndex;
        //IEnumerator state
        Coroutine moveTotheFocusedArea;
        Coroutine velocityCheckRoutine;

        public void ShowView()
        {
            // Index 0 is the first item. If a snap is already running, this call does nothing.
            SetTotheSelected(0);
        }
        public void AddItem(GameObject item)
        {
            allItems.Add(item);
        }

        public void OnButtonSelected(int selectedIndex)
        {
            SetTotheSelected(selectedIndex);
        }

        //If finger on the scroll rect area
        public void FingerDragStartScreen()
        {
            isFintgerOnScreen = true;

            //Stop all procedure
            if (velocityCheckRoutine != null)
            {
                // StopCoroutine skips the rest of the routine, so the handle is nulled here. A
                // stale non-null handle would make every later snap request be ignored.
                StopCoroutine(velocityCheckRoutine);
                velocityCheckRoutine = null;
            }
            if (moveTotheFocusedArea != null)
            {
                StopCoroutine(moveTotheFocusedArea);
                moveTotheFocusedArea = null;
            }

            //Resume input
            ResumeInput();
        }
        public void FingerDragEndScreen()
        {
            isFintgerOnScreen = false;
            velocityCheckRoutine = StartCoroutine(TriggerWhenTheVeclocityIsLowerThanTHreshold());
        }

        //Set the near item to the "middle point"
        public void SetTotheNearestItem()
        {
            // While a snap runs, the request is dropped rather than queued.
            if (moveTotheFocusedArea == null)
            {
                FindNearestItem();

                focusedObjectIndex = nearestObjectIndex;
                moveTotheFocusedArea = StartCoroutine(MoveContentToFocusArea());
            }
        }

        public void SetTotheSelected(int selectedIndex)
        {
            if (moveTotheFocusedArea == null)
            {
                focusedObjectIndex = selectedIndex;

                moveTotheFocusedArea = StartCoroutine(MoveContentToFocusArea());
            }
        }

        public bool CheckVelocitytoSetContent()
        {
            // Only an exactly zero velocity counts as stopped; any nonzero component keeps the
            // wait going.
            if (userScrollRect.velocity != Vector2.zero)
            {
                return false;
            }

            return true;
        }

        //To prevent user from modifying the state
        public void BlockInput()
        {
            blockInputObject.SetActive(true);
        }

        public void ResumeInput()
        {
            blockInputObject.SetActive(false);
        }

        public void FindNearestItem()
        {
            // At least one item is needed, since allItems[0] is read unconditionally. The
            // comparison is strict, so on a tie the lower index wins.
            float distance = Vector3.Distance(allItems[0].transform.position, focusPoint.transform.position);
            int tempNearestObjectIndex = 0;

            for (int j = 1; j < allItems.Count; j++)
            {
                if (Mathf.Abs(Vector3.Distance(allItems[j].transform.position, focusPoint.transform.position)) < Mathf.Abs(distance))
                {
                    distance = Vector3.Distance(allItems[j].transform.position, focusPoint.transform.position);
                    tempNearestObjectIndex = j;
                }
            }

            nearestObjectIndex = tempNearestObjectIndex;
        }
        private IEnumerator MoveContentToFocusArea()
        {
            BlockInput();
            float duration = 0;
            float speed = 2;

            // Only the x part of this offset is applied. Example: focus at x 400 and item at x 520
            // give -120, moving content from x 1000 to 880.
            Vector3 tempFocusProjectTransform = focusPoint.transform.position - allItems[focusedObjectIndex].transform.position;
            Vector3 tempSnapCurrentPosition = userScrollRect.content.position;
            Vector3 tempSnapTargetPosition = tempSnapCurrentPosition + (Vector3.right * (tempFocusProjectTransform.x));
            // With speed 2 the move takes about half a second. The last step may push duration
            // past 1, but Vector3.Lerp clamps it, so content ends exactly on target.
            while (duration < 1)
            {
                duration += Time.deltaTime * speed;
                userScrollRect.content.position = Vector3.Lerp(tempSnapCurrentPosition, tempSnapTargetPosition, duration);
                yield return null;
            }
            ResumeInput();
            // Clearing the handle is what lets the next snap request start.
            moveTotheFocusedArea = null;
        }

        IEnumerator TriggerWhenTheVeclocityIsLowerThanTHreshold()
        {
            // The velocity is checked once per frame until it reaches zero.
            while (!CheckVelocitytoSetContent())
            {
                yield return null;
            }

            SetTotheNearestItem();
        }

    }
}
