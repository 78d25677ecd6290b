/*
 * Runs a timed multiple-choice quiz page. Questions come from three lists fetched through
 * FirebaseHelper and are shown one at a time, and GetAnsRes judges each answer or timeout,
 * advances the question and level counters, and banks earned points to the user's stored score.
 * Level n holds n questions, and progress lives in static fields that outlive any one page
 * instance. A System.Timers.Timer drives a per-question countdown whose ticks are marshalled to
 * the main thread. AdMob rewarded videos and interstitials gate continuing after a time window,
 * and their plugin handlers are attached in SetEvents and removed in DisableEvents, which must
 * stay paired.
 */
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.Pages;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.Controls;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamePlay2 : ContentPage
    {
        /// <summary>
        /// Static, so the level, the question within the level and the unbanked points survive page
        /// recreation. The constructor renders them before OnAppearing resets them to 1, 1 and 0.
        /// </summary>
        private static int CurLvl = 1;
        private static int CurQsn = 1;
        private static int ErnScr = 0;
        /// <summary>
        /// The item being answered now. GetAnsRes compares the chosen answer, as text, with its
        /// ItmAns.
        /// </summary>
        public static GamItm cgi { get; set; }
        public static List<GamItm> GamLstD0 { get; set; }
        /// <summary>
        /// OnAppearing fills this list and the D2 and D3 lists with levels 1, 2 and 3 of
        /// App.CurGamNbr. GetNextItm picks one of the three at random for each question.
        /// </summary>
        public static List<GamItm> GamLstD1 { get; set; }
        public static List<GamItm> GamLstD2 { get; set; }
        public static List<GamItm> GamLstD3 { get; set; }
        private readonly LoginPageViewModel _viewModel;
        bool GameStrt;
        /// <summary>
        /// Static, and replaced for every question by GetNextItm. The handlers that call Stop on it
        /// assume GetNextItm has already run once.
        /// </summary>
        private static System.Timers.Timer _timer;
        /// <summary>
        /// Countdown length in seconds, taken from the item's ItmTim; BtnPause_Clicked reduces it
        /// by the time already used.
        /// </summary>
        private double _shotClock = 0;
        /// <summary>
        /// When the countdown last started, on the App.SDT.AddSeconds(App.ElpSec) clock that all
        /// timing on this page uses.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// True means the plugin events are not subscribed and the lists need loading; OnAppearing
        /// checks it and DisableEvents sets it back.
        /// </summary>
        bool _shouldSetEvents = true;
        /// <summary>
        /// Decides whether BtnNxtclk simply moves to the next question or first charges points and
        /// restarts at level 1.
        /// </summary>
        bool AlwCtu = true;

        /// <summary>
        /// Start of the reward window. GetAnsRes measures the seconds elapsed since this point
        /// against App.CurApp.RewSec, and BtnDSclk moves it to the current time when a video is
        /// shown.
        /// </summary>
        DateTime LstAlw = App.SDT.AddSeconds(App.ElpSec);

        public GamePlay2()
        {
            InitializeComponent();

            _viewModel = new LoginPageViewModel { VisualElement = this };

            LblUsrScr.Text = App.CurUsr.GamScr.ToString()+" Scr";
            LblUsrCin.Text = "High Score";
            LblLvLTim.Text = "Level " + CurLvl.ToString() + ", Win "+CurLvl.ToString()+" Scr";
            LblAnsTyp.Text = "Q. " + CurQsn.ToString() + "  of "+CurLvl.ToString();
        }

        protected override bool OnBackButtonPressed()
        {
            DisableEvents();
            _timer?.Stop();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage2()) { BarBackgroundColor = App.barclor };
            // Returning true consumes the back press. Instead, after unsubscribing and stopping
            // the countdown, the page swaps the master-detail Detail for a new GamesPage2.
            return true;
        }

        private void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            if (sender is ListView lst)
            {
                // Clearing the selection lets the same row be tapped again.
                lst.SelectedItem = null;
            }
        }

        protected override async void OnAppearing()
        {
            // App.PopMsg is set before PopupView is pushed, and that popup stays up while data
            // loads and is popped at the end of this method.
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView());
            var FireH = new FirebaseHelper();
            base.OnAppearing();
            // Ads are preloaded here so that the gates in GetAnsRes find them ready.
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded()) LoadReward_OnClicked(null, null);
            if (!CrossMTAdmob.Current.IsInterstitialLoaded()) LoadInterstitial_OnClicked(null, null);
            // Runs on first appearance or after DisableEvents: it reloads the three lists,
            // subscribes to the plugin events, resets progress, and GetAnsRes(0) shows the first
            // question. Later appearances skip this block, so a game in progress is not reset.
            if (_shouldSetEvents)
            {
                GamLstD1 = await FireH.GetGamItmes(App.CurGamNbr, 1);
                GamLstD2 = await FireH.GetGamItmes(App.CurGamNbr, 2);
                GamLstD3 = await FireH.GetGamItmes(App.CurGamNbr, 3);
                
                SetEvents();
                CurQsn = 1;
                CurLvl = 1;
                ErnScr = 0;
                await GetAnsRes(0);
            }

            switch (App.CurGamNbr)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
            // Removes the loading popup pushed above if it is still on the stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only menu navigation, flagged by App.MnuClk, tears down the subscriptions and
            // re-arms reloading; other disappearances keep the game as it is.
            if (App.MnuClk)
            {
                DisableEvents();
                _shouldSetEvents = true;
                App.MnuClk = false;
            }
        }

        /// <summary>
        /// Ans 0 means show the next question. Ans 1 to 4 come from the answer buttons and 11 comes
        /// from a timeout. Any nonzero value ends the question and is compared as text with
        /// cgi.ItmAns.
        /// </summary>
        private async Task<bool> GetAnsRes(int Ans)
        {
            QsnStk.IsVisible = false;
            ResltStk.IsVisible = true;
            if (Ans !=0)
            {
                // Stopping the countdown here keeps a late tick from judging the same question a
                // second time.
                _timer.Stop();
                _timer.Enabled = false;

                BtnDS.IsVisible = false;
                TryAgnBtn.IsVisible = false;
                ExtBtn.IsVisible = true;
                ExtBtn.Text = "Exit";
                BtnNxt.Text = "Next >";
                BtnNxt.IsVisible = true;

                if (Ans.ToString() == cgi.ItmAns)
                {
                    LblMsg.Text = "Correct answer";
                    ErnScr = ErnScr + App.GamPntErn;
                    CurQsn = CurQsn + 1;
                    // The number of questions in a level equals the level number. For example, on
                    // level 2 the second correct answer makes CurQsn 3, which is more than 2, so
                    // level 3 starts at question 1. ErnScr, two times App.GamPntErn, is added to
                    // GamScr and saved.
                    if (CurQsn > CurLvl)
                    {
                        CurQsn = 1;
                        CurLvl = CurLvl + 1;
                        App.CurUsr.GamScr = App.CurUsr.GamScr + ErnScr;
                        ErnScr = 0;
                        var FireH = new FirebaseHelper();
                        await FireH.UpdateUser(App.UID, "GamScr", App.CurUsr.GamScr.ToString());

                        if (CrossMTAdmob.Current.IsInterstitialLoaded()) CrossMTAdmob.Current.ShowInterstitial();
                        else LoadInterstitial_OnClicked(null, null);

                        // Seconds since LstAlw. With RewSec 300 and 420 seconds passed the result
                        // is -120, so continuing needs a video. That gate applies only if a video
                        // is loaded; otherwise AlwCtu stays true.
                        var finaldif = Convert.ToInt32((App.SDT.AddSeconds(App.ElpSec) - LstAlw).TotalSeconds);

                        if (App.CurApp.RewSec-finaldif < 0)
                        {
                            AlwCtu = false;
                            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
                            {
                                BtnDS.Text = "Watch Video to continue.";
                                BtnDS.IsVisible = true;
                                BtnNxt.IsVisible = false;
                            }
                            else AlwCtu = true;
                        }
                        else AlwCtu = true;
                    }
                }
                else
                {
                    LblMsg.Text = "Worng answer";
                    BtnNxt.Text = "Start Again";

                    // The wrong-answer branch halves the elapsed time, so its window is twice as
                    // long. With 420 seconds passed, finaldif is 210 and finvld is 90 for RewSec
                    // 300, which is still within the window, so only the pay-to-continue offer
                    // appears.
                    var finaldif = Convert.ToInt32((App.SDT.AddSeconds(App.ElpSec) - LstAlw).TotalSeconds/2);

                    var finvld = App.CurApp.RewSec - finaldif;
                    // With AlwCtu false, the Next button, now labelled Start Again, charges points
                    // and restarts at level 1 unless a payment or a watched video sets it to true
                    // first.
                    AlwCtu = false;
                    if (finvld>0)
                    {
                        LblMsg.Text = "Worng answer";
                        if (App.CurUsr.GamScr >0)
                        {
                            TryAgnBtn.Text = "Pay 1 Scr to continue";
                            TryAgnBtn.IsVisible = true;
                        }
                        else LblMsg.Text = "Worng answer, You lost";
                    }
                    else if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
                    {
                            BtnDS.Text = "Watch Video to continue.";
                            BtnDS.IsVisible = true;
                        if (App.CurUsr.GamScr > 0)
                        {
                            TryAgnBtn.Text = "Pay 1 Scr to continue";
                            TryAgnBtn.IsVisible = true;
                        }
                    }
                    else
                    {
                        if (App.CurUsr.GamScr > 0)
                        {
                            TryAgnBtn.Text = "Pay 1 Scr to continue";
                            TryAgnBtn.IsVisible = true;
                        }
                        else LblMsg.Text = "Worng answer, You lost";
                        // Requests a rewarded video so that one may be ready at the next gate.
                        LoadReward_OnClicked(null, null);
                    }
                }
                // Refreshes the labels with the score and the level and question number, which may
                // have changed above.
                LblUsrScr.Text = App.CurUsr.GamScr.ToString() + " Scr";
                LblLvLTim.Text = "Level " + CurLvl.ToString() + ", Win " + CurLvl.ToString() + " Scr";
                LblAnsTyp.Text = "Q. " + CurQsn.ToString() + "  of " + CurLvl.ToString();
            }
            else
            {
                // Showing a new question clears AlwCtu; only a judged answer, a payment or a
                // reward sets it again.
                AlwCtu = false;
                QsnStk.IsVisible = true;
                ResltStk.IsVisible = false;
                await GetNextItm();
            }
            return true;
        }

        async void BtnExt(object sender, EventArgs e)
        {
            // Resets the static progress so that the next GamePlay2 starts at level 1.
            CurQsn = 1;
            CurLvl = 1;
            ErnScr = 0;
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage2()) { BarBackgroundColor = App.barclor };
        }

        async void BtnTryAgn(object sender, EventArgs e)
        {
            var FireH = new FirebaseHelper();
            // Deducts App.GamPntErn and sets AlwCtu before calling BtnNxtclk, so play continues at
            // the current level without a restart. The save is not awaited, so the screen moves on
            // at once.
            App.CurUsr.GamScr = App.CurUsr.GamScr - App.GamPntErn;
            FireH.UpdateUser(App.UID, "GamScr", App.CurUsr.GamScr.ToString());
            LblUsrScr.Text = App.CurUsr.GamScr.ToString() + " Scr";
            AlwCtu = true;
            BtnNxtclk(sender, e);
        }

        async void BtnNxtclk(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer.Enabled = false;
            // When continuing is blocked, a player with a positive score is charged App.GamPntErn
            // and restarted at level 1; a player with zero or less leaves through BtnExt.
            if (!AlwCtu)
            {
                if (App.CurUsr.GamScr > 0)
                {
                    var FireH = new FirebaseHelper();
                    App.CurUsr.GamScr = App.CurUsr.GamScr - App.GamPntErn;
                    FireH.UpdateUser(App.UID, "GamScr", App.CurUsr.GamScr.ToString());
                    LblUsrScr.Text = App.CurUsr.GamScr.ToString() + " Scr";

                    CurQsn = 1;
                    CurLvl = 1;
                    ErnScr = 0;
                    AlwCtu = true;

                    LblUsrScr.Text = App.CurUsr.GamScr.ToString() + " Scr";
                    LblLvLTim.Text = "Level " + CurLvl.ToString() + ", Win " + CurLvl.ToString() + " Scr";
                    LblAnsTyp.Text = "Q. " + CurQsn.ToString() + "  of " + CurLvl.ToString();
                }
                else { BtnExt(sender,e); return; }
            }
            // Every path that does not exit ends by showing the next question.
            await GetNextItm();
        }

        async Task<bool> GetNextItm()
        {
            LblUsrScr.Text = App.CurUsr.GamScr.ToString() + " Scr";
            QsnStk.IsVisible = true;
            ResltStk.IsVisible = false;

            Random r = new Random();
            // The upper bound is exclusive, so R is 1, 2 or 3, one for each difficulty list.
            var R = r.Next(1,4);

            switch(R)
            {
                case 1:
                    var i = r.Next(1, GamLstD1.Count);
                    GamePlay2.cgi = GamLstD1[i];
                    break;
                case 2:
                    var j = r.Next(1, GamLstD2.Count);
                    GamePlay2.cgi = GamLstD2[j];
                    break;
                case 3:
                    var k = r.Next(1, GamLstD3.Count);
                    GamePlay2.cgi = GamLstD3[k];
                    break;
            }

            // Shows the full time before the first tick arrives.
            LblAnsTim.Text = "Time : "+ GamePlay2.cgi.ItmTim.ToString();
            QsnImg.Source = GamePlay2.cgi.ItmQsnLnk;

            // Everything is hidden first, so an ItmTyp that none of the branches below matches
            // leaves all question and answer views hidden.
            QsnImg.IsVisible = false;
            QsnImgTxt.IsVisible = false;
            LblQsTxt.IsVisible = false;
            LblAns1.IsVisible = false;
            LblAns2.IsVisible = false;
            LblAns3.IsVisible = false;
            LblAns4.IsVisible = false;
            ImgAns1.IsVisible = false;
            ImgAns2.IsVisible = false;
            ImgAns3.IsVisible = false;
            ImgAns4.IsVisible = false;


            // Types 1 and 4 show the question image with four text answers.
            if (GamePlay2.cgi.ItmTyp==1 || GamePlay2.cgi.ItmTyp == 4)
            {
                QsnImg.IsVisible = true;
                QsnImgTxt.IsVisible = false;
                LblQsTxt.IsVisible = false;
                LblAns1.IsVisible = true;
                LblAns2.IsVisible = true;
                LblAns3.IsVisible = true;
                LblAns4.IsVisible = true;
                LblAns1.Text = GamePlay2.cgi.ItmaAns1;
                LblAns2.Text = GamePlay2.cgi.ItmaAns2;
                LblAns3.Text = GamePlay2.cgi.ItmaAns3;
                LblAns4.Text = GamePlay2.cgi.ItmaAns4;
            }
            else if (GamePlay2.cgi.ItmTyp == 2 || GamePlay2.cgi.ItmTyp == 5)
            {
                QsnImg.IsVisible = true;
                QsnImgTxt.IsVisible = false;
                LblQsTxt.IsVisible = false;
                ImgAns1.IsVisible = true;
                ImgAns2.IsVisible = true;
                ImgAns3.IsVisible = true;
                ImgAns4.IsVisible = true;
                // For types 2 and 5 each answer is an image whose source is App.GamImgUrl followed
                // by the stored answer value.
                ImgAns1.Source = App.GamImgUrl + GamePlay2.cgi.ItmaAns1;
                ImgAns2.Source = App.GamImgUrl + GamePlay2.cgi.ItmaAns2;
                ImgAns3.Source = App.GamImgUrl + GamePlay2.cgi.ItmaAns3;
                ImgAns4.Source = App.GamImgUrl + GamePlay2.cgi.ItmaAns4;
            }
            else if (GamePlay2.cgi.ItmTyp == 7)
            {
                // Type 7 shows a text question with four text answers and no image.
                QsnImg.IsVisible = false;
                QsnImgTxt.IsVisible = true;
                LblQsTxt.IsVisible = true;
                LblAns1.IsVisible = true;
                LblAns2.IsVisible = true;
                LblAns3.IsVisible = true;
                LblAns4.IsVisible = true;
                LblAns1.Text = GamePlay2.cgi.ItmaAns1;
                LblAns2.Text = GamePlay2.cgi.ItmaAns2;
                LblAns3.Text = GamePlay2.cgi.ItmaAns3;
                LblAns4.Text = GamePlay2.cgi.ItmaAns4;
                LblQsTxt.Text = GamePlay2.cgi.ItmQsnTxt;
            }
            // Disposing the previous timer ends its ticks, so only one countdown runs; the new one
            // fires every 1000 ms.
            _timer?.Dispose();
            _timer = new System.Timers.Timer();
            
            _timer.Interval = 1000;
            _shotClock = GamePlay2.cgi.ItmTim;
            _timer.Elapsed += OnTimedEvent;
            _timer.Enabled = true;
            // The start time is taken just before Start, so the countdown is measured from when
            // the question appears.
            _startTime = App.SDT.AddSeconds(App.ElpSec);
            _timer.Start();
            return true;
        }

        void BtnStart_Clicked(object sender, EventArgs e)
        {
            _startTime = App.SDT.AddSeconds(App.ElpSec);
            _timer.Start();
        }

        void BtnPause_Clicked(object sender, EventArgs e)
        {
            // Keeps only the unused part of the clock: with 10 seconds on the clock and 3.6
            // seconds elapsed, 6.4 floors to 6. BtnStart_Clicked then sets a new start time.
            _shotClock -= (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
            _shotClock = Math.Floor(_shotClock);
            _timer.Stop();
        }

        void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed is raised off the UI thread, so label updates and GetAnsRes run through the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                var diff = (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
                var result = _shotClock - diff;
                // For example, with ItmTim 10 and 3.4 seconds elapsed, result is 6.6 and the label
                // shows "Time : 6".
                if (result > 0)
                    LblAnsTim.Text = "Time : "+Math.Floor(result).ToString();
                else
                {
                    LblAnsTim.Text = "Time : 0";
                    ((System.Timers.Timer)source).Stop();
                    // Timeout passes 11 as the answer. It is judged wrong unless ItmAns is "11".
                    // The call is not awaited.
                    GetAnsRes(11);
                }
            });
        }

        /// <summary>
        /// Each answer button passes its position, 1 to 4, to GetAnsRes.
        /// </summary>
        async void BtnClc1(object sender, EventArgs e)
        {
            await GetAnsRes(1);
        }

        async void BtnClc2(object sender, EventArgs e)
        {
            await GetAnsRes(2);
        }

        async void BtnClc3(object sender, EventArgs e)
        {
            await GetAnsRes(3);
        }

        async void BtnClc4(object sender, EventArgs e)
        {
            await GetAnsRes(4);
        }

        async void BtnDSclk(object sender, EventArgs e)
        {
            BtnDS.IsVisible = false;
            _timer.Stop();
            _timer.Enabled = false;

            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                // Moves the start of the reward window to now, so the next RewSec seconds of play
                // pass without a video gate.
                LstAlw = App.SDT.AddSeconds(App.ElpSec);
                CrossMTAdmob.Current.ShowRewardedVideo();
            }
            else LoadReward_OnClicked(sender,e);
        }

        void SetEvents()
        {
            // The guard keeps the handlers from being attached twice, which would run each one
            // twice per event.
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

        void DisableEvents()
        {
            // Setting the flag makes the next OnAppearing reload the lists and subscribe again.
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

        private void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            // Requests the next interstitial as soon as one closes.
            LoadInterstitial_OnClicked(sender, e);
        }

        private void Current_OnInterstitialOpened(object sender, EventArgs e)
        {
            // A full-screen ad covers the page, so the countdown is stopped.
            _timer.Stop();
            _timer.Enabled = false;
        }

        private void Current_OnInterstitialLoaded(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer.Enabled = false;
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

        private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            // After a rewarded video closes, another is requested, and an interstitial follows if
            // one is loaded; otherwise one is loaded.
            LoadReward_OnClicked(sender,e);
            if (CrossMTAdmob.Current.IsInterstitialLoaded()) CrossMTAdmob.Current.ShowInterstitial();
            else LoadInterstitial_OnClicked(sender, e);
        }

        private void Current_OnRewarded(object sender, MarcTron.Plugin.CustomEventArgs.MTEventArgs e)
        {
            // Earning the reward lifts the gate set in GetAnsRes and shows the Next button again.
            AlwCtu = true;
            BtnNxt.Text = "Next >";
            BtnNxt.IsVisible = true;
        }

        private void Current_OnRewardedVideoStarted(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
        {
        }

        

        private void MyAds_AdVOpened(object sender, EventArgs e)
        {
            System.Console.WriteLine("MyAds_AdVOpened");
        }

        private void MyAds_AdVImpression(object sender, EventArgs e)
        {
            System.Console.WriteLine("MyAds_AdVImpression");
        }

        private void MyAds_AdVClosed(object sender, EventArgs e)
        {
            System.Console.WriteLine("MyAds_AdVClosed");
        }

        private void MyAdsAdsClicked(object sender, EventArgs e)
        {
            System.Console.WriteLine("MyAdsAdsClicked");
        }

        void LoadReward_OnClicked(object sender, EventArgs e)
        {
            // Loads using the unit id in App.AdmobRwd; LoadInterstitial_OnClicked uses
            // App.AdmobInt.
            CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd, null);
        }

        void ShowReward_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowRewardedVideo();
        }

        void LoadInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
        }

        void ShowInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowInterstitial();
        }

        void NextPage(object sender, EventArgs e)
        {
            // Only unsubscribes the plugin events and re-arms reloading for the next appearance.
            DisableEvents();
        }

        void OnAdClick(object sender, System.EventArgs args)
        {
            // Shows the video directly, without the LstAlw reset that BtnDSclk performs.
            CrossMTAdmob.Current.ShowRewardedVideo();
        }

        void OnGftClick(object sender, System.EventArgs args)
        {
            CrossMTAdmob.Current.ShowInterstitial();
        }
    }
}
