/*
 * Runs a timed tap game on a 7 by 7 grid of image buttons. Each round, one timer randomly shows
 * and hides bug images while a one-second timer counts down from a stamped start time, and taps on
 * visible bugs are counted. When time runs out, the catch count is compared with a target derived
 * from the level: a win adds level points to a pending score and advances the level, and a loss
 * drops back to level 1. The Next path adds the pending score to the user's totals, possibly
 * doubled after a rewarded ad, may grant a box, and saves through FirebaseHelper. Ad handlers on
 * the shared CrossMTAdmob instance are attached in OnAppearing, guarded by _shouldSetEvents so
 * they are added once, and removed by DisableEvents before leaving.
 */
using System;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;

using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using MarcTron.Plugin;
using CustomEventArgs = MarcTron.Plugin.CustomEventArgs;
using CalbeVik.Helpers;
using CalbeVik.ViewModel;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamBugKill : ContentPage
    {
        readonly LoginPageViewModel _viewModel;
        /// <summary>
        /// True while the ad handlers are detached. SetEvents attaches them only when this is set
        /// and then clears it, and DisableEvents sets it again, so a repeated OnAppearing does not
        /// add the handlers twice.
        /// </summary>
        bool _shouldSetEvents = true;
        /// <summary>
        /// Countdown timer; each tick only refreshes the time label and ends the round. It is
        /// static, so each new page instance replaces the timer the previous instance created.
        /// </summary>
        private static Timer _timer;
        /// <summary>
        /// Round length in seconds. Remaining time is this value minus the clock seconds elapsed
        /// since _startTime, so late or skipped ticks do not stretch the round. GetLevelData sets
        /// it per level.
        /// </summary>
        private double _shotClock;

        DateTime _startTime { get; set; }

        /// <summary>
        /// Timer that reshuffles which bugs are visible; GetLevelData sets its interval per level,
        /// which sets the pace of the game.
        /// </summary>
        private static Timer _timerGam;
        private double _shotClockGam;
        DateTime _startTimeGam { get; set; }

        /// <summary>
        /// Points won in the current run of levels but not yet saved. It is static, so page
        /// instances share it. BtnNxtclk moves it into the user totals and clears it, while exit
        /// and a restart clear it without saving.
        /// </summary>
        static int ErnScr { get; set; }
        /// <summary>
        /// Amount moved into the totals by the last save, or 0 when that save failed.
        /// </summary>
        static int NewErnScr { get; set; }
        public static int PayCoinUsed { get; set; }
        static Button SelBtn { get; set; }

        /// <summary>
        /// Current level, starting at 1; it wraps back to 1 after App.CurApp.LstGamLvl and is reset
        /// to 1 on a loss or exit.
        /// </summary>
        int CurLvl { get; set; } = 1;
        /// <summary>
        /// ArC sets the grid's column count and ArR its row count; GetLevelData sets both to 7.
        /// </summary>
        int ArC { get; set; }
        int ArR { get; set; }
        /// <summary>
        /// Routes the end of BtnNxtclk: 0 builds the next level and 2 restarts at level 1. BtnExt
        /// sets 1 before leaving.
        /// </summary>
        int ExtFlg { get; set; }
        /// <summary>
        /// Points a win adds to ErnScr; it also scales the catch target cnbr.
        /// </summary>
        int LvlPnt { get; set; }

        /// <summary>
        /// False after a lost round, so the next BtnNxtclk restarts at level 1 instead of saving.
        /// GotoNextLvl2 and BtnNxtclk set it back to true.
        /// </summary>
        bool AlwCtu = true;
        /// <summary>
        /// Cleared when a round ends and set again by GotoNextLvl2; BtnNxtclk saves the pending
        /// score only while it is true.
        /// </summary>
        bool MstWtch = true;
        /// <summary>
        /// Rewarded-ad state: 0 for none, 1 once an ad opens, 3 once its reward is granted.
        /// BtnNxtclk doubles the pending score only at 3 and then clears it.
        /// </summary>
        int RewStart;
        /// <summary>
        /// Bugs caught in the current round; reset to 0 when the round ends, whether won or lost.
        /// </summary>
        int ResPly;
        /// <summary>
        /// Bug appearances counted during the current round; a round is also won when the catches
        /// reach this count.
        /// </summary>
        int VewImg;
        int LvlAdd = 5;
        /// <summary>
        /// Multiplier from level points to the catch target, so cnbr = LvlPnt * JCatch.
        /// </summary>
        int JCatch = 5;
        /// <summary>
        /// Catches needed to win the current round.
        /// </summary>
        int cnbr = 1;

        public GamBugKill()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel { VisualElement = this };


            // All three check times start at the current clock value, App.SDT advanced by
            // App.ElpSec seconds, the same expression the page uses wherever it needs the time.
            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);

            _timer = new System.Timers.Timer();
            _timer.Interval = 1000;
            _shotClock = 5;
            _timer.Elapsed += OnTimedEvent;
            // Enabling and then stopping leaves the timer idle with its handler attached;
            // CreateDummyGrids starts it when a round begins.
            _timer.Enabled = true;
            _timer.Stop();

            _timerGam = new System.Timers.Timer();
            _timerGam.Interval = 1000;
            _timerGam.Elapsed += OnTimedEventGam;
            _timerGam.Enabled = true;
            _timerGam.Stop();

            if (App.Lang == Language.AR)
            {
                HowToPly.Source = "HowToPlayA.png";
            }
            else
            {
                HowToPly.Source = "HowToPlay.png";
            }
        }
        /// <summary>
        /// Hardware back leaves the game: timers are disposed, ad handlers removed, and the detail
        /// page is replaced with GamesPage. Returning true suppresses the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            _shouldSetEvents = true;
            _timer.Enabled = false;
            _timer.Dispose();
            _timerGam.Enabled = false;
            _timerGam.Dispose();
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }

        /// <summary>
        /// Shows a waiting popup while the labels are filled and ads are requested, attaches the ad
        /// handlers once, and starts level 1 only when App.GamSrt asks for a new game. The popup is
        /// removed at the end.
        /// </summary>
        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView());

            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
            LblUsrPntLbl.Text = CalbeVik.Resx.Lang.Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString();
            LblUsrCinLbl.Text = CalbeVik.Resx.Lang.Strings.Coin;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString();
            LblUsrScrLbl.Text = CalbeVik.Resx.Lang.Strings.Score;

            FirebaseHelper fbs = new FirebaseHelper();

            base.OnAppearing();

            // Ads are requested now so the checks made at the end of a round can find them already
            // loaded.
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                LoadReward_OnClicked(null, null);

            }
            if (!CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                LoadInterstitial_OnClicked(null, null);
            }

            if (_shouldSetEvents)
            {
                SetEvents();

                if (App.GamSrt)
                {
                    // The flag is cleared so that appearing again later does not restart the game
                    // at level 1.
                    App.GamSrt = false;
                    CurLvl = 1;
                    CreateDummyGrids();
                }
            }
            // The count check avoids popping when the popup stack is already empty.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }

        }
        /// <summary>
        /// Only a menu click, flagged by App.MnuClk, detaches the ad handlers and stops the timers;
        /// any other disappearance leaves both timers running and the handlers attached.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (App.MnuClk)
            {
                DisableEvents();
                _shouldSetEvents = true;
                App.MnuClk = false;
                _timer.Stop();
                _timerGam.Stop();
            }
        }

        /// <summary>
        /// Countdown tick, raised on a timer thread. The work is posted to the main thread because
        /// it changes views.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Example: a _shotClock of 30 with 12.4 seconds elapsed since _startTime gives a
                // curCnt of 17.6, shown as 17.
                var CurSec = (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
                var curCnt = _shotClock - CurSec;
                if (curCnt > 0)
                {
                    LblLvLTim.Text = CalbeVik.Resx.Lang.Strings.Time + " " + Math.Floor(curCnt).ToString();

                }
                else
                {
                    // Both timers stop, so bugs stop moving while the result is shown.
                    _timer.Stop();
                    _timerGam.Stop();

                    LblLvLTim.Text = CalbeVik.Resx.Lang.Strings.Time + " " + "0";
                    GamBtnStk.IsVisible = false;
                    ResltStk.IsVisible = true;
                    BtnNxt.IsVisible = false;
                    BtnDS.IsVisible = false;
                    ExtBtn.IsVisible = true;
                    if (App.Lang == Language.AR)
                    {
                        ExtBtn.Source = "B_GamExitA.png";
                        BtnNxt.Source = "B_NextA.png";
                    }
                    else
                    {
                        ExtBtn.Source = "B_GamExit.png";
                        BtnNxt.Source = "B_Next.png";
                    }
                    LblMsg.HorizontalTextAlignment = TextAlignment.Center;

                    // Stays false until GotoNextLvl2 sets it, so BtnNxtclk does not save before
                    // the win flow has finished.
                    MstWtch = false;

                    // Win test: catches reach the target cnbr, or catches reach the number of
                    // appearances in VewImg. Example: level 1 with LvlPnt 2 gives a cnbr of 10, so
                    // 10 catches win.
                    if ((ResPly >= cnbr) || ResPly >= VewImg)
                    {
                        LblMsg.IsVisible = false;
                        FFLblMsg.IsVisible = false;
                        if (App.Lang == Language.AR)
                        {
                            AnsResImg.Source = "CorrectA.png";

                        }
                        else
                        {
                            AnsResImg.Source = "Correct.png";

                        }
                        AnsResImg.IsVisible = true;
                        LblMsg.Text = Resx.Lang.Strings.Correct_answer;
                        LblMsg.TextColor = Color.FromHex("#7030A0");
                        ResPly = 0;
                        // The win's level points go into the pending score, which BtnNxtclk later
                        // saves.
                        ErnScr += LvlPnt;
                        PayCoinUsed = 0;

                        LblLvLTim.Text = Resx.Lang.Strings.Level + " " + CurLvl.ToString() + " " + CalbeVik.Resx.Lang.Strings.Accomplished;
                        AnsResImg.IsVisible = false;
                        LblMsg.IsVisible = true;
                        FFLblMsg.IsVisible = true;

                        LblMsg.Text = CalbeVik.Resx.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;
                        LblMsg.TextColor = Color.FromHex("#7030A0");
                        // Example: with a LstGamLvl of 10, winning level 10 sets CurLvl to 11,
                        // which then wraps to 1.
                        CurLvl = CurLvl + 1;
                        if (CurLvl > App.CurApp.LstGamLvl)
                        {
                            CurLvl = 1;
                        }

                        // Not awaited; it either shows an interstitial or goes straight on to
                        // GotoNextLvl2.
                        GotoNextLvl();

                    }
                    else
                    {
                        // A loss drops back to level 1 and clears the catch count.
                        ResPly = 0;
                        CurLvl = 1;

                        if (App.Lang == Language.AR)
                        {
                            AnsResImg.Source = "WrongA.png";

                        }
                        else
                        {
                            AnsResImg.Source = "Wrong.png";

                        }
                        AnsResImg.IsVisible = true;
                        LblMsg.Text = Resx.Lang.Strings.Worng_answer;
                        LblMsg.IsVisible = false;
                        FFLblMsg.IsVisible = false;
                        if (App.Lang == Language.AR)
                        {
                            BtnNxt.Source = "B_StartAgainA.png";

                        }
                        else
                        {
                            BtnNxt.Source = "B_StartAgain.png";

                        }
                        BtnNxt.IsVisible = true;
                        // Makes the Next button restart the game at level 1 instead of saving.
                        AlwCtu = false;

                        if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
                        {
                            if (App.Lang == Language.AR)
                            {
                                BtnDS.Source = "B_WatchVideoA.png";

                            }
                            else
                            {
                                BtnDS.Source = "B_WatchVideo.png";

                            }
                            BtnDS.IsVisible = true;
                            BtnDS.IsVisible = false;
                        }

                    }



                }

            });

        }
        /// <summary>
        /// Hides the result buttons and shows an interstitial when one is loaded; the ad's closed
        /// event then calls GotoNextLvl2. Without a loaded ad it requests one and calls
        /// GotoNextLvl2 at once, so the win flow continues either way.
        /// </summary>
        public async Task<bool> GotoNextLvl()
        {
            BtnNxt.IsVisible = false;
            ExtBtn.IsVisible = false;

            if (CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                CrossMTAdmob.Current.ShowInterstitial();
            }
            else
            {
                LoadInterstitial_OnClicked(null, null);
                GotoNextLvl2();
            }
            return true;

        }
        /// <summary>
        /// Finishes the win flow: it shows Next and Exit, sets AlwCtu and MstWtch again, clears
        /// RewStart, and offers the watch-video button with a hint only when a rewarded ad is
        /// ready.
        /// </summary>
        public async void GotoNextLvl2()
        {
            BtnNxt.IsVisible = true;
            ExtBtn.IsVisible = true;
            AlwCtu = true;
            MstWtch = true;
            RewStart = 0;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                LblMsg.Text = LblMsg.Text + "\n" + CalbeVik.Resx.Lang.Strings.WatchtoSave;
                if (App.Lang == Language.AR)
                {
                    BtnDS.Source = "B_WatchVideoA.png";

                }
                else
                {
                    BtnDS.Source = "B_WatchVideo.png";

                }
                BtnDS.IsVisible = true;
            }
            else
            {
                LblMsg.Text = LblMsg.Text;
                if (App.Lang == Language.AR)
                {
                    BtnDS.Source = "B_WatchVideoA.png";

                }
                else
                {
                    BtnDS.Source = "B_WatchVideo.png";

                }
                BtnDS.IsVisible = false;
            }
        }
        /// <summary>
        /// Sets the level parameters from CurLvl: LvlPnt, a 7 by 7 grid, a 30-second round and a
        /// reshuffle interval of 1200 - 80 * CurLvl milliseconds. Example: level 1 gives 1120 ms,
        /// and level 10 reaches 400 ms, so the floor applies and the round shrinks to 30 - 10 = 20
        /// seconds. The 10-second floor takes effect from level 21, where 30 - 21 = 9.
        /// </summary>
        public async Task<bool> GetLevelData()
        {

            switch (CurLvl)
            {
                case 1:
                    break;

                case 2:
                    break;

                case 3:
                    break;

                case 4:
                    break;

                case 5:
                    break;

                case 6:
                    break;

                case 7:
                    break;

                case 8:
                    break;

                case 9:
                    break;

                case 10:
                    break;
            }

            // Example for level 3: 3 * 2 = 6 points when LvlPntSen is 1, otherwise 3 + 2 = 5.
            if (App.CurApp.LvlPntSen == 1)
            {
                LvlPnt = CurLvl * 2;
            }
            else
            {
                LvlPnt = CurLvl + 2;
            }

            ArC = 7;
            ArR = 7;
            _shotClock = 30;
            _timerGam.Interval = 1200 - (CurLvl * 80);
            // At or below 400 ms the interval stays at 400, and higher levels shorten the round by
            // CurLvl seconds instead.
            if (_timerGam.Interval <= 400)
            {
                _timerGam.Interval = 400;
                _shotClock = _shotClock - CurLvl;
            }
            if (_shotClock < 10)
            {
                _shotClock = 10;
            }

            return true;
        }
        /// <summary>
        /// Starts a round: it builds a fresh grid of hidden buttons, computes the catch target,
        /// stamps the start time and starts both timers. Rounds start only here, whether from
        /// OnAppearing or from BtnNxtclk.
        /// </summary>
        public async void CreateDummyGrids()
        {
            VewImg = 0;
            _timerGam.Stop();
            LblResScr.Text = ResPly.ToString() + " Catched";
            GamBtnStk.IsVisible = true;
            ResltStk.IsVisible = false;

            LblLvLMsg.Text = Resx.Lang.Strings.Level;

            if (await GetLevelData())
            {
                var RanNew = new Random();
                // Example: LvlPnt 2 and JCatch 5 give a target of 10 catches.
                cnbr = LvlPnt * JCatch;
                LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level + CurLvl.ToString() + " - " + CalbeVik.Resx.Lang.Strings.Catch + " " + cnbr.ToString() +
                                    "  CalbeVik  " + CalbeVik.Resx.Lang.Strings.win + " " + LvlPnt.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;
                GameGrid.Children.Clear();
                // New definition collections drop the previous level's rows and columns before ArR
                // rows and ArC columns are added.
                GameGrid.RowDefinitions = new RowDefinitionCollection();
                GameGrid.ColumnDefinitions = new ColumnDefinitionCollection();

                for (int i = 0; i < ArR; i++)
                {
                    GameGrid.RowDefinitions.Add(new RowDefinition());
                }

                for (int i = 0; i < ArC; i++)
                {
                    GameGrid.ColumnDefinitions.Add(new ColumnDefinition());
                }

                for (int r = 0; r < ArR; r++)
                {
                    for (int c = 0; c < ArC; c++)
                    {
                        var ImgBtn = new ImageButton
                        {
                            Source = "KBGxx.png",
                            Padding = 2,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.Transparent,
                            CommandParameter = r.ToString() + "#" + c.ToString(),
                            IsVisible = false
                        };
                        ImgBtn.Clicked += Button_2_Clicked;
                        Grid.SetRow(ImgBtn, r);
                        Grid.SetColumn(ImgBtn, c);
                        GameGrid.Children.Add(ImgBtn);
                    }
                }
                // Both timers share one start time, and the countdown measures from it.
                DateTime TesDat = App.SDT.AddSeconds(App.ElpSec);
                _startTime = TesDat;
                _startTimeGam = TesDat;
                _timer.Start();
                _timerGam.Start();
            }

        }

        /// <summary>
        /// Reshuffle tick, run on the main thread. Each cell's button is found by its row and
        /// column, then shown with the bug image at a 1-in-12 chance or hidden otherwise. A 7 by 7
        /// grid shows about 49 / 12, roughly 4, bugs per tick, and each bug shown adds one to
        /// VewImg. Resetting the source to the bug image also restores cells whose image a tap had
        /// changed.
        /// </summary>
        private void OnTimedEventGam(Object source, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var RanNew = new Random();
                for (int r = 0; r < ArR; r++)
                {
                    for (int c = 0; c < ArC; c++)
                    {
                        if (GameGrid.Children.FirstOrDefault(v => Grid.GetRow(v) == r
                            && Grid.GetColumn(v) == c) is ImageButton btnJum)
                        {
                            // Next(0, 12) returns 0 to 11, so one value in twelve shows the bug.
                            if ((RanNew.Next(0, 12) == 1))
                            {
                                VewImg = VewImg + 1;
                                btnJum.Source = "KBGxx.png";
                                btnJum.IsVisible = true;
                            }
                            else
                            {
                                btnJum.IsVisible = false;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Counts a catch only when the tapped button still shows the bug image; the compared text
        /// is how a file image source prints itself. The image is then swapped, so tapping the same
        /// button again before the next reshuffle does not count twice, and further taps just show
        /// the other image.
        /// </summary>
        async void Button_2_Clicked(object sender, EventArgs e)
            {
                if (((ImageButton)sender).Source.ToString() == "File: KBGxx.png")
                {
                    ResPly = ResPly + 1;
                    ((ImageButton)sender).Source = "MCG13.png";
                    
                }
                else
                {
                ((ImageButton)sender).Source = "MCG06.png";
                
            }

            LblResScr.Text = ResPly.ToString() + " Catched";
        }
        private void OnTapSoon(System.Object sender, System.EventArgs args)
        {
            App.PopMsg = 1;
            PopupNavigation.Instance.PushAsync(new PopupView());

        }
        /// <summary>
        /// Exit button: returns to GamesPage at level 1. The pending ErnScr is cleared without
        /// saving, the timers are disposed and the ad handlers removed.
        /// </summary>
        async void BtnExt(object sender, System.EventArgs e)
        {
            ExtFlg = 1;
            CurLvl = 1;
            ErnScr = 0;
            _timer.Dispose();
            _timerGam.Dispose();
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };

        }

        /// <summary>
        /// Next button, also called with null arguments when a rewarded ad closes. After a loss it
        /// only restarts at level 1. Otherwise, while MstWtch is set, it adds the pending score to
        /// the user's totals, doubled if a reward was granted, may grant one box, saves through
        /// FirebaseHelper, and starts the next round.
        /// </summary>
        async void BtnNxtclk(object sender, System.EventArgs e)
        {
            var ernbox = 0;
            ResltStk.IsVisible = false;
            if (!AlwCtu)
            {
                ExtFlg = 2; //Level Start over losing
            }
            else
            {
                ExtFlg = 0;
                int RewAdd = 1;
                // RewStart is 3 only after Current_OnRewarded; the pending score then doubles and
                // the ad-watch counters grow by 2 instead of 1. Example: an ErnScr of 6 becomes
                // 12.
                if (RewStart == 3)
                {
                    ErnScr *= 2;
                    RewAdd = 2;
                }


                if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
                {
                    LoadReward_OnClicked(sender, e);
                }
                // Cleared so that the doubling applies to one save only.
                RewStart = 0;

                if (MstWtch)
                {
                    AlwCtu = true;
                    if (App.Lang == Language.AR)
                    {
                        BtnNxt.Source = "B_NextA.png";

                    }
                    else
                    {
                        BtnNxt.Source = "B_Next.png";

                    }

                    App.CurUsr.GamPnt = App.CurUsr.GamPnt + ErnScr;
                    App.CurUsr.GamPntErn = App.CurUsr.GamPntErn + ErnScr;
                    App.CUL.GamPntL = App.CUL.GamPntL + ErnScr;
                    // A box is granted when the points not yet spent on boxes reach the box price,
                    // and that price is then marked spent. Example: GamPnt 105, GamPntUsd 0 and
                    // CinBoxPrc 100 set GamPntUsd to 100 and add 1 to GamScr. At most one box is
                    // granted per call.
                    if ((App.CurUsr.GamPnt - App.CurUsr.GamPntUsd) >= App.CurApp.CinBoxPrc)
                    {
                        App.CurUsr.GamPntUsd = App.CurUsr.GamPntUsd + App.CurApp.CinBoxPrc;
                        App.CurUsr.GamScr = App.CurUsr.GamScr + 1;
                        ernbox = 1;

                    }
                    var CurSecP = (App.SDT.AddSeconds(App.ElpSec) - App.ChkDateP).TotalSeconds;
                    App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
                    NewErnScr = ErnScr;
                    // TotErnPnt accumulates saved points; once it exceeds App.CurApp.ErnPntHr,
                    // LogTimeLmt stores a time one hour ahead and clears the total after that
                    // write succeeds.
                    App.TotErnPnt = App.TotErnPnt + ErnScr;
                    ErnScr = 0;
                    if (App.TotErnPnt > App.CurApp.ErnPntHr)
                    {
                        LogTimeLmt();
                    }
                    App.CurUsr.WtcAdsP = App.CurUsr.WtcAdsP + RewAdd;
                    App.CurUsr.WAG04 = App.CurUsr.WAG04 + RewAdd;
                    App.CUL.WtcAdsPL = App.CUL.WtcAdsPL + RewAdd;
                    AnsResImg.IsVisible = false;
                    FirebaseHelper fbs = new FirebaseHelper();
                    // The totals above are already changed in memory before this save; on failure,
                    // only NewErnScr is reset and an error is shown.
                    if (await fbs.UpdateUserGamPntCin(App.UID))
                    {
                        LblMsg.IsVisible = true;
                        FFLblMsg.IsVisible = true;
                        LblMsg.Text = CalbeVik.Resx.Lang.Strings.YorPntSav;
                        LblMsg.TextColor = Color.FromHex("#7030A0");
                        LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
                        LblUsrPntLbl.Text = CalbeVik.Resx.Lang.Strings.Points;
                        LblUsrCin.Text = App.CurUsr.GamCin.ToString();
                        LblUsrCinLbl.Text = CalbeVik.Resx.Lang.Strings.Coin;
                        LblUsrScr.Text = App.CurUsr.GamScr.ToString();
                        LblUsrScrLbl.Text = CalbeVik.Resx.Lang.Strings.Score;

                    }
                    else
                    {
                        NewErnScr = 0;
                        await DisplayAlert(CalbeVik.Resx.Lang.Strings.Error, CalbeVik.Resx.Lang.Strings.ConPrb, CalbeVik.Resx.Lang.Strings.OK);
                    }

                }
                else
                {
                    // Reached when MstWtch is false: nothing is saved, ErnScr is kept for a later
                    // save, and the button goes back to Next.
                    AlwCtu = true;
                    BtnNxt.IsVisible = true;
                    if (App.Lang == Language.AR)
                    {
                        BtnNxt.Source = "B_NextA.png";

                    }
                    else
                    {
                        BtnNxt.Source = "B_Next.png";

                    }

                }

            }
            // The box popup is shown, the alert is awaited, and then the popup is removed.
            if (ernbox == 1)
            {
                ernbox = 0;
                App.PopMsg = -4;
                App.PopImg = "CoinBox.png";
                await PopupNavigation.Instance.PushAsync(new PopupView());
                await DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, "You Won new Gift Box", CalbeVik.Resx.Lang.Strings.OK);
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync();
                }
            }
            // ExtFlg 0 starts the next round at the already advanced CurLvl, and 2 restarts at
            // level 1 with the pending score cleared.
            if (ExtFlg == 0)
            {
                CreateDummyGrids();
            }
            else if (ExtFlg == 2)
            {
                CurLvl = 1;
                ErnScr = 0;
                CreateDummyGrids();
            }
            else
            {
                CurLvl = 1;
                ErnScr = 0;
                ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            }
        }

        /// <summary>
        /// Watch-video button: shows a rewarded ad if one is loaded, otherwise requests one. The
        /// ad's opened, rewarded and closed events then set RewStart and call BtnNxtclk.
        /// </summary>
        async void BtnDSclk(object sender, System.EventArgs e)
        {
            BtnDS.IsVisible = false;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                CrossMTAdmob.Current.ShowRewardedVideo();
            }
            else
            {
                LoadReward_OnClicked(sender, e);
            }
        }

        /// <summary>
        /// Writes App.CurUsr.LstRwd as text into the user field named by fldnam. Being async void,
        /// it lets callers continue before the write ends, and the write's result is not checked.
        /// </summary>
        async void LogTime(string fldnam)
        {
            FirebaseHelper fbs = new FirebaseHelper();
            string updatedName = App.CurUsr.LstRwd.ToString();

            await fbs.UpdateUser(App.UID, fldnam, updatedName);
        }
        /// <summary>
        /// Stores a time one hour past the current clock value in LstRwd and writes it. TotErnPnt
        /// is cleared only when the write succeeds, so after a failed write the total triggers this
        /// again on the next save.
        /// </summary>
        async void LogTimeLmt()
        {
            FirebaseHelper fbs = new FirebaseHelper();
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
            string updatedName = App.CurUsr.LstRwd.ToString();
            if (await fbs.UpdateUser(App.UID, "LstRwd", updatedName))
            {
                App.TotErnPnt = 0;
            }
        }
        /// <summary>
        /// Attaches this page's handlers to the shared CrossMTAdmob instance. The flag keeps a
        /// second call from adding duplicates, which would run each handler twice per event.
        /// </summary>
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
        /// Removes the handlers and sets the flag again; in C#, removing a handler that was never
        /// added does nothing, so calling this more than once is harmless.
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
        /// Requests the next interstitial and resumes the win flow that GotoNextLvl left waiting on
        /// this ad.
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
        /// Marks the ad as opened and records the current clock value as the last reward time, both
        /// in App.CurUsr and in the stored user.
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
        private void Current_OnRewardedVideoAdFailedToLoad(object sender, CustomEventArgs.MTEventArgs e)
        {

        }

        /// <summary>
        /// Closing the rewarded ad continues as if Next were pressed; the score is doubled only if
        /// Current_OnRewarded ran first.
        /// </summary>
        private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            ResltStk.IsVisible = false;
            BtnNxtclk(null, null);

        }

        /// <summary>
        /// Sets the state that makes the next BtnNxtclk double the pending score.
        /// </summary>
        private async void Current_OnRewarded(object sender, CustomEventArgs.MTEventArgs e)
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

        private void MyAdsAdsClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Requests a rewarded ad for the unit App.AdmobRwd. Loading finishes later, so callers
        /// check IsRewardedVideoLoaded again before showing one.
        /// </summary>
        private void LoadReward_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd);
        }

        private void ShowReward_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowRewardedVideo();
        }
        /// <summary>
        /// Requests an interstitial for App.AdmobInt; GotoNextLvl shows it only once it has loaded.
        /// </summary>
        private void LoadInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);

        }
        private void ShowInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowInterstitial();
        }

        /// <summary>
        /// Only detaches the ad handlers.
        /// </summary>
        private void NextPage(object sender, EventArgs e)
        {
            DisableEvents();
        }

        void OnAdClick(System.Object sender, System.EventArgs args)
        {
            CrossMTAdmob.Current.ShowRewardedVideo();

        }

        /// <summary>
        /// Shows the rules text, using the Arabic text when App.Lang is AR. DisplayAlert is not
        /// awaited, so the method returns while the alert is still open.
        /// </summary>
        async void HowToPlyClk(System.Object sender, System.EventArgs args)
        {

            string strmst = "-Catch the required number of CalbeVik’s before the time is out.";

            if (App.Lang == Language.AR)
            {
                strmst = "-امسك العدد المطلوب من جوميرو قبل انتهاء الوقت";
            }
            DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, strmst, CalbeVik.Resx.Lang.Strings.OK);

        }
    }
}
