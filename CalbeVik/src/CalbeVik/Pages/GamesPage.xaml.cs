/*
 * Shows the game menu and routes the player to the chosen game. The constructor decides which
 * buttons and images appear from the App.CurApp flags and App.Lang. OnAppearing shows the player's
 * points, coins and score, preloads rewarded and interstitial ads, and applies any pending gift
 * through FirebaseHelper. Each game button stores its number in App.CurGamNbr, and NextPage
 * replaces the MasterDetailPage detail with that game's page. Game 2 first requires a rewarded
 * video, and the ad callbacks track its progress in RewStart. SetEvents and DisableEvents pair the
 * ad subscriptions through _shouldSetEvents, and the page's navigation handlers detach them before
 * leaving.
 */
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.Resx.Lang;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamesPage : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        /// <summary>
        /// True while the ad handlers are detached. SetEvents attaches them only when this is true
        /// and then clears it, and DisableEvents sets it back, so repeated OnAppearing calls never
        /// subscribe the same handler twice.
        /// </summary>
        private bool _shouldSetEvents = true;
        /// <summary>
        /// Tracks the rewarded video: 0 means idle or reset, 1 means the video opened, 3 means the
        /// reward was granted. Only 3 lets the close handlers continue to NextPage.
        /// </summary>
        private int RewStart;
        
        public GamesPage()
        {
            InitializeComponent();

            // All three check dates get the same reference time, App.SDT advanced by App.ElpSec
            // seconds, which is the same expression Gm2Prs and LogTime use for "now".
            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);

            // The three buttons start hidden, and each one is shown only when its App.CurApp flag
            // equals exactly 1; any other value leaves it hidden.
            BtnSoon.IsVisible = false;
            BtnGift.IsVisible = false;
            BtnPntRed.IsVisible = false;

            if (App.CurApp.ErnVis == 1) { BtnSoon.IsVisible = true; }
            if (App.CurApp.VchVis == 1) { BtnPntRed.IsVisible = true; }
            if (App.CurApp.GftVis == 1) { BtnGift.IsVisible = true; }

            // Converts the display size from pixels to device-independent units. For example, 1080
            // px at density 2.75 gives 392.7, which the int cast truncates to 392.
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            var width = mainDisplayInfo.Width / mainDisplayInfo.Density;
            var height = mainDisplayInfo.Height / mainDisplayInfo.Density;
            App.ScrnW = (int)width; App.ScrnH = (int)height;

            FrmMsgTxt.IsVisible = false;
            // The message banner appears only when MsgApFlg is 1. Its text is followed by DrwDte
            // formatted as a two-digit day, abbreviated month name and four-digit year, joined
            // with hyphens.
            if (App.CurApp.MsgApFlg == 1)
            {
                FrmMsgTxt.IsVisible = true;
                LblMsgTxt.Text = App.CurApp.MsgApTxt + " " + App.CurApp.DrwDte.ToString("dd-MMM-yyyy");
            }

            // Arabic uses the "A" image variants. Gm9Img gets the same file in both branches, and
            // Gm2Img uses SoonA in Arabic but GameLck otherwise.
            if (App.Lang == Language.AR)
            {
                this.Gm1Img.Source = ImageSource.FromFile("Game1A.png");
                this.Gm2Img.Source = ImageSource.FromFile("SoonA.png");
                this.Gm3Img.Source = ImageSource.FromFile("Game3A.png");
                this.Gm4Img.Source = ImageSource.FromFile("Game4A.png");
                this.Gm5Img.Source = ImageSource.FromFile("Game5A.png");
                this.Gm6Img.Source = ImageSource.FromFile("Game6A.png");
                this.Gm7Img.Source = ImageSource.FromFile("Game7A.png");
                this.Gm8Img.Source = ImageSource.FromFile("Game8A.png");
                this.Gm9Img.Source = ImageSource.FromFile("HowToWin.png");
                this.BtnPntRed.Source = ImageSource.FromFile("GamRedeemA.png");
                this.BtnGift.Source = ImageSource.FromFile("OpenGiftA.png");
                this.BtnSoon.Source = ImageSource.FromFile("SoonA.png");
            }
            else
            {
                this.Gm1Img.Source = ImageSource.FromFile("Game1.png");
                this.Gm2Img.Source = ImageSource.FromFile("GameLck.png");
                this.Gm3Img.Source = ImageSource.FromFile("Game3.png");
                this.Gm4Img.Source = ImageSource.FromFile("Game4.png");
                this.Gm5Img.Source = ImageSource.FromFile("Game5.png");
                this.Gm6Img.Source = ImageSource.FromFile("Game6.png");
                this.Gm7Img.Source = ImageSource.FromFile("Game7.png");
                this.Gm8Img.Source = ImageSource.FromFile("Game8.png");
                this.Gm9Img.Source = ImageSource.FromFile("HowToWin.png");
                this.BtnPntRed.Source = ImageSource.FromFile("GamRedeem.png");
                this.BtnGift.Source = ImageSource.FromFile("OpenGift.png");
                this.BtnSoon.Source = ImageSource.FromFile("Soonk.png");
            }

            _viewModel = new LoginPageViewModel() { VisualElement = this };
        }
        /// <summary>
        /// Returns true right away so the platform never performs its own back navigation. The
        /// confirmation runs later on the main thread, and answering Yes ends the whole process.
        /// </summary>
        protected override bool OnBackButtonPressed()                       //OnBackButtonPressed
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("Alert!", "Do you really want to exit?", "Yes", "No"))
                    Process.GetCurrentProcess().Kill();
            });

            return true;
        }
        protected override async void OnAppearing()                                                      //OnAppearing
        {
            // The popup pushed here covers the ad setup and label refresh, and it is popped again
            // before GetGift pushes its own. SetEvents must run before any ad is shown so the
            // reward callbacks reach this page.
            App.PopMsg = -5; await Navigation.PushPopupAsync(new PopupView()); SetEvents();
            myAds.AdsId = App.AdmobBan; //Admob Banner

            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString(); LblUsrPntLbl.Text = Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString(); LblUsrCinLbl.Text = Strings.Coin;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString(); LblUsrScrLbl.Text = Strings.Score;

            // Starts loading an ad only when none is ready yet. The null arguments are accepted
            // because the load helpers ignore their parameters.
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded()) { LoadReward_OnClicked(null, null); }

            if (!CrossMTAdmob.Current.IsInterstitialLoaded()) { LoadInterstitial_OnClicked(null, null); }


            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();

            // Applies a pending "Gift" record first. Then, separately, it checks for a "Won"
            // record, and any non-null result only triggers the key-ready alert without changing
            // balances here.
            await GetGift();

            FirebaseHelper fb = new FirebaseHelper();
            var resp = await fb.GetGamGft(App.CurUsr.Uid, 1, "Won");
            if (resp != null)
                await DisplayAlert(Strings.Information, "Congratulations!!\n\nYour Coin Box Key is ready.\nGo and open your box and get your Prize", Strings.OK);
        }
        /// <summary>
        /// Looks up the user's "Gift" record and, when GftTyp is 1, credits its coins and points to
        /// CurUsr and CUL. It then deletes the record and saves the user, in that order, and a
        /// failure at either step subtracts the same amounts again. It always returns true, so
        /// callers cannot detect success from the result.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GetGift()
        {
            FirebaseHelper fb = new FirebaseHelper();
            // PopMsg is set before the popup is created. Branches that reach the PopupStack checks
            // below pop it, guarded so an empty stack is not popped.
            App.PopMsg = -5; await Navigation.PushPopupAsync(new PopupView());
            GftVch CurGft = await fb.GetGamGft(App.CurUsr.Uid, 1, "Gift");
            if (CurGft != null)
            {
                if (CurGft.GftTyp == 1) //Gift
                {
                    // Coins go to three counters and points to three counters. The rollback
                    // branches below must subtract from exactly the same six fields to restore the
                    // earlier balances.
                    App.CurUsr.GamCin = App.CurUsr.GamCin + CurGft.GftCin;
                    App.CurUsr.GamCinP = App.CurUsr.GamCinP + CurGft.GftCin;
                    App.CUL.GamCinL = App.CUL.GamCinL + CurGft.GftCin;
                    App.CurUsr.GamPnt = App.CurUsr.GamPnt + CurGft.GftPnt;
                    App.CurUsr.GamPntPrm = App.CurUsr.GamPntPrm + CurGft.GftPnt;
                    App.CUL.GamPntL = App.CUL.GamPntL + CurGft.GftPnt;

                    // The record is deleted before the user totals are saved. If the save then
                    // fails, the rollback branch recreates the gift with all its original fields
                    // through AddGamGft so it can be claimed later.
                    if (await fb.DelGamGft(App.CurUsr.Uid, "Gift"))
                    {
                        if (await fb.UpdateUserGamPntCin(App.UID))
                        {
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();

                            string GMsg = "";
                            // Builds the alert text. For example, GftPnt 5 and GftCin 0 give "You
                            // got a Gift with\n5 Point". If both are zero, only GftMsg is shown,
                            // and a blank line separates the two parts when both exist.
                            if (CurGft.GftPnt > 0 || CurGft.GftCin > 0)
                            {
                                string GMsg1 = "You got a Gift with";
                                if (CurGft.GftPnt > 0) { GMsg1 = GMsg1 + "\n" + CurGft.GftPnt.ToString() + " Point"; }
                                if (CurGft.GftCin > 0) { GMsg1 = GMsg1 + "\n" + CurGft.GftCin.ToString() + " Coin"; }
                                GMsg = GMsg1;
                            }
                            if (!string.IsNullOrEmpty(CurGft.GftMsg.ToString()))
                            {
                                if (!string.IsNullOrEmpty(GMsg)) { GMsg = GMsg + "\n\n"; }
                                GMsg = GMsg + CurGft.GftMsg.ToString();
                            }

                            await DisplayAlert(Strings.Information, GMsg, Strings.OK);

                            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString(); LblUsrPntLbl.Text = Strings.Points;
                            LblUsrCin.Text = App.CurUsr.GamCin.ToString(); LblUsrCinLbl.Text = Strings.Coin;
                            LblUsrScr.Text = App.CurUsr.GamScr.ToString(); LblUsrScrLbl.Text = Strings.Score;
                        }
                        else
                        {
                            App.CurUsr.GamCin = App.CurUsr.GamCin - CurGft.GftCin;
                            App.CurUsr.GamCinP = App.CurUsr.GamCinP - CurGft.GftCin;
                            App.CUL.GamCinL = App.CUL.GamCinL - CurGft.GftCin;
                            App.CurUsr.GamPnt = App.CurUsr.GamPnt - CurGft.GftPnt;
                            App.CurUsr.GamPntPrm = App.CurUsr.GamPntPrm - CurGft.GftPnt;
                            App.CUL.GamPntL = App.CUL.GamPntL - CurGft.GftPnt;
                            await fb.AddGamGft(App.CurUsr.Uid, CurGft.GftPnt, CurGft.GftCin, CurGft.GftBxs, CurGft.GftAdL, CurGft.GftAdP, CurGft.PntLck, CurGft.GftTyp, CurGft.GftMsg, "Gift");

                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();

                            await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
                        }
                    }
                    else
                    {
                        // The delete failed, so the credited amounts are removed again. The gift
                        // record still exists, so nothing has to be re-added.
                        App.CurUsr.GamCin = App.CurUsr.GamCin - CurGft.GftCin;
                        App.CurUsr.GamCinP = App.CurUsr.GamCinP - CurGft.GftCin;
                        App.CUL.GamCinL = App.CUL.GamCinL - CurGft.GftCin;
                        App.CurUsr.GamPnt = App.CurUsr.GamPnt - CurGft.GftPnt;
                        App.CurUsr.GamPntPrm = App.CurUsr.GamPntPrm - CurGft.GftPnt;
                        App.CUL.GamPntL = App.CUL.GamPntL - CurGft.GftPnt;

                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAsync();

                        await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
                    }
                }
                // Runs for any non-null gift, including types other than 1, and zeroes the amounts
                // on the local object after processing.
                CurGft.GftPnt = 0; CurGft.GftCin = 0;
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync();
            }

            return true;
        }
        /// <summary>
        /// Ad handlers are detached here only when App.MnuClk is set, and the flag is cleared
        /// afterwards. Other navigation relies on the handlers below calling DisableEvents
        /// themselves.
        /// </summary>
        protected override void OnDisappearing()                                                        //OnDisappearing
        {
            base.OnDisappearing();
            if (App.MnuClk == true)
            {
                DisableEvents(); _shouldSetEvents = true; App.MnuClk = false;
            }
        }
        /// <summary>
        /// Refreshes the balance labels, marks a game as started in App.GamSrt, and detaches the ad
        /// handlers before this page is replaced. For a CurGamNbr outside 1 to 9, the switch
        /// matches nothing, so only those first steps take effect.
        /// </summary>
        private async void NextPage(object sender, EventArgs e)
        {
            FirebaseHelper fb = new FirebaseHelper();
            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString(); LblUsrPntLbl.Text = Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString(); LblUsrCinLbl.Text = Strings.Coin;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString(); LblUsrScrLbl.Text = Strings.Score;

            App.GamSrt = true; 
            DisableEvents(); 
                      
            switch (App.CurGamNbr)
            {
                case 1:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamSortBalls()) { BarBackgroundColor = App.barclor });
                    break;

                case 2:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamSlotMch()) { BarBackgroundColor = App.barclor });
                    break;

                case 3:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamMatchCards()) { BarBackgroundColor = App.barclor });
                    break;

                case 4:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamBugKill()) { BarBackgroundColor = App.barclor });
                    break;

                case 5:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamBugCount()) { BarBackgroundColor = App.barclor });
                    break;

                case 6:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamMasMind()) { BarBackgroundColor = App.barclor });
                    break;
                case 7:
                    // Game 7 always starts at level 1, because the level is reset in
                    // App.Gam_BS_Curlvl before its page is created.
                    App.Gam_BS_Curlvl = 1;
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new GamBugSweeper()) { BarBackgroundColor = App.barclor });
                    break;
                case 8:
                    ((MasterDetailPage)Application.Current.MainPage).Detail =
                    (new NavigationPage(new Gam2048()) { BarBackgroundColor = App.barclor });
                    break;
                case 9:
                    // The help page is not a game, so App.GamSrt is cleared again after NextPage
                    // set it.
                    App.GamSrt = false;
                    var WTWpg = (MasterDetailPage)Application.Current.MainPage;
                    Page TrhWTWpg = new HowToWin();
                    TrhWTWpg.Title = "How to Win!";
                    WTWpg.Detail = (new NavigationPage(TrhWTWpg) { BarBackgroundColor = App.barclor });
                    break;
            }
        }
        /// <summary>
        /// Each of these handlers only records the game number that NextPage switches on. NextPage
        /// is not awaited.
        /// </summary>
        private async void Gm1Prs(object sender, EventArgs e) { App.CurGamNbr = 1; NextPage(sender, e); }
        private async void Gm2Prs(object sender, EventArgs e)
        {
            // A negative difference means the user's LstInt lies ahead of the reference time. The
            // wait shown is the floor negated, so -12.4 seconds becomes 13.
            TimeSpan ts = App.SDT.AddSeconds(App.ElpSec) - App.CurUsr.LstInt;
            double ElpSec = ts.TotalSeconds;

            if (ElpSec < 0)
            {
                await DisplayAlert(Strings.Information, "Lucky Minute will be available after " + (Math.Floor(ElpSec) * -1) + " seconds", Strings.OK);
            }
            else
            {
                await DisplayAlert(Strings.Information, "Watch Video to Continue!", Strings.OK);
                // CurGamNbr is set before the video, so when Current_OnRewardedVideoAdClosed later
                // calls NextPage it opens game 2. If no video is ready, a new load is requested
                // and the game does not open.
                App.CurGamNbr = 2;
                if (CrossMTAdmob.Current.IsRewardedVideoLoaded()) { CrossMTAdmob.Current.ShowRewardedVideo(); }
                else
                {
                    LoadReward_OnClicked(null, null);
                    await DisplayAlert(Strings.Information, "Sorry you missed your lucky minute, wait for next!", Strings.OK);
                }
            }
        }
        private async void Gm3Prs(object sender, EventArgs e) { App.CurGamNbr = 3; NextPage(sender, e); }
        private async void Gm4Prs(object sender, EventArgs e) { App.CurGamNbr = 4; NextPage(sender, e); }
        private async void Gm5Prs(object sender, EventArgs e) { App.CurGamNbr = 5; NextPage(sender, e); }
        private async void Gm6Prs(object sender, EventArgs e) { App.CurGamNbr = 6; NextPage(sender, e); }
        private async void Gm7Prs(object sender, EventArgs e) { App.CurGamNbr = 7; NextPage(sender, e); }
        private async void Gm8Prs(object sender, EventArgs e) { App.CurGamNbr = 8; NextPage(sender, e); }
        private async void Gm9Prs(object sender, EventArgs e) { App.CurGamNbr = 9; NextPage(sender, e); }
        private async void BtmRemClk(object sender, EventArgs e)
        {
            var mainPage = (MasterDetailPage)Application.Current.MainPage;
            // The voucher list page title states the current coin balance, for example "<YouHave>
            // 40 <Coin>" built from the localized strings.
            var title = Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Strings.Coin;
            Page page = new GamVchLst(); page.Title = title;
            DisableEvents();
            mainPage.Detail = (new NavigationPage(page) { BarBackgroundColor = App.barclor });

        }
        private async void BtmGftClk(object sender, EventArgs e)
        {

            var mainPage = (MasterDetailPage)Application.Current.MainPage;
            Page page = new GiftPage(); page.Title = "Your Gift Boxes";
            DisableEvents();
            mainPage.Detail = (new NavigationPage(page) { BarBackgroundColor = App.barclor });
        }
        /// <summary>
        /// PopMsg is set before the popup is pushed, and the push is not awaited.
        /// </summary>
        private void OnTapSoon(object sender, EventArgs args) { App.PopMsg = 1; Navigation.PushPopupAsync(new PopupView()); }
        /// <summary>
        /// Writes the reference time, as text, into the user field named by fldnam. A failed update
        /// shows the connection error.
        /// </summary>
        private async void LogTime(string fldnam)
        {
            FirebaseHelper fb = new FirebaseHelper();
            string ListNam = App.SDT.AddSeconds(App.ElpSec).ToString();

            var response = await fb.UpdateUser(App.UID, fldnam, ListNam);
            if (!response)
            {
                await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK); return;
            }
        }
        /// <summary>
        /// Attaches all eleven ad handlers exactly once per cycle. The flag is cleared first, so a
        /// second call before DisableEvents does nothing.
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
        /// Detaches the same eleven handlers that SetEvents attaches. It re-arms the flag so the
        /// next OnAppearing subscribes again.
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
        /// Reached after an interstitial shown following a rewarded video. It reloads the
        /// interstitial for next time and opens the game only if the reward was granted, and
        /// RewStart is reset to 0 on both paths.
        /// </summary>
        private async void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            LoadInterstitial_OnClicked(sender, e);

            if (RewStart == 3) { RewStart = 0; NextPage(sender, e); }
            else
            {
                RewStart = 0; await DisplayAlert(Strings.Error, "You dodn't completed the video!", Strings.OK);
            }
        }

        /// <summary>
        /// These ad callbacks are subscribed in SetEvents but take no action.
        /// </summary>
        private void Current_OnInterstitialOpened(object sender, EventArgs e)
        {

        }

        private void Current_OnInterstitialLoaded(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Marks the video as opened. Only a later Current_OnRewarded call raises RewStart to 3.
        /// </summary>
        private void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
        {
            RewStart = 1;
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
        /// Reloads a rewarded video, then branches on interstitial readiness and RewStart. If the
        /// reward was granted and an interstitial is ready, the interstitial is shown and
        /// Current_OnInterstitialClosed continues. If the reward was not granted but an
        /// interstitial is ready, the error alert is shown. If no interstitial is ready and the
        /// reward was granted, the game opens directly. With no interstitial and no reward, nothing
        /// happens and RewStart keeps its value.
        /// </summary>
        private async void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            LoadReward_OnClicked(sender, e);

            if (CrossMTAdmob.Current.IsInterstitialLoaded() && RewStart == 3) { CrossMTAdmob.Current.ShowInterstitial(); }
            else if (CrossMTAdmob.Current.IsInterstitialLoaded() && RewStart != 3)
            {
                RewStart = 0;
                await DisplayAlert(Strings.Error, "You dodn't completed the video!", Strings.OK);
            }
            else if (RewStart == 3) { RewStart = 0; NextPage(sender, e); }
            
        }

        private async void Current_OnRewarded(object sender, MTEventArgs e)
        {

            // The value 3 is what both close handlers test before calling NextPage.
            RewStart = 3;
        }

        private void Current_OnRewardedVideoStarted(object sender, EventArgs e)
        {
        }

        private void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The banner callbacks take no action.
        /// </summary>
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
        /// Both load helpers ignore their arguments and request the ad for the unit ID stored in
        /// App, AdmobRwd for rewarded video and AdmobInt for interstitials.
        /// </summary>
        private void LoadReward_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd);
        }

        private void LoadInterstitial_OnClicked(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
        }
    }
}
