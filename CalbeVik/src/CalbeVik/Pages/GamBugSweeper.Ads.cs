/*
 * Connects this game page to the MarcTron AdMob plugin for rewarded videos and interstitials, and
 * also shows the how-to-play alert. SetEvents subscribes the ad handlers once, guarded by
 * _shouldSetEvents. DisableEvents, called from NextPage, unsubscribes them and re-arms that flag.
 * When a rewarded video opens, the handler records the reward time and sets RewStart to 1; when
 * the reward is earned, RewStart becomes 3. Closing either ad type moves play forward: the
 * rewarded close calls BtnNxtclk, and the interstitial close preloads the next interstitial and
 * advances the level.
 */
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.Resx.Lang;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CalbeVik.Pages
{
    public partial class GamBugSweeper : ContentPage
    {

        /// <summary>
        /// Sets LstRwd to the current moment (start time plus elapsed seconds) plus one hour, and
        /// saves it as a string under "LstRwd". For example, SDT 10:00 with ElpSec 600 gives 11:10.
        /// TotErnPnt resets to 0 only when UpdateUser returns true. Being async void, callers
        /// cannot await it.
        /// </summary>
        private async void LogTimeLmt()
        {
            FirebaseHelper user_firebase = new FirebaseHelper();
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
            if (await user_firebase.UpdateUser(App.UID, "LstRwd", App.CurUsr.LstRwd.ToString()))
            {
                App.TotErnPnt = 0;
            }
        }

        private void SetEvents()
        {
            // Without this guard, a second call would attach every handler again, and each event
            // would then fire its handler twice.
            if (_shouldSetEvents)
            {
                _shouldSetEvents = false;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoStarted += Current_OnRewardedVideoStarted;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewarded += Current_OnRewarded;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdClosed += Current_OnRewardedVideoAdClosed;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad += Current_OnRewardedVideoAdFailedToLoad;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdLeftApplication += Current_OnRewardedVideoAdLeftApplication;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdLoaded += Current_OnRewardedVideoAdLoaded;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdOpened += Current_OnRewardedVideoAdOpened;
                MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdCompleted += Current_OnRewardedVideoAdCompleted;
                MarcTron.Plugin.CrossMTAdmob.Current.OnInterstitialLoaded += Current_OnInterstitialLoaded;
                MarcTron.Plugin.CrossMTAdmob.Current.OnInterstitialOpened += Current_OnInterstitialOpened;
                MarcTron.Plugin.CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
            }
        }


        private void DisableEvents()
        {
            // Re-arms the flag so the next SetEvents subscribes again. Removing a handler that is
            // not attached does nothing, so repeated calls are harmless.
            _shouldSetEvents = true;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoStarted -= Current_OnRewardedVideoStarted;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewarded -= Current_OnRewarded;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdClosed -= Current_OnRewardedVideoAdClosed;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad -= Current_OnRewardedVideoAdFailedToLoad;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdLeftApplication -= Current_OnRewardedVideoAdLeftApplication;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdLoaded -= Current_OnRewardedVideoAdLoaded;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdOpened -= Current_OnRewardedVideoAdOpened;
            MarcTron.Plugin.CrossMTAdmob.Current.OnRewardedVideoAdCompleted -= Current_OnRewardedVideoAdCompleted;
            MarcTron.Plugin.CrossMTAdmob.Current.OnInterstitialLoaded -= Current_OnInterstitialLoaded;
            MarcTron.Plugin.CrossMTAdmob.Current.OnInterstitialOpened -= Current_OnInterstitialOpened;
            MarcTron.Plugin.CrossMTAdmob.Current.OnInterstitialClosed -= Current_OnInterstitialClosed;
        }

        /// <summary>
        /// Order matters here: the next button is revealed first, then a fresh interstitial starts
        /// loading so a later ShowInterstitial has one ready, and only then does the level advance.
        /// </summary>
        private void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            BtnNxt.IsVisible = true;
            LoadInterstitial_OnClicked(sender, e);
            GotoNextLvl2();
        }

        private void Current_OnInterstitialOpened(object sender, EventArgs e)
        {

        }

        private void Current_OnInterstitialLoaded(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// RewStart 1 marks that the video has opened. Unlike LogTimeLmt, LstRwd here is the bare
        /// current time, with no hour added, and it is handed to LogTime by field name.
        /// </summary>
        private void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
        {
            RewStart = 1;
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
            LogTime("LstRwd");
        }

        private void Current_OnRewardedVideoAdLoaded(object sender, EventArgs e)
        {

        }

        private void Current_OnRewardedVideoAdLeftApplication(object sender, EventArgs e)
        {

        }

        private void Current_OnRewardedVideoAdFailedToLoad(object sender, MarcTron.Plugin.CustomEventArgs.MTEventArgs e)
        {

        }

        /// <summary>
        /// BtnNxtclk receives null for both sender and args, so it must not depend on them.
        /// </summary>
        private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            ResltStk.IsVisible = false;
            BtnNxtclk(null, null);
        }

        /// <summary>
        /// RewStart 3 marks an earned reward. There is no await, so the body runs synchronously
        /// despite the async modifier.
        /// </summary>
        private async void Current_OnRewarded(object sender, MarcTron.Plugin.CustomEventArgs.MTEventArgs e)
        {
            RewStart = 3;
            ResltStk.IsVisible = false;
        }

        private void Current_OnRewardedVideoStarted(object sender, EventArgs e)
        {

        }

        private void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
        {

        }

        private void MyAds_AdVOpened(object sender, EventArgs e)
        {
        }

        private void MyAds_AdVImpression(object sender, EventArgs e)
        {

        }

        private void MyAds_AdVClosed(object sender, EventArgs e)
        {
        }

        private void MyAdsAdsClicked(object sender, EventArgs e) { }

        /// <summary>
        /// Loading and showing are separate calls, and OnRewardedVideoAdLoaded is empty. A loaded
        /// video therefore appears only when ShowReward_OnClicked or OnAdClick is called.
        /// </summary>
        private void LoadReward_OnClicked(object sender, EventArgs e)
        {
            MarcTron.Plugin.CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd, null);
        }


        private void ShowReward_OnClicked(object sender, EventArgs e)
        {
            MarcTron.Plugin.CrossMTAdmob.Current.ShowRewardedVideo();
        }

        /// <summary>
        /// Uses the ad unit id App.AdmobInt; this is also the preload step that follows every
        /// interstitial close.
        /// </summary>
        private void LoadInterstitial_OnClicked(object sender, EventArgs e)
        {
            MarcTron.Plugin.CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
        }


        private void ShowInterstitial_OnClicked(object sender, EventArgs e)
        {
            MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
        }
        /// <summary>
        /// Only detaches the ad handlers so that events no longer reach this page.
        /// </summary>
        private void NextPage(object sender, EventArgs e)
        {
            DisableEvents();
        }
        private void OnAdClick(object sender, EventArgs args)
        {
            MarcTron.Plugin.CrossMTAdmob.Current.ShowRewardedVideo();
        }
        private async void HowToPlyClk(object sender, EventArgs args)
        {
            // Teaching mode hands off entirely to its own handler and skips the alert below.
            if (DataStore.GameMode == GameMode.Teaching) { HowToPlyTeachClk(sender, args); return; }
            string srt1 = "-Find the correct positions of the given number bombs and avoid bombing them.\n-One-tap to flag/unflag a potential Bomb.\n-Double-tap if you're sure it's not a Bomb.\n-The first double-tap is always safe!\n-You have to finish before the time is out.";
            // Only Language.AR replaces the text; every other language shows the English version.
            if (App.Lang == Language.AR)
            {
                srt1 = "-بحث عن الاماكن الصحيحة لعدد القنابل المحددة وتجنب انفجارها\n-ضغطة واحدة يضع جوميرو اذ كنت تعتقد انه بالمكان قنبلة\n-ضغطتين يفتح المكان\n-الضغطة الأولى دائما آمنة\n-عليك أن تنتهي قبل انتهاء الوقت المحدد";
            }


            // DisplayAlert is not awaited, so the method returns while the alert is still on
            // screen.
            DisplayAlert(Strings.Information, srt1, Strings.OK);
        }
    }
}
