/*
 * Fills the shop, promo, settings and account views kept in scene 0 with the objects and handlers
 * their fields expect. Views are found anywhere under the kept root, inactive ones included, and
 * each tweened view gets a CanvasGroup beside its tween. The promo popup gets one rect per price
 * or info line, and the in-app shop gets three tabs filled from the default IAP catalog. The
 * settings panel gets its sliders and a button that shows a hidden GameUpdateView. Fields set by
 * name go through Set, which finds the component under the kept root.
 */
using System.Collections.Generic;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The shop, settings and account views of scene 0: each view's own tween, the promo popup's buy button per promo type and its close button, the shop's tabs with an item per
        /// product of the store's catalog and the promo pages, the settings' sliders, the data-update view, the key-to-coin rates.</summary>
        static void Shop(GameObject kept)
        {
            // Searches the kept root and all its children, inactive ones too, so views that start
            // hidden are still found.
            T View<T>() where T : Component => kept.GetComponentInChildren<T>(true);
            // Makes a new child that keeps its local transform. The parent can be any component, a
            // Transform included, so made objects can nest under each other.
            GameObject Under(Component parent, string name) { var go = new GameObject(name); go.transform.SetParent(parent.transform, false); return go; }
            T Tween<T>(Component view) where T : Component
            {
                view.gameObject.AddComponent<CanvasGroup>();
                return view.gameObject.AddComponent<T>();
            }

            View<TopBarView>().viewTween = Tween<UIMotionTween>(View<TopBarView>());
            View<FollowView>().viewTween = Tween<UIScaleTween>(View<FollowView>());
            var claim = View<PromoRewardClaimView>();
            // One tween serves both showing and hiding the claim view.
            claim.inTween = claim.outTween = Tween<UIScaleTween>(claim);
            var info = View<InformationView>();
            info.inTween = info.endTween = Tween<UIScaleTween>(info);
            View<ShareView>().viewTween = Tween<UIScaleTween>(View<ShareView>());
            var promo = View<PromoView>();
            promo.tweens = new[] { Tween<UIMotionTween>(promo) };
            // Each rect holds its own text, so a rect turned off hides it; a buy rect also holds the buy button.
            foreach (var (rect, text, buy) in new[] { ("buyWithGoldRect", "discountedCoinPriceText", true), ("buyWithRealMoneyRect", "discountedPriceText", true),
                ("redirectToPageRect", null, true), ("discountRect", "discountPercentageText", false), ("promoExpireRect", "expireTimeText", false) })
            {
                // Trace for ("discountRect", "discountPercentageText", false): a discountRect
                // object under the promo view, a Text child named after its field, and no buy
                // button. redirectToPageRect instead gets a buy button but no text.
                var go = Under(promo, rect);
                Set(kept, "PromoView", rect, go);
                if (text != null) Set(kept, "PromoView", text, Under(go.transform, text).AddComponent<Text>());
                if (buy) Under(go.transform, "PromoBuyButton").AddComponent<Button>().onClick.AddListener(promo.OnPositiveButton);
            }
            Under(promo, "PromoCloseButton").AddComponent<Button>().onClick.AddListener(promo.OnCloseButton);

            var shop = View<InAppView>();
            shop.viewTween = Tween<UIMotionTween>(shop);
            // The tab order matters below: index 0 is CoinView, 1 is KeyView and 2 is
            // ExclusiveView.
            var tabs = new[] { "CoinView", "KeyView", "ExclusiveView" }.Select(n => Under(shop, n)).ToList();
            Set(kept, "InAppView", "shopViews", tabs);
            shop.tabButtonsImages = tabs.Select(t => Under(shop, t.name + "Tab").AddComponent<Image>()).ToList();
            // Catalog products whose ID contains "promo" are left out of the tabs.
            foreach (var product in ProductCatalog.LoadDefaultCatalog().allProducts.Where(p => !p.id.Contains("promo")))
            {
                // An ID containing "gold" goes to CoinView and every other ID to KeyView. So an ID
                // holding "removead" lands in KeyView with isRemoveAdsItem set.
                var item = Under(tabs[product.id.Contains("gold") ? 0 : 1].transform, product.id).AddComponent<InAppUiItem>();
                // The same catalog ID stands for both the Android and the iOS product.
                item.androidProductId = item.iOSProductId = product.id;
                item.isRemoveAdsItem = product.id.Contains("removead");
                item.gameObject.AddComponent<Button>().onClick.AddListener(item.OnPurchaseClick);
            }
            // The third tab, ExclusiveView, holds the promo pages rather than catalog items.
            var pages = tabs[2].AddComponent<PromoShopView>();
            pages.horizontalScrollSnap = Under(pages, "Pages").AddComponent<CustomHorizontalScrollsnap>();
            // The snap's content is its own Pages object, so pages go straight under it.
            pages.horizontalScrollSnap.content = pages.horizontalScrollSnap.transform;
            Set(kept, "PromoShopView", "promoItemPrefab", Resources.Load<GameObject>("PromoItem"));
            // 5 keys give 500 coins and 50 keys give 6000: that is 100 coins a key for the small
            // pack and 120 a key for the large one.
            View<UnityIAPManager>().coinData = new Dictionary<int, int> { [5] = 500, [50] = 6000 };

            var settings = View<GameSettingView>();
            settings.panelTween = Tween<UIMotionTween>(settings);
            settings.sfxSlider = Under(settings, "sfxSlider").AddComponent<Slider>();
            settings.sfxSlider.onValueChanged.AddListener(settings.OnSFXSliderValueChange);
            settings.musicSlider = Under(settings, "musicSlider").AddComponent<Slider>();
            settings.musicSlider.onValueChanged.AddListener(settings.OnMusicSliderValueChange);
            // Made under AdditiveUIManager rather than under the settings view, and hidden; the
            // UpdateDataButton's ShowView brings it up.
            var update = Under(View<AdditiveUIManager>(), "GameUpdateView").AddComponent<GameUpdateView>();
            update.gameObject.SetActive(false);
            Under(settings, "UpdateDataButton").AddComponent<Button>().onClick.AddListener(update.ShowView);
        }
    }
}
