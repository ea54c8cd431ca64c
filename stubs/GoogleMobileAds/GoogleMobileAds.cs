// Stand-in for the Google Mobile Ads plugin: no ad server here. A load succeeds, a banner shows and
// hides, an interstitial opens and is closed by the person; each step raises the plugin's events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize { SmartBanner }
    public enum AdPosition { Bottom }
    public enum Gender { Unknown }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string id) { return this; }
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Gender gender) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public abstract class Ad
    {
        protected readonly string unitId;
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        protected Ad(string unitId) { this.unitId = unitId; }

        protected void Raise(EventHandler<EventArgs> handler) { if (handler != null) handler(this, EventArgs.Empty); }
        /// <summary>
        /// A load raises AdLoaded at once in this stub and AdFailedToLoad is never raised, unlike
        /// the real plugin, which requests an ad from the network and reports the outcome later.
        /// </summary>
        public void LoadAd(AdRequest request) { Raise(AdLoaded); }
        protected void Open() { Raise(AdOpened); }
        protected void Close() { Raise(AdClosing); Raise(AdClosed); }
    }

    public class BannerView : Ad
    {
        public BannerView(string unitId, AdSize size, AdPosition position) : base(unitId) { }
        public void Show() { Debug.Log("Banner " + unitId + " shown"); Open(); }
        public void Hide() { Debug.Log("Banner " + unitId + " hidden"); }
        public void Destroy() { Debug.Log("Banner " + unitId + " destroyed"); }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string unitId) : base(unitId) { }
        public void Show() { Debug.Log("Interstitial " + unitId + " shown"); Open(); Close(); }
    }
}
