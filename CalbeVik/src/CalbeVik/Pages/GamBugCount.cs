using System;
using CalbeVik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading;
using System.Timers;
using CalbeVik.Helpers;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Linq;

namespace CalbeVik.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GamBugCount : ContentPage
    {
        readonly CalbeVik.ViewModel.LoginPageViewModel _viewModel;
        private static System.Timers.Timer _timer;
        private double _shotClock;
        private DateTime _startTime { get; set; }
        private bool _shouldSetEvents = true;
        private static System.Timers.Timer _timerGam;
        private double _shotClockGam;
        private DateTime _startTimeGam { get; set; }
        private int CurLvl { get; set; } = 1;
        private bool AlwCtu = true;
        private bool MstWtch = true;
        private int RewStart;
        private int LvlAdd = 5;
        private int JCatch = 5;
        private int ResPly;
        private static int ErnScr { get; set; }
        private static int NewErnScr { get; set; }
        private int cnbr = 1;
        public static int PayCoinUsed { get; set; }
        private static Button SelBtn { get; set; }
        private int ArC { get; set; }
        private int ArR { get; set; }
        private int LvlPnt { get; set; }
        private int ExtFlg { get; set; }


        public GamBugCount()
        {
            InitializeComponent();

            _viewModel = new CalbeVik.ViewModel.LoginPageViewModel
            {
                VisualElement = this
            };

            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);

            _timer = new System.Timers.Timer();
            _timer.Interval = 1000;
            _shotClock = 5;

            // hook up the Elapsed event for the timer. 
            _timer.Elapsed += OnTimedEvent;
            _timer.Enabled = true;
            _timer.Stop();

            _timerGam = new System.Timers.Timer();
            _timerGam.Interval = 1000;
            _timerGam.Elapsed += OnTimedEventGam;
            _timerGam.Enabled = true;
            _timerGam.Stop();

            int Lang = App.Lang;

            if (Lang == Language.AR)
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
            _shouldSetEvents = true;
            _timer.Enabled = false;
            _timer.Dispose();
            _timerGam.Enabled = false;
            _timerGam.Dispose();
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail =
            new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };
            return true;
        }

        protected override async void OnAppearing()
        {
            App.PopMsg = -5;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupView());

            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
            LblUsrPntLbl.Text = CalbeVik.Resx.Lang.Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString();
            LblUsrCinLbl.Text = CalbeVik.Resx.Lang.Strings.Coin;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString();
            LblUsrScrLbl.Text = CalbeVik.Resx.Lang.Strings.Score;

            CalbeVik.Helpers.FirebaseHelper by = new Helpers.FirebaseHelper();

            base.OnAppearing();

            if (MarcTron.Plugin.CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                // Do nothing.
            }
            else
            {
                LoadReward_OnClicked(null, null);
            }

            if (MarcTron.Plugin.CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                // Do nothing.
            }
            else
            {
                LoadInterstitial_OnClicked(null, null);
            }

            if (_shouldSetEvents)
            {
                SetEvents();

                if (App.GamSrt)
                {
                    App.GamSrt = false;
                    CurLvl = 1;
                    CreateDummyGrids();
                }
            }

            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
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

        private  void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var tspan = App.SDT.AddSeconds(App.ElpSec) - _startTime;
                double howLong = tspan.TotalSeconds;
                double remaining = _shotClock - howLong;
                if (remaining <= 0)
                {
                    _timer.Stop();
                    _timerGam.Stop();
                    LblLvLTim.Text = CalbeVik.Resx.Lang.Strings.Time + " 0";
                    GamBtnStk.IsVisible = false;
                    TxtQsnStk.IsVisible = true;
                    AnsTxtEnt.IsVisible = true;
                    AnsTxtInput.IsVisible = true;
                }
                else
                {
                    LblLvLTim.Text = CalbeVik.Resx.Lang.Strings.Time + " " + Math.Floor(remaining).ToString();
                }
            });
        }

        public async Task <bool> GotoNextLvl()
        {
            BtnNxt.IsVisible = false;
			ExtBtn.IsVisible = false;
			if (MarcTron.Plugin.CrossMTAdmob.Current.IsInterstitialLoaded())
			{
				MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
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
			if (MarcTron.Plugin.CrossMTAdmob.Current.IsRewardedVideoLoaded())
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

        public async Task<bool> GetLevelData()
        {
            if (App.CurApp.LvlPntSen == 1)
			{
				LvlPnt = CurLvl * 2;
			}
			else
			{
				LvlPnt = CurLvl + 2;
			}
            ArC = 6;
            ArR = 6;
            _shotClock = 30;
            _timerGam.Interval = 2000 - CurLvl * 100;

            return true;
        }

        public async void CreateDummyGrids()
        {
            _timerGam.Stop();
            cnbr = -1;
            AnsTxtInput.Text = "";
            TxtQsnStk.IsVisible = false;
            GamBtnStk.IsVisible = true;
            ResltStk.IsVisible = false;
            AnsTxtEnt.IsVisible = false;
            AnsTxtInput.IsVisible = false;
            
            LblLvLMsg.Text = "Level ";
            if (await GetLevelData())
            {
                Random random = new Random();
                cnbr = LvlPnt * JCatch;

                LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level + CurLvl.ToString() + " - " + CalbeVik.Resx.Lang.Strings.Count + " CalbeVik " + CalbeVik.Resx.Lang.Strings.AndWin + " " + LvlPnt.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;

                GameGrid.Children.Clear();
                GameGrid.RowDefinitions = new RowDefinitionCollection();
                GameGrid.ColumnDefinitions = new ColumnDefinitionCollection();

                for (var r = 0; r < ArR; r++)
                {
                    GameGrid.RowDefinitions.Add(new RowDefinition());
                }
                for (var c = 0; c < ArC; c++)
                {
                    GameGrid.ColumnDefinitions.Add(new ColumnDefinition());
                }

                for (int rowCounter = 0; rowCounter < ArR; rowCounter++)

                    for (int columnCounter = 0; columnCounter < ArC; columnCounter++)

                    {
                        var typbutton = new ImageButton()
                        {
                            Source = "KBGxx.png",
                        };
                        typbutton.Clicked += Button_2_Clicked;
                        typbutton.Padding = new Thickness(2, 2, 2, 2);
                        typbutton.HorizontalOptions = LayoutOptions.FillAndExpand;
                        typbutton.VerticalOptions = LayoutOptions.FillAndExpand;
                        typbutton.BackgroundColor = Color.Transparent;
                        typbutton.CommandParameter = rowCounter.ToString() + '#' + columnCounter.ToString();
                        typbutton.IsVisible = false;
                        Grid.SetRow(typbutton, rowCounter);
                        Grid.SetColumn(typbutton, columnCounter);
                        GameGrid.Children.Add(typbutton);
                    }
                var tspan = App.SDT.AddSeconds(App.ElpSec);
                _startTime = tspan;
                _startTimeGam = tspan;
                _timer.Start();
                _timerGam.Start();
            }
        }

        private void OnTimedEventGam(Object source, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Random random = new Random();
                for (var rowCounter = 0; rowCounter < ArR; rowCounter++)
                {
                    for (var columnCounter = 0; columnCounter < ArC; columnCounter++)
                    {
                        var b = GameGrid.Children.FirstOrDefault(v =>
                                    Grid.GetRow(v) == rowCounter && Grid.GetColumn(v) == columnCounter) as ImageButton;

                        if (b != null)
                        {
                            var lvlchk = random.Next(0,(13 - CurLvl));
                            if (lvlchk == 1)
                            {
                                if (b.Source.ToString().Contains("KBGxx.png"))
                                {
                                    b.Source = "";                                    
                                    b.IsVisible = false;
                                }
                                else
                                {
                                    ResPly += 1;
                                    b.Source = "KBGxx.png";                                    
                                    b.IsVisible = true;
                                }
                            }
                            else
                            {
                                var rnchk = random.Next(0, 22);

                                if (lvlchk == 5)
                                {
                                    b.Source = "MCG" + rnchk.ToString().PadLeft(2, '0') + ".png";                                    
                                    b.IsVisible = true;
                                }
                                else
                                {
                                    b.IsVisible = false;
                                }
                            }
                        }
                    }
                }
            });
        }

        private async void Button_2_Clicked(object sender, EventArgs e)
        {
        }

        private async void BtnDClk(object sender, EventArgs e)
        {
            if (AnsTxtInput.Text.Length > 0)
            {
                AnsTxtInput.Text = AnsTxtInput.Text.Substring(0, AnsTxtInput.Text.Length - 1);
            }
        }

        private async void BtnNClk(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            AnsTxtInput.Text = AnsTxtInput.Text + button.CommandParameter;
        }

        private async void BtnTxtAnsClk(object sender, EventArgs e)
        {
            if (AnsTxtInput.Text.Length > 0)
            {
                ResltStk.IsVisible = true;
                BtnNxt.IsVisible = false;
                TxtQsnStk.IsVisible = false;
                AnsTxtEnt.IsVisible = false;
                AnsTxtInput.IsVisible = false;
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
                cnbr = int.TryParse(AnsTxtInput.Text, out int ans) ? ans : -1;

                if (ResPly == cnbr)
                {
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
                    LblMsg.TextColor = Color.FromHex("#7030A0");
                    ResPly = 0;
                    ErnScr = ErnScr + LvlPnt;
                    PayCoinUsed = 0;

                    LblLvLTim.Text = CalbeVik.Resx.Lang.Strings.Level + " " + CurLvl.ToString() + " " + CalbeVik.Resx.Lang.Strings.Accomplished;
                    AnsResImg.IsVisible = false;
                    LblMsg.IsVisible = true;
                    FFLblMsg.IsVisible = true;
                    LblMsg.Text = CalbeVik.Resx.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;
                    LblMsg.TextColor = Color.FromHex("#7030A0");

                    CurLvl = CurLvl + 1;
                    if (CurLvl > App.CurApp.LstGamLvl)
                    {
                        CurLvl = 1;
                    }
                    GotoNextLvl();
                }
                else
                {
                    ResPly = 0;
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
                    if (MarcTron.Plugin.CrossMTAdmob.Current.IsRewardedVideoLoaded())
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
            }
        }

		private void OnTapSoon(object sender, EventArgs args)
		{
			App.PopMsg = 1;
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupView());
		}

		private async void BtnExt(object sender, EventArgs e)
        {
            ExtFlg = 1;
            CurLvl = 1;
            ErnScr = 0;
            ((MasterDetailPage)Application.Current.MainPage).Detail =
            new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };
        }

        private async void BtnNxtclk(object sender, EventArgs e)
        {
            int ernbox = 0;
            ResltStk.IsVisible = false;
            int NoIss;


            if (!AlwCtu)
            {
                ExtFlg = 2;
            }
            else
            {
                ExtFlg = 0;
                NoIss = 1;

                if (RewStart == 3)
                {
                    ErnScr = ErnScr * 2;
                    NoIss = 2;
                }


                if (MarcTron.Plugin.CrossMTAdmob.Current.IsRewardedVideoLoaded())
                {
                    // Do nothing.
                }
                else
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

                    if (App.CurUsr.GamPnt - App.CurUsr.GamPntUsd >= App.CurApp.CinBoxPrc)
                    {
                        App.CurUsr.GamPntUsd = App.CurUsr.GamPntUsd + App.CurApp.CinBoxPrc;
                        App.CurUsr.GamScr = App.CurUsr.GamScr + 1;
                        ernbox = 1;
                    }

                    var tspan = App.SDT.AddSeconds(App.ElpSec) - App.ChkDateP;
                    App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);

                    NewErnScr = ErnScr;
                    App.TotErnPnt = App.TotErnPnt + ErnScr;
                    ErnScr = 0;

                    if (App.TotErnPnt > App.CurApp.ErnPntHr)
                    {
                        LogTimeLmt();
                    }

                    App.CurUsr.WtcAdsP = App.CurUsr.WtcAdsP + NoIss;
                    App.CurUsr.WAG05 = App.CurUsr.WAG05 + NoIss;
                    App.CUL.WtcAdsPL = App.CUL.WtcAdsPL + NoIss;

                    AnsResImg.IsVisible = false;

                    CalbeVik.Helpers.FirebaseHelper by = new CalbeVik.Helpers.FirebaseHelper();

                    var vw = await by.UpdateUserGamPntCin(App.UID);
                    if (vw)
                    {                        
                        LblMsg.IsVisible = true;
                        FFLblMsg.IsVisible = true;
                        LblMsg.Text = CalbeVik.Resx.Lang.Strings.YorPntSav;
                        LblMsg.TextColor = Color.FromHex("#7030A0");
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
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupView());
                await DisplayAlert(CalbeVik.Resx.Lang.Strings.Information,"You Won new Gift Box", CalbeVik.Resx.Lang.Strings.OK);
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                }
            }

            if (ExtFlg == 0)
            {
                CreateDummyGrids();
            }
            else if (ExtFlg == 2)
            {
                CurLvl = 1;
                ErnScr = 0;
                CreateDummyGrids();
            }
            else
            {
                CurLvl = 1;
                ErnScr = 0;
                ((MasterDetailPage)Application.Current.MainPage).Detail =
                new NavigationPage(new GamesPage())
                {
                    BarBackgroundColor = App.barclor
                };
            }

		}
	}
}
