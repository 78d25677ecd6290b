using System;
using CalbeVik.Helpers;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // GamBugCount's members the other games also have: how to play, the reward video, the reward times and the ad events.
    public partial class GamBugCount
    {
        async void HowToPlyClk(object sender, EventArgs args)
        {
            string strmst = "-Count the CalbeVik’s that show before the time is out, then enter their number.";

            if (App.Lang == Language.AR)
            {
                strmst = "-عد جوميرو التي تظهر قبل انتهاء الوقت ثم أدخل عددها";
            }
            DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, strmst, CalbeVik.Resx.Lang.Strings.OK);
        }

        async void BtnDSclk(object sender, EventArgs e)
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

        async void LogTime(string fldnam)
        {
            FirebaseHelper fbs = new FirebaseHelper();
            await fbs.UpdateUser(App.UID, fldnam, App.CurUsr.LstRwd.ToString());
        }

        async void LogTimeLmt()
        {
            FirebaseHelper fbs = new FirebaseHelper();
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
            if (await fbs.UpdateUser(App.UID, "LstRwd", App.CurUsr.LstRwd.ToString()))
            {
                App.TotErnPnt = 0;
            }
        }

        private void SetEvents()
        {
            if (_shouldSetEvents)
            {
                _shouldSetEvents = false;
                CrossMTAdmob.Current.OnRewarded += Current_OnRewarded;
                CrossMTAdmob.Current.OnRewardedVideoAdClosed += Current_OnRewardedVideoAdClosed;
                CrossMTAdmob.Current.OnRewardedVideoAdOpened += Current_OnRewardedVideoAdOpened;
                CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
            }
        }

        private void DisableEvents()
        {
            _shouldSetEvents = true;
            CrossMTAdmob.Current.OnRewarded -= Current_OnRewarded;
            CrossMTAdmob.Current.OnRewardedVideoAdClosed -= Current_OnRewardedVideoAdClosed;
            CrossMTAdmob.Current.OnRewardedVideoAdOpened -= Current_OnRewardedVideoAdOpened;
            CrossMTAdmob.Current.OnInterstitialClosed -= Current_OnInterstitialClosed;
        }

        private void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            BtnNxt.IsVisible = true;
            LoadInterstitial_OnClicked(sender, e);
            GotoNextLvl2();
        }

        private void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
        {
            RewStart = 1;
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
            LogTime("LstRwd");
        }

        private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            ResltStk.IsVisible = false;
            BtnNxtclk(null, null);
        }

        private void Current_OnRewarded(object sender, MTEventArgs e)
        {
            RewStart = 3;
            ResltStk.IsVisible = false;
        }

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
