using CalbeVik;
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.Controls;
using Plugin.Settings;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;

namespace CalbeVik.Pages
{
    public partial class GamBugSweeper2 : ContentPage
    {
        private const string timeFormat = "%m\\:ss";
        private readonly LoginPageViewModel _viewModel;
        private DateTime _startTime { get; set; }
        private bool _shouldSetEvents = true;
        private static Timer _timer;
        private double _shotClock;
        private bool isGameInProgress;
        private DateTime gameStartTime;
        private static int ErnScr { get; set; } = 0;
        private static int NewErnScr = 0;
        public static int PayCoinUsed { get; set; } = 0;
        private int LvlPnt { get; set; } = 0;
        private int ExtFlg { get; set; } = 0;
        private int CurLvl = App.Gam_BS_Curlvl;
        private bool AlwCtu = true;
        private bool MstWtch = true;
        private int RewStart = 0;

        public GamBugSweeper2()
        {
            InitializeComponent();
            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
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
        }

        protected override bool OnBackButtonPressed()
        {
            if (!(Application.Current.MainPage is MasterDetailPage)) return OnBackButtonPressedMenu();
            (Application.Current.MainPage as MasterDetailPage).Detail =
            new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };
            return true;
        }

        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView(), true);
            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
            LblUsrPntLbl.Text = CalbeVik.Resx.Lang.Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString();
            LblUsrCinLbl.Text = CalbeVik.Resx.Lang.Strings.Coin;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString();
            LblUsrScrLbl.Text = CalbeVik.Resx.Lang.Strings.Score;
            FirebaseHelper firebaseHelper = new FirebaseHelper();
            base.OnAppearing();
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
                    App.GamSrt = false;
                    PrepareForNewGame();
                }
            }
            if (usrClkStart) StartRound();
            if (PopupNavigation.Instance.PopupStack.Count > 0) { await PopupNavigation.Instance.PopAsync(true); }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (App.MnuClk)
            {
                DisableEvents();
                _shouldSetEvents = true;
                App.MnuClk = false;
            }
        }

        private void PrepareForNewGame()
        {
            GamBtnStk.IsVisible = true;
            ResltStk.IsVisible = false;
            LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level;
            switch (CurLvl)
            {
                case 1:
                    {
                        App.Gam_COLS = 4; App.Gam_ROWS = 4; App.Gam_BUGS = 3;
                    }
                    break;
                case 2:
                    {
                        App.Gam_COLS = 4; App.Gam_ROWS = 4; App.Gam_BUGS = 4;
                    }
                    break;
                case 3:
                    {
                        App.Gam_COLS = 5; App.Gam_ROWS = 5; App.Gam_BUGS = 4;
                    }
                    break;
                case 4:
                    {
                        App.Gam_COLS = 6; App.Gam_ROWS = 6; App.Gam_BUGS = 8;
                    }
                    break;
                case 5:
                    {
                        App.Gam_COLS = 7; App.Gam_ROWS = 7; App.Gam_BUGS = 10;
                    }
                    break;
                case 6:
                    {
                        App.Gam_COLS = 8; App.Gam_ROWS = 8; App.Gam_BUGS = 15;
                    }
                    break;
                case 7:
                    {
                        App.Gam_COLS = 9; App.Gam_ROWS = 9; App.Gam_BUGS = 20;
                    }
                    break;
                case 8:
                    {
                        App.Gam_COLS = 9; App.Gam_ROWS = 9; App.Gam_BUGS = 25;
                    }
                    break;
                case 9:
                    {
                        App.Gam_COLS = 9; App.Gam_ROWS = 9; App.Gam_BUGS = 30;
                    }
                    break;
                case 10:
                    {
                        App.Gam_COLS = 9; App.Gam_ROWS = 9; App.Gam_BUGS = 35;
                    }
                    break;
                default:
                    {
                        App.Gam_COLS = 9; App.Gam_ROWS = 9; App.Gam_BUGS = 40;
                    }
                    break;
            }
            if (App.CurApp.LvlPntSen == 1)
            {
                LvlPnt = CurLvl * 2;
            }
            else
            {
                LvlPnt = CurLvl + 2;
            }
            LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level + CurLvl.ToString() + " - " + CalbeVik.Resx.Lang.Strings.win + " " + LvlPnt + " " + CalbeVik.Resx.Lang.Strings.Points;
            if (CurLvl == App.Gam_BS_Curlvl)
            {
                board.NewGameInitialize();
                congratulationsText.IsVisible = false;
                consolationText.IsVisible = false;
                playAgainButton.IsVisible = false;
                playAgainButton.IsEnabled = false;
                isGameInProgress = false;
            }
            else
            {
                App.MnuClk = true;
                App.GamSrt = true;
                App.Gam_BS_Curlvl = CurLvl;
                (Application.Current.MainPage as MasterDetailPage).Detail =
                new NavigationPage(new GamBugSweeper2())
                {
                    BarBackgroundColor = App.barclor
                };
            }
        }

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

        private void OnMainContentViewSizeChanged(object sender, EventArgs args)
        {
            ContentView what = (ContentView)sender;
            if (what.Width > what.Height)
            {
                mainGrid.RowDefinitions[0].Height = 0;
                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

                mainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                mainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);

                Grid.SetRow(textStack, 1);
                Grid.SetColumn(textStack, 0);
            }
            else
            {
                mainGrid.RowDefinitions[0].Height = new GridLength(3, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(5, GridUnitType.Star);

                mainGrid.ColumnDefinitions[0].Width = 0;
                mainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);

                Grid.SetRow(textStack, 0);
                Grid.SetColumn(textStack, 1);
            }
        }

        private void OnBoardContentViewSizeChanged(object sender, EventArgs args)
        {
            ContentView what = (ContentView)sender;
            double width = what.Width;
            double height = what.Height;
            double min = Math.Min(width, height);
            double hPadding = (width - min) / 2;
            double vPadding = (height - min) / 2;
            what.Padding = new Thickness(hPadding, vPadding);
            if (usrClkStart) ResizeBoardCells(sender, args);
        }


        private async void DisplayWonAnimation()
        {
            congratulationsText.Scale = 0.0;
            congratulationsText.IsVisible = true;
            double congratsWidth = congratulationsText.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width;

            congratulationsText.Rotation = 0;
            congratulationsText.RotateTo(360 * 3, 1000, Easing.CubicOut);
            double scale = (0.9 * board.Width / congratsWidth);
            await congratulationsText.ScaleTo(scale, 1000);

            foreach (View view in congratulationsText.Children)
            {
                view.Rotation = 0;
                view.RotateTo(360 / 2, 250);
                await view.ScaleTo(3, 100);
                view.RotateTo(360, 250);
                await view.ScaleTo(1, 100);
            }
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
            LblMsg.Text = CalbeVik.Resx.Lang.Strings.Correct_answer;
            LblMsg.TextColor = PurpleColor;
            ErnScr += LvlPnt;
            PayCoinUsed = 0;
            AnsResImg.IsVisible = false;
            LblMsg.IsVisible = true;
            FFLblMsg.IsVisible = true;
            LblMsg.Text = CalbeVik.Resx.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;
            LblMsg.TextColor = PurpleColor;
            CurLvl++;
            if (CurLvl > App.CurApp.LstGamLvl)
            {
                CurLvl = 1;
            }
            GotoNextLvl();
        }

        private async void DisplayLostAnimation()
        {
            consolationText.Scale = 0.0;
            consolationText.IsVisible = true;
            double consoleWidth = consolationText.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width;
            double scale = (0.9 * board.Width / consoleWidth);


            await consolationText.ScaleTo(scale, 1000);
            await Task.Delay(1000);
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
            MstWtch = false;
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
            LblMsg.Text = CalbeVik.Resx.Lang.Strings.Worng_answer;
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

        private async Task DisplayPlayAgainButton()
        {
        }

        private async void BtnExt(object sender, EventArgs e)
        {
            if (usrClkStart) { BtnExtLeaderBd(sender, e); return; }
            ExtFlg = 1;
            CurLvl = 1;
            ErnScr = 0;
            congratulationsText.IsVisible = false;
            consolationText.IsVisible = false;
            (Application.Current.MainPage as MasterDetailPage).Detail =
            new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };
        }

        private async void BtnNxtclk(object sender, EventArgs e)
        {
            if (usrClkStart) { BtnNxtclkLevel(sender, e); return; }
            int ernbox = 0;
            congratulationsText.IsVisible = false;
            consolationText.IsVisible = false;
            ResltStk.IsVisible = false;
            if (!AlwCtu)
            {
                ExtFlg = 2;
            }
            else
            {
                ExtFlg = 0;
                int BigCin = 1;
                if (RewStart == 3)
                {
                    ErnScr *= 2;
                    BigCin = 2;
                }
                if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
                {
                    LoadReward_OnClicked(sender, e);
                }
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
                    if ((App.CurUsr.GamPnt - App.CurUsr.GamPntUsd) >= App.CurApp.CinBoxPrc)
                    {
                        App.CurUsr.GamPntUsd = App.CurUsr.GamPntUsd + App.CurApp.CinBoxPrc;
                        App.CurUsr.GamScr = App.CurUsr.GamScr + 1;
                        ernbox = 1;
                    }

                    var TimeDif = (App.SDT.AddSeconds(App.ElpSec) - App.ChkDateP).TotalSeconds;
                    App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
                    NewErnScr = ErnScr;
                    App.TotErnPnt = App.TotErnPnt + ErnScr;
                    ErnScr = 0;
                    if (App.TotErnPnt > App.CurApp.ErnPntHr)
                    {
                        LogTimeLmt();
                    }
                    App.CurUsr.WtcAdsP = App.CurUsr.WtcAdsP + BigCin;
                    App.CurUsr.WAG07 = App.CurUsr.WAG07 + BigCin;
                    App.CUL.WtcAdsPL = App.CUL.WtcAdsPL + BigCin;
                    AnsResImg.IsVisible = false;
                    FirebaseHelper firbas = new FirebaseHelper();
                    if (await firbas.UpdateUserGamPntCin(App.UID))
                    {
                        LblMsg.IsVisible = true;
                        FFLblMsg.IsVisible = true;
                        LblMsg.Text = CalbeVik.Resx.Lang.Strings.YorPntSav;
                        LblMsg.TextColor = PurpleColor;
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
            if (ernbox == 1)
            {
                ernbox = 0;
                App.PopMsg = -4;
                App.PopImg = "CoinBox.png";
                await PopupNavigation.Instance.PushAsync(new PopupView(), true);
                await DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, "You Won new Gift Box", CalbeVik.Resx.Lang.Strings.OK);
                if (PopupNavigation.Instance.PopupStack.Count > 0) { await PopupNavigation.Instance.PopAsync(true); }
            }
            if (ExtFlg == 0)
            {
                PrepareForNewGame();
            }
            else if (ExtFlg == 2)
            {
                CurLvl = 1;
                ErnScr = 0;
                PrepareForNewGame();
            }
            else
            {
                congratulationsText.IsVisible = false;
                consolationText.IsVisible = false;
                CurLvl = 1;
                ErnScr = 0;
                (Application.Current.MainPage as MasterDetailPage).Detail =
                new NavigationPage(new GamesPage())
                {
                    BarBackgroundColor = App.barclor
                };
            }
        }

        private async void BtnDSclk(object sender, EventArgs e)
        {
            if (usrClkStart) { BtnDSclkMenu(sender, e); return; }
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
        private async void LogTime(string fldnam)
        {
            FirebaseHelper _firebaseHelper = new FirebaseHelper();
            var _l = App.CurUsr.LstRwd.ToString();
            if (await _firebaseHelper.UpdateUser(App.UID, fldnam, _l))
            { }
        }
        private async void LogTimeLmt()
        {
            FirebaseHelper _firebaseHelper = new FirebaseHelper();
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
            var _l = App.CurUsr.LstRwd.ToString();
            if (await _firebaseHelper.UpdateUser(App.UID, "LstRwd", _l))
            {
                App.TotErnPnt = 0;
            }
        }
    }
}
