/*
 * Runs a gift-opening page. On appearing it starts a one-second countdown measured from
 * App.CurApp.DrwDteTim and asks FirebaseHelper for the current user's "Won" gift. Tapping the key
 * starts a 300 ms timer that steps the box image through frames. On its tenth tick that timer
 * calls DisplayWonAnimation, which spins random digit images, settles on WC and then applies the
 * gift's amounts to App.CurUsr and App.CUL. Those amounts are written back only when deleting the
 * gift record succeeds; otherwise saved values are restored, added amounts are subtracted and an
 * error alert is shown. Both timers are created in OnAppearing and disposed in OnDisappearing.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik.Models;
using CalbeVik.Helpers;
using CalbeVik.ViewModel;
using CalbeVik.Resx.Lang;
using Rg.Plugins.Popup.Services;

namespace CalbeVik.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GiftPage : ContentPage
	{

		private readonly LoginPageViewModel _viewModel;

		/// <summary>
		/// Ticks every second to refresh LblDrwCnt; _shotClock is the countdown length and
		/// _startTime its origin.
		/// </summary>
		static System.Timers.Timer _timer;
		private double _shotClock;
		private  DateTime _startTime;

		/// <summary>
		/// Ticks every 300 ms while the box opens; OnAppearing creates it disabled and only
		/// BtnOpnBoxClk starts it.
		/// </summary>
		static System.Timers.Timer _timer2;
		private double _shotClock2;
		private  DateTime _startTime2;


		/// <summary>
		/// gh counts _timer2 ticks and picks the box frame; WC holds the gift's GftCin, shown as
		/// the won amount.
		/// </summary>
		int gh;
		int WC;

		FirebaseHelper firebaseHelper = new FirebaseHelper();
		public GiftPage()
		{
			InitializeComponent();
			LblMsgTxt.Text =   App.CurApp.MsgCpTxt;
			if (App.Lang == Language.AR) { 
				CnBx.Source     = "CoinBox.png";
			}
			else
			{
				CnBx.Source     = "CoinBox.png";
			}
			LblCntTxt.Text = (App.CurUsr.GamScr).ToString();
			_viewModel = new LoginPageViewModel();
			_viewModel.VisualElement = this;
		}


		 /// <summary>
		 /// Swaps the detail page for GamesPage and returns true, so the default back navigation
		 /// does not also run.
		 /// </summary>
		 protected  override bool OnBackButtonPressed()
		{
				(Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
				return true;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Disposing both timers here stops their Elapsed callbacks from updating controls
			// after the page has gone.
			_timer.Dispose();
			_timer2.Dispose();
		}

		protected override async void OnAppearing()
		{
			BtnDone.IsVisible       = false;
			BtnOpnBox.IsVisible     = false;
			StkGft.IsVisible        = true;
			StkWon.IsVisible        = false;
			BtnOpnBox.Source        = "B_key.png";
			BtnDone.Source          = "MMG0c.png";
			BtnCnBxCls.Source       = "CoinBox1.png";

			_timer = new System.Timers.Timer();
			_timer.Interval = 1000;
			_shotClock = App.RwdTmr;
			_timer.Elapsed += OnTimedEvent;
			_startTime = App.CurApp.DrwDteTim;
			_timer.Enabled = true;
			_timer.Start();

			_timer2 = new System.Timers.Timer();
			_timer2.Interval =300;
			_shotClock2        = App.RwdTmr;
			_timer2.Elapsed += OnTimedEvent2;
			_startTime2         = App.SDT.AddSeconds(App.ElpSec);
			_timer2.Enabled = false;


			// A null result means there is no gift to open, so the key and its label stay hidden.
			var UsrGft = await firebaseHelper.GetGamGft(App.CurUsr.Uid, 1, "Won");
			if (UsrGft != null)
			{
				BtnOpnBox.IsVisible = true;
				LblOpnTxt.IsVisible = true;
				FrmDrwCnt.IsVisible = false;
				LblOpnTxt.Text = "Click on key to open " + UsrGft.GftBxs + " Boxes";
				// Saved for OnTimedEvent2 and DisplayWonAnimation, which show this amount once the
				// box opens.
				WC                 =  UsrGft.GftCin;

			}
			else
			{
				BtnOpnBox.IsVisible = false;
				LblOpnTxt.IsVisible = false;
			}

		}
		

		void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
		{
			// System.Timers.Timer raises Elapsed on a thread-pool thread, so label updates are
			// marshalled to the main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				// Elapsed seconds on the app clock (SDT plus ElpSec). For example, RwdTmr 3600
				// with 600 s elapsed gives TR 3000, shown as D 00 : H 00 : M 50 : S 00.
				double ts1 = (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
				double TR = _shotClock - ts1;
				TimeSpan time = TimeSpan.FromSeconds(TR);
				string str2 = string.Format("D {0:D2} : H {1:D2} : M {2:D2} : S {3:D2}", time.Days, time.Hours, time.Minutes, time.Seconds);
				if (TR > 0)
				{
					LblDrwCnt.Text = str2;
				}
				else
				{
					LblDrwCnt.Text   = "00:00:00";

				}
			});
		}
		void OnTimedEvent2(Object source, System.Timers.ElapsedEventArgs e)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// Ticks 1 to 9 show CoinBox1.png to CoinBox9.png. Tick 10, about 3 s in, stops the
				// timer, resets gh so the box can be opened again, and starts DisplayWonAnimation.
				gh++;
				if (gh == 10)
				{
					_timer2.Stop();
					_timer2.Enabled   = false;
					gh = 0;
					BtnOpnBox.IsVisible = false;
					BtnCnBxCls.Source             = "CoinBox9.png";
					Lbl4.Text                     = (" "+WC+" ");
					GrdDrw.IsVisible    = true;
					DisplayWonAnimation();

				}
				else
				{
					 BtnCnBxCls.Source = "CoinBox" + gh + ".png";

				}
			});
		}

		/// <summary>
		/// Switches to the won view and restarts _timer2; gh begins at the count left by the last
		/// finished run, which is 0.
		/// </summary>
		async void BtnOpnBoxClk(object sender, EventArgs e)
		{
			StkGft.IsVisible = false;
			StkWon.IsVisible = true;
			BtnOpnBox.IsVisible = false;
			LblOpnTxt.IsVisible = false;

			_startTime2 = App.SDT.AddSeconds(App.ElpSec);
			_timer2.Enabled = true;
			_timer2.Start();
		}
		async void BtnDonClk(object sender, EventArgs e)
		{
			StkGft.IsVisible    = true;
			StkWon.IsVisible    = false;
			FrmDrwCnt.IsVisible = true;

		}
		private async void DisplayWonAnimation()
		{
			int i; string firstDigits, allDigits, digit1, digit2, digit3;
			i = 0;
			while (i < 9)
			{
				await Task.Delay(100);
				Random random1 = new Random();
				Random random2 = new Random();
				Random random3 = new Random();
				firstDigits = "0123";
				allDigits = "0123456789";
				// Each Repeat(..., 1) picks one random character; the first image draws only from
				// 0–3, the others from 0–9.
				digit1 = new string(Enumerable.Repeat(firstDigits, 1).Select(s => s[random1.Next(s.Length)]).ToArray());
				digit2 = new string(Enumerable.Repeat(allDigits, 1).Select(s => s[random2.Next(s.Length)]).ToArray());
				digit3 = new string(Enumerable.Repeat(allDigits, 1).Select(s => s[random3.Next(s.Length)]).ToArray());
				Img1.Source = ImageSource.FromFile("B_" + digit1 + ".png");
				Img2.Source = ImageSource.FromFile("B_" + digit2 + ".png");
				Img3.Source = ImageSource.FromFile("B_" + digit3 + ".png");
				i++;
			}
			 // WC is shown as three digit images, left-padded with B_0. For example, WC 45 gives
			 // B_0, B_4, B_5. A value with more than three digits matches no branch and leaves the
			 // last random digits on screen.
			 char[] digits = WC.ToString().ToCharArray();
			if (digits.Length == 3)
			{
				Img1.Source = ImageSource.FromFile("B_" + digits[0] + ".png");
				Img2.Source = ImageSource.FromFile("B_" + digits[1] + ".png");
				Img3.Source = ImageSource.FromFile("B_" + digits[2] + ".png");
			}
			if (digits.Length == 2)
			{
				Img1.Source = ImageSource.FromFile("B_0.png");
				Img2.Source = ImageSource.FromFile("B_" + digits[0] + ".png");
				Img3.Source = ImageSource.FromFile("B_" + digits[1] + ".png");
			}
			if (digits.Length == 1)
			{
				Img1.Source = ImageSource.FromFile("B_0.png");
				Img2.Source = ImageSource.FromFile("B_0.png");
				Img3.Source = ImageSource.FromFile("B_" + digits[0] + ".png");
			}
			await Task.Delay(2000);
			GrdDrw.IsVisible = false;
			congratulationsText.Scale = 0;
			congratulationsText.IsVisible = true;
			// Scales the text to 90% of App.ScrnW from its natural width; ScrnW 400 and width 200
			// give a scale of 1.8. RotateTo is not awaited, so the spin runs alongside the scale.
			double width = congratulationsText.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width;
			congratulationsText.Rotation = 0;
			congratulationsText.RotateTo(1080, 1000, Easing.CubicOut);
			double scale = 0.9 * App.ScrnW / width;
			await congratulationsText.ScaleTo(scale, 1000);
			// Only the ScaleTo calls are awaited, so each child pulses in turn while its rotation
			// runs concurrently.
			foreach (View view in congratulationsText.Children)
			{
				view.Rotation = 0;
				view.RotateTo(180, 250);
				await view.ScaleTo(3.0, 100);
				view.RotateTo(360, 250);
				await view.ScaleTo(1.0, 100);
			}

			// Fetches the gift again; the amounts are applied only if the record still exists.
			var CurGft = await firebaseHelper.GetGamGft(App.CurUsr.Uid, 1, "Won");
			if (CurGft != null)
			{
				// Snapshot of the fields that the failure branch restores directly.
				int gamscr = App.CurUsr.GamScr;
				int gampntusd = App.CurUsr.GamPntUsd;
				int gampntlck = App.CurUsr.GamPntLck;
				int wag02 = App.CurUsr.WAG02;
				int wtcadsp = App.CurUsr.WtcAdsP;

				App.CurUsr.GamCin      = App.CurUsr.GamCin+CurGft.GftCin;
				App.CurUsr.GamCinHis   = App.CurUsr.GamCinHis+CurGft.GftCin;
				App.CurUsr.GamPntHis   = App.CurUsr.GamPntHis+ App.CurUsr.GamPntUsd;
				App.CurUsr.GamPnt      = App.CurUsr.GamPnt- App.CurUsr.GamPntUsd;
				App.CurUsr.GamPntUsd   = 0;
				App.CurUsr.GamScr      = App.CurUsr.GamScr-CurGft.GftBxs;
				App.CurUsr.GamPntLck   = App.CurUsr.GamPntLck-CurGft.PntLck;
				App.CurUsr.WAG00       = App.CurUsr.WAG00 + CurGft.GftAdL;
				App.CurUsr.WAG02       = App.CurUsr.WAG02 - CurGft.GftAdL;
				App.CurUsr.WtcAdsPHis  = App.CurUsr.WtcAdsPHis+ CurGft.GftAdP;
				App.CurUsr.WtcAdsP     = App.CurUsr.WtcAdsP- CurGft.GftAdP;
				App.CUL.GamCinL        = App.CUL.GamCinL+ CurGft.GftCin;
				App.CUL.GamPntL        = App.CUL.GamPntL+ CurGft.GftPnt;

				// The gift record is deleted before the totals are written. If UpdateUserGamPntCin
				// then fails, an alert is shown but the local changes are kept.
				if (await firebaseHelper.DelGamGft(App.CurUsr.Uid, "Won"))
				{
					var rest10 = await firebaseHelper.UpdateUserGamPntCin(App.UID);
					if (!rest10)
					{
						await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
					}
				}
				else
				{
					// Deletion failed: restore the snapshots, subtract the added amounts back,
					// then alert.
					App.CurUsr.GamScr  = gamscr;
					App.CurUsr.GamPntUsd = gampntusd;
					App.CurUsr.GamPntLck = gampntlck;
					App.CurUsr.WAG02   = wag02;
					App.CurUsr.WtcAdsP = wtcadsp;
					App.CurUsr.GamPntLck = gampntlck;
					App.CurUsr.WAG00      = App.CurUsr.WAG00 - CurGft.GftAdL;
					App.CurUsr.WtcAdsPHis = App.CurUsr.WtcAdsPHis - CurGft.GftAdP;
					App.CurUsr.GamCin     = App.CurUsr.GamCin - CurGft.GftCin;
					App.CurUsr.GamCinHis  = App.CurUsr.GamCinHis - CurGft.GftCin;
					App.CurUsr.GamPntHis  = App.CurUsr.GamPntHis - App.CurUsr.GamPntUsd;
					App.CurUsr.GamPnt     = App.CurUsr.GamPnt + App.CurUsr.GamPntUsd;
					App.CUL.GamCinL       = App.CUL.GamCinL- CurGft.GftCin;
					App.CUL.GamPntL       = App.CUL.GamPntL- CurGft.GftPnt;
					await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
				}
				CurGft.GftPnt = 0;
				CurGft.GftCin = 0;
			}

			// Shows GamScr after GftBxs has been subtracted and lets the user return with BtnDone.
			LblCntTxt.Text = App.CurUsr.GamScr.ToString();
			BtnDone.IsVisible = true;
		}

		private async void TestPrs(object sender, EventArgs e)
		{

		
		}

	}
}
