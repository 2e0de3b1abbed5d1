/*
 * Searches for a player by PlayFab id or display name and shows the match as a row. OnSearchButton
 * sends the text to PlayerManager. Its callback clears old rows and hides the loading popup, then
 * either instantiates a FriendSearchItem under itemsParent or shows a not-found message. ShowView
 * clears earlier results each time the tab opens.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class FriendSearchTabView : MonoBehaviour
    {
        public Transform itemsParent;
        public InputField searchInputField;
        public Text dummyText;
        [SerializeField] private GameObject friendSearchItem;
        private List<GameObject> friendSearchItemList = new List<GameObject>();

        public void ShowView()
        {
            gameObject.SetActive(true);
            ClearSearchList();
        }
        public void HideView()
        {
            gameObject.SetActive(false);
        }

        void ClearSearchList()
        {
            for (int i = 0; i < friendSearchItemList.Count; i++)
            {
                Destroy(friendSearchItemList[i]);
            }
        }

        public void OnSearchButton()
        {
            // An empty or null query does nothing: no popup and no request.
            if (!string.IsNullOrEmpty(dummyText.text))
            {
                AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING"), false, 1.5f);
                Debug.Log("Serach player by " + dummyText.text);
                PlayerManager.instance.SearchPlayerByPlayfbIdOrDisplayName(dummyText.text, (isSuccess, result) =>
                {
                    // Old rows are removed before the new one is added, so each search leaves at
                    // most one result row.
                    ClearSearchList();
                    AdditiveUIManager.instance.loadingPopup.HideView();
                    if (isSuccess)
                    {
                        var friendSearchItemLocal = Instantiate(friendSearchItem);
                        friendSearchItemLocal.transform.SetParent(itemsParent);
                        // Position and scale are reset after SetParent, which by default keeps the
                        // world transform, so the row sits at the parent's origin at unit scale.
                        friendSearchItemLocal.transform.localPosition = Vector3.zero;
                        friendSearchItemLocal.transform.localScale = new Vector3(1, 1, 1);
                        friendSearchItemLocal.GetComponent<FriendSearchItem>().SetPlayerData(result.PlayFabId,
                            PlayerManager.instance.GetPlayerRealNameByDevice(result.TitleInfo.DisplayName));
                        friendSearchItemList.Add(friendSearchItemLocal);
                    }
                    else
                    {
                        Debug.Log("No data Found");
                        AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PLAYER NOT FOUND"), false, 1.5f);
                    }
                });
            }
        }
    }
}
