/*
 * Displays the local player's received likes and coin gifts in a recycling scroll list, and lets
 * the player collect gifts one at a time, all at once, or while gifting back. RewardView parses
 * the LikesRecord or FreeGiftRecord JSON from local user data into userLikesList or goldGiftList,
 * sets rewardType, and sizes the scroll list to that count. Each RewardItem cell reads the list
 * and type back from the RewardView held by the profile view to fill itself by index. After a
 * collect succeeds, coins are added locally and OnCoinsButton re-reads the record to rebuild the
 * list.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// One row of the reward list; keeps the row's player id and name for the profile and collect
    /// buttons.
    /// </summary>
    public class RewardItem : MonoBehaviour
    {
        public Text playerIdText;
        public Text playerNameText;
        public Text playerRewardText;

        private string playerId;
        private string playerName;

        public void SetLikesPlayerData(UserLike info)
        {
            playerId = info.PId;
            playerName = info.PName;
            playerIdText.text = playerId;
            playerNameText.text = LocalizationManager.ApplyRTLfix(playerName);
        }

        public void SetRewardsPLayerData(GoldGift info)
        {
            playerId = info.PId;
            playerName = info.userName;
            playerIdText.text = playerId;
            playerNameText.text = LocalizationManager.ApplyRTLfix(playerName);
            playerRewardText.text = info.goldCount.ToString();
        }

        /// <summary>
        /// Fills the row for idx from the list that matches the current rewardType; idx stays
        /// within that list because ShowList sets the scroll count to its length.
        /// </summary>
        public void ScrollCellIndex(int idx)
        {
            if (UIManager.Instance.playerProfileView.rewardView.rewardType == RewardsTypes.Likes)
            {
                SetLikesPlayerData(UIManager.Instance.playerProfileView.rewardView.userLikesList[idx]);
            }
            else if (UIManager.Instance.playerProfileView.rewardView.rewardType == RewardsTypes.Coins)
            {
                SetRewardsPLayerData(UIManager.Instance.playerProfileView.rewardView.goldGiftList[idx]);
            }
        }

        /// <summary>
        /// Opens the row's player; going back from there reopens the local player's profile, whose
        /// own back action shows the main view.
        /// </summary>
        public void OnProfileButton()
        {
            UIManager.Instance.playerProfileView.ShowProfilebyId(playerId, playerName, ProfileViewBackButtonAction);
        }

        private void ProfileViewBackButtonAction()
        {
            UIManager.Instance.playerProfileView.ShowMyProfile(UIManager.Instance.mainView.ShowView);
        }


        /// <summary>
        /// On success credits giftCoinsPerPlayer coins locally without waiting on the currency
        /// callback, then rebuilds the gift list from the record.
        /// </summary>
        public void OnCollectCoins()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING"));
            PlayerManager.instance.CollectGiftFromFriend(playerId, (isSuccess) =>
            {
                if (isSuccess)
                {
                    DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin,
                        (int) DataManager.Instance.gameSettings.giftCoinsPerPlayer,
                        ((isCoinSuccess, updatedAmount) => { }), false);

                    UIManager.Instance.playerProfileView.rewardView.OnCoinsButton();
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(
                        LocalizationManager.GetTermTranslation("FAILED TO COLLECT GIFT"));
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
            });
        }

        public void OnCollectAndGiftBackButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING"));
            PlayerManager.instance.CollectGiftFromFriend(playerId, (isSuccess) =>
            {
                // The gift back is sent before the collect result is checked, so it goes out even
                // when collecting failed.
                UIManager.Instance.playerProfileView.SendGiftToUser(playerId);
                if (isSuccess)
                {
                    DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin,
                        (int) DataManager.Instance.gameSettings.giftCoinsPerPlayer,
                        ((isCoinSuccess, updatedAmount) => { }), false);

                    UIManager.Instance.playerProfileView.rewardView.OnCoinsButton();
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(
                        LocalizationManager.GetTermTranslation("FAILED TO COLLECT GIFT"));
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
            });
        }
    }

    public partial class RewardView : MonoBehaviour
    {
        /// <summary>
        /// Selects which list the cells read from; OnLikesButton and OnCoinsButton set it before
        /// the list is built.
        /// </summary>
        public RewardsTypes rewardType;

        public RewardItem LikesRewardPrefab;
        public RewardItem CoinsRewardPrefab;
        public LoopScrollRect LoopableScrollRect;
        public Text titleText;
        public Text giftBadgeCountText;
        [SerializeField] private GameObject giftBadgeGo;
        [SerializeField] private GameObject CollectAllButton;

        /// <summary>
        /// Read by RewardItem cells by index; replaced, not appended to, on each rebuild.
        /// </summary>
        public List<UserLike> userLikesList = new List<UserLike>();
        public List<GoldGift> goldGiftList = new List<GoldGift>();

        public void ShowLikesView()
        {
            gameObject.SetActive(true);
            OnLikesButton();
            UpdateBadgeData();
        }

        public void ShowCoinsView()
        {
            gameObject.SetActive(true);
            OnCoinsButton();
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the scroll list to totalCount cells of the given prefab and redraws; a count of 0
        /// leaves it empty.
        /// </summary>
        void ShowList(int totalCount, RewardItem prefab)
        {
            LoopableScrollRect.ClearCells();
            LoopableScrollRect.totalCount = totalCount;
            LoopableScrollRect.itemPrefab = prefab.gameObject;
            LoopableScrollRect.prefabName = prefab.name;
            FillCategory();
        }


        private void FillCategory()
        {
            LoopableScrollRect.RefreshCells();
            LoopableScrollRect.RefillCells();
        }

        /// <summary>
        /// One id per gift with duplicates kept; empty when there are no gifts.
        /// </summary>
        private List<string> GetFriendPlayfabIdList()
        {
            List<string> idList = new List<string>();
            if (goldGiftList.Count > 0)
            {
                foreach (var gift in goldGiftList)
                {
                    idList.Add(gift.PId);
                }
            }

            return idList;
        }

        /// <summary>
        /// Loads goldGiftList from FreeGiftRecord and shows the badge with its count when the list
        /// is not empty; used when the likes view opens so the gift count is current there too.
        /// </summary>
        private void UpdateBadgeData()
        {
            goldGiftList = new List<GoldGift>();

            if (PlayfabManager.Instance.userDataRecords.ContainsKey("FreeGiftRecord")
                && !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["FreeGiftRecord"].Value))
            {
                goldGiftList =
                    JsonConvert.DeserializeObject<List<GoldGift>>(PlayfabManager.Instance.userDataRecords["FreeGiftRecord"]
                        .Value);
            }

            if (goldGiftList.Count > 0)
            {
                giftBadgeGo.SetActive(true);
                giftBadgeCountText.text = goldGiftList.Count.ToString();
            }
        }

        /// <summary>
        /// Refreshes the profile view's badge first, since gifts may have been collected here.
        /// </summary>
        public void OnCloseButton()
        {
            UIManager.Instance.playerProfileView.UpdateBadgeData();
            HideView();
        }

        public void OnLikesButton()
        {
            titleText.text = LocalizationManager.GetTermTranslation("LIKES");
            rewardType = RewardsTypes.Likes;
            CollectAllButton.SetActive(false);
            userLikesList = new List<UserLike>();

            // A missing or empty LikesRecord leaves the list empty, so no rows are shown.
            if (PlayfabManager.Instance.userDataRecords.ContainsKey("LikesRecord")
                && !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["LikesRecord"].Value))
            {
                userLikesList =
                    JsonConvert.DeserializeObject<List<UserLike>>(PlayfabManager.Instance.userDataRecords["LikesRecord"]
                        .Value);
            }

            Debug.Log("Total Likes : " + userLikesList.Count);
            ShowList(userLikesList.Count, LikesRewardPrefab);
        }

        public void OnCoinsButton()
        {
            titleText.text = LocalizationManager.GetTermTranslation("GIFTS");
            rewardType = RewardsTypes.Coins;
            CollectAllButton.SetActive(true);
            goldGiftList = new List<GoldGift>();

            if (PlayfabManager.Instance.userDataRecords.ContainsKey("FreeGiftRecord")
                && !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["FreeGiftRecord"].Value))
            {
                goldGiftList =
                    JsonConvert.DeserializeObject<List<GoldGift>>(PlayfabManager.Instance.userDataRecords["FreeGiftRecord"]
                        .Value);
            }

            Debug.Log("Total goldGiftList : " + goldGiftList.Count);

            giftBadgeGo.SetActive(false);
            if (goldGiftList.Count > 0)
            {
                giftBadgeGo.SetActive(true);
                giftBadgeCountText.text = goldGiftList.Count.ToString();
            }

            // Overrides the earlier SetActive(true): the collect-all button shows only with more
            // than one gift, so it is hidden for 1 gift and shown for 3.
            CollectAllButton.SetActive(goldGiftList.Count > 1);

            ShowList(goldGiftList.Count, CoinsRewardPrefab);
        }

        /// <summary>
        /// Collects every listed gift in one request and credits idList.Count times
        /// giftCoinsPerPlayer coins; 3 gifts at 50 coins each add 150. An empty list returns
        /// without a request.
        /// </summary>
        public void OnCollectAllRewards()
        {
            if (goldGiftList.Count <= 0)
                return;

            // Captured before the request so the credited amount matches the number of ids sent.
            List<string> idList = GetFriendPlayfabIdList();
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING"));
            PlayerManager.instance.CollectAllGiftFromFriends(GetFriendPlayfabIdList(), (collectStat) =>
            {
                if (collectStat)
                {
                    Debug.Log("Collected successfully");
                    DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin,
                        idList.Count * (int) DataManager.Instance.gameSettings.giftCoinsPerPlayer,
                        ((isSuccess, updatedAmount) => { }), false);

                    OnCoinsButton();
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(
                        LocalizationManager.GetTermTranslation("FAILED TO COLLECT GIFT"));
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
            });
        }
    }
}
