/*
 * Connects the GamePlay page to the MarcTron AdMob plugin's rewarded-video and interstitial events
 * and updates the page and user totals in response. SetEvents subscribes the handlers once,
 * guarded by _shouldSetEvents, and DisableEvents (called from NextPage) removes them and resets
 * the guard. RewStart is shared between the handlers: it is set to 1 when a rewarded video opens
 * and to 3 when the reward is granted, and the close handler reads it to tell a finished video
 * from an abandoned one. When a reward arrives and MstWtch is set, the earned score is capped by
 * the previous level's limit, added to the user's totals, and saved through FirebaseHelper. If
 * that save fails, the addition is reversed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

using CalbeVik.Models;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
    public partial class GamePlay : ContentPage
    {
        /// <summary>
        /// Subscribes only while _shouldSetEvents is true, then clears the flag. Calling this
        /// again, for example each time the page appears, therefore does not attach the same
        /// handler twice to the plugin singleton, which would run every handler more than once per
        /// event.
        /// </summary>
        private void SetEvents()
        {
            //events setup one time.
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
        /// <summary>
        /// Detaches the same handlers that SetEvents attaches and sets the flag back, so a later
        /// SetEvents call subscribes them again.
        /// </summary>
        private void DisableEvents()
        {
            _shouldSetEvents = true; //setup events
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
        /// Reveals the next button that was held back while the interstitial played, and starts
        /// loading another interstitial for the next time a rewarded video closes.
        /// </summary>
        private void Current_OnInterstitialClosed(object sender, EventArgs e)
        {            
            BtnNxt.IsVisible = true;
            LoadInterstitial_OnClicked(sender, e);
        }

        private void Current_OnInterstitialOpened(object sender, EventArgs e)
        {
        }
        private void Current_OnInterstitialLoaded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Marks the video as playing and stamps LstRwd with the current time, computed as SDT plus
        /// ElpSec seconds, then logs that stamp.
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
        /// If RewStart is still 1, OnRewarded has not run since the open, so the video was closed
        /// before the reward. The page then switches to the failure layout: watch-again and
        /// start-again buttons, the pay-coin button hidden, and a red not-saved message. RewStart
        /// is reset to 0 afterwards. Any other value only restores the normal next-button image for
        /// the chosen language.
        /// </summary>
        private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            if (RewStart == 1)
            {
                if (App.Lang == Language.AR)
                {
                    AnsResImg.Source = "WrongA.png";
                    BtnDS.Source = "B_WatchVideoA.png";
                    BtnNxt.Source = "B_StartAgainA.png";
                    PayCinBtn.Source = "B_PayCoinA.png";
                    ExtBtn.Source = "B_GamExitA.png";
                }
                else
                {
                    AnsResImg.Source = "Wrong.png";
                    BtnDS.Source = "B_WatchVideo.png";
                    BtnNxt.Source = "B_StartAgain.png";
                    PayCinBtn.Source = "B_PayCoin.png";
                    ExtBtn.Source = "B_GamExit.png";
                }

                BtnNxt.IsVisible = true;
                PayCinBtn.IsVisible = false;
                AnsResImg.IsVisible = false;
                LblMsg.Text = Resx.Lang.Strings.YorPntNotSav;
                LblMsg.TextColor = Color.FromHex("#FF0000");
                LblMsg.IsVisible = true;
                FFLblMsg.IsVisible = true;
                RewStart = 0;
            }
            else
            {
                if (App.Lang == Language.AR)
                {
                    BtnNxt.Source = "B_NextA.png";
                }
                else
                {
                    BtnNxt.Source = "B_Next.png";
                }
            }

            // Requests the next rewarded video right away so the watch button has one available
            // later.
            LoadReward_OnClicked(sender, e);

            // A loaded interstitial is shown, and its close handler reveals BtnNxt. Without one,
            // the button is shown at once and an interstitial load begins.
            if (MarcTron.Plugin.CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
            }
            else
            {
                BtnNxt.IsVisible = true;
                LoadInterstitial_OnClicked(sender, e);
            }
        }
        /// <summary>
        /// Setting RewStart to 3 tells the close handler that the video was watched to the end.
        /// With MstWtch set, the earned score is banked. Otherwise the reward only grants AlwCtu,
        /// hides the pay-coin button and shows the next button.
        /// </summary>
        private async void Current_OnRewarded(object sender, MarcTron.Plugin.CustomEventArgs.MTEventArgs e)
        {
            RewStart = 3;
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

                //For Upper limit;
                int MyUpl = 0;
                // The cap is LvLPnt of the entry whose LvlNbr equals CurLvl - 1. If no entry
                // matches, MyUpl stays 0 and any positive score is cut to 0. Example: with CurLvl
                // 4, a level-3 entry with LvLPnt 50, and ErnScr 70, the banked amount is 50.
                for (int i = 0; i < GamLvlD.Count; i++)
                {
                    if (GamLvlD[i].LvlNbr == CurLvl - 1)
                    {
                        MyUpl = GamLvlD[i].LvLPnt;
                        break;
                    }
                }

                //Validate points
                if (ErnScr > MyUpl)
                {
                    ErnScr = MyUpl;
                }

                //Add points
                App.CurUsr.GamPnt = App.CurUsr.GamPnt + ErnScr;
                App.CurUsr.GamPntErn = App.CurUsr.GamPntErn + ErnScr;
                App.CUL.GamPntL = App.CUL.GamPntL + ErnScr;

                var MyTM = ((App.SDT.AddSeconds(App.ElpSec)) - App.ChkDateP);
                double CheckSecDiff = MyTM.TotalSeconds;

                // Moves the points checkpoint to the current time.
                App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);

                // NewErnScr keeps the banked amount so it can be subtracted again if the save
                // fails. ErnScr is zeroed so the same score cannot be added by a second reward.
                NewErnScr = ErnScr;
                App.TotErnPnt = App.TotErnPnt + ErnScr;
                ErnScr = 0;

                // Points are still added when the running total passes the app's ErnPntHr limit;
                // LogTimeLmt only records that the limit was reached.
                if (App.TotErnPnt > App.CurApp.ErnPntHr) //check and save limit          
                {
                    LogTimeLmt();
                }

                AnsResImg.IsVisible = false;

                FirebaseHelper helper = new FirebaseHelper();

                bool IsComp = await helper.UpdateUserGamPntCin(App.UID);

                // On success, shows the purple saved message and refreshes the point and coin
                // labels from the updated user.
                if (IsComp == true)
                {
                    LblMsg.IsVisible = true;
                    FFLblMsg.IsVisible = true;
                    LblMsg.Text = Resx.Lang.Strings.YorPntSav;
                    LblMsg.TextColor = Color.FromHex("#7030A0");
                    LblUsrScr.Text = App.CurUsr.GamPnt + " " + Resx.Lang.Strings.Points;
                    LblUsrCin.Text = App.CurUsr.GamCin + " " + Resx.Lang.Strings.Coin;
                }
                else
                {
                    //Remove marks
                    App.CurUsr.GamPnt = App.CurUsr.GamPnt - NewErnScr;
                    App.CurUsr.GamPntErn = App.CurUsr.GamPntErn - NewErnScr;
                    App.CUL.GamPntL = App.CUL.GamPntL - NewErnScr;
                    App.TotErnPnt = App.TotErnPnt - NewErnScr;
                    NewErnScr = 0;
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }

                // The ad-watch counters go up whether or not the points save succeeded. The second
                // UpdateUserGamPntCin call stores them, and its result is not checked.
                App.CurUsr.WtcAdsP = App.CurUsr.WtcAdsP + 1;
                App.CurUsr.WAG02 = App.CurUsr.WAG02 + 1;
                App.CUL.WtcAdsPL = App.CUL.WtcAdsPL + 1;

                var MyTA = ((App.SDT.AddSeconds(App.ElpSec)) - App.ChkDateA);
                double CheckSecDiffA = MyTA.TotalSeconds;

                // Moves the ad checkpoint to the current time, using the same SDT plus ElpSec
                // clock.
                App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);

                await helper.UpdateUserGamPntCin(App.UID);
            }
            else
            {
                AlwCtu = true;
                PayCinBtn.IsVisible = false;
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
        /// Loads a rewarded video for the App.AdmobRwd unit. Its loaded event is subscribed, but
        /// that handler does nothing.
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
        /// Loads an interstitial for the App.AdmobInt unit. The close handler of a rewarded video
        /// checks whether it is ready before showing it.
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
        /// Unsubscribes the handlers before leaving, so the plugin singleton stops calling into
        /// this page.
        /// </summary>
        private void NextPage(object sender, EventArgs e)
        {
            DisableEvents();
        }

        /// <summary>
        /// Shows the rewarded video loaded earlier. The open, reward and close handlers above then
        /// drive the page state.
        /// </summary>
        private void OnAdClick(object sender, EventArgs args)
        {
            MarcTron.Plugin.CrossMTAdmob.Current.ShowRewardedVideo();
        }
    }
}
