using System;
using System.Collections.Generic;
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.ViewModel;
using FFImageLoading.Forms;
using MarcTron.Plugin;
using MarcTron.Plugin.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // GamePlay's controls (GamePlay.View.cs builds them), its state, the constructor, and the page's start that
    // loads the levels and the questions.
    public partial class GamePlay
    {
        // The quiz this page plays (its points count in WAG02).
        const int GamNbr = 5;

        Label LblUsrCin, LblUsrScr, LblLvLTim, LblMsg, LblAnsTyp, LblAnsTim, LblQsTxt, LblAns1, LblAns2, LblAns3, LblAns4, AnsTxtInput;
        StackLayout ResltStk, QsnStk, TxtQsnStk;
        Frame FFLblMsg, FLblAns1, FLblAns2, FLblAns3, FLblAns4, AnsTxtEnt;
        ImageButton AnsResImg, BtnDS, BtnNxt, PayCinBtn, ExtBtn, B0, B1, B2, B3, B4, B5, B6, B7, B8, B9, BC, BtnTxtAns;
        CachedImage QsnImg, QsnImgTxt, ImgAns1, ImgAns2, ImgAns3, ImgAns4;
        Button BtnAns1, BtnAns2, BtnAns3, BtnAns4;
        MTAdView myAds;

        readonly LoginPageViewModel _viewModel;
        static System.Timers.Timer _timer;
        double _shotClock;
        DateTime _startTime;
        bool _shouldSetEvents = true;
        bool AlwCtu = true;
        bool MstWtch = true;
        static int CurLvl = 1;
        static int CurQsn = 1;
        static int ErnScr;
        static int NewErnScr;
        public static int PayCoinUsed { get; set; }
        int RewStart;
        int QsnImgTim;
        GamItm cgi;
        List<GamLvl> GamLvlD = new List<GamLvl>();
        List<GamItm> GamLstD1 = new List<GamItm>();
        List<GamItm> GamLstD2 = new List<GamItm>();
        List<GamItm> GamLstD3 = new List<GamItm>();
        string ImgQsnBG = "QsnBG.png";

        public GamePlay()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel { VisualElement = this };
            _timer = new System.Timers.Timer();
        }

        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView());
            base.OnAppearing();
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded()) LoadReward_OnClicked(null, null);
            if (!CrossMTAdmob.Current.IsInterstitialLoaded()) LoadInterstitial_OnClicked(null, null);
            if (_shouldSetEvents)
            {
                FirebaseHelper fb = new FirebaseHelper();
                GamLvlD = await fb.GetGamLvls();
                GamLstD1 = await fb.GetGamItmes(GamNbr, 1);
                GamLstD2 = await fb.GetGamItmes(GamNbr, 2);
                GamLstD3 = await fb.GetGamItmes(GamNbr, 3);
                SetEvents();
                CurLvl = 1;
                CurQsn = 1;
                ErnScr = 0;
                await GetAnsRes(-1);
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

        protected override bool OnBackButtonPressed()
        {
            _timer?.Dispose();
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }
    }
}
