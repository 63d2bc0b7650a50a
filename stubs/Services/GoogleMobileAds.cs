// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: rewarded video, interstitial and banner ads, ad requests and Vungle mediation extras.
// An ad loads on LoadAd (OnAdLoaded on the next frame); what a person would see is logged, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public List<string> TestDevices { get; } = new List<string>();
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
        public List<Mediation.MediationExtras> MediationExtras { get; } = new List<Mediation.MediationExtras>();

        public class Builder
        {
            /// <summary>
            /// Build always returns a new, empty request, because this builder holds no settings to
            /// carry over.
            /// </summary>
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        readonly string name;
        AdSize(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // loading never fails here
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        internal bool loaded;
        internal string adUnitId;
        internal AdRequest request;

        internal RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.request = request;
            this.adUnitId = adUnitId;
            loaded = false;
            Engine.Post(() =>
            {
                loaded = true;
                Debug.Log("GoogleMobileAds: rewarded video loaded (unit " + adUnitId + ")");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Opening, reward and close all fire at once inside Show, and the reward is always given.
        /// The real plugin raises these events as the person watches and closes the video.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("GoogleMobileAds: rewarded video shown (unit " + adUnitId + ")");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        internal readonly string adUnitId;
        internal bool loaded;
        internal AdRequest request;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            this.request = request;
            loaded = false;
            Engine.Post(() =>
            {
                loaded = true;
                Debug.Log("GoogleMobileAds: interstitial loaded (unit " + adUnitId + ")");
            });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// In this stub, only OnAdClosed is raised, and it fires at once. The real interstitial
        /// also raises opening events and closes only when the person dismisses it.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("GoogleMobileAds: interstitial shown (unit " + adUnitId + ")");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;

        internal readonly string adUnitId;
        internal readonly AdSize size;
        internal readonly AdPosition position;
        internal bool loaded;
        internal bool visible;
        internal AdRequest request;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            this.request = request;
            loaded = false;
            Engine.Post(() =>
            {
                loaded = true;
                Debug.Log("GoogleMobileAds: banner loaded (unit " + adUnitId + ", " + size + ", " + position + ")");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            visible = true;
            Debug.Log("GoogleMobileAds: banner shown (unit " + adUnitId + ", " + size + ", " + position + ")");
        }

        public void Hide()
        {
            visible = false;
            Debug.Log("GoogleMobileAds: banner hidden (unit " + adUnitId + ")");
        }
    }
}

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        internal string[] placements;

        public void SetAllPlacements(string[] placements) { this.placements = placements; }
    }
}
