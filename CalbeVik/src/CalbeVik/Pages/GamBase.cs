using System;
using CalbeVik.Helpers;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // What the hub's games GamSortBalls, GamSlotMch and GamMatchCards share, as GamBugKill has it: the top bar, the
    // level's clock, the level message, the won/lost result with Next / Exit / watch video to double, and the save.
    public abstract class GamBase : ContentPage
    {
        protected LoginPageViewModel _viewModel;
        protected bool _shouldSetEvents = true;
        protected int CurLvl = 1;
        protected int LvlPnt;
        protected int ErnScr;
        protected int RewStart;
        protected int ExtFlg;
        protected bool AlwCtu = true;
        protected bool MstWtch = true;
        DateTime _startTime;
        double _shotClock;
        int clock;

        T V<T>(string name) => this.FindByName<T>(name);
        protected Label LblMsg => V<Label>("LblMsg");
        protected Label LblLvLMsg => V<Label>("LblLvLMsg");
        protected Label LblLvLTim => V<Label>("LblLvLTim");
        protected StackLayout GamBtnStk => V<StackLayout>("GamBtnStk");
        protected StackLayout ResltStk => V<StackLayout>("ResltStk");
        protected ImageButton BtnNxt => V<ImageButton>("BtnNxt");
        ImageButton BtnDS => V<ImageButton>("BtnDS");
        ImageButton ExtBtn => V<ImageButton>("ExtBtn");
        Frame FFLblMsg => V<Frame>("FFLblMsg");

        protected abstract void CreateDummyGrids();
        protected abstract string HowToPlyText { get; }
        // The counters of a saved level: the game's WAG counter (and what else the level won).
        protected abstract void CountLevel(int count);

        protected void InitGame()
        {
            _viewModel = new LoginPageViewModel { VisualElement = this };
            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
            V<ImageButton>("HowToPly").Source = App.Lang == Language.AR ? "HowToPlayA.png" : "HowToPlay.png";
        }

        protected override bool OnBackButtonPressed()
        {
            clock++;
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }

        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView());
            ShowUser();
            base.OnAppearing();
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded()) LoadReward_OnClicked(null, null);
            if (!CrossMTAdmob.Current.IsInterstitialLoaded()) LoadInterstitial_OnClicked(null, null);
            if (_shouldSetEvents)
            {
                SetEvents();
                if (App.GamSrt)
                {
                    App.GamSrt = false;
                    CurLvl = 1;
                    NewLevel();
                }
            }
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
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

        void ShowUser()
        {
            V<Label>("LblUsrPnt").Text = App.CurUsr.GamPnt.ToString();
            V<Label>("LblUsrPntLbl").Text = Resx.Lang.Strings.Points;
            V<Label>("LblUsrCin").Text = App.CurUsr.GamCin.ToString();
            V<Label>("LblUsrCinLbl").Text = Resx.Lang.Strings.Coin;
        }

        protected void NewLevel()
        {
            GamBtnStk.IsVisible = true;
            ResltStk.IsVisible = false;
            LvlPnt = App.CurApp.LvlPntSen == 1 ? CurLvl * 2 : CurLvl + 2;
            CreateDummyGrids();
        }

        // The level's time: the clock shows what is left and the level is lost when it runs out.
        protected void StartClock(double seconds)
        {
            int mine = ++clock;
            _shotClock = seconds;
            _startTime = App.SDT.AddSeconds(App.ElpSec);
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (mine != clock) return false;
                double left = _shotClock - (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
                LblLvLTim.Text = Resx.Lang.Strings.Time + " " + Math.Max(0, Math.Floor(left));
                if (left > 0) return true;
                TimeOut();
                return false;
            });
        }

        protected virtual void TimeOut() => LevelLost();

        void ShowResult()
        {
            clock++;
            GamBtnStk.IsVisible = false;
            ResltStk.IsVisible = true;
            BtnDS.IsVisible = false;
            ExtBtn.IsVisible = true;
            ExtBtn.Source = App.Lang == Language.AR ? "B_GamExitA.png" : "B_GamExit.png";
            MstWtch = false;
        }

        protected void LevelWon()
        {
            ShowResult();
            ErnScr += LvlPnt;
            LblLvLTim.Text = Resx.Lang.Strings.Level + " " + CurLvl + " " + Resx.Lang.Strings.Accomplished;
            LblMsg.Text = Resx.Lang.Strings.YouErned + " " + ErnScr + " " + Resx.Lang.Strings.Points;
            FFLblMsg.IsVisible = LblMsg.IsVisible = true;
            CurLvl = CurLvl + 1;
            if (CurLvl > App.CurApp.LstGamLvl) CurLvl = 1;
            GotoNextLvl();
        }

        protected void LevelLost()
        {
            ShowResult();
            CurLvl = 1;
            LblMsg.Text = Resx.Lang.Strings.Worng_answer;
            FFLblMsg.IsVisible = LblMsg.IsVisible = true;
            BtnNxt.Source = App.Lang == Language.AR ? "B_StartAgainA.png" : "B_StartAgain.png";
            BtnNxt.IsVisible = true;
            AlwCtu = false;
        }

        void GotoNextLvl()
        {
            BtnNxt.IsVisible = false;
            ExtBtn.IsVisible = false;
            if (CrossMTAdmob.Current.IsInterstitialLoaded())
                CrossMTAdmob.Current.ShowInterstitial();
            else
            {
                LoadInterstitial_OnClicked(null, null);
                GotoNextLvl2();
            }
        }

        void GotoNextLvl2()
        {
            BtnNxt.Source = App.Lang == Language.AR ? "B_NextA.png" : "B_Next.png";
            BtnNxt.IsVisible = true;
            ExtBtn.IsVisible = true;
            AlwCtu = true;
            MstWtch = true;
            RewStart = 0;
            BtnDS.Source = App.Lang == Language.AR ? "B_WatchVideoA.png" : "B_WatchVideo.png";
            BtnDS.IsVisible = CrossMTAdmob.Current.IsRewardedVideoLoaded();
            if (BtnDS.IsVisible) LblMsg.Text = LblMsg.Text + "\n" + Resx.Lang.Strings.WatchtoSave;
        }

        // Next after a won level saves its points (doubled after a watched video); after a lost one, start again.
        protected async void BtnNxtclk(object sender, EventArgs e)
        {
            int ernbox = 0;
            ResltStk.IsVisible = false;
            if (!AlwCtu)
                ExtFlg = 2;
            else
            {
                ExtFlg = 0;
                int RewAdd = 1;
                if (RewStart == 3)
                {
                    ErnScr *= 2;
                    RewAdd = 2;
                }
                if (!CrossMTAdmob.Current.IsRewardedVideoLoaded()) LoadReward_OnClicked(sender, e);
                RewStart = 0;
                if (MstWtch)
                {
                    App.CurUsr.GamPnt += ErnScr;
                    App.CurUsr.GamPntErn += ErnScr;
                    App.CUL.GamPntL += ErnScr;
                    if (App.CurUsr.GamPnt - App.CurUsr.GamPntUsd >= App.CurApp.CinBoxPrc)
                    {
                        App.CurUsr.GamPntUsd += App.CurApp.CinBoxPrc;
                        App.CurUsr.GamScr += 1;
                        ernbox = 1;
                    }
                    App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
                    App.TotErnPnt += ErnScr;
                    ErnScr = 0;
                    if (App.TotErnPnt > App.CurApp.ErnPntHr) LogTimeLmt();
                    App.CurUsr.WtcAdsP += RewAdd;
                    CountLevel(RewAdd);
                    App.CUL.WtcAdsPL += RewAdd;
                    if (await new FirebaseHelper().UpdateUserGamPntCin(App.UID))
                    {
                        LblMsg.Text = Resx.Lang.Strings.YorPntSav;
                        ShowUser();
                    }
                    else
                        await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }
            }
            if (ernbox == 1)
            {
                App.PopMsg = -4;
                App.PopImg = "CoinBox.png";
                await PopupNavigation.Instance.PushAsync(new PopupView());
                await DisplayAlert(Resx.Lang.Strings.Information, "You Won new Gift Box", Resx.Lang.Strings.OK);
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync();
            }
            if (ExtFlg == 2)
            {
                CurLvl = 1;
                ErnScr = 0;
            }
            NewLevel();
        }

        protected async void BtnDSclk(object sender, EventArgs e)
        {
            BtnDS.IsVisible = false;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
                CrossMTAdmob.Current.ShowRewardedVideo();
            else
                LoadReward_OnClicked(sender, e);
        }

        protected void BtnExt(object sender, EventArgs e)
        {
            clock++;
            CurLvl = 1;
            ErnScr = 0;
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
        }

        protected async void HowToPlyClk(object sender, EventArgs e) =>
            await DisplayAlert(Resx.Lang.Strings.Information, HowToPlyText, Resx.Lang.Strings.OK);

        async void LogTimeLmt()
        {
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
            if (await new FirebaseHelper().UpdateUser(App.UID, "LstRwd", App.CurUsr.LstRwd.ToString()))
                App.TotErnPnt = 0;
        }

        void SetEvents()
        {
            if (!_shouldSetEvents) return;
            _shouldSetEvents = false;
            CrossMTAdmob.Current.OnRewarded += Current_OnRewarded;
            CrossMTAdmob.Current.OnRewardedVideoAdOpened += Current_OnRewardedVideoAdOpened;
            CrossMTAdmob.Current.OnRewardedVideoAdClosed += Current_OnRewardedVideoAdClosed;
            CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
        }

        void DisableEvents()
        {
            _shouldSetEvents = true;
            CrossMTAdmob.Current.OnRewarded -= Current_OnRewarded;
            CrossMTAdmob.Current.OnRewardedVideoAdOpened -= Current_OnRewardedVideoAdOpened;
            CrossMTAdmob.Current.OnRewardedVideoAdClosed -= Current_OnRewardedVideoAdClosed;
            CrossMTAdmob.Current.OnInterstitialClosed -= Current_OnInterstitialClosed;
        }

        void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            LoadInterstitial_OnClicked(sender, e);
            GotoNextLvl2();
        }

        async void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
        {
            RewStart = 1;
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
            await new FirebaseHelper().UpdateUser(App.UID, "LstRwd", App.CurUsr.LstRwd.ToString());
        }

        void Current_OnRewarded(object sender, MTEventArgs e) => RewStart = 3;

        void Current_OnRewardedVideoAdClosed(object sender, EventArgs e) => BtnNxtclk(null, null);

        void LoadReward_OnClicked(object sender, EventArgs e) => CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd);

        void LoadInterstitial_OnClicked(object sender, EventArgs e) => CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
    }
}
