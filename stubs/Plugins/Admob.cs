// Stand-in for Plugin.MtAdmob (MarcTron.Plugin, the AdMob ad service; not rebuilt): loading an ad marks it loaded
// and raises its Loaded event; showing it raises the events a watched ad raises, one after another on the main loop.
using System;
using Xamarin.Forms;

namespace MarcTron.Plugin.CustomEventArgs
{
    public class MTEventArgs : EventArgs
    {
        public string RewardType { get; set; }
        public int RewardAmount { get; set; }
        public int ErrorCode { get; set; }
    }
}

namespace MarcTron.Plugin.Args
{
    public class AdErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}

namespace MarcTron.Plugin.Interfaces
{
    using MarcTron.Plugin.CustomEventArgs;

    public interface IMTAdmob
    {
        bool IsRewardedVideoLoaded();
        bool IsInterstitialLoaded();
        void LoadRewardedVideo(string adUnit, MTRewardedAdOptions options = null);
        void LoadInterstitial(string adUnit);
        void ShowRewardedVideo();
        void ShowInterstitial();
        event EventHandler OnRewardedVideoStarted;
        event EventHandler<MTEventArgs> OnRewarded;
        event EventHandler OnRewardedVideoAdClosed;
        event EventHandler<MTEventArgs> OnRewardedVideoAdFailedToLoad;
        event EventHandler OnRewardedVideoAdLeftApplication;
        event EventHandler OnRewardedVideoAdLoaded;
        event EventHandler OnRewardedVideoAdOpened;
        event EventHandler OnRewardedVideoAdCompleted;
        event EventHandler OnInterstitialLoaded;
        event EventHandler OnInterstitialOpened;
        event EventHandler OnInterstitialClosed;
    }
}

namespace MarcTron.Plugin
{
    using MarcTron.Plugin.CustomEventArgs;
    using MarcTron.Plugin.Interfaces;

    public class MTRewardedAdOptions { }

    public static class CrossMTAdmob
    {
        public static IMTAdmob Current => MainLoop.Service<IMTAdmob>(() => new PhoneAdmob());

        sealed class PhoneAdmob : IMTAdmob
        {
            bool rewardedLoaded, interstitialLoaded;

            public event EventHandler OnRewardedVideoStarted;
            public event EventHandler<MTEventArgs> OnRewarded;
            public event EventHandler OnRewardedVideoAdClosed;
            public event EventHandler<MTEventArgs> OnRewardedVideoAdFailedToLoad;
            public event EventHandler OnRewardedVideoAdLeftApplication;
            public event EventHandler OnRewardedVideoAdLoaded;
            public event EventHandler OnRewardedVideoAdOpened;
            public event EventHandler OnRewardedVideoAdCompleted;
            public event EventHandler OnInterstitialLoaded;
            public event EventHandler OnInterstitialOpened;
            public event EventHandler OnInterstitialClosed;

            static void Later(Action a) => Device.BeginInvokeOnMainThread(a);

            public bool IsRewardedVideoLoaded() => rewardedLoaded;
            public bool IsInterstitialLoaded() => interstitialLoaded;

            public void LoadRewardedVideo(string adUnit, MTRewardedAdOptions options = null)
            {
                rewardedLoaded = true;
                Later(() => OnRewardedVideoAdLoaded?.Invoke(this, EventArgs.Empty));
            }

            public void LoadInterstitial(string adUnit)
            {
                interstitialLoaded = true;
                Later(() => OnInterstitialLoaded?.Invoke(this, EventArgs.Empty));
            }

            public void ShowRewardedVideo()
            {
                if (!rewardedLoaded) return;
                rewardedLoaded = false;
                MainLoop.Output("[ad] rewarded video watched");
                Later(() => OnRewardedVideoAdOpened?.Invoke(this, EventArgs.Empty));
                Later(() => OnRewardedVideoStarted?.Invoke(this, EventArgs.Empty));
                Later(() => OnRewarded?.Invoke(this, new MTEventArgs { RewardType = "coins", RewardAmount = 1 }));
                Later(() => OnRewardedVideoAdCompleted?.Invoke(this, EventArgs.Empty));
                Later(() => OnRewardedVideoAdClosed?.Invoke(this, EventArgs.Empty));
            }

            public void ShowInterstitial()
            {
                if (!interstitialLoaded) return;
                interstitialLoaded = false;
                MainLoop.Output("[ad] interstitial shown");
                Later(() => OnInterstitialOpened?.Invoke(this, EventArgs.Empty));
                Later(() => OnInterstitialClosed?.Invoke(this, EventArgs.Empty));
            }
        }
    }
}

namespace MarcTron.Plugin.Controls
{
    // The banner: given its ad unit id, it loads its ad; the phone shows the id.
    public class MTAdView : View
    {
        public static readonly BindableProperty PersonalizedAdsProperty = BindableProperty.Create(nameof(PersonalizedAds), typeof(bool?), typeof(MTAdView));
        public string AdsId { get => Get<string>(); set { Set(value); OnLoaded?.Invoke(this, EventArgs.Empty); } }
        public bool? PersonalizedAds { get => Get<bool?>(); set => Set(value); }
        public event EventHandler OnLoaded;
        public event EventHandler OnOpen;
        public event EventHandler OnClosed;
        public event EventHandler OnLeftApplication;
        public event EventHandler<Args.AdErrorEventArgs> OnFailed;
        public event EventHandler<Args.AdErrorEventArgs> OnError;
    }
}
