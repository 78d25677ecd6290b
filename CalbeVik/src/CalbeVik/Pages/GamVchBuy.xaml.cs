/*
 * Runs the confirmation page for buying the voucher held in App.CurVch with the coins of
 * App.CurUsr. OnAppearing fills in localized text, works out the validity end date, and hides the
 * confirm button when the balance cannot cover the net price. ConfirmClicked deducts the coins
 * locally and saves the balance through FirebaseHelper. It then saves a new user voucher, and if
 * either save fails it reverses the local deduction. Back, cancel and a successful purchase all
 * replace the master-detail Detail with a new voucher list page titled with the current balance.
 */
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.Resx.Lang;
using CalbeVik.ViewModel;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
	[DesignTimeVisible(true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class GamVchBuy : ContentPage
	{
		/// <summary>
		/// Receives this page as its VisualElement when the constructor builds it.
		/// </summary>
		private readonly LoginPageViewModel _viewModel;
		FirebaseHelper firebaseHelper = new FirebaseHelper();

		public GamVchBuy()
		{
			InitializeComponent();

			_viewModel = new LoginPageViewModel
			{
				VisualElement = this
			};

			// Arabic uses button image files whose names end in "A".
			if(App.Lang == Language.AR)
            {
				btnConfirm.Source = "B_BuyConfirmA.png";
				btnCancel.Source = "B_BuyCancelA.png";

			}
			else
            {
				btnConfirm.Source = "B_BuyConfirm.png";
				btnCancel.Source = "B_BuyCancel.png";

			}
			
		}

		/// <summary>
		/// Returning true consumes the back press. The Detail is replaced outright, so nothing is
		/// popped from a navigation stack.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{	
			var mdt = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
			var detailPage = new GamVchLst();
			detailPage.Title = mdt;
			var rootPage = (MasterDetailPage)Application.Current.MainPage;
			rootPage.Detail.Title = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
			rootPage.Detail = new NavigationPage(detailPage) { BarBackgroundColor = App.barclor };
			return true;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			var CVchLst = new System.Collections.Generic.List<CusVch>();
			if (App.Lang == Language.AR)
            {
				// Overwrites the display fields of the shared App.CurVch with the text for the
				// current language. ConfirmClicked later copies these values into the purchased
				// voucher.
				App.CurVch.VchNam = App.CurVch.VchNamA;
				App.CurVch.VchDsc = App.CurVch.VchDscA;
            }
            else
            {
				App.CurVch.VchNam = App.CurVch.VchNamE;
				App.CurVch.VchDsc = App.CurVch.VchDscE;
            }
			CVchLst.Add(App.CurVch);
			ListVch.ItemsSource = CVchLst;
			Cnf.Text = Resx.Lang.Strings.BuyConf;
            BuyMsg1.Text = Resx.Lang.Strings.BuyMsg1;
            BuyMsg2.Text = Resx.Lang.Strings.BuyMsg2;
		
			// The voucher lasts VchVldDys days from now, capped by the length of its own offer
			// window. Now is App.SDT plus App.ElpSec seconds. For example, a 20-day window with
			// VchVldDys 30 yields now + 20 days, and the same computation is repeated in
			// ConfirmClicked.
			var DaysDiff = (App.CurVch.VchExpDte - App.CurVch.VchBgnDte).TotalDays;
			DateTime TmpMaxExpDte;
			if(DaysDiff >= App.CurVch.VchVldDys)
            {
				TmpMaxExpDte = (App.SDT.AddSeconds(App.ElpSec)).AddDays(App.CurVch.VchVldDys);
				VldTl.Text = Resx.Lang.Strings.Vldtill + " " + TmpMaxExpDte.ToString("dd-MMM-yyyy");
				if (App.Lang == Language.AR)
				{
					VldTl.Text = Resx.Lang.Strings.Vldtill + " " + TmpMaxExpDte.ToString("dd-MMM-yyyy", new System.Globalization.CultureInfo("ar-AE"));
				}
			}
            else
            {
				TmpMaxExpDte = (App.SDT.AddSeconds(App.ElpSec)).AddDays(DaysDiff);
				VldTl.Text = Resx.Lang.Strings.Vldtill + " " + TmpMaxExpDte.ToString("dd-MMM-yyyy");

				if (App.Lang == Language.AR)
				{
					VldTl.Text = Resx.Lang.Strings.Vldtill + " " + TmpMaxExpDte.ToString("dd-MMM-yyyy", new System.Globalization.CultureInfo("ar-AE"));
				}
			}
			// The "valid till" text replaces VchDsc, so it becomes the description stored with the
			// purchased voucher.
			App.CurVch.VchDsc = VldTl.Text;

            Walt.Text = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
            WaltChk.Text = Resx.Lang.Strings.NoEnghCoin;
			// The net price is VchPnt minus VchPntDis. With a balance of 40, a price of 50 and a
			// discount of 5, 45 > 40, so the warning shows and confirm is hidden.
			if (App.CurUsr.GamCin < (App.CurVch.VchPnt - App.CurVch.VchPntDis))
            {
				WaltChk.IsVisible = true;
				btnConfirm.IsVisible = false;
			}else
            {
				WaltChk.IsVisible = false;
				btnConfirm.IsVisible = true;
			}
				
		}

		private async void CancelClicked(object sender, EventArgs e)
        {
			var mdt = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
			var detailPage = new GamVchLst();
			detailPage.Title = mdt;
			var rootPage = (MasterDetailPage)Application.Current.MainPage;
			rootPage.Detail.Title = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
			rootPage.Detail = new NavigationPage(detailPage) { BarBackgroundColor = App.barclor };
		}

		private async void ConfirmClicked(object sender, EventArgs e)
        {
			// Blocks repeated taps while the saves are awaited. Every path reaches the re-enable
			// at the end of the method.
			btnConfirm.IsEnabled = false;
			// Repeats the balance check from OnAppearing at the moment of purchase.
			if (App.CurUsr.GamCin < (App.CurVch.VchPnt - App.CurVch.VchPntDis))
			{
				await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.NoEnghCoin, Resx.Lang.Strings.OK);
			}
			else
			{
				DateTime TmpExpDte;

				var DaysDiff = (App.CurVch.VchExpDte - App.CurVch.VchBgnDte).TotalDays;

				if (DaysDiff >= App.CurVch.VchVldDys)
				{
					TmpExpDte = (App.SDT.AddSeconds(App.ElpSec)).AddDays(App.CurVch.VchVldDys);
				}
				else
				{
					TmpExpDte = (App.SDT.AddSeconds(App.ElpSec)).AddDays(DaysDiff);
				}

				// Each of the 30 random bytes is reduced modulo 36 to pick a character, which
				// gives a 30-character code of uppercase letters and digits.
				const string UnqChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
				var randomBytes = new byte[30];
				using (var rng = RandomNumberGenerator.Create())
				{
					rng.GetBytes(randomBytes);
				}
				var UnqId = new string(randomBytes.Select(b => UnqChars[b % UnqChars.Length]).ToArray());

				// The start date is the purchase moment rather than the offer's start, and status
				// 1 is set on creation.
				var TmpCusVch = new UsrVch
				{
					Uid = App.CurUsr.Uid,
					VchId = App.CurVch.VchId,
					VchCde = App.CurVch.VchCde,
					VchUnq = UnqId,
					VchDsp = App.CurVch.VchDsp,
					VchDspD = App.CurVch.VchDspD,
					VchNam = App.CurVch.VchNam,
					VchNamE = App.CurVch.VchNamE,
					VchNamA = App.CurVch.VchNamA,
					VchDsc = App.CurVch.VchDsc,
					VchDscE = App.CurVch.VchDscE,
					VchDscA = App.CurVch.VchDscA,
					VchVldDys = App.CurVch.VchVldDys,
					VchPnt = App.CurVch.VchPnt,
					VchBgnDte = App.SDT.AddSeconds(App.ElpSec),
					VchExpDte = TmpExpDte,
					VchImgPth = App.CurVch.VchImgPth,
					CusCde = App.CurVch.CusCde,
					ClsCde = App.CurVch.ClsCde,
					VchOrd = App.CurVch.VchOrd,
					LocG = App.CurVch.LocG,
					LocT = App.CurVch.LocT,
					VchSts = 1,
					DisPer = App.CurVch.DisPer,
					DisPerUsr = App.CurVch.DisPerUsr,
					CatCde = App.CurVch.CatCde,
					VchTyp = App.CurVch.VchTyp,
					CusNam = App.CurVch.CusNam,
					CatNam = App.CurVch.CatNam,
					ClsNAm = App.CurVch.ClsNAm,

				};
				// Coins returned are the net price times PntRtnPrc percent, using integer
				// division. For example, with a net price of 45 and PntRtnPrc 10, 450/100 = 4. The
				// balance then drops by 41 and GamCinUsd rises by 41, while CUL.GamCinL mirrors
				// the change to GamCin.
				int DiscPer = ((App.CurVch.VchPnt - App.CurVch.VchPntDis) * App.CurApp.PntRtnPrc) / 100;
				App.CurUsr.GamCin = App.CurUsr.GamCin - App.CurVch.VchPnt + App.CurVch.VchPntDis + DiscPer;
				App.CurUsr.GamCinUsd = App.CurUsr.GamCinUsd + App.CurVch.VchPnt - App.CurVch.VchPntDis - DiscPer;
				App.CUL.GamCinL = App.CUL.GamCinL - App.CurVch.VchPnt + App.CurVch.VchPntDis + DiscPer;
                // The balance is written before the voucher. If the voucher write fails, the
                // balance already stored must be restored and written again.
                if (await firebaseHelper.UpdateUserGamPntCin(App.UID))
				{
					if(await firebaseHelper.AddUsrVch(TmpCusVch))
                    {
						// The receipt labels are fixed English text; only the closing line is
						// localized.
						var ResTxt =  "Price : " + App.CurVch.VchPnt.ToString() + " Coins" +  "\nDiscount : " + App.CurVch.VchPntDis.ToString() + " Coins" + "\nReturned : " + DiscPer.ToString() + " Coins" + "\nNet Price : " + (App.CurVch.VchPnt - App.CurVch.VchPntDis-DiscPer).ToString() + " Coins" +  "\n"  + Resx.Lang.Strings.BuyMsg4 ;
						await DisplayAlert(Resx.Lang.Strings.Information, ResTxt, Resx.Lang.Strings.OK);
						var mdt = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
						var detailPage = new GamVchLst();
						detailPage.Title = mdt;
						var rootPage = (MasterDetailPage)Application.Current.MainPage;
						rootPage.Detail.Title = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
						rootPage.Detail = new NavigationPage(detailPage) { BarBackgroundColor = App.barclor };
					}
					else
                    {
						// Undoes the three adjustments above and writes the restored balance back,
						// because the first update already succeeded.
						App.CurUsr.GamCin = App.CurUsr.GamCin + App.CurVch.VchPnt - App.CurVch.VchPntDis - DiscPer;
						App.CurUsr.GamCinUsd = App.CurUsr.GamCinUsd - App.CurVch.VchPnt + App.CurVch.VchPntDis + DiscPer;
						App.CUL.GamCinL = App.CUL.GamCinL + App.CurVch.VchPnt - App.CurVch.VchPntDis - DiscPer;
						await firebaseHelper.UpdateUserGamPntCin(App.UID);
						await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
					}                
				}
				else
				{
					// Only the local values are restored here, since the remote balance update did
					// not succeed.
					App.CurUsr.GamCin = App.CurUsr.GamCin + App.CurVch.VchPnt - App.CurVch.VchPntDis - DiscPer;
					App.CurUsr.GamCinUsd = App.CurUsr.GamCinUsd - App.CurVch.VchPnt + App.CurVch.VchPntDis + DiscPer;
					App.CUL.GamCinL = App.CUL.GamCinL + App.CurVch.VchPnt - App.CurVch.VchPntDis - DiscPer;
					await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
				}
			}
				
			// After a success the Detail has already been replaced, so this line only matters for
			// the failure paths.
			btnConfirm.IsEnabled = true;
		}
	}
}
