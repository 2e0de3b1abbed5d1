// Stand-in for the Google Mobile Ads SDK: every ad loads on a later frame; a shown ad opens, rewards (videos) and closes on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeTemplateAd { }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public List<string> TestDevices { get; } = new List<string>();
        public List<string> Keywords { get; } = new List<string>();
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
        public Gender? Gender { get; private set; }
        public DateTime? Birthday { get; private set; }
        public bool? TagForChildDirectedTreatment { get; private set; }

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string id) { request.TestDevices.Add(id); return this; }
            public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
            public Builder SetGender(Gender gender) { request.Gender = gender; return this; }
            public Builder SetBirthday(DateTime birthday) { request.Birthday = birthday; return this; }
            public Builder TagForChildDirectedTreatment(bool value) { request.TagForChildDirectedTreatment = value; return this; }
            public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
            public AdRequest Build() => request;
        }
    }

    public abstract class AdBase
    {
        /// <summary>
        /// This stub never raises OnAdLeavingApplication, because no ad here is ever clicked.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected bool loaded, destroyed;
        public string AdUnitId { get; protected set; }

        public bool IsLoaded() => loaded && !destroyed;

        /// <summary>
        /// The request is ignored and the load never fails, so OnAdFailedToLoad is never raised,
        /// whereas the SDK reports network errors and empty fills through it.
        /// </summary>
        protected void Load(AdRequest request)
        {
            EngineHost.Later(() =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        protected void Present(Action whileOpen)
        {
            if (!IsLoaded()) return;
            Debug.Log(GetType().Name + " shown: " + AdUnitId);
            loaded = false;
            EngineHost.Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                whileOpen?.Invoke();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class BannerView : AdBase
    {
        public AdSize Size { get; }
        public AdPosition Position { get; }
        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position) { AdUnitId = adUnitId; Size = size; Position = position; }
        public void LoadAd(AdRequest request) { Load(request); IsShown = true; }
        public void Show() => IsShown = true;
        public void Hide() => IsShown = false;
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Load(request);
        public void Show() => Present(null);
    }

    public class RewardBasedVideoAd : AdBase
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { AdUnitId = adUnitId; destroyed = false; Load(request); }
        public void Show() => Present(() =>
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward type and amount are fixed here, while the SDK passes the ones set for the
            // ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
        });
    }
}
