/*
 * Button and ad-event handlers for a game where the player fills a row of ArC coloured slots,
 * clears the last one, and submits the row to be scored against GamArry. Scoring paints the exact
 * and colour-only match counts into the GameRes grid. It then calls GetRes(1) on a full match, or
 * GetRes(0) once CurRaw reaches ArR. After a round, BtnNxtclk credits ErnScr to App.CurUsr and
 * App.CUL and saves through FirebaseHelper before rebuilding the board. The credit is doubled when
 * a rewarded video has paid out. Rewarded-video events drive RewStart (1 when opened, 3 when
 * rewarded), and the closed event re-enters BtnNxtclk, so SetEvents and DisableEvents must stay
 * paired.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using CalbeVik.Models;
using CalbeVik.Helpers;
using Xamarin.Essentials;
using CalbeVik.Resx.Lang;

using MarcTron.Plugin;
using MarcTron.Plugin.Interfaces;
using MarcTron.Plugin.CustomEventArgs;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
	public partial class GamMasMind : ContentPage
	{
		/// <summary>
		/// Removes the latest entry in the active row. CurCol is the next empty slot, so the last
		/// filled one is CurCol - 1. Writing -1 back into GamAnsAry restores the empty marker that
		/// scoring relies on. Nothing happens at column 0 or when that cell holds no ImageButton.
		/// </summary>
		private async void Button_Del_Clicked(object sender, EventArgs e)
		{
			if (CurCol > 0)
			{
				// LastOrDefault takes the last child placed in the cell, and the as cast gives
				// null for any view that is not an ImageButton.
				var currentButton = GameGrid.Children.LastOrDefault(v => Grid.GetRow(v) == CurRaw && Grid.GetColumn(v) == CurCol - 1) as Xamarin.Forms.ImageButton;
				if (currentButton != null)
				{
					currentButton.Source = "";
					CurCol--;
					GamAnsAry[CurCol] = -1;
				}
			}
		}
		/// <summary>
		/// Runs only when all ArC slots are filled, since CurCol equals ArC just after the last
		/// entry. CurCol, BR and WR are zeroed before counting.
		/// </summary>
		private async void Button_Chk_Clicked(object sender, EventArgs e)
		{
			if (CurCol == ArC)
			{
				CurCol = 0;
				BR = 0;
				WR = 0;
				int AnsR;
				// Rows beyond ArR are not scored, but the arrays are still reset at the end.
				if (CurRaw <= ArR)
				{
					AnsR = CurRaw;
					CurRaw = CurRaw + 1;
					// First pass counts exact position matches in BR and marks both sides as used,
					// so the second pass cannot count them again.
					for (int p = 0; p < ArC; p++)
					{
						if (GamArry[p] == GamAnsAry[p])
						{
							BR++;
							GamAnsAryUsd[p] = 1;
							GamArryUsd[p] = 1;
						}
					}
					// Second pass counts colour-only matches. Each unmatched target slot consumes
					// at most one unused guess slot, thanks to the break. Example: target 1,2,3,4
					// and guess 1,3,2,5 give BR 1 from slot 0. Target 2 then finds guess slot 2,
					// and target 3 finds guess slot 1, so WR is 2. Target 4 finds nothing.
					for (int p = 0; p < ArC; p++)
					{
						if (GamArryUsd[p] != 1)
						{
							for (int pn = 0; pn < ArC; pn++)
							{
								if (GamArry[p] == GamAnsAry[pn] && GamAnsAryUsd[pn] == -1 && GamArryUsd[p] == -1)
								{
									WR++;
									GamAnsAryUsd[pn] = 1;
									break;
								}
							}
						}
					}
					// Result pegs go left to right in row AnsR: BR exact marks, then WR colour
					// marks from column BR, then the remaining marker from column BR+WR. Cells
					// with no ImageButton come back null and are skipped.
					for (int b = 0; b < BR; b++)
					{
						var currentButton = GameRes.Children.LastOrDefault(v => Grid.GetRow(v) == AnsR && Grid.GetColumn(v) == b) as Xamarin.Forms.ImageButton;
						if (currentButton != null)
						{
							currentButton.Source = "MMG0c.png";
						}
					}
					for (int b = 0; b < WR; b++)
					{
						var currentButton = GameRes.Children.LastOrDefault(v => Grid.GetRow(v) == AnsR && Grid.GetColumn(v) == b + BR) as Xamarin.Forms.ImageButton;
						if (currentButton != null)
						{
							currentButton.Source = "MMG0w.png";
						}
					}
					for (int b = 0; b < ArC; b++)
					{
						var currentButton = GameRes.Children.LastOrDefault(v => Grid.GetRow(v) == AnsR && Grid.GetColumn(v) == b + BR + WR) as Xamarin.Forms.ImageButton;
						if (currentButton != null)
						{
							currentButton.Source = "MMG0n.png";
						}
					}
					// CurRaw has already been advanced here, so the out-of-rows test counts the
					// row just scored.
					if (BR == ArC)
					{
						GetRes(1);
					}
					else
					{
						if (CurRaw >= ArR)
						{
							GetRes(0);
						}
					}
				}
				// Restores the -1 markers that both counting passes test for, ready for the next
				// row.
				for (int b = 0; b < ArC; b++)
				{
					GamAnsAry[b] = -1;
					GamAnsAryUsd[b] = -1;
					GamArryUsd[b] = -1;
				}
			}
		}
		private async void Button_2_Clicked(object sender, EventArgs e)
		{

		}
		private void OnTapSoon(object sender, EventArgs args)
		{
			App.PopMsg = 1;
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupView(), true);
		}
		/// <summary>
		/// Leaves to GamesPage with the level and earned score reset. The cast requires MainPage to
		/// be a MasterDetailPage.
		/// </summary>
		private async void BtnExt(object sender, EventArgs e)
		{
			ExtFlg = 1;
			CurLvl = 1;
			ErnScr = 0;
			((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
		}
		/// <summary>
		/// Ends a round. If AlwCtu is false, ExtFlg 2 restarts from level 1. Otherwise the round's
		/// ErnScr is credited and the board is rebuilt at the current level.
		/// </summary>
		private async void BtnNxtclk(object sender, EventArgs e)
		{
			var confirm = 0;
			ResltStk.IsVisible = false;
			if (AlwCtu == false)
			{
				ExtFlg = 2;
			}
			else
			{
				ExtFlg = 0;
				int AddRew = 1;
				// RewStart is 3 only after Current_OnRewarded. Example: ErnScr 40 is credited as
				// 80, and the ad-watch counters rise by 2 instead of 1.
				if (RewStart == 3)
				{
					ErnScr *= 2;
					AddRew = 2;
				}
				// Requests the next rewarded video now so it can be ready for a later round.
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
					App.CurUsr.GamPnt += ErnScr;
					App.CurUsr.GamPntErn += ErnScr;
					App.CUL.GamPntL += ErnScr;
					// Converts unspent points into one score step per call. Example: GamPnt 250,
					// GamPntUsd 100, CinBoxPrc 100 gives 150 ≥ 100, so GamPntUsd becomes 200 and
					// GamScr rises by 1.
					if (((App.CurUsr.GamPnt) - App.CurUsr.GamPntUsd) >= App.CurApp.CinBoxPrc)
					{
						App.CurUsr.GamPntUsd += App.CurApp.CinBoxPrc;
						App.CurUsr.GamScr += 1;
						confirm = 1;
					}
					App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
					// NewErnScr keeps this round's credit after ErnScr is cleared. TotErnPnt
					// accumulates credits until it exceeds ErnPntHr, which triggers LogTimeLmt.
					NewErnScr = ErnScr;
					App.TotErnPnt += ErnScr;
					ErnScr = 0;
					if (App.TotErnPnt > App.CurApp.ErnPntHr)
					{
						LogTimeLmt();
					}
					App.CurUsr.WtcAdsP += AddRew;
					App.CurUsr.WAG06 += AddRew;
					App.CUL.WtcAdsPL += AddRew;
					AnsResImg.IsVisible = false;
					FirebaseHelper Fb = new FirebaseHelper();
					// Labels are refreshed only after a successful save. On failure only NewErnScr
					// is cleared.
					if (await Fb.UpdateUserGamPntCin(App.UID))
					{
						LblMsg.IsVisible = true;
						FFLblMsg.IsVisible = true;
						LblMsg.Text = Strings.YorPntSav;
						LblMsg.TextColor = Xamarin.Forms.Color.FromHex("#7030A0");
						LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
						LblUsrPntLbl.Text = Strings.Points;
						LblUsrCin.Text = App.CurUsr.GamCin.ToString();
						LblUsrCinLbl.Text = Strings.Coin;
						LblUsrScr.Text = App.CurUsr.GamScr.ToString();
						LblUsrScrLbl.Text = Strings.Score;
					}
					else
					{
						NewErnScr = 0;
						await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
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
			// Shows the box popup and alert, then pops only when the popup stack is non-empty.
			if (confirm == 1)
			{
				confirm = 0;
				App.PopMsg = -4;
				App.PopImg = "CoinBox.png";
				await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupView(), true);
				await DisplayAlert(Strings.Information, "You Won new Gift Box", Strings.OK);
				if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
				{
					await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
				}
			}
			// ExtFlg is set to 0 or 2 at the top of this method. Both paths rebuild the board, and
			// 2 also resets level and score.
			if (ExtFlg == 0)
			{
				CreateDummyGrids();
			}
			else
			{
				if (ExtFlg == 2)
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
		}
		/// <summary>
		/// Hides the button and shows a rewarded video if one is loaded, otherwise starts loading
		/// one. The payout is then handled through the ad events below.
		/// </summary>
		private async void BtnDSclk(object sender, EventArgs e)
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
		/// Writes App.CurUsr.LstRwd as text into the named user field. Callers do not wait for the
		/// save.
		/// </summary>
		private async void LogTime(string fldnam)
		{
			FirebaseHelper Fb = new FirebaseHelper();
			string newTimeValue = App.CurUsr.LstRwd.ToString();
			await Fb.UpdateUser(App.UID, fldnam, newTimeValue);
		}
		/// <summary>
		/// Sets LstRwd one hour past App.SDT plus App.ElpSec seconds. TotErnPnt is cleared only
		/// when the save succeeds, so a failed save leaves the limit check firing on the next
		/// credit.
		/// </summary>
		private async void LogTimeLmt()
		{
			FirebaseHelper Fb = new FirebaseHelper();

			string newTimeValue;
			App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
			newTimeValue = App.CurUsr.LstRwd.ToString();
			if (await Fb.UpdateUser(App.UID, "LstRwd", newTimeValue))
			{
				App.TotErnPnt = 0;
			}
		}
		/// <summary>
		/// _shouldSetEvents makes repeated calls attach each handler once. A double subscription
		/// would run BtnNxtclk twice per closed ad.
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
		/// <summary>
		/// Detaches every handler attached in SetEvents and re-arms the flag so SetEvents can
		/// attach them again.
		/// </summary>
		void DisableEvents()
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
		/// Shows the Next button and preloads another interstitial before moving on through
		/// GotoNextLvl2.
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
		/// RewStart 1 marks an opened video. It becomes 3 only if the reward event follows, so
		/// closing early gives no doubling.
		/// </summary>
		private void Current_OnRewardedVideoAdOpened(object sender, EventArgs e)
		{
			RewStart = 1;
			App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
			LogTime("LstRwd");
		}
		private void Current_OnRewardedVideoAdLoaded(object sender, EventArgs e) { }
		private void Current_OnRewardedVideoAdLeftApplication(object sender, EventArgs e) { }
		private void Current_OnRewardedVideoAdFailedToLoad(object sender, MTEventArgs e) { }
		/// <summary>
		/// Passes null sender and args, which BtnNxtclk only forwards to LoadReward_OnClicked,
		/// where they are ignored.
		/// </summary>
		private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
		{
			ResltStk.IsVisible = false;
			BtnNxtclk(null, null);
		}
		private async void Current_OnRewarded(object sender, MTEventArgs e) { RewStart = 3; ResltStk.IsVisible = false; }
		private void Current_OnRewardedVideoStarted(object sender, EventArgs e) { }
		private void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e) { }
		private void MyAds_AdVOpened(object sender, EventArgs e) { }
		private void MyAds_AdVImpression(object sender, EventArgs e) { }
		private void MyAds_AdVClosed(object sender, EventArgs e) { }
		private void MyAdsAdsClicked(object sender, EventArgs e) { }
		/// <summary>
		/// Loads a rewarded video for the App.AdmobRwd unit.
		/// </summary>
		private void LoadReward_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd, null);
		}
		void ShowReward_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.ShowRewardedVideo();
		}
		private void LoadInterstitial_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
		}
		void ShowInterstitial_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.ShowInterstitial();
		}
		/// <summary>
		/// Detaches the ad handlers when leaving the page.
		/// </summary>
		private void NextPage(object sender, EventArgs e)
		{
			DisableEvents();			
		}
		private void OnAdClick(object sender, EventArgs args)
		{
			CrossMTAdmob.Current.ShowRewardedVideo();
		}
		/// <summary>
		/// Builds the rules text, replacing it with the Arabic version when App.Lang is AR.
		/// </summary>
		private async void HowToPlyClk(object sender, EventArgs args)
		{
			string msg = "-Find the correct order of colored balls.\n" + 
				"-Green correct sign means correct ball color and position.\n" +
				"-White sign means correct color but in wrong position.\n" +
				"-Red wrong sign means wrong ball.\n" +
				"-Signs are not placed in any related order to balls order.\n" +
				"-Finish before the time is out.";
			if (App.Lang == Language.AR)
			{
				msg = "-ابحث عن الترتيب الصحيح للكرات الملونة\n" +
				"-العلامة الخضراء الصحيحة أنك وجدت لون الكرة ومكانها الصحيح\n" +
				"-العلامة البيضاء تعنى أنك وجدت لون كرة واحدة صحيحًا ولكن في مكان خاطئ\n" +
				"-العلامة الحمراء الخاطئة تعني كرة خاطئة في اللون والمكان\n" +
				"-لا يتم وضع العلامات في أي ترتيب مرتبط بترتيب الكرات\n" +
				"-عليك الانتهاء قبل انتهاء الوقت";
			}
			// Not awaited, so the handler returns while the alert is still showing.
			DisplayAlert(Strings.Information,msg,Strings.OK);
		}
	}
}
