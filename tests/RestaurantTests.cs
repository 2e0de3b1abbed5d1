/*
 * One fact plays a match in a self-made City room, leaves the car, uses the ATM and confirms, then
 * sits at a restaurant chair, orders Mandi from the waiter's menu and stands up, checking the
 * character's positions, the PlayFab KC balance and how long the dish object lasts.
 */
using com.FenteRel.KingOfSteering2;
using FenteRel.CharacterController;
using PlayFab;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RestaurantTests
    {
        [Fact]
        public void J29_SitsCallsTheWaiterOrdersAndStandsUp()
        {
            Play.Start();
            Play.Login();
            // The same menu path as the multiplayer lobby, then the match start, leaving the car,
            // and a goto that moves the networked character to the ATM before the confirmation.
            Play.Run("press MainView.OnPlayClick", "press GameModeView.OnMultiplayer", "press EnvironmentSelectionView.OnSelectDriftModes",
                "press DriftModeSelectionView.OnSelectDriftMode 0", "wait 1", "press EnvironmentSelectionView.OnWetherSystem 1", "press EnvironmentSelectionView.OnCitySelect",
                "press RegistrationView.OnGuestLogin", "wait 2", "press CreateJoinGameView.OnCreateGame", "type nameText Room1", "press GameNameView.OnCreateClicked", "wait 2",
                "press GameStatView.OnStartGame", "wait 3", "press GameplayView.OnToggleDrivingMode", "wait 3",
                "goto John_Opsive_Network(Clone) ATM", "wait 1", "press ConfirmationView.OnPossitiveReply", "wait 3");
            var me = MultiplayerGameManager.Instance.networkCharacter;
            // Standing at the chair must activate the sit button.
            Assert.Contains("sitButton (active)", Play.Run("goto John_Opsive_Network(Clone) Chair", "wait 1", "show sitButton"));
            Play.Run("press GameplayView.OnSitButton", "wait 2");
            Assert.True(me.GetComponent<SitOnChair>().isPlayerSitOnChair);
            // Sitting snaps the character to the seat at (-40, 0, 31).
            Assert.Equal(new Vector3(-40, 0, 31), me.transform.position);

            // The waiter gets 8 seconds before the menu must list Mandi.
            var menu = Play.Run("click CallWaiterButton", "wait 8", "show restaurantView");
            Assert.Contains("itemNameText: Mandi", menu);
            Assert.Contains("DO_YOU_WANT_TO_PURCHASEMandi ?", Play.Run("press RestaurantUIItem.OnSelectItem", "press RestaurantSelectedItemView.OnBuyItem", "show confirmationView"));
            Assert.Contains("PURCHASE_SUCCESS", Play.Run("press ConfirmationView.OnPossitiveReply", "wait 2", "show informationView"));
            // After the purchase the account's KC currency on the in-process PlayFab server is
            // 300.
            Assert.Equal(300, PlayFabServer.Find(PlayfabManager.Instance.PlayfabID).Currency["KC"]);
            // The dish appears at (-40, 0.8, 32), one unit on in z from the seat and 0.8 up.
            Assert.Equal(new Vector3(-40, 0.8f, 32), GameObject.Find("Mandi(Clone)").transform.position);

            Assert.Contains("standUpFromChairButton (inactive)", Play.Run("press GameplayView.OnStandUpFromChair", "wait 2", "show standUpFromChairButton"));
            // (-40, 0, 30) lies one unit back in z from the seat at (-40, 0, 31), and the
            // character must end within 0.05 of it.
            Assert.InRange(Vector3.Distance(new Vector3(-40, 0, 30), me.transform.position), 0, 0.05f); // back where the player sat down from
            Assert.False(me.GetComponent<StandUpFromChair>().IsActive);
            Play.Run("wait 30");
            // Within 30 seconds the dish object is removed.
            Assert.Null(GameObject.Find("Mandi(Clone)"));
        }
    }
}
