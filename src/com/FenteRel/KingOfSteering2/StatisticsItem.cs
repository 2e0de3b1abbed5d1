using System;
using Assets.Scripts.MainUI.Data.DataModels;
using I2.Loc;
using PlayFab.ServerModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// This is Statistics Item Class,set the data of Statistics.
    /// </summary>
    public class StatisticsItem : MonoBehaviour
    {
        // Reference of Prefab Value Text
        public Text valueText;
        // Reference of Prefab PlayerName Text
        public Text playerNameText;
        // Reference of Prefab PlayerRank Text
        public Text playerRankText;
        // Reference of PlayDuration Bool (True)
        public bool isPlayDurationItem;
        /// <summary>
        /// Held so the profile button can open this row's player after the row is reused for
        /// another index.
        /// </summary>
        private string thisPlayerId;
        private string thisPlayerName;

        // Set the data of Statistcis (PlayerDetails)
        void SetPlayerData(string playerId, string playerName, int playerRank, int playerValue)
        {
            // Set the PlayerID of Statistics
            thisPlayerId = playerId;
            // Set the PlayerName of Statistics
            thisPlayerName = playerName;
            // Set the PlayerValue of Statistics
            valueText.text = isPlayDurationItem ? GetPlayDurationString(playerValue) : playerValue.ToString();
            // Set the PlayerRealName of Statistics 
            playerNameText.text = LocalizationManager.ApplyRTLfix(playerName);
            // Set the PlayerRank of Statistics
            playerRankText.text = playerRank.ToString();
    
        }

        // Get the PlayDuration String by durationInMin
        string GetPlayDurationString(int durationInMin)
        {
            Debug.Log("GetPlayDurationString : " + durationInMin);

            // TimeSpan splits the minutes into days, hours and minutes; only the largest non-zero
            // unit is shown, so 1500 minutes becomes 1 day and the leftover hours are dropped.
            TimeSpan timeSpan = TimeSpan.FromMinutes(durationInMin);
            //default to minutes
            int value = durationInMin > 0 ? durationInMin : 0;
            string unit = LocalizationManager.GetTermTranslation("MINUTES");

            // Days win over hours: 1500 minutes gives Days 1 and Hours 1, and only "1 DAYS" is
            // shown. With no days or hours the value stays in minutes, and a negative value shows
            // as 0.
            if (timeSpan.Days > 0)
            {
                //display days
                value = timeSpan.Days;
                unit = LocalizationManager.GetTermTranslation("DAYS");
            }
            else if (timeSpan.Hours > 0)
            {
                //display hours
                value = timeSpan.Hours;
                unit = LocalizationManager.GetTermTranslation("HOURS");
            }

            // English puts the number before the unit; every other language puts the unit first,
            // to suit right-to-left order.
            if (LocalizationManager.CurrentLanguageCode.Equals("en"))
            {
                return $"{value} {unit}";
            }
            return $"{unit} {value}";

        }

        // Change the Category Item by index
        public void ScrollCellIndex(int idx)
        {
            // Get the data
            PlayerLeaderboardEntry mine = UIManager.Instance.leaderboardView.GetDataFromDataListIndex(idx);
            // Set the Category Item
            SetPlayerData(mine.PlayFabId, PlayerManager.instance.GetPlayerRealNameByDevice(mine.DisplayName),
                mine.Position + 1, mine.StatValue);
        }

        // Method call on OnClick profile button
        public void OnProfileButton()
        {
            // Show the player profile data by PlayerID&Name
            UIManager.Instance.playerProfileView.ShowProfilebyId(thisPlayerId,thisPlayerName);
        }
    }
}
