/*
 * Builds a horizontal carousel of promo cards each time the object is enabled and destroys the
 * cards when it is disabled. At the end of the frame, every promo in
 * ContentManager.Instance.allPromo whose CanUsePromo returns true gets a PromoItem instance added
 * to the scroll snap, and then every card is shown. The selected page index is kept in step by the
 * next and previous buttons and, after a one-second delay, by the scroll snap's own events. That
 * index decides which navigation buttons are visible.
 */
using System.Collections;
using System.Collections.Generic;
using Playfab;
using PlayFab.ClientModels;
using PlayFab.DataModels;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PromoShopView : MonoBehaviour
    {
        public CustomHorizontalScrollsnap horizontalScrollSnap;
        /// <summary>
        /// Holds only the cards that SetPromoItems creates; ClearOldItems destroys them and empties
        /// the list on disable.
        /// </summary>
        public List<PromoItem> promoItemList=new List<PromoItem>();
        public Transform promoContainer;
        [SerializeField] private GameObject promoItemPrefab;
        [SerializeField] private GameObject nextButton, previousButton;
        /// <summary>
        /// Page index of the card on screen, reset to 0 each time the cards are shown.
        /// </summary>
        private int selectedPageIndex = 0;
        private void OnEnable()
        {
            StartCoroutine("WaitAndLoadPromoItems");
        }

        private void OnDisable()
        {
            ClearOldItems();
        }

        void SetPromoItems()
        {
            for (int i = 0; i < ContentManager.Instance.allPromo.Count; i++)
            {
                if (ContentManager.Instance.allPromo[i].CanUsePromo())
                {
                    var promoGo = Instantiate(promoItemPrefab);
                    promoGo.transform.localScale = Vector3.one;
                    horizontalScrollSnap.AddChild(promoGo);
                    PromoItem promoItem = promoGo.GetComponent<PromoItem>();
                    promoItemList.Add(promoItem);
                    // The record is attached here, before ShowPromoItems runs, because
                    // PromoItem.ShowView needs it to pick the card layout.
                    promoItem.SetPromoDetail(ContentManager.Instance.allPromo[i]);
                }
            }
            
            ShowPromoItems();

            StartCoroutine("WaitAndAddScrollSnapListener");
        }

        void ShowPromoItems()
        {
            selectedPageIndex = 0;
            SetNavigationButtonStat();
            for (int i = 0; i < promoItemList.Count; i++)
            {
                promoItemList[i].ShowView();
            }
        }
        void ClearOldItems()
        {
            int length = promoItemList.Count;
            for (int i = 0; i < length; i++)
            {
                Destroy(promoItemList[i].gameObject);
            }
            promoItemList.Clear();
        }
        
        private void SetNavigationButtonStat()
        {
            // With three cards, page 0 shows only the next button and page 2 shows only the
            // previous button; with no cards, Count - 1 is -1, so both buttons stay hidden.
            nextButton.SetActive(selectedPageIndex < promoItemList.Count-1);
            previousButton.SetActive(selectedPageIndex > 0);
        }
        
        public void OnNextButton()
        {
            // There is no bounds check here. The next button is hidden on the last page and the
            // previous button on the first, which keeps the index within the cards.
            selectedPageIndex++;
            horizontalScrollSnap.GoToScreen(selectedPageIndex);
            SetNavigationButtonStat();
        }
        public void OnPreviousButton()
        {
            selectedPageIndex--;
            horizontalScrollSnap.GoToScreen(selectedPageIndex);
            SetNavigationButtonStat();

        }

        public void OnSelectionPageChangedEvent(int promoIndex)
        {                
            selectedPageIndex = promoIndex;
            SetNavigationButtonStat();

        }

        public void OnSelectionChangeEndEvent(int promoIndex)
        {
            selectedPageIndex = promoIndex;
            SetNavigationButtonStat();

        }
        IEnumerator WaitAndAddScrollSnapListener()
        {
            yield return new WaitForSeconds(1f);
            // Listeners are added one second after the cards are built, so swiping before then
            // does not update the buttons.
            horizontalScrollSnap.OnSelectionChangeEndEvent.AddListener(OnSelectionChangeEndEvent);
            horizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(OnSelectionPageChangedEvent);

        }

        IEnumerator WaitAndLoadPromoItems()
        {
            // Waits for the end of the enabling frame before reading ContentManager's promo list.
            yield return new WaitForEndOfFrame();
            SetPromoItems();
        }
    }
}
