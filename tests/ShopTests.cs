/*
 * xUnit facts exercise the garage's shop, promos, settings, login and account linking through
 * Play's commands, reading coins and keys from DataManager, the message view's text and the
 * accounts kept by the in-process PlayFab server. Garage clears GAME_PLAYER_ID, starts afresh,
 * logs in as a guest and makes sure the top bar is shown. GAME_HOSTS and GAME_PLAYER_ID are
 * process-wide, so each fact sets them only around the commands that need them and clears them
 * after; UnityPurchasing.TestPurchaseResult is put back to PaymentDeclined, the answer the other
 * facts' purchases meet.
 */
using System;
using System.IO;
using com.FenteRel.KingOfSteering2;
using I2.Loc;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        static long Coins => DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin);
        static long Keys => DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Key);
        /// <summary>
        /// Text of the shared message view, where the shop's results and refusals appear.
        /// </summary>
        static string Message => AdditiveUIManager.instance.messageView.messageText.text;

        /// <summary>A guest in the garage, whose main view shows the top bar.</summary>
        static void Garage()
        {
            // Cleared so that no id set by another fact reaches this start.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            Play.Start();
            Play.Login();
            TopBar();
        }

        /// <summary>The garage's main view shows the top bar when enabled; while the garage scene cannot enable it yet, show it as MainView.OnEnable does.</summary>
        static void TopBar()
        {
            // Only an inactive bar is shown, so a visible bar is left alone.
            if (!AdditiveUIManager.instance.topBarView.gameObject.activeSelf) AdditiveUIManager.instance.topBarView.ShowPanel();
        }

        [Fact]
        public void J41_StoreAnswersUnpaidSoNothingIsGrantedAndRestoreIsRefused()
        {
            Garage();
            // Buying gold_5000 meets the store's PaymentDeclined answer, and restoring purchases
            // is refused.
            var output = Play.Run("press TopBarView.OnAddCoinClick", "click gold_5000", "wait 2", "press InAppView.OnRestoreIAP", "wait 2");
            Assert.Contains("PurchaseFailureReason: PaymentDeclined", output);
            Assert.Equal("PURCHASE_FAILED", Message);
            // A declined payment grants no coins.
            Assert.Equal(0, Coins);
            Assert.Contains("RestorePurchases FAIL", output);
        }

        [Fact]
        public void J41_FreeGoldAdsPromoOffersAndKeysToCoins()
        {
            Garage();
            Assert.False(AdditiveUIManager.instance.promoView.gameObject.activeSelf); // no image server: the promo images fail, no popup
            // Two free-coin presses leave 100 coins.
            Play.Run("press TopBarView.FreeCoins", "wait 2", "press TopBarView.FreeCoins", "wait 2");
            Assert.Equal(100, Coins);
            // Buying the first exclusive promo spends those 100 coins for 5 keys: (100, 0) becomes
            // (0, 5).
            Play.Run("press TopBarView.OnAddCoinClick", "press InAppView.OnExclusiveViewButton", "wait 1", "press PromoItem.OnBuyPromoButton", "wait 2",
                "press MessageView.HideView", "wait 2");
            Assert.Equal((0, 5), (Coins, Keys));
            Assert.Equal("5", AdditiveUIManager.instance.promoRewardClaimView.keyAmountText.text);
            // OnPurchaseCoin 5 turns the 5 keys into 500 coins.
            Play.Run("press InAppView.OnPurchaseCoin 5", "wait 2");
            Assert.Equal((500, 0), (Coins, Keys));
            // Promo 2 goes to the store and is declined, promo 3 opens the channel page, and
            // across both the coins rise from 500 to 600.
            var output = Play.Run("press PromoItem#2.OnBuyPromoButton", "wait 2", "press PromoItem#3.OnBuyPromoButton", "wait 3");
            Assert.Contains("Store: purchase promo_offer_1 -> PaymentDeclined", output);
            Assert.Contains("OpenURL: https://www.youtube.com/c/studio", output);
            Assert.Equal((600, 0), (Coins, Keys));
        }

        [Fact]
        public void J41_PromoPopupOnTheMainViewSellsByGoldThenShowsTheNextPromo()
        {
            int port = new System.Random().Next(20000, 60000);
            var files = Directory.CreateTempSubdirectory("cdn-").FullName;
            // Each promo id gets an 8x8 PNG at <files>/promo/<id>.png; the server answers a GET
            // for /files/promo/1.png by dropping files/ and reading that file.
            Directory.CreateDirectory(Path.Combine(files, "promo"));
            foreach (var id in new[] { 1, 2 }) File.WriteAllBytes(Path.Combine(files, "promo", id + ".png"), new Texture2D(8, 8).EncodeToPNG());
            using var server = UploadServer.Server.Start(port, files);
            // cdn.example now points at the local server, so the promo images load and the popup
            // can open.
            Environment.SetEnvironmentVariable("GAME_HOSTS", "cdn.example=http://127.0.0.1:" + port);
            // The finally clears GAME_HOSTS even when an assert fails.
            try
            {
                Garage();
                var popup = AdditiveUIManager.instance.promoView;
                // The popup opens over the main view at start.
                Assert.True(UIManager.Instance.mainView.gameObject.activeSelf && popup.gameObject.activeSelf);
                // Width 8 shows that promo 1's image came from the served PNG.
                Assert.Equal((1, 8), (popup.currentPromoDetail.id, popup.promoImage.texture.width));
                // Two free coins give 100, which the popup's positive button spends on promo 1.
                Play.Run("press TopBarView.FreeCoins", "wait 2", "press TopBarView.FreeCoins", "wait 2", "press PromoView.OnPositiveButton", "wait 2", "press MessageView.HideView", "wait 3");
                var account = PlayFabServer.Find(PlayfabManager.Instance.PlayfabID);
                // The server account's KC and KK and the local Coins and Keys agree at 0 coins and
                // 5 keys.
                Assert.Equal((0, 5, 0L, 5L), (account.Currency["KC"], account.Currency["KK"], Coins, Keys));
                Assert.Equal((true, 2), (popup.gameObject.activeSelf, popup.currentPromoDetail.id)); // the next promo follows
                Assert.False(popup.discountedCoinPriceText.gameObject.activeInHierarchy); // promo 1's coin price hidden with its rect
            }
            finally { Environment.SetEnvironmentVariable("GAME_HOSTS", null); }
        }

        [Fact]
        public void ShopRefusals_ReceiptWithoutValidSignatureTooFewKeysTooFewCoins()
        {
            Garage();
            // With no failure result the store purchase reaches receipt checking, which refuses
            // it; the finally restores PaymentDeclined for later facts.
            UnityPurchasing.TestPurchaseResult = null;
            try { Assert.Contains("Invalid receipt, not unlocking content", Play.Run("press TopBarView.OnAddKeyClick", "click keys_10", "wait 2")); }
            finally { UnityPurchasing.TestPurchaseResult = PurchaseFailureReason.PaymentDeclined; }
            // No keys are granted for the refused receipt.
            Assert.Equal(0, Keys);
            Play.Run("press InAppView.OnPurchaseCoin 5", "wait 1");
            // Converting 5 keys with none held is refused.
            Assert.Equal("NOT ENOUGH KEYS", Message);
            Play.Run("press InAppView.OnExclusiveViewButton", "wait 1", "press PromoItem.OnBuyPromoButton", "wait 1");
            // The first exclusive promo needs coins, and with none it is refused too.
            Assert.Equal("NOT_ENOUGH_MONEY", Message);
            Assert.Equal((0, 0), (Coins, Keys));
        }

        [Fact]
        public void J42_SettingsLanguageSocialAndAccountId()
        {
            Garage();
            // Low quality, two slider values, the language toggle, the account id copy and the
            // YouTube follow link all go through one command list.
            var output = Play.Run("press TopBarView.OnSettingButton", "press GameSettingView.OnLowQualityButton", "wait 2", "slide sfxSlider 0.3", "slide musicSlider 0.5",
                "press GameSettingView.HideView", "press TopBarView.ToggleLanguage", "wait 1", "press TopBarView.OnCopyAccountID", "press MainView.OnFollow", "press FollowView.OnYoutube");
            // The low-quality button sets quality level 6, both printed and kept in DataManager.
            Assert.Contains("Quality level 6", output);
            Assert.Equal(6, DataManager.Instance.QualityLevel);
            Assert.Equal((0.3f, 0.5f), (PlayerManager.instance.playerData.SFXVol, PlayerManager.instance.playerData.MusicVol));
            // From English, ToggleLanguage switches to ar and stores it in the account's data
            // under PlayerManager.LanguageCode.
            Assert.Equal("ar", PlayFabServer.Find(PlayfabManager.Instance.PlayfabID).Data[PlayerManager.LanguageCode]);
            Assert.Contains("Clipboard: " + PlayfabManager.Instance.PlayfabID, output);
            Assert.Contains("OpenURL: https://www.youtube.com/c/studio", output);
            // Keeping the data folder lets the first player start again below.
            var dataDir = Play.DataDir;
            Play.Start(); // another player's first start is in English
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
            // Restarting in the kept folder and waiting 5 seconds for login brings ar back, with
            // the account still holding it.
            Play.Start(dataDir);
            Play.Run("wait 5");
            Assert.Equal("ar", LocalizationManager.CurrentLanguageCode);
            Assert.Equal("ar", PlayFabServer.Find(PlayfabManager.Instance.PlayfabID).Data[PlayerManager.LanguageCode]);
        }

        [Fact]
        public void J4_GameServiceLoginRefusedOffersGuestThenGuestLinksToIt()
        {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            Play.Start();
            // The login button with no game-service id fails and offers a retry.
            Play.Run("press TermsAndConditionView.OnContinueButton", "press GameLoginView.OnLoginButton", "wait 2");
            Assert.Equal("LOGIN FAILED!!! DO YOU WANTS TO RETRY?", AdditiveUIManager.instance.confirmationView.messageText.text);
            // Declining the retry continues as a guest, who gets a PlayFab id.
            Play.Run("press ConfirmationView.OnNegativeReply", "wait 5");
            TopBar();
            string guest = PlayfabManager.Instance.PlayfabID;
            Assert.NotNull(guest);
            // With id g1 set, Connect links the guest account; the finally clears the id even if a
            // command throws.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "g1");
            try { Play.Run("press TopBarView.OnSettingButton", "press GameSettingView.OnConnectButton", "wait 2"); }
            finally { Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null); }
            Assert.Equal("GOOGLE ACCOUNT LINKED SUCCESSFULLY", Message);
            // Looking up g1 under Custom must give the guest's PlayFab id, so no new account was
            // made.
            Assert.Equal(guest, PlayFabServer.Lookup("Custom", "g1"));
        }

        [Fact]
        public void J5_AccountLinkRequestIsStoredForTheOtherAccountWhichConfirmsOnItsNextStart()
        {
            // p1 logs in through the login button and gets its own account.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "p1");
            Play.Start();
            Play.Run("press TermsAndConditionView.OnContinueButton", "press GameLoginView.OnLoginButton", "wait 5");
            string first = PlayfabManager.Instance.PlayfabID;
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "p2");
            // Same data folder, now as p2; the message shown on that start is dismissed.
            Play.Start(Play.DataDir);
            Play.Run("wait 5", "press MessageView.HideView", "wait 5");
            TopBar();
            // p2 enters p1's PlayFab id in the link popup and confirms.
            Play.Run("press TopBarView.OnSettingButton", "press GameSettingView.OnLinkAccountButton", "type playerIdInput " + first,
                "press AccountLinkPopupView.OnOkButtonButton", "press ConfirmationView.OnPossitiveReply", "wait 2");
            Assert.Equal("ACCOUNT LINK REQUEST SENT SUCCESSFULLY", Message);
            // The request is stored in p1's data under AccountLinkRequest and names p2.
            Assert.Contains("\"playerID\":\"p2\"", PlayFabServer.Find(first).Data["AccountLinkRequest"]);
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "p1");
            // p1 starts again in the same folder and is offered the request from p2.
            Play.Start(Play.DataDir);
            Play.Run("wait 5", "press MessageView.HideView", "wait 5");
            Assert.StartsWith("ACCOUNT LINK REQUEST AVAILABLE FROM p2", AdditiveUIManager.instance.confirmationView.messageText.text);
            Play.Run("press ConfirmationView.OnPossitiveReply", "wait 2");
            // Cleared before the asserts so a failing one leaves no id for later facts.
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            // Accepting the request ends with the message that this account is already linked with
            // Google.
            Assert.Equal("YOU CURRENTLY LINKED WITH GOOGLE ACCOUNT. YOU CAN NOT LINK OTHER", Message);
        }

        [Fact]
        public void J6_ResetCarDataThenTheUpdateButtonDownloadsTheServersCars()
        {
            Garage();
            // Eye id 3 is set locally and pushed to the server, so the reset has a value to undo
            // in both.
            DataManager.Instance.CarConfig.Configs["Kia Optima"].CarEyeId = 3;
            DataManager.Instance.UpdateSingleCarDataOnServer("Kia Optima", DataManager.Instance.CarConfig.Configs["Kia Optima"]);
            // Reset is confirmed, and the question that follows is answered no.
            Play.Run("wait 1", "press TopBarView.OnSettingButton", "press GameSettingView.OnResetDataButton", "press ConfirmationView.OnPossitiveReply", "wait 2",
                "press ConfirmationView.OnNegativeReply", "wait 5");
            Assert.Equal(0, DataManager.Instance.CarConfig.Configs["Kia Optima"].CarEyeId);
            var server = PlayFabServer.Find(PlayfabManager.Instance.PlayfabID).Internal;
            // The reset also wrote CarEyeId 0 into the server's internal data for Kia Optima.
            Assert.Contains("\"CarEyeId\":0", server["Kia Optima"]);
            // Only the server copy is edited to 2, so a local 2 after the update can come only
            // from a download.
            server["Kia Optima"] = server["Kia Optima"].Replace("\"CarEyeId\":0", "\"CarEyeId\":2");
            TopBar();
            var output = Play.Run("press TopBarView.OnSettingButton", "click UpdateDataButton", "press GameUpdateView.OnUpdateDataButton", "wait 5");
            Assert.Equal(2, DataManager.Instance.CarConfig.Configs["Kia Optima"].CarEyeId);
            // The garage scene loads exactly once for the update, leaving two scenes loaded.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "Load Garage Scene"));
            Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.sceneCount);
            // FindObjectOfType(true) includes inactive objects, so the update view is found even
            // after it has hidden itself.
            Assert.False(UnityEngine.Object.FindObjectOfType<GameUpdateView>(true).gameObject.activeSelf);
        }
    }
}
