/*
 * Runs one timed round of a code-guessing board game on a Xamarin.Forms page. CreateDummyGrids
 * reads the level settings from GetLevelData, draws a hidden row of random values, lays out empty
 * grids for guesses and results, and starts a one-second timer. Button_Sel_Clicked fills the
 * current guess row one column at a time. OnTimedEvent counts down and shows the losing screen
 * when time runs out. GetRes shows the win or loss screen; a win adds points and moves to the next
 * level through GotoNextLvl and GotoNextLvl2. The hidden values, answers and earned score live in
 * static members, so they are shared by every instance of the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalbeVik.Models;
using CalbeVik.ViewModel;
using MarcTron.Plugin;
using MarcTron.Plugin.Args;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamMasMind : ContentPage
    {
        /// <summary>
        /// Static and shared by all instances; the constructor replaces it and OnBackButtonPressed
        /// disposes it.
        /// </summary>
        private static System.Timers.Timer _timer;
        private readonly LoginPageViewModel _viewModel;
        /// <summary>
        /// Taken from App.SDT plus App.ElpSec rather than DateTime.Now, so the countdown in
        /// OnTimedEvent is measured on that same clock.
        /// </summary>
        private DateTime _startTime { get; set; }
        /// <summary>
        /// Seconds allowed for the current level; GetLevelData sets it to between 90 and 320 before
        /// the timer is started.
        /// </summary>
        private double _shotClock;
        /// <summary>
        /// Hidden value for each column, each in 0..LvlClr-1; arrays are sized ArC and filled with
        /// -1 meaning "empty" before each board is built.
        /// </summary>
        public static int[] GamArry { get; set; }
        public static int[] GamArryUsd { get; set; }
        /// <summary>
        /// Values the player has picked for the current row, indexed by column; -1 until a column
        /// is filled.
        /// </summary>
        public static int[] GamAnsAry { get; set; }
        public static int[] GamAnsAryUsd { get; set; }
        private int SelAns { get; set; }
        /// <summary>
        /// Static running total: each win adds LvlPnt and nothing here resets it, so it carries
        /// across levels and page instances.
        /// </summary>
        private static int ErnScr { get; set; }
        private static int NewErnScr { get; set; }
        public static int PayCoinUsed { get; set; }
        private int CorAns { get; set; }
        private static Button SelBtnCur { get; set; }
        /// <summary>
        /// One-based level; reset to 1 on a loss or timeout, wrapped by GetRes and capped at 10 by
        /// GetLevelData.
        /// </summary>
        private int CurLvl { get; set; } = 1;
        /// <summary>
        /// ArC is the number of columns (hidden values per row), ArR the number of guess rows, and
        /// LvlClr the count of possible values.
        /// </summary>
        private int ArC { get; set; }
        private int ArR { get; set; }
        private int LvlClr { get; set; }
        private int LvlPnt { get; set; }
        /// <summary>
        /// OnAppearing calls SetEvents and may build a board only while this is true.
        /// </summary>
        private bool _shouldSetEvents = true;
        private int ExtFlg { get; set; }
        /// <summary>
        /// Both flags become false on a loss or timeout and true again in GotoNextLvl2.
        /// </summary>
        private bool AlwCtu = true;
        private bool MstWtch = true;
        private int LvlInc { get; set; } = 1;
        private int LvlAdd = 3;
        private int RewStart;
        /// <summary>
        /// Cursor into GameGrid: the next pick goes to cell (CurRaw, CurCol); both are reset to 0
        /// for each new board.
        /// </summary>
        private int CurRaw;
        private int CurCol;
        private int WR;
        private int BR;

        /// <summary>
        /// The timer is created enabled and then stopped at once, so it stays idle until
        /// CreateDummyGrids starts it for a board.
        /// </summary>
        public GamMasMind()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel { VisualElement = this };
            // All three App dates are set from the same clock value as the countdown.
            App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
            App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);
            _timer = new System.Timers.Timer();
            _timer.Interval = 1000;    // 1000 ms is one second
            // Only the initial value; GetLevelData overwrites it before the timer runs.
            _shotClock = 20;
            _timer.Elapsed += OnTimedEvent;
            _timer.Enabled = true;
            _timer.Stop();
            if(App.Lang == Language.AR)
            {
                HowToPly.Source = "HowToPlayA.png";
            }
            else
            {
                HowToPly.Source = "HowToPlay.png";
            }
        }
        /// <summary>
        /// Stops and disposes the static timer, then replaces the detail of the MasterDetailPage
        /// with a fresh GamesPage; MainPage must be a MasterDetailPage or the cast throws.
        /// Returning true marks the press as handled, so the default back navigation does not run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            _shouldSetEvents = true;
            _timer.Enabled = false;
            _timer.Dispose();
            DisableEvents();
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }
        protected override async void OnAppearing()
        {
            // Set before PopupView is pushed; the popup stays on screen while the labels and ads
            // are prepared.
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView());
            LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
            LblUsrPntLbl.Text = Resx.Lang.Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString();
            LblUsrCinLbl.Text = Resx.Lang.Strings.Coin;
            LblUsrScr.Text = App.CurUsr.GamScr.ToString();
            LblUsrScrLbl.Text = Resx.Lang.Strings.Score;
            FirebaseHelper firebaseHelper = new FirebaseHelper();
            base.OnAppearing();
            // Ads are requested only when none is loaded yet, so repeated appearances do not
            // trigger repeated loads.
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                LoadReward_OnClicked(null, null);
            }
            if (!CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                LoadInterstitial_OnClicked(null, null);
            }
            // A new board is built only when App.GamSrt is set; clearing it means returning to the
            // page keeps the running board and timer instead of restarting at level 1.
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
            // Guard so PopAsync is not called on an empty popup stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Teardown happens only when App.MnuClk is set; resetting it keeps later
            // disappearances from disabling events again.
            if (App.MnuClk)
            {
                DisableEvents();
                _shouldSetEvents = true;
                App.MnuClk = false;
            }
        }
        /// <summary>
        /// Elapsed fires on a thread-pool thread, so all label and button changes are marshalled to
        /// the main thread. Example: _shotClock 180 and 45.6 s elapsed gives remaining 134.4, shown
        /// as "134"; at zero or below it stops the timer and shows the same losing screen as GetRes
        /// with a status other than 1.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                double CurSec = (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;
                double remaining= _shotClock - CurSec;
                if (remaining > 0)
                {
                    LblLvLTim.Text = Resx.Lang.Strings.Time + " " + Math.Floor(remaining).ToString();
                }
                else
                {
                    _timer.Stop();
                    LblLvLTim.Text = Resx.Lang.Strings.Time + " 0";
                    GamBtnStk.IsVisible = false;
                    ResltStk.IsVisible = true;
                    BtnNxt.IsVisible = false;
                    BtnDS.IsVisible = false;
                    ExtBtn.IsVisible = true;
                    if(App.Lang == Language.AR)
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
                    // Resetting here makes the Start Again button begin at level 1.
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
                    LblMsg.Text = Resx.Lang.Strings.Worng_answer;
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
                    if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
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
            });
        }
        /// <summary>
        /// A status of 1 is a win; any other value is a loss. No await occurs inside, so it runs
        /// synchronously and always returns true. On a win with ErnScr 10 and LvlPnt 4, the total
        /// becomes 14 and the message shows 14 points.
        /// </summary>
        public async Task<bool> GetRes(int sts)
        {
            _timer.Stop();
            LblLvLTim.Text = Resx.Lang.Strings.Time + " 0";
            GamBtnStk.IsVisible = false;
            ResltStk.IsVisible = true;
            BtnNxt.IsVisible = false;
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
            if ( sts == 1 )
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
                LblMsg.Text = Resx.Lang.Strings.Correct_answer;
                LblMsg.TextColor = Xamarin.Forms.Color.FromHex("#7030A0");
                ErnScr = ErnScr + LvlPnt;
                // Clearing PayCoinUsed only on a win.
                PayCoinUsed = 0;
                // The timer label is reused for the level-complete message and still shows the
                // level just cleared, because CurLvl is raised afterwards.
                LblLvLTim.Text = Resx.Lang.Strings.Level + " " + System.Convert.ToString(CurLvl) + " " + Resx.Lang.Strings.Accomplished;
                AnsResImg.IsVisible = false;
                LblMsg.IsVisible = true;
                FFLblMsg.IsVisible = true;
                LblMsg.Text = Resx.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + Resx.Lang.Strings.Points;
                LblMsg.TextColor = Xamarin.Forms.Color.FromHex("#7030A0");
                CurLvl = CurLvl + 1;
                // Wraps after the last configured level: with LstGamLvl 10, clearing level 10
                // gives 11, which resets to 1.
                if (CurLvl > App.CurApp.LstGamLvl) { CurLvl = 1; }
                // The returned Task is not awaited; GotoNextLvl has no await, so it finishes
                // before GetRes returns.
                GotoNextLvl();
            }
            else
            {
                // A loss starts the next board at level 1.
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
                LblMsg.Text = Resx.Lang.Strings.Worng_answer;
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
                if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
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
            return true;
        }
        /// <summary>
        /// Hides the next and exit buttons first. When an interstitial is ready it is shown and the
        /// buttons stay hidden here; otherwise a load is requested and GotoNextLvl2 brings the
        /// buttons back at once.
        /// </summary>
        public async Task<bool> GotoNextLvl()
        {
            BtnNxt.IsVisible = false;
            ExtBtn.IsVisible = false;

            if (CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                CrossMTAdmob.Current.ShowInterstitial();
            }
            else
            {
                LoadInterstitial_OnClicked(null, null); GotoNextLvl2();
            }
            return true;
        }
        /// <summary>
        /// Re-enables continuing and clears RewStart. The watch-video button and its extra prompt
        /// appear only when a rewarded video is already loaded.
        /// </summary>
        public async void GotoNextLvl2()
        {
            BtnNxt.IsVisible = true;
            ExtBtn.IsVisible = true;

            AlwCtu = true;
            MstWtch = true;
            RewStart = 0;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                LblMsg.Text = LblMsg.Text + "\n" + Resx.Lang.Strings.WatchtoSave;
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
                // Without a rewarded video the message is left as GetRes wrote it.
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
        /// <summary>
        /// Clamping writes back to CurLvl, so any level above 10 also becomes level 10 for display
        /// and scoring. Levels 3 to 10 share a 4 by 8 board with 8 values and differ only in time,
        /// falling from 320 to 90 seconds. A CurLvl below 1 matches no case and keeps the previous
        /// values.
        /// </summary>
        public async Task<bool> GetLevelData()
        {
            if (CurLvl > 10) { CurLvl = 10; }
            switch (CurLvl)
            {
                case 1:
                    ArC = 2;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 180;
                    break;
                case 2:
                    ArC = 3;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 240;
                    break;
                case 3:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 320;
                    break;
                case 4:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 290;
                    break;
                case 5:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 240;
                    break;
                case 6:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 210;
                    break;
                case 7:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 180;
                    break;
                case 8:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 150;
                    break;
                case 9:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 120;
                    break;
                case 10:
                    ArC = 4;
                    ArR = 8;
                    LvlClr = 8;
                    _shotClock = 90;
                    break;
            }
            // Points per level: with LvlPntSen 1, level 5 gives 5*2 = 10; otherwise it gives 5+2 =
            // 7.
            if (App.CurApp.LvlPntSen == 1)
            {
                LvlPnt = CurLvl * 2;
            }
            else
            {
                LvlPnt = CurLvl + 2;
            }
            return true;
        }
        /// <summary>
        /// Builds a fresh board for CurLvl. GameQsn gets one row of covered cells, one per hidden
        /// value. GameGrid and GameRes each get ArR by ArC cells holding a background image with an
        /// ImageButton on top. The countdown starts only after the layout is built.
        /// </summary>
        public async void CreateDummyGrids()
        {
            SelAns = -1;
            GamBtnStk.IsVisible = true;
            ResltStk.IsVisible = false;
            LblLvLMsg.Text = Resx.Lang.Strings.Level;
            if ( await GetLevelData() )
            {
                SelAns = -1;
                CurCol = 0;
                CurRaw = 0;
                LblLvLMsg.Text = Resx.Lang.Strings.Level + CurLvl.ToString()+" - " + Resx.Lang.Strings.win+" "+ LvlPnt.ToString()+" "+ Resx.Lang.Strings.Points;
                // A new time-seeded Random per board gives a different hidden row each level.
                Random rnd = new Random();

                GamArry = new int[ArC];
                GamArryUsd = new int[ArC];
                GamAnsAry = new int[ArC];
                GamAnsAryUsd = new int[ArC];

                // Row and column collections are replaced, not just cleared of children, because
                // ArC can differ from the previous level and old definitions would otherwise
                // remain.
                GameGrid.Children.Clear();
                GameGrid.RowDefinitions = new RowDefinitionCollection();
                GameGrid.ColumnDefinitions = new ColumnDefinitionCollection();

                GameRes.Children.Clear();
                GameRes.RowDefinitions = new RowDefinitionCollection();
                GameRes.ColumnDefinitions = new ColumnDefinitionCollection();

                GameQsn.Children.Clear();
                GameQsn.RowDefinitions = new RowDefinitionCollection();
                GameQsn.ColumnDefinitions = new ColumnDefinitionCollection();

                GameQsn.RowDefinitions.Add(new RowDefinition());

                for (int i = 0; i < ArR; i++)
                {
                    GameGrid.RowDefinitions.Add(new RowDefinition());
                    GameRes.RowDefinitions.Add(new RowDefinition());
                }
                for (int i = 0; i < ArC; i++)
                {
                    GameGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    GameRes.ColumnDefinitions.Add(new ColumnDefinition());
                    GameQsn.ColumnDefinitions.Add(new ColumnDefinition());
                }
                for (int i = 0; i < ArC; i++)
                {
                    GamArry[i] = -1;
                    GamArryUsd[i] = -1;
                    GamAnsAry[i] = -1;
                    GamAnsAryUsd[i] = -1;
                }
                for (int i = 0; i < ArC; i++)
                {
                    // The upper bound of Next is exclusive, so with LvlClr 8 each value is 0..7;
                    // each column is drawn on its own, so repeated values are possible.
                    int rndd = rnd.Next(0, LvlClr);
                    GamArry[i] = rndd;

                    // The same covered image is used in every column, so the drawn values are not
                    // shown.
                    Image image = new Image
                    {
                        Source = "MMG0" + "q.png",
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                    };

                    Grid.SetRow(image, 0);
                    Grid.SetColumn(image, i);
                    GameQsn.Children.Add(image);

                }
                for(int indxr=0;indxr< ArR;indxr++)
                {
                    for (int indx = 0; indx < ArC; indx++)
                    {
                        Image imageR = new Image
                        {
                            Source = "MMGxx.png",
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.Transparent
                        };
                        Grid.SetRow(imageR, indxr);
                        Grid.SetColumn(imageR, indx);
                        GameGrid.Children.Add(imageR);

                        Image imageRR = new Image
                        {
                            Source = "MMGxx.png",
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.Transparent
                        };
                        Grid.SetRow(imageRR, indxr);
                        Grid.SetColumn(imageRR, indx);
                        GameRes.Children.Add(imageRR);

                        // Added after the background image of the same cell, so the button is the
                        // later child and draws on top; Button_Sel_Clicked depends on this order.
                        ImageButton GameButtons = new ImageButton
                        {
                            Source = "",
                            Padding = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.Transparent,
                            CommandParameter = indxr.ToString() + "#" + indx.ToString(),
                            Margin = 00
                        };
                        Grid.SetRow(GameButtons, indxr);
                        Grid.SetColumn(GameButtons, indx);
                        GameGrid.Children.Add(GameButtons);
                        ImageButton GameButtonsR = new ImageButton
                        {
                            Source = "",
                            Padding = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.Transparent,
                            CommandParameter = indxr.ToString() + "#" + indx.ToString(),
                            Margin = 2
                        };
                        Grid.SetRow(GameButtonsR, indxr);
                        Grid.SetColumn(GameButtonsR, indx);
                        GameRes.Children.Add(GameButtonsR);
                    }
                }
            }
            // The start time is read after the grids are built, so layout time does not count
            // against the player.
            DateTime tmpc= App.SDT.AddSeconds(App.ElpSec);
            _startTime = tmpc;
            _timer.Start();
        }
        /// <summary>
        /// The sender's CommandParameter must be a plain integer string: "5" sets the cell image to
        /// "MMG05.png" and GamAnsAry[CurCol] to 5, while a value like "3#1" would make
        /// Convert.ToInt32 throw a FormatException.
        /// </summary>
        private async void Button_Sel_Clicked(System.Object sender, System.EventArgs e)
        {
            string selbtnno = ((ImageButton)sender).CommandParameter.ToString();
            // Once all ArC columns of the row are filled, further picks are ignored; this method
            // never moves CurRaw.
            if (CurCol < ArC)
            {
                // LastOrDefault returns the later-added child of that cell, which is the
                // ImageButton; if the last child there were an Image, the cast would yield null
                // and the pick would be skipped.
                var button = GameGrid.Children.LastOrDefault(v => Grid.GetRow(v) == CurRaw && Grid.GetColumn(v) == CurCol) as ImageButton;
                if (button != null)
                {
                    button.Source = "MMG0" + selbtnno + ".png";
                    GamAnsAry[CurCol] = Convert.ToInt32(selbtnno);
                    // Moves the cursor only after a successful write, so a skipped pick does not
                    // leave an empty column behind.
                    CurCol++;
                }
            }
        }
    }
}
