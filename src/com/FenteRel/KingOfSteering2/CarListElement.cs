/*
 * One entry of a car selection list. SetConfig stores its index, car id, name and a selection
 * callback, then loads the icon from a Resources texture named after the car. A click reports the
 * entry's index, not its car id, to the callback. Select and DeSelect only drive the selection
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2 {
    public class CarListElement : MonoBehaviour {
        public int itemIndex;
        public int carId;
        public string carName;
        public RawImage itemIcon;
        public SelectableAnimation selectableAnimation;
        public AspectRatioFitter m_AspectRatioFitter;
        private System.Action<int> onSelectAction;

        void Awake() {
        }

        public void SetConfig(int itemIndex, int carId, string carName, System.Action<int> onSelectItem) {
            this.carId = carId;
            this.itemIndex = itemIndex;
            this.carName = carName;
            onSelectAction = onSelectItem;
            StartCoroutine("LoadCarItemPreviewTexture");
        }

        public void Select() {
            selectableAnimation.OnSelect();
        }

        public void DeSelect() {
            selectableAnimation.OnDeselect();
        }

        /// <summary>
        /// SetConfig must run first, because onSelectAction is only assigned there.
        /// </summary>
        public void OnClickItem() {
            onSelectAction.Invoke(itemIndex);
        }

        IEnumerator LoadCarItemPreviewTexture() {
            yield return new WaitForEndOfFrame();
            // A missing texture leaves the current icon in place and only logs the car name.
            Texture2D carTexture = (Resources.Load("Car Render/" + carName)) as Texture2D;
            if (carTexture != null) {
                itemIcon.texture = carTexture;
            }
            else
                Debug.Log("Car Texture Not Found :" + carName + ":");
        }
    }
}
