/*
 * Connects this page to the MTAdmob plugin's rewarded-video and interstitial events, and provides
 * helpers that load and show those ads plus a localized how-to-play dialog. SetEvents and
 * DisableEvents share the _shouldSetEvents flag, so handlers are attached once per
 * SetEvents/DisableEvents cycle. Closing an interstitial requests the next one and advances the
 * level. Opening a rewarded video sets RewStart to 1 and records a reward time; earning the reward
 * sets RewStart to 3; closing the video hides the result panel and runs the next-button handler.
 */
#define USINGADS

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using System.Net.Http;
using Xamarin.Essentials;
using Plugin.FacebookClient;
using Firebase.Database;
using Firebase.Database.Query;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
	public partial class GamBugSweeper2 : ContentPage
	{
		/// <summary>
		/// Clearing the flag before subscribing means a repeated call does nothing, so each ad
		/// event reaches each handler only once.
		/// </summary>
		void SetEvents()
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
		
		void DisableEvents()
		{
			// Setting the flag back lets a later SetEvents call attach the handlers again.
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
		/// The next button is shown first, then a fresh interstitial is requested so one is ready
		/// for the following level, and only then does the game move on.
		/// </summary>
		void Current_OnInterstitialClosed(object sender, EventArgs e)
		{
			BtnNxt.IsVisible = true;
			LoadInterstitial_OnClicked(sender, e);
			GotoNextLvl2();
		}

		void Current_OnInterstitialOpened(object sender, EventArgs e)
		{
		}

		void Current_OnInterstitialLoaded(object sender, EventArgs e)
		{
		}

		void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
		{
			// LstRwd becomes App.SDT plus App.ElpSec seconds; with an ElpSec of 90, it is SDT plus
			// one and a half minutes.
			RewStart = 1;
			App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
			LogTime("LstRwd");
		}

		void Current_OnRewardedVideoAdLoaded(object sender, EventArgs e)
		{
		}

		void Current_OnRewardedVideoAdLeftApplication(object sender, EventArgs e)
		{
		}

		void Current_OnRewardedVideoAdFailedToLoad(object sender, MTEventArgs e)
		{
		}

		/// <summary>
		/// Runs whether or not the reward was earned; BtnNxtclk is called with null sender and
		/// args, so it must not depend on them.
		/// </summary>
		void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
		{
			ResltStk.IsVisible = false;
			BtnNxtclk(null, null);
		}

		async void Current_OnRewarded(object sender, MTEventArgs e)
		{
			// Marks that the reward was earned, as a later stage after the value 1 set when the
			// video opened.
			RewStart = 3;
			ResltStk.IsVisible = false;
		}

		void Current_OnRewardedVideoStarted(object sender, EventArgs e)
		{
		}
		
		void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
		{
		}
		
		void MyAds_AdVOpened(object sender, EventArgs e)
		{
		}

		void MyAds_AdVImpression(object sender, EventArgs e)
		{
		}

		void MyAds_AdVClosed(object sender, EventArgs e)
		{
		}

		void MyAdsAdsClicked(object sender, EventArgs e)
		{
		}

		void LoadReward_OnClicked(object sender, EventArgs e)
		{
			// Uses the rewarded ad unit id held in App.AdmobRwd; ShowReward_OnClicked displays the
			// loaded video.
			CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd);
		}

		void ShowReward_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.ShowRewardedVideo();
		}

		void LoadInterstitial_OnClicked(object sender, EventArgs e)
		{
			// Also called from Current_OnInterstitialClosed, so each closed interstitial triggers
			// the next load.
			CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
		}

		void ShowInterstitial_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.ShowInterstitial();
		}

		void NextPage(object sender, EventArgs e)
		{
			// Only detaches the ad handlers, so ad events stop reaching this page.
			DisableEvents();
		}

		void OnAdClick(object sender, EventArgs args)
		{
			// Same call as ShowReward_OnClicked; it does not load a video first.
			CrossMTAdmob.Current.ShowRewardedVideo();
		}
		
		async void ShowHowToPly()
		{
			string Hlp="-Find the correct positions of the given number bombs and avoid bombing them.\n-"+
					   "One-tap to flag/unflag a potential Bomb.\n-Double-tap if you're sure it's not a Bomb.\n-The first double-tap is always safe!\n-"+
					   "You have to finish before the time is out.";
			// The Arabic text replaces the English one only when App.Lang is AR; the title and
			// button text come from the resource strings in both languages.
			if (App.Lang == Language.AR) {
                Hlp = "-بحث عن الاماكن الصحيحة لعدد القنابل المحددة وتجنب انفجارها\n-"+
					"ضغطة واحدة يضع جوميرو اذ كنت تعتقد انه بالمكان قنبلة\n-"+
					"ضغطتين يفتح المكان\n-الضغطة الأولى دائما آمنة\n-عليك أن تنتهي قبل انتهاء الوقت المحدد"; }
			await this.DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, Hlp, CalbeVik.Resx.Lang.Strings.OK);
        }
	}
}
