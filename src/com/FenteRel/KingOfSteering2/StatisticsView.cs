using System.Collections.Generic;
using Assets.Scripts.MainUI.Data;
using DG.Tweening;
using I2.Loc;
using PlayFab.ServerModels;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// This is Statistics View Class,show the view of Statistics(Like&Playingtime).
    /// </summary>
    public partial class StatisticsView : MonoBehaviour
    {
        //Reference of Statistics Duration
        public StatisticsDuration statisticsDuration;
        //Reference of Statistics Type
        public StatisticsType statisticsType;
        //Reference of AnimationCurve
        public AnimationCurve animationCurve;
        //Reference of LikeItem Prefab
        public StatisticsItem likesItemPrefab;
        //Reference of DurationItem Prefab
        public StatisticsItem durationItemPrefab;
        //Reference of Statistics Looparea
        public LoopScrollRect LoopableScrollRect;
        [SerializeField] private GameObject likesItem, gameplayedDurationItem, alltimeItem, weeklyItem, dailyItem;
        [SerializeField] private GameObject categorySelectionItem, durationSelectionItem;
        private GameObject currentSelectionEffect;
        //Reference of bool
        private bool isCoroutineActive;
        //Refernece of LeaderboardData
        private List<PlayerLeaderboardEntry> statisticsDataList = new List<PlayerLeaderboardEntry>();


        // Method call on Show the Statistics View
        public void ShowView()
        {
            // Set the view active true
            gameObject.SetActive(true);
            // Set the StatisticsDuration with AllTime
            statisticsDuration = StatisticsDuration.AllTime;
            // Set the StatisticsType with Likes
            statisticsType = StatisticsType.Likes;
            // A slide stopped by deactivation never clears the flag, so clear it here
            isCoroutineActive = false;
            // Show the Initial  View
            InitView();
            // Show the Statistcis list
            ShowStatisticsList();
        }
        

        // Method call on Hide the Statistics View
        public void HideView()
        {
            // Set the view Active false
            gameObject.SetActive(false);
            // Show the MainView
            UIManager.Instance.mainView.ShowView();
        }

        // Get the Data from DataList by index
        public PlayerLeaderboardEntry GetDataFromDataListIndex(int idx)
        {
            // The index comes from the scroll cell, so it must be below the count last passed to
            // ShowList or this throws.
            return statisticsDataList[idx];
        }

         
        // Show the Initial View
        void InitView()
        {
            // To Set the parent of Current Selection Object
            categorySelectionItem.transform.SetParent(likesItem.transform);
            // To Set the first sibilings of Current Selection Object
            categorySelectionItem.transform.SetAsFirstSibling();
            // To Set the position of Current Selection Object
            categorySelectionItem.transform.position = likesItem.transform.position;
            // To Set the parent of AlltimeObject
            durationSelectionItem.transform.SetParent(alltimeItem.transform);
            // To Set the first sibilings of AlltimeObject
            durationSelectionItem.transform.SetAsFirstSibling();
            // To Set the position of AlltimeObject
            durationSelectionItem.transform.position = alltimeItem.transform.position;
        }

        // Method call on SetDurationSelectionAnimation
        void SetDurationSelectionAnimation(GameObject selectedDuration)
        {
            // The coroutine moves whichever effect is stored here, so it must be set before the
            // coroutine starts.
            currentSelectionEffect = durationSelectionItem;
            StartCoroutine(StartSelectionAnimation(selectedDuration));
        }

        // Method call on SetTypeSelectionAnimation
        void SetTypeSelectionAnimation(GameObject selectedType)
        {
            currentSelectionEffect = categorySelectionItem;
            StartCoroutine(StartSelectionAnimation(selectedType));
        }

        // Show the statistics list
        void ShowStatisticsList()
        {
            // Show the LoadingPopUp
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING"),false,1.5f);
            // Only one leaderboard is fetched for the current type and duration pair;
            // GetLeaderboardData fills the list when the callback fires.
            if (statisticsType == StatisticsType.Likes)
            {
                // Check the Type is AllTime
                if (statisticsDuration == StatisticsDuration.AllTime)
                {
                    // Get the Like data of AllTime
                    PlayerManager.instance.GetAlltimeLikeLeaderboard(GetLeaderboardData);
                }
                // Check the Type is Weekly
                else if (statisticsDuration == StatisticsDuration.Weekly)
                {
                    // Get the Like data of Weekly
                    PlayerManager.instance.GetWeeklyLikeLeaderboard(GetLeaderboardData);
                }
                // Check the Type is Daily
                else if (statisticsDuration == StatisticsDuration.Daily)
                {
                    // Get the Like data of Daily
                    PlayerManager.instance.GetDailyLikeLeaderboard(GetLeaderboardData);
                }
            }
            // Check the Type is PlayDuration
            else if (statisticsType == StatisticsType.PlayDuration)
            {
                // Check the Type is AllTime
                if (statisticsDuration == StatisticsDuration.AllTime)
                {
                    // Get the AllTime Playing time of Statistics
                    PlayerManager.instance.GetAlltimePlayDurationLeaderboard(GetLeaderboardData);
                }
                // Check the Type is Weekly
                else if (statisticsDuration == StatisticsDuration.Weekly)
                {
                    // Get the Weekly Playing time of Statistics
                    PlayerManager.instance.GetWeeklyPlayDurationLeaderboard(GetLeaderboardData);
                }
                // Check the Type is Daily
                else if (statisticsDuration == StatisticsDuration.Daily)
                {
                    // Get the Daily Playing time of Statistics
                    PlayerManager.instance.GetDailyPlayDurationLeaderboard(GetLeaderboardData);
                }
            }
        }

        // Get the LeaderBoard data from all the data
        void GetLeaderboardData(bool status, List<PlayerLeaderboardEntry> dataList)
        {
            // To Hide the LoadingPopUp
            AdditiveUIManager.instance.loadingPopup.HideView();
            // Check the status is true
            if (status)
            {
                // On failure the old list stays and the cells are not rebuilt. On success the
                // reference is swapped for the callback's list.
                statisticsDataList.Clear();
                //asign the data from datalist to statisticsDataList
                statisticsDataList = dataList;
                // Check the Statistcis Type is PlayDuration
                if (statisticsType == StatisticsType.PlayDuration)
                {
                    // Show the Statistics list by count and prefab
                    ShowList(statisticsDataList.Count,durationItemPrefab);
                }
                // Check the Statistcs Type is Likes
                else if (statisticsType == StatisticsType.Likes)
                {
                    // Show the Statistics list by count and prefab
                    ShowList(statisticsDataList.Count,likesItemPrefab);
                }
            }
        }


        // Show the Statistcis list by count and prefab
        void ShowList(int totalCount, StatisticsItem prefab)
        {
            // Clear the list Cell area
            LoopableScrollRect.ClearCells();
            // Set the totalcount
            LoopableScrollRect.totalCount = totalCount;
            // Set the prefab item
            LoopableScrollRect.itemPrefab = prefab.gameObject;
            // Set the prefab name
            LoopableScrollRect.prefabName = prefab.name;
            // FillCategory
            FillCategory();
        }

        // Method will Call when Fill the category
        void FillCategory()
        {
            // Refresh the loopArea
            LoopableScrollRect.RefreshCells();
            // Refill the Cells in loopArea
            LoopableScrollRect.RefillCells();
        }

        // Method call on OnClick close button
        public void OnCloseButton()
        {
            // Close the Statistics View
            HideView();
        }

        // Method call on clicking Like button 
        public void OnLikesButton()
        {
            // Type and duration changes are ignored while the selection effect is still sliding,
            // so two animations never move the same object at once.
            if (isCoroutineActive) return;
            // Set the Sttaistics type Like
            statisticsType = StatisticsType.Likes;
            // Set the Type Selection item
            SetTypeSelectionAnimation(likesItem);
            // Show the Statistics list
            ShowStatisticsList();
        }

        // Method call on clicking PlayTime button 
        public void OnPlayingDurationButton()
        {
            if (isCoroutineActive) return;
            // Set the type PlayingDuration
            statisticsType = StatisticsType.PlayDuration;
            // Set the Type Selection item
            SetTypeSelectionAnimation(gameplayedDurationItem);
            // Show the Statistics list
            ShowStatisticsList();
        }
        
        
        // Method call on clicking Daily button 
        public void OnDailyButton()
        {
            if (isCoroutineActive) return;
            // Set the Sttaistics Duration with Daily
            statisticsDuration = StatisticsDuration.Daily;
            // Set the Like Selection item
            SetDurationSelectionAnimation(dailyItem);
            // Show the Statistics list
            ShowStatisticsList();
        }

        // Method call on clicking Weekly button 
        public void OnWeeklyButton()
        {
            if (isCoroutineActive) return;
            // Set the Sttaistics Duration with Weekly
            statisticsDuration = StatisticsDuration.Weekly;
            // Set the Like Selection item
            SetDurationSelectionAnimation(weeklyItem);
            // Show the Statistics list
            ShowStatisticsList();
        }

        // Method call on clicking Alltime button 
        public void OnAllTimeButton()
        {
            if (isCoroutineActive) return;
            // Set the Sttaistics Duration with AllTime
            statisticsDuration = StatisticsDuration.AllTime;
            // Set the Like Selection item
            SetDurationSelectionAnimation(alltimeItem);
            // Show the Statistics list
            ShowStatisticsList();
        }
        
        // Start the Selection animation by by selectedObject
        System.Collections.IEnumerator StartSelectionAnimation(GameObject selectedObject)
        {
            // Blocks the button handlers until the slide ends. The flag is only cleared at the
            // end, so if the coroutine is stopped partway the buttons stay blocked until ShowView.
            isCoroutineActive = true;
            float i = 0;
            // At rate 2 the slide covers i from 0 to 1 in about half a second, whatever the frame
            // rate.
            float rate = 2f;
            Vector3 originalPosition = currentSelectionEffect.transform.position;
            Vector3 targetPosition = selectedObject.transform.position;
            // When moving down, the effect is reparented first so it draws under the target during
            // the slide. When moving up, it is reparented only after the slide.
            if (currentSelectionEffect.transform.position.y > selectedObject.transform.position.y)
            {
                currentSelectionEffect.transform.SetParent(selectedObject.transform);
                currentSelectionEffect.transform.SetAsFirstSibling();
            }
        

            while (i < 1)
            {
                // i can pass 1 on the last frame, so the curve is evaluated slightly past its end
                // once.
                i += Time.deltaTime * rate;
                currentSelectionEffect.transform.position = Vector3.Lerp(originalPosition, targetPosition,
                    animationCurve.Evaluate(i));
                yield return null;
            }
            // Reparenting and putting it first keeps the highlight behind the selected item's
            // other children.
            currentSelectionEffect.transform.SetParent(selectedObject.transform);
            currentSelectionEffect.transform.SetAsFirstSibling();
            isCoroutineActive = false;
        }
    }
}
