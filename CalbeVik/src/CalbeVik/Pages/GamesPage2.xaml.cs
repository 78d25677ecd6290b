/*
 * A Xamarin.Forms page offers four game choices and a rewarded-video button held back by a
 * cooldown countdown. OnAppearing shows a popup while it attaches this page's handlers to the
 * shared CrossMTAdmob events, preloads rewarded and interstitial ads, and starts a one-second
 * timer. Each tick compares the time since App.CurUsr.LstRwd with App.CurApp.RewSec. Picking a
 * game sets App.CurGamNbr, detaches the ad handlers and swaps the master-detail Detail to
 * GamePlay2. When a rewarded video closes, the next one is loaded and an interstitial is shown or
 * loaded.
 */
using System;
using System.Timers;
using CalbeVik.Helpers;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamesPage2 : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        /// <summary>
        /// Static, so every instance of the page shares it; each OnAppearing replaces it with a new
        /// timer.
        /// </summary>
        private static System.Timers.Timer _timer;
        /// <summary>
        /// Cooldown length in seconds, copied from App.CurApp.RewSec on each appearance.
        /// </summary>
        private double _shotClock;
        /// <summary>
        /// Moment of the user's last reward, the reference point the countdown measures from.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// True while the ad handlers are detached; SetEvents sets it false and DisableEvents sets
        /// it true again, so handlers are never added twice.
        /// </summary>
        private bool _shouldSetEvents = true;

        public GamesPage2()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel()
            {
                VisualElement = this,
            };
        }

        /// <summary>
        /// Returning true consumes the back press, so the default pop is skipped and a fresh
        /// GamesPage becomes the Detail instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            { BarBackgroundColor = App.barclor };
            return true;
        }

        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            // The popup is awaited onto the stack first, so the setup below runs while it is
            // visible; it is popped again at the end.
            await PopupNavigation.Instance.PushAsync(new PopupView(), true);
            // Guarded by _shouldSetEvents, so repeated appearances do not stack duplicate handlers
            // on the shared plugin.
            SetEvents();
            myAds.AdsId = App.AdmobBan;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString() + " Scr";
            LblUsrCin.Text = "Top 10";
            // Ads are requested only when none is already loaded; null sender and args are fine
            // because the load methods ignore them.
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                LoadReward_OnClicked(null, null);
            }
            if (!CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                LoadInterstitial_OnClicked(null, null);
            }
            BtnDS.IsVisible = false;
            R02.IsVisible = false;
            BtnRed.IsVisible = false;
            // A new timer on each appearance; an Interval of 1000 ms gives one tick per second.
            _timer = new System.Timers.Timer();
            _timer.Interval = 1000;
            _shotClock = App.CurApp.RewSec;
            _timer.Elapsed += OnTimedEvent;
            _timer.Enabled = true;
            _startTime = App.CurUsr.LstRwd;
            _timer.Start();
            // PopAsync is called only when a popup is still on the stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Handlers are detached only when App.MnuClk is set, and the flag is cleared so a
            // later disappearance does not repeat this; the timer is stopped in every case.
            if (App.MnuClk)
            {
                DisableEvents();
                _shouldSetEvents = true;
                App.MnuClk = false;
            }
            _timer.Stop();
            _timer.Enabled = false;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Timer.Elapsed runs off the UI thread, so label and button updates are marshalled to
            // the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Current time is App.SDT plus App.ElpSec seconds. Example: RewSec 300 with the
                // last reward 120.4 s ago gives remaining 179.6, shown as 179; at or below zero
                // the timer stops and BtnDS is enabled.
                double elapsed = (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
                double remaining = _shotClock - elapsed;
                if (remaining > 0)
                {
                    R02.Text = CalbeVik.Resx.Lang.Strings.AvailableAfter + " " + Math.Floor(remaining).ToString();
                }
                else
                {
                    _timer.Stop();
                    R02.Text = CalbeVik.Resx.Lang.Strings.AvailableAfter + " 0 ";
                    BtnDS.IsEnabled = true;
                }
                // Runs after either branch, so these three controls end up hidden after every
                // tick.
                BtnDS.IsVisible = false;
                R02.IsVisible = false;
                BtnRed.IsVisible = false;
            });
        }

        private async void NextPage(object sender, EventArgs e)
        {
            // Detaches from the shared plugin before leaving, so ad events stop reaching this page
            // once GamePlay2 replaces it.
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamePlay2())
            { BarBackgroundColor = App.barclor };
        }

        /// <summary>
        /// Each GmNPrs handler stores its game number (1 to 4) in App.CurGamNbr before NextPage
        /// reads the state through GamePlay2.
        /// </summary>
        private async void Gm1Prs(object sender, EventArgs e)
        {
            App.CurGamNbr = 1;
            NextPage(sender, e);
        }

        private async void Gm2Prs(object sender, EventArgs e)
        {
            App.CurGamNbr = 2;
            NextPage(sender, e);
        }

        private async void Gm3Prs(object sender, EventArgs e)
        {
            App.CurGamNbr = 3;
            NextPage(sender, e);
        }

        private async void Gm4Prs(object sender, EventArgs e)
        {
            App.CurGamNbr = 4;
            NextPage(sender, e);
        }

        /// <summary>
        /// Swaps the Detail to GamVchLst; it does not call DisableEvents, so detaching depends on
        /// OnDisappearing.
        /// </summary>
        private async void BtmRemClk(object sender, EventArgs e)
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamVchLst())
            { BarBackgroundColor = App.barclor };
        }

        /// <summary>
        /// Writes the current derived time, formatted by DateTime.ToString with the current
        /// culture, into the field named fldnam of user App.UID; callers do not await it.
        /// </summary>
        private async void LogTime(string fldnam)
        {
            FirebaseHelper firebaseHelper = new FirebaseHelper();
            string timeText;
            DateTime now = App.SDT;
            now = now.AddSeconds(App.ElpSec);
            timeText = now.ToString();
            await firebaseHelper.UpdateUser(App.UID, fldnam, timeText);
        }

        private void SetEvents()
        {
            if (_shouldSetEvents)
            {
                _shouldSetEvents = false;
                CrossMTAdmob.Current.OnRewardedVideoStarted += Current_OnRewardedVideoStarted;
                CrossMTAdmob.Current.OnRewarded += Current_OnRewarded;
                CrossMTAdmob.Current.OnRewardedVideoAdClosed += Current_OnRewardedVideoAdClosed;
                CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad += Current_OnRewardedVideoAdFailedToLoad;
                CrossMTAdmob.Current.OnRewardedVideoAdLeftApplication += Current_OnRewardedVideoAdLeftApplication;
                CrossMTAdmob.Current.OnRewardedVideoAdLoaded += Current_OnRewardedVideoAdLoaded;
                CrossMTAdmob.Current.OnRewardedVideoAdOpened += Current_OnRewardedVideoAdOpened;
                CrossMTAdmob.Current.OnRewardedVideoAdCompleted += Current_OnRewardedVideoAdCompleted;
                CrossMTAdmob.Current.OnInterstitialLoaded += Current_OnInterstitialLoaded;
                CrossMTAdmob.Current.OnInterstitialOpened += Current_OnInterstitialOpened;
                CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
            }
        }

        /// <summary>
        /// Removes the same eleven handlers that SetEvents adds; in C#, removing a handler that is
        /// not attached has no effect.
        /// </summary>
        private void DisableEvents()
        {
            _shouldSetEvents = true;
            CrossMTAdmob.Current.OnRewardedVideoStarted -= Current_OnRewardedVideoStarted;
            CrossMTAdmob.Current.OnRewarded -= Current_OnRewarded;
            CrossMTAdmob.Current.OnRewardedVideoAdClosed -= Current_OnRewardedVideoAdClosed;
            CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad -= Current_OnRewardedVideoAdFailedToLoad;
            CrossMTAdmob.Current.OnRewardedVideoAdLeftApplication -= Current_OnRewardedVideoAdLeftApplication;
            CrossMTAdmob.Current.OnRewardedVideoAdLoaded -= Current_OnRewardedVideoAdLoaded;
            CrossMTAdmob.Current.OnRewardedVideoAdOpened -= Current_OnRewardedVideoAdOpened;
            CrossMTAdmob.Current.OnRewardedVideoAdCompleted -= Current_OnRewardedVideoAdCompleted;
            CrossMTAdmob.Current.OnInterstitialLoaded -= Current_OnInterstitialLoaded;
            CrossMTAdmob.Current.OnInterstitialOpened -= Current_OnInterstitialOpened;
            CrossMTAdmob.Current.OnInterstitialClosed -= Current_OnInterstitialClosed;
        }

        /// <summary>
        /// Loads the next interstitial as soon as one closes, so one is ready for the next
        /// rewarded-video close.
        /// </summary>
        private void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            LoadInterstitial_OnClicked(sender, e);
        }

        private void Current_OnInterstitialOpened(object sender, EventArgs e)
        {
        }

        private void Current_OnInterstitialLoaded(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdLoaded(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdLeftApplication(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdFailedToLoad(object sender, MTEventArgs e)
        {
        }

        /// <summary>
        /// Reloads a rewarded video, then shows an interstitial if one is ready and returns;
        /// otherwise it requests one.
        /// </summary>
        private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            LoadReward_OnClicked(sender, e);
            if (CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                CrossMTAdmob.Current.ShowInterstitial();
                return;
            }
            LoadInterstitial_OnClicked(sender, e);
        }

        private void Current_OnRewarded(object sender, MTEventArgs e)
        {
        }

        private void Current_OnRewardedVideoStarted(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The banner ad callbacks only write their names to the console.
        /// </summary>
        private void MyAds_AdVOpened(object sender, EventArgs e)
        {
            Console.WriteLine("MyAds_AdVOpened");
        }

        private void MyAds_AdVImpression(object sender, EventArgs e)
        {
            Console.WriteLine("MyAds_AdVImpression");
        }

        private void MyAds_AdVClosed(object sender, EventArgs e)
        {
            Console.WriteLine("MyAds_AdVClosed");
        }

        private void MyAdsAdsClicked(object sender, EventArgs e)
        {
            Console.WriteLine("MyAdsAdsClicked");
        }

        /// <summary>
        /// These wrappers pass App.AdmobRwd and App.AdmobInt as the ad unit IDs for rewarded videos
        /// and interstitials.
        /// </summary>
        private void LoadReward_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd);
        }

        private void ShowReward_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowRewardedVideo();
        }

        private void LoadInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
        }

        private void ShowInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowInterstitial();
        }

        private async void BtnDSclk(object sender, EventArgs e)
        {
            // When a video is ready, the reward time is set to now before the video is shown and
            // also saved to the "LstRwd" field, so the next appearance counts the cooldown from
            // this moment; otherwise an error alert is shown.
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
                LogTime("LstRwd");
                CrossMTAdmob.Current.ShowRewardedVideo();
            }
            else
            {
                await DisplayAlert(CalbeVik.Resx.Lang.Strings.Error, CalbeVik.Resx.Lang.Strings.NoCoinAvl, CalbeVik.Resx.Lang.Strings.OK);
            }
        }
    }
}
