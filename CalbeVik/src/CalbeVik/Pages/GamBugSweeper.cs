/*
 * Runs a bug-sweeping board game, one level at a time, on a page. Each level's board size and bug
 * count come from the level number. A won board adds that level's points to a running total, and a
 * lost board sends play back to level 1. Board events start the win and loss animations, which
 * open a result panel; from there, the next-level button saves pending points through
 * FirebaseHelper, may award a gift box, and then either rebuilds the board in place or swaps in
 * another page. Interstitial and rewarded AdMob ads are preloaded on appearing and offered between
 * levels. Level and navigation state is shared with the rest of the app through static App fields
 * such as App.Gam_BS_Curlvl, App.GamSrt and App.MnuClk, so the order of these calls matters.
 */
using CalbeVik.Helpers;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.Controls;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LanguageResources = CalbeVik.Resx;

namespace CalbeVik.Pages
{
    public partial class GamBugSweeper : ContentPage
    {
        /// <summary>
        /// TimeSpan custom format: minutes without padding, an escaped colon, then two-digit
        /// seconds, so 65 seconds renders as "1:05".
        /// </summary>
        private const string timeFormat = @"%m\:ss";
        private readonly LoginPageViewModel _viewModel;

        static System.Timers.Timer _timer;
        private DateTime _startTime { get; set; }
        double _shotClock;
        bool _shouldSetEvents = true;
        bool isGameInProgress;
        DateTime gameStartTime;
        /// <summary>
        /// Points earned on won levels but not yet saved. The field is static, so the running total
        /// survives when a new instance of this page is created; it is cleared on exit, on restart
        /// after a loss, and after each save attempt.
        /// </summary>
        private static int ErnScr { get; set; }
        /// <summary>
        /// The amount handed over on the last save attempt in BtnNxtclk; it is reset to 0 when that
        /// save fails.
        /// </summary>
        private static int NewErnScr { get; set; }
        /// <summary>
        /// Reset to 0 on every won level.
        /// </summary>
        public static int PayCoinUsed { get; set; }
        /// <summary>
        /// Points the current level is worth, computed in PrepareForNewGame from CurLvl.
        /// </summary>
        private int LvlPnt { get; set; }
        /// <summary>
        /// Starts at the level stored app-wide, so the first PrepareForNewGame on a fresh page
        /// matches App.Gam_BS_Curlvl and reuses this page's board instead of navigating away.
        /// </summary>
        int CurLvl = App.Gam_BS_Curlvl;
        /// <summary>
        /// Chooses what BtnNxtclk does after its save step: 0 continues to the next level, 2
        /// restarts from level 1, and 1 (set by BtnExt) returns to the games list.
        /// </summary>
        private int ExtFlg { get; set; }
        /// <summary>
        /// False after a lost board, which makes the next-level button restart instead of saving
        /// points.
        /// </summary>
        bool AlwCtu = true;
        /// <summary>
        /// When true, the next-level button saves ErnScr. The win and loss animations clear it, and
        /// GotoNextLvl2 sets it again.
        /// </summary>
        bool MstWtch = true;
        /// <summary>
        /// A value of 3 at the time of a next-level press doubles the pending points and the ad
        /// counters; each press resets it to 0.
        /// </summary>
        int RewStart;

        public GamBugSweeper()
        {
            InitializeComponent();
            // All three check times get the same moment, App.SDT advanced by App.ElpSec seconds.
            // BtnNxtclk moves App.ChkDateP forward on each save.
            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
            // The animations called from these handlers are async void, so the handler returns
            // before the animation and result panel are finished.
            board.GameStarted += (sender, args) =>
            {
                isGameInProgress = true;
                gameStartTime = DateTime.Now;
            };
            board.GameEnded += (sender, hasWon) =>
            {
                isGameInProgress = false;
                if (hasWon)
                {
                    DisplayWonAnimation();
                }
                else
                {
                    DisplayLostAnimation();
                }
            };
            if (App.Lang == Language.AR)
            {
                HowToPly.Source = "HowToPlayA.png";
            }
            else
            {
                HowToPly.Source = "HowToPlay.png";
            }
            TeachInit();
        }
        protected override bool OnBackButtonPressed()
        {
            // While a modal page is open, OnBackButtonPressedModal handles back. Otherwise, the
            // detail page is replaced with the games list, and true is returned so the platform
            // does not also pop this page.
            if (Navigation.ModalStack.Count > 0) return OnBackButtonPressedModal();
            ((Xamarin.Forms.MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }

        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            // A PopupView stays up while labels and ads are prepared, and it is popped at the end
            // if the popup stack is not empty.
            await PopupNavigation.Instance.PushAsync(new PopupView(), true);

            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
            LblUsrPntLbl.Text = LanguageResources.Lang.Strings.Points;

            LblUsrCin.Text = App.CurUsr.GamCin.ToString();
            LblUsrCinLbl.Text = LanguageResources.Lang.Strings.Coin;

            LblUsrScr.Text = App.CurUsr.GamScr.ToString();
            LblUsrScrLbl.Text = LanguageResources.Lang.Strings.Score;
            FirebaseHelper firebase = new FirebaseHelper();
            base.OnAppearing();

            // Ads are preloaded here so an interstitial can run between levels and a rewarded
            // video can be offered on the result panel.
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == false)
            {
                LoadReward_OnClicked(null, null);
            }
            if (CrossMTAdmob.Current.IsInterstitialLoaded() == false)
            {
                LoadInterstitial_OnClicked(null, null);
            }
            // SetEvents runs while _shouldSetEvents is true; OnDisappearing sets it true again
            // after unhooking events. App.GamSrt is a one-shot request: it is cleared before
            // PrepareForNewGame, so a later appearance does not rebuild the board again.
            if (_shouldSetEvents)
            {
                SetEvents();
                if (App.GamSrt == true)
                {
                    App.GamSrt = false;

                    PrepareForNewGame();
                }
            }
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // PrepareForNewGame raises App.MnuClk just before swapping pages, so events are
            // unhooked only on that kind of exit. The flag is cleared on every disappearance, so
            // it applies to a single navigation.
            if (App.MnuClk == true)
            {
                DisableEvents();
                _shouldSetEvents = true;
            }
            App.MnuClk = false;
        }
        public async Task<Boolean> GotoNextLvl()
        {
            // The result buttons stay hidden while an interstitial is shown. In that branch this
            // method does not call GotoNextLvl2, so the buttons return only when something else
            // calls it. With no ad loaded, a load is started and the panel is restored at once.
            // The returned true carries no information.
            BtnNxt.IsVisible = false;
            ExtBtn.IsVisible = false;
            if (CrossMTAdmob.Current.IsInterstitialLoaded() == true)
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
        public async void GotoNextLvl2()
        {
            // Re-arms the result panel after a won level. MstWtch true makes the next press save
            // points, and RewStart 0 clears any pending double. The watch-video button and its
            // hint appear only if a rewarded video is already loaded.
            BtnNxt.IsVisible = true;
            ExtBtn.IsVisible = true;
            AlwCtu = true;
            MstWtch = true;
            RewStart = 0;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == true)
            {
                LblMsg.Text += "\n" + LanguageResources.Lang.Strings.WatchtoSave;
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

        void PrepareForNewGame()
        {
            GamBtnStk.IsVisible = PlyStk.IsVisible = true;
            ResltStk.IsVisible = false;
            LblLvLMsg.Text = LanguageResources.Lang.Strings.Level;
            // Sets board size and bug count per level in shared App fields before either branch
            // below runs. For example, level 4 is 6 by 6 with 8 bugs, and any level above 10 or
            // below 1 falls to 9 by 9 with 40 bugs.
            switch (CurLvl)
            {
                case 1:
                    App.Gam_COLS = 4;
                    App.Gam_ROWS = 4;
                    App.Gam_BUGS = 3;
                    break;
                case 2:
                    App.Gam_COLS = 4;
                    App.Gam_ROWS = 4;
                    App.Gam_BUGS = 4;
                    break;
                case 3:
                    App.Gam_COLS = 5;
                    App.Gam_ROWS = 5;
                    App.Gam_BUGS = 4;
                    break;
                case 4:
                    App.Gam_COLS = 6;
                    App.Gam_ROWS = 6;
                    App.Gam_BUGS = 8;
                    break;
                case 5:
                    App.Gam_COLS = 7;
                    App.Gam_ROWS = 7;
                    App.Gam_BUGS = 10;
                    break;
                case 6:
                    App.Gam_COLS = 8;
                    App.Gam_ROWS = 8;
                    App.Gam_BUGS = 15;
                    break;
                case 7:
                    App.Gam_COLS = 9;
                    App.Gam_ROWS = 9;
                    App.Gam_BUGS = 20;
                    break;
                case 8:
                    App.Gam_COLS = 9;
                    App.Gam_ROWS = 9;
                    App.Gam_BUGS = 25;
                    break;
                case 9:
                    App.Gam_COLS = 9;
                    App.Gam_ROWS = 9;
                    App.Gam_BUGS = 30;
                    break;
                case 10:
                    App.Gam_COLS = 9;
                    App.Gam_ROWS = 9;
                    App.Gam_BUGS = 35;
                    break;
                default:
                    App.Gam_COLS = 9;
                    App.Gam_ROWS = 9;
                    App.Gam_BUGS = 40;
                    break;
            }
            // With LvlPntSen equal to 1 the reward is twice the level; otherwise it is the level
            // plus 2. So level 5 pays 10 or 7 points.
            if (App.CurApp.LvlPntSen == 1)
            { LvlPnt = CurLvl * 2; }
            else
            {
                LvlPnt = CurLvl + 2;
            }
            LblLvLMsg.Text = LanguageResources.Lang.Strings.Level + CurLvl + " - " + LanguageResources.Lang.Strings.win + " " + LvlPnt + " " + LanguageResources.Lang.Strings.Points;
            // For the level already stored app-wide, the existing board is reset in place and the
            // result texts are hidden. Any other level (after a win, or after a loss from a level
            // other than 1) is stored app-wide. App.MnuClk is raised so OnDisappearing unhooks
            // this page's events, App.GamSrt is raised, and the detail page is replaced with
            // GamBugSweeper2.
            if (CurLvl == App.Gam_BS_Curlvl)
            {
                board.NewGameInitialize();
                congratulationsText.IsVisible = false;
                consolationText.IsVisible = false;
                playAgainButton.IsVisible = false;
                playAgainButton.IsEnabled = false;
                isGameInProgress = false;
                return;
            }
            App.MnuClk = true;
            App.GamSrt = true;
            App.Gam_BS_Curlvl = CurLvl;
            ((Xamarin.Forms.MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamBugSweeper2()) { BarBackgroundColor = App.barclor };


        }


        void OnMainContentViewSizeChanged(object sender, EventArgs args)
        {
            var contentView = (ContentView)sender;
            var width = contentView.Width;
            var height = contentView.Height;
            // In landscape, the top row collapses and the text stack sits in the left column
            // beside the board. In portrait, the left column collapses and the text stack sits
            // above the board, with the rows split 3 to 5.
            if (width > height)
            {
                mainGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Absolute);
                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                mainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star); ;
                mainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star); ;
                Grid.SetRow(textStack, 1);
                Grid.SetColumn(textStack, 0);
            }
            else
            {
                mainGrid.RowDefinitions[0].Height = new GridLength(3, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(5, GridUnitType.Star); ;
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Absolute); ;
                mainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star); ;
                Grid.SetRow(textStack, 0);
                Grid.SetColumn(textStack, 1);
            }
            ResizeBoardToMainView(sender, args);
        }

        void OnBoardContentViewSizeChanged(object sender, EventArgs args)
        {
            var contentView = (ContentView)sender;
            var width = contentView.Width;
            var height = contentView.Height;
            // Pads the board view into a centred square. A 400 by 300 view gets size 300, 50 of
            // padding on the left and right, and none on the top and bottom.
            var size = Math.Min(width, height);
            var horizontalPadding = (width - size) / 2;
            var veticalPadding = (height - size) / 2;
            contentView.Padding = new Thickness(horizontalPadding, veticalPadding);
            ResizeBoardToBoardView(sender, args);
        }


        async void DisplayWonAnimation()
        {
            congratulationsText.Scale = 0;
            congratulationsText.IsVisible = true;
            // The unscaled width is measured so the text can grow from scale 0 to 90 percent of
            // the board width; with a measured width of 200 and a board 400 wide, the scale is
            // 1.8. The triple spin is not awaited, so it runs alongside the one-second scale.
            var width = congratulationsText.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width;
            congratulationsText.Rotation = 0;
            congratulationsText.RotateTo(360 * 3, 1000, Easing.CubicOut);
            var scale = 0.9 * board.Width / width;
            await congratulationsText.ScaleTo(scale, 1000);

            // Only the scale steps are awaited, so each child's rotation overlaps its pulse, and
            // the children animate one after another.
            foreach (var child in congratulationsText.Children)
            {
                child.Rotation = 0;
                child.RotateTo(180, 250);
                await child.ScaleTo(3, 100);
                child.RotateTo(360, 250);
                await child.ScaleTo(1, 100);
            }
            GamBtnStk.IsVisible = false;
            ResltStk.IsVisible = true;
            BtnNxt.IsVisible = false;
            BtnDS.IsVisible = false;
            ExtBtn.IsVisible = true;
            if (App.Lang == Language.AR)
            {
                ExtBtn.Source = "B_GamExitA.png";//   Exit game
                BtnNxt.Source = "B_NextA.png";//    Next Game
            }
            else
            {
                ExtBtn.Source = "B_GamExit.png";//   Exit game
                BtnNxt.Source = "B_Next.png";//    Next Game
            }
            LblMsg.HorizontalTextAlignment = TextAlignment.Center;
            MstWtch = false;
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
            LblMsg.Text = LanguageResources.Lang.Strings.Correct_answer;//"Correct answer";
            LblMsg.TextColor = PurpleColor;
            // The level's points join the static running total, which is shown in the message and
            // saved later by BtnNxtclk, not here.
            ErnScr += LvlPnt;
            PayCoinUsed = 0;
            AnsResImg.IsVisible = false;
            LblMsg.IsVisible = true;
            FFLblMsg.IsVisible = true;

            LblMsg.Text = LanguageResources.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + LanguageResources.Lang.Strings.Points;
            LblMsg.TextColor = PurpleColor;
            // Advances to the next level, wrapping back to 1 after App.CurApp.LstGamLvl. The board
            // itself is rebuilt only when the next-level button calls PrepareForNewGame.
            // GotoNextLvl is not awaited.
            CurLvl++;
            if (CurLvl > App.CurApp.LstGamLvl) { CurLvl = 1; }
            GotoNextLvl();
        }
        async void DisplayLostAnimation()
        {
            consolationText.Scale = 0;
            consolationText.IsVisible = true;
            var width = consolationText.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width;
            // Same sizing rule as the win animation: 90 percent of the board width divided by the
            // measured text width.
            var scale = 0.9 * board.Width / width;

            await consolationText.ScaleTo(scale, 1000);
            await Task.Delay(1000);
            GamBtnStk.IsVisible = false;
            ResltStk.IsVisible = true;
            BtnNxt.IsVisible = false;
            BtnDS.IsVisible = false;
            ExtBtn.IsVisible = true;
            if (App.Lang == Language.AR)
            {
                ExtBtn.Source = "B_GamExitA.png";//   Exit game
                BtnNxt.Source = "B_NextA.png";//    Next Game
            }
            else
            {
                ExtBtn.Source = "B_GamExit.png";//   Exit game
                BtnNxt.Source = "B_Next.png";//    Next Game
            }
            LblMsg.HorizontalTextAlignment = TextAlignment.Center;
            MstWtch = false;
            // After a loss, the level drops to 1 and AlwCtu goes false, so the next-level button,
            // relabelled Start Again, restarts instead of saving. The pending ErnScr is cleared
            // later by BtnNxtclk.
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
            LblMsg.Text = LanguageResources.Lang.Strings.Worng_answer;//"Bad answer";
            LblMsg.IsVisible = false;
            FFLblMsg.IsVisible = false;
            if (App.Lang == Language.AR)
            {
                BtnNxt.Source = "B_StartAgainA.png";//    Start Again
            }
            else
            {
                BtnNxt.Source = "B_StartAgain.png";//    Start Again
            }
            BtnNxt.IsVisible = true;
            AlwCtu = false;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == true)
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

        async Task DisplayPlayAgainButton()
        {
        }
        async void BtnExt(object sender, System.EventArgs e)
        {
            // Exit resets the level and discards points not yet saved; because ErnScr is static,
            // it would otherwise carry into the next game.
            ExtFlg = 1;
            CurLvl = 1;
            ErnScr = 0;
            consolationText.IsVisible = false;
            congratulationsText.IsVisible = false;
            ((Xamarin.Forms.MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
        }

        async void BtnNxtclk(object sender, EventArgs e)
        {
            // In teaching mode the press goes to BtnNxtTeachClk, and all scoring below is skipped.
            if (DataStore.GameMode == GameMode.Teaching) { BtnNxtTeachClk(sender, e); return; }
            int ernbox = 0;
            consolationText.IsVisible = false;
            congratulationsText.IsVisible = false;
            ResltStk.IsVisible = false;
            // AlwCtu is false only after a lost board.
            if (AlwCtu == false)
            {
                ExtFlg = 2;
            }
            else
            {
                ExtFlg = 0;
                int EarnAct = 1;
                // For example, 12 pending points become 24, and the ad counters below add 2
                // instead of 1.
                if (RewStart == 3)
                {
                    ErnScr *= 2;
                    EarnAct = 2;
                }
                if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == false)
                {
                    LoadReward_OnClicked(sender, e);
                }
                RewStart = 0;
                // Saving path: the pending points go into three totals, then the gift box check
                // runs, then the server update.
                if (MstWtch == true)
                {
                    AlwCtu = true;
                    if (App.Lang == Language.AR)
                    {
                        BtnNxt.Source = "B_NextA.png";//    Next Game
                    }
                    else
                    {
                        BtnNxt.Source = "B_Next.png";//    Next Game
                    }
                    App.CurUsr.GamPnt += ErnScr;
                    App.CurUsr.GamPntErn += ErnScr;
                    App.CUL.GamPntL += ErnScr;
                    // When unspent points reach CinBoxPrc, that price is marked used and the score
                    // rises by one. For example, GamPnt 130, GamPntUsd 0 and price 100 give
                    // GamPntUsd 100 and one box. At most one box is awarded per press, even if the
                    // surplus covers several prices.
                    if ((App.CurUsr.GamPnt - App.CurUsr.GamPntUsd) >= App.CurApp.CinBoxPrc)
                    {
                        App.CurUsr.GamPntUsd = App.CurUsr.GamPntUsd + App.CurApp.CinBoxPrc;
                        App.CurUsr.GamScr += 1;
                        ernbox = 1;
                    }
                    var aa = (App.SDT.AddSeconds(App.ElpSec) - App.ChkDateP).TotalSeconds;
                    App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
                    // ErnScr moves into NewErnScr and the app-wide total, then it is cleared so
                    // the same points can't be added twice. A total above App.CurApp.ErnPntHr
                    // calls LogTimeLmt.
                    NewErnScr = ErnScr;
                    App.TotErnPnt += ErnScr;
                    ErnScr = 0;
                    if (App.TotErnPnt > App.CurApp.ErnPntHr)
                    {
                        LogTimeLmt();
                    }
                    App.CurUsr.WtcAdsP = App.CurUsr.WtcAdsP + EarnAct;
                    App.CurUsr.WAG07 = App.CurUsr.WAG07 + EarnAct;
                    App.CUL.WtcAdsPL = App.CUL.WtcAdsPL + EarnAct;
                    AnsResImg.IsVisible = false;
                    FirebaseHelper _firebase = new FirebaseHelper();

                    // On failure only NewErnScr is reset; the in-memory totals added above keep
                    // their new values, and the labels are not refreshed.
                    if (await _firebase.UpdateUserGamPntCin(App.UID) == true)
                    {
                        LblMsg.IsVisible = true;
                        FFLblMsg.IsVisible = true;

                        LblMsg.Text = LanguageResources.Lang.Strings.YorPntSav; //"Your Points Saved";
                        LblMsg.TextColor = PurpleColor;

                        LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
                        LblUsrPntLbl.Text = LanguageResources.Lang.Strings.Points;

                        LblUsrCin.Text = App.CurUsr.GamCin.ToString();
                        LblUsrCinLbl.Text = LanguageResources.Lang.Strings.Coin;

                        LblUsrScr.Text = App.CurUsr.GamScr.ToString();
                        LblUsrScrLbl.Text = LanguageResources.Lang.Strings.Score;
                    }
                    else
                    {
                        NewErnScr = 0;
                        await DisplayAlert(LanguageResources.Lang.Strings.Error, LanguageResources.Lang.Strings.ConPrb, LanguageResources.Lang.Strings.OK);
                    }

                }
                else
                {
                    // Without MstWtch (no GotoNextLvl2 since the last result), nothing is saved,
                    // ErnScr stays pending, and only the button is restored.
                    AlwCtu = true;
                    BtnNxt.IsVisible = true;
                    if (App.Lang == Language.AR)
                    {
                        BtnNxt.Source = "B_NextA.png";//    Next Game
                    }
                    else
                    {
                        BtnNxt.Source = "B_Next.png";//    Next Game
                    }
                }
            }
            // Shows the gift box popup and alert only when this press awarded a box.
            if (ernbox == 1)
            {
                ernbox = 0;
                App.PopMsg = -4; App.PopImg = "CoinBox.png";
                await PopupNavigation.Instance.PushAsync(new PopupView(), true);
                await DisplayAlert(LanguageResources.Lang.Strings.Information, "You Won new Gift Box", LanguageResources.Lang.Strings.OK);
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }

            }

            // ExtFlg is read after the awaited save and popups. A BtnExt press in the meantime
            // sets it to 1, which leads to the games-list branch.
            if (ExtFlg == 0)
                PrepareForNewGame();
            else if (ExtFlg == 2)
            {
                // Restart after a loss: PrepareForNewGame either reuses this board (if level 1 is
                // already stored) or navigates away.
                CurLvl = 1;
                ErnScr = 0;
                PrepareForNewGame();
            }
            else
            {
                consolationText.IsVisible = false;
                congratulationsText.IsVisible = false;
                CurLvl = 1;
                ErnScr = 0;
                ((Xamarin.Forms.MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };


            }




        }

        async void BtnDSclk(object sender, EventArgs e)
        {
            // In teaching mode the press goes to BtnDSTeachClk. Otherwise, the button is hidden
            // before the video is shown or a load is started, so it cannot be pressed twice.
            if (DataStore.GameMode == GameMode.Teaching) { BtnDSTeachClk(sender, e); return; }
            BtnDS.IsVisible = false;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == true)
            {
                CrossMTAdmob.Current.ShowRewardedVideo();
            }
            else
            {
                LoadReward_OnClicked(sender, e);
            }
        }
        /// <summary>
        /// Writes App.CurUsr.LstRwd as text into the user record field named by fldnam, keyed by
        /// App.UID. It is async void, so callers cannot await it or see a failure.
        /// </summary>
        async void LogTime(string fldnam)
        {
            FirebaseHelper _firebase = new FirebaseHelper();
            string llw = App.CurUsr.LstRwd.ToString();

            await _firebase.UpdateUser(App.UID, fldnam, llw);
        }
    }
}
