/*
 * Builds and runs an 8-by-8 bomb-sweeper game page entirely in code, with an optional teaching run
 * shown until a stored setting says it has been seen. TeachInit starts a randomized game through
 * NewGame, which reads the difficulty from DataStore, resets counters, fills
 * DataStore.BugSweeperTall and BugSweeperBugTileList, and redraws the board. StartTopicFlow may
 * then replace that board with a fixed teaching layout. DataStore.GameMode and board.currentPoint
 * are shared state that decide which navigation buttons and messages StateButtonChecking and
 * NextOrRvrsBtnShow display. InitializeComponent creates every control field, so it must run
 * before TeachInit or any handler touches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using MarcTron.Plugin;
using MarcTron.Plugin.Controls;
using MarcTron.Plugin.Args;
using Xamarin.Essentials;

namespace CalbeVik.Pages
{
    public partial class GamBugSweeper : ContentPage
    {
        #region Initialize Values
        Boolean isTeachingShown;
        ISettings AppSettings = CrossSettings.Current;
        public int[] SelectedIndex;
        private bool _state = true;
        /// <summary>
        /// Both counts come from the stored raw difficulty and are re-read in NewGame;
        /// RequestedTileCount holds BugCount, the number of cells GetRandomPoint marks.
        /// </summary>
        int RequestedTileCount = new BugSweeperDiff(DataStore.BugSweeperRawDiff.ToInt()).BugCount,
            RequestedAreaSize = new BugSweeperDiff(DataStore.BugSweeperRawDiff.ToInt()).TileCount,board_water;
        #endregion
        /// <summary>
        /// Ad handlers are attached first, then a fresh game is generated, so the teaching flow can
        /// overwrite the board NewGame just produced.
        /// </summary>
        void TeachInit()
        {
            myAds.OnClosed += MyAds_OnClosed;
            myAds.OnError += MyAds_OnError;
            myAds.OnFailed += MyAds_OnFailed;
            myAds.OnLeftApplication += MyAds_OnLeftApplication;
            myAds.OnLoaded += MyAds_OnLoaded;
            myAds.OnOpen += MyAds_OnOpen;
            NewGame();
            StartTopicFlow(3);
            SelectedIndex = new int[2] { 0, 0 }; //start selected area
        }
        /// <summary>
        /// Only topic 3 is handled; any other number leaves the page unchanged.
        /// </summary>
        void StartTopicFlow(int locTopicNo)
        {
            switch (locTopicNo)
            {
                case 3:
                    // A missing key counts as false, so the teaching flow runs whenever the
                    // setting was never stored.
                    isTeachingShown = AppSettings.Contains("isBombSweeperTeched") ? AppSettings.GetValueOrDefault("isBombSweeperTeched", false) : false;
                    if (!isTeachingShown)
                    {
                        //generate data for teaching
                        DataInitializationForTeach();
                        BtnDS.IsVisible = true;
                        DataStore.GameMode = GameMode.Teaching;
                        DataStore.FlagCount = 0;
                        //teaching msg 1
                        LblMsg.Text = "Try to solve in faster time!";
                        //show 1st msg for teaching
                        GamBtnStk.IsVisible = FFLblMsg.IsVisible = LblMsg.IsVisible = true;
                        //show 2N msg while tap on BtnNxt
                        BtnNxt.IsVisible = PlyStk.IsVisible = ResltStk.IsVisible = true;

                    }
                    else
                    {
                        // Outside teaching, the previous, next and message controls are hidden.
                        DataStore.GameMode = GameMode.Normal;
                        BtnDS.IsVisible = BtnNxt.IsVisible = PlyStk.IsVisible = LblMsg.IsVisible = false;
                    }
                    break;
            }
        }

        /**************************************************  Back to Prev ********************************/
        /******************* Goto Prev Page*************/
        bool OnBackButtonPressedModal()
        {
            DataStore.FlagCount = 0;
            Navigation.PopModalAsync();
            return true;
        }

        /**************************************************  All Popup ********************************/
        private async void HowToPlyTeachClk(object sender, EventArgs e)
        {
            await DisplayAlert("Instruction", DataStore.Instruction, "Okay Bro!");
        }



        /**************************************************  Initiallize Game ********************************/

        /****************GetTall********************/
        public int[,] GetTall()
        {
            ///create tall rand
            int[,] localTall = new int[8, 8];
            // Every cell starts as 1, the value GetRandomPoint treats as still free.
            for (int row = 0; row <= localTall.GetUpperBound(0); ++row)
            {
                for (int col = 0; col <= localTall.GetUpperBound(1); ++col)
                {
                    localTall[row, col] = 1;
                }
            }
            return localTall;
        }
        /**************************** Get Random ********************************/
        public List<int[]> GetRandomPoint(int[,] Tall)
        {
            // Each entry is {sequence index, row, column}; with RequestedTileCount 7 the list ends
            // with indexes 0 through 6.
            List<int[]> vs = new List<int[]>();
            int row1 = 0; int col = 0;
            int index = 0;
            Random random = new Random();

            // Ends only after RequestedTileCount distinct cells are marked, so it needs a count no
            // greater than the 64 cells.
            while (index < RequestedTileCount)
            {
                row1 = random.Next(8);
                col = random.Next(8);
                // A cell that was already picked is no longer 1, so a repeated random hit is
                // skipped and index does not advance.
                if (Tall[row1, col] == 1)
                {
                    Tall[row1, col] = 3;
                    Tall[row1, col] = 5;
                    // Tall is changed in place, so the caller's array comes back with the chosen
                    // cells marked 5.
                    vs.Add(new int[3] { index++, row1, col });
                }
                DataStore.BugSweeperBugTileList = vs;

            }
            return vs;
        }
        /****************** DataInitializationForTeach ********************/
        public void DataInitializationForTeach() //Save Cin Value
        {
          
            DataStore.GameMode = GameMode.Teaching;
            // A fixed teaching board paired with seven fixed bug positions in the same {index,
            // row, column} form that GetRandomPoint produces.
            int[,] localDetailsTall = new int[8, 8] { { 7, 0, 4, 3, 3, 4, 0, 7 }, { 0, 0, 5, 0, 0, 5, 0, 0 }, { 4, 5, 5, 5, 5, 5, 5, 4 }, { 3, 0, 5, 5, 5, 5, 0, 3 }, { 3, 0, 5, 5, 5, 5, 0, 3 }, { 4, 5, 5, 5, 5, 5, 5, 4 }, { 0, 0, 5, 0, 0, 5, 0, 0 }, { 7, 0, 4, 3, 3, 4, 0, 7 } };
            List<int[]> localCinList = new List<int[]>(){ new int[3] { 0, 1, 3 }, new int[3] { 1, 2, 2 }, new int[3] { 2, 3, 3 }, new int[3] { 3, 3, 4 }, new int[3] { 4, 4, 4 }, new int[3] { 5, 4, 5 }, new int[3] { 6, 5, 4 } };
            DataStore.BugSweeperRawDiff = "2";
            DataStore.BugSweeperTall = localDetailsTall;
            DataStore.BugSweeperBugTileList = localCinList;
        }
        /****************** UsualDataInitialization ********************/
        public void UsualDataInitialization() //Save Cin Value
        {
            DataStore.GameMode = GameMode.Normal;
            // GetRandomPoint marks bug cells inside localDetailsTall itself, so the stored board
            // already carries those marks.
            int[,] localDetailsTall = GetTall();
            List<int[]> localCinList = GetRandomPoint(localDetailsTall);
            DataStore.BugSweeperTall = localDetailsTall;
            DataStore.BugSweeperBugTileList = localCinList;
        }

        /**************************************************  New Game ********************************/
        void NewGame()
        {
            // Clears the result and navigation controls that a completed game may have left
            // visible.
            BtnDS.IsVisible = BtnNxt.IsVisible = congratulationsText.IsVisible = consolationText.IsVisible = playAgainButton.IsVisible = false;
            ///fetch data
            RequestedTileCount = new BugSweeperDiff(DataStore.BugSweeperRawDiff.ToInt()).BugCount;
            // The counts must be refreshed before UsualDataInitialization, because GetRandomPoint
            // reads RequestedTileCount.
            RequestedAreaSize = new BugSweeperDiff(DataStore.BugSweeperRawDiff.ToInt()).TileCount;
            ///reset variable data
            DataStore.FlagCount = 0;
            // Zeroes the area and opened-tile counters that StateButtonChecking compares when it
            // decides whether the game is won.
            DataStore.board_area = 0;
            DataStore.BugSweeperRequestOpenTile = DataStore.BugSweeperRequestOpenTileCincy = 0;
            ///Generate game matrix data
            UsualDataInitialization();
            LblUsrCin.Text = $"{DataStore.CoinCount}";
            LblUsrPnt.Text = $"{DataStore.PointCount}";
            LblUsrScr.Text = $"{DataStore.Score}";
            // The level label shows the score as well.
            LblLvLMsg.Text = $"{DataStore.Score}";
            ///Redraw Game matrix
            board.RedrawView();
        }
        /**************************************************  Teaching ********************************/
        //Btn Prv clk
        private void BtnDSTeachClk(object sender, EventArgs e)
        {
            // At index 0 it wraps to the last bug entry, except in Completed mode, which always
            // decrements. With 7 entries and Teaching mode, 0 becomes 6.
            if (board.currentPoint != 0 || DataStore.GameMode == GameMode.Completed)
                board.currentPoint -= 1;
            else
                board.currentPoint = DataStore.BugSweeperBugTileList.Count - 1;
            StateButtonChecking();
        }

        //Btn Nxt clk
        private void BtnNxtTeachClk(object sender, EventArgs e)
        {
            // At the last index, Teaching stays on the last entry and Normal wraps to 0; Completed
            // always increments. With 7 entries at 6, Teaching stays at 6 and Normal goes to 0.
            if (board.currentPoint != DataStore.BugSweeperBugTileList.Count - 1 || DataStore.GameMode == GameMode.Completed)
                board.currentPoint += 1;
            else
                board.currentPoint = DataStore.GameMode == GameMode.Teaching ? DataStore.BugSweeperBugTileList.Count - 1 : 0;
            StateButtonChecking();
        }

        //Btn Next or Rvrs
        void NextOrRvrsBtnShow()
        {
            // Both buttons are hidden first so each mode shows only its own set.
            BtnDS.IsVisible = BtnNxt.IsVisible = false;
            switch (DataStore.GameMode)
            {
                case GameMode.Teaching:
                    board.RedrawView();
                    BtnNxt.IsVisible = true;
                    break;
                case GameMode.Normal:
                    BtnDS.IsVisible = true;
                    break;
                case GameMode.Completed:
                    BtnNxt.IsVisible = BtnDS.IsVisible = true;
                    break;
            }
        }

        //State button checking -
        void StateButtonChecking()
        {
            // In Teaching mode only the first step shows the message panel. Every other mode
            // checks for a win after each navigation.
            switch (DataStore.GameMode)
            {
                case GameMode.Teaching:
                    switch (board.currentPoint)
                    {
                        case 0:
                            //show 1st msg for teaching
                            GamBtnStk.IsVisible = FFLblMsg.IsVisible = LblMsg.IsVisible =true;
                            PlyStk.IsVisible = ResltStk.IsVisible = true;
                            break;
                        default:
                            GamBtnStk.IsVisible = FFLblMsg.IsVisible = LblMsg.IsVisible = false;
                            break;
                    }
                    break;
                default:
                    // A win means every non-bug cell has been opened. BugSweeperTall.Length counts
                    // all 64 cells, so with 7 bugs the target is 57.
                    if (DataStore.BugSweeperRequestOpenTile == (DataStore.BugSweeperTall.Length - DataStore.BugSweeperBugTileList.Count))
                    {
                        // Integer division is used: board_area 160 gives 10, which passes the
                        // greater-than-4 test, and the board_water limit becomes 10 / 8 = 1.
                        if ((DataStore.board_area / 16) > 4 && (DataStore.board_water < ((DataStore.board_area / 16) / 8)))
                        {
                            // The conditional binds loosest inside the parentheses: 3 if the
                            // opened count equals board_area, otherwise 1 plus a bonus of 1 when
                            // board_water is under (board_area / 16) / 10. With area 160, water 0
                            // and 7 bugs this gives (1 + 1) * 7 = 14 coins and 42 points.
                            DataStore.Coin_gain = (DataStore.BugSweeperRequestOpenTileCincy == DataStore.board_area ? 3 : 1 + (DataStore.board_water < ((DataStore.board_area / 16) / 10) ? 1 : 0)) * new BugSweeperDiff(DataStore.BugSweeperRawDiff.ToInt()).BugCount;
                            DataStore.point_Gain = 3 * DataStore.Coin_gain;
                        }
                        else
                        {
                            // Without the area condition, the reward is 15 coins if the opened
                            // count equals board_area and 0 otherwise.
                            DataStore.Coin_gain = 5 * (DataStore.BugSweeperRequestOpenTileCincy == DataStore.board_area ? 3 : 0);
                            DataStore.point_Gain = 3 * DataStore.Coin_gain;
                        }
                        DataStore.ConsolationCoinCount++;
                        var localCoinCount = DataStore.CoinCount + DataStore.Coin_gain;
                        DataStore.CoinCount = localCoinCount;
                        GamBtnStk.IsVisible = FFLblMsg.IsVisible = LblMsg.IsVisible = true;
                        LblMsg.Text = $"You got {DataStore.point_Gain} Points! You got {DataStore.Coin_gain} Coins";
                        AnsResImg.Source = "Coin.png";
                        congratulationsText.IsVisible = true;
                        // The mode must become Completed before NextOrRvrsBtnShow, so that both
                        // navigation buttons are shown.
                        DataStore.GameMode = GameMode.Completed;
                        NextOrRvrsBtnShow();
                    }
                    break;
            }
        }

        /**************************************************  Characteristics ********************************/
        void ResizeBoardToMainView(object sender, EventArgs e)
        {
            // Width and height are -1 until layout has run. The method also skips a board that is
            // already square.
            if (board.Height != -1 &&
                        ((ContentView)sender).Width != -1 &&
                         board.Height != board.Width)
            {
                _state = true;
                // Phones measure against the whole main page, while other devices measure against
                // the sending view.
                var size = (Device.Idiom == TargetIdiom.Phone) ?
                     Application.Current.MainPage.Width :
                     ((ContentView)sender).Width;
                var size1 = (Device.Idiom == TargetIdiom.Phone) ?
                     Application.Current.MainPage.Height :
                     ((ContentView)sender).Height;
                var y = board.Width;
                // The side is the width when it is smaller, otherwise 96% of the height, minus the
                // board's current width. For example, 400 by 700 with width 20 gives 380.
                board.WidthRequest = board.HeightRequest = ((size < size1) ? size : (size1 * 0.96)) - y;
            }
        }



        void ResizeBoardToBoardView(object sender, EventArgs e)
        {
            // Acts only while the board is taller than it is wide.
            if (board.Height != -1 &&
                        ((ContentView)sender).Width != -1 &&
                        board.Height > board.Width)
            {
                _state = true;
                var size = (Device.Idiom == TargetIdiom.Phone) ?
                     Application.Current.MainPage.Width :
                     ((ContentView)sender).Width;
                var size1 = (Device.Idiom == TargetIdiom.Phone) ?
                     Application.Current.MainPage.Height :
                     ((ContentView)sender).Height;
                // _state was set true just above, so the message key is the string "True".
                MessagingCenter.Send<GamBugSweeper, bool>(this, _state.ToString(), true);
                var x = board.Height;
                board.HeightRequest = board.WidthRequest = (size < size1 ? size : (size1 * 0.96)) - x;
            }
        }

        /**************************************************  Play Another ********************************/
        //Play Another
        private void OnplayAgainButtonClicked(object sender, EventArgs e)
        {
            // Clears the consolation counter that each win increments, then starts a fresh random
            // game.
            DataStore.ConsolationCoinCount = 0;
            NewGame();
        }

        /**************************************************  External ********************************/
        //Website Button - Visit our website.
        private async void BtnWebClk(object sender, EventArgs e)
        {
            // Opens the site in the system browser through Xamarin.Essentials.
            await Browser.OpenAsync(new Uri("http://www.puzzlestudio.example/"));
            return;
        }

        /**************************************************  Ads Btn ********************************/
        private void MyAds_OnLoaded(object sender, EventArgs e)
        {
        }

        private void MyAds_OnOpen(object sender, EventArgs e)
        {
        }

        private void MyAds_OnLeftApplication(object sender, EventArgs e)
        {
        }

        private void MyAds_OnFailed(object sender, AdErrorEventArgs e)
        {
        }

        private void MyAds_OnError(object sender, AdErrorEventArgs e)
        {
        }

        private void MyAds_OnClosed(object sender, EventArgs e)
        {
        }

        /**************************************************  Layout ********************************/
        StackLayout PlyStk, GamBtnStk, textStack, congratulationsText, consolationText, ResltStk;
        /// <summary>
        /// These are fields because the game and teaching methods change their visibility and text
        /// after InitializeComponent creates them.
        /// </summary>
        Label LblUsrCin, LblUsrCinLbl, LblUsrPnt, LblUsrPntLbl, LblUsrScr, LblUsrScrLbl, LblLvLMsg, LblMsg;
        ImageButton HowToPly, AnsResImg, BtnDS, BtnNxt, ExtBtn;
        Grid mainGrid;
        Board board;
        Button playAgainButton;
        Frame FFLblMsg;
        MTAdView myAds;

        /// <summary>
        /// Gold and purple are used for the borders, text and backgrounds of every stat frame and
        /// message.
        /// </summary>
        static readonly Color GoldColor = Color.FromHex("#FFC000");
        static readonly Color PurpleColor = Color.FromHex("#7030A0");

        /// <summary>
        /// Lays out a three-column grid with fixed row heights. The stat frames sit in row 0 and
        /// the level frame in row 2, while the game stack and result stack both occupy row 6, so
        /// visibility decides which one shows. The board cell overlays the board with the WON and
        /// LOST texts and the replay button. The flag labels bind to the board's FlaggedTileCount
        /// and BugCount, and the ad banner is stacked below the play area.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "BombSweeper";
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0) : new Thickness(0);

            ///coins
            LblUsrCin = CreateStatLabel(TextAlignment.End);
            LblUsrCinLbl = CreateStatLabel(TextAlignment.Start);
            var coinFrame = CreateStatFrame(0, 0, CreateStatGrid(LblUsrCin, LblUsrCinLbl));

            ///points
            LblUsrPnt = CreateStatLabel(TextAlignment.End);
            LblUsrPntLbl = CreateStatLabel(TextAlignment.Start);
            var pointFrame = CreateStatFrame(0, 2, CreateStatGrid(LblUsrPnt, LblUsrPntLbl));

            ///how to play
            HowToPly = new ImageButton
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            HowToPly.Clicked += HowToPlyClk;
            Grid.SetRow(HowToPly, 0);
            Grid.SetColumn(HowToPly, 1);

            ///score
            LblUsrScr = CreateStatLabel(TextAlignment.End);
            LblUsrScr.IsVisible = false;
            LblUsrScrLbl = CreateStatLabel(TextAlignment.Start);
            LblUsrScrLbl.IsVisible = false;
            var scoreFrame = CreateStatFrame(0, 1, CreateStatGrid(LblUsrScr, LblUsrScrLbl));
            scoreFrame.IsVisible = false;

            ///level message
            LblLvLMsg = new Label
            {
                Padding = new Thickness(1),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Points",
                TextColor = GoldColor,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(LblLvLMsg, 2);
            Grid.SetColumn(LblLvLMsg, 0);
            Grid.SetColumnSpan(LblLvLMsg, 2);
            var levelFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BorderColor = GoldColor,
                CornerRadius = 10,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 2),
                BackgroundColor = PurpleColor,
                HasShadow = false,
                Content = LblLvLMsg
            };
            Grid.SetRow(levelFrame, 2);
            Grid.SetColumn(levelFrame, 0);
            Grid.SetColumnSpan(levelFrame, 3);

            ///board and flag counter
            board = new Board();
            var flaggedLabel = new Label { BindingContext = board, TextColor = PurpleColor, FontAttributes = FontAttributes.Bold };
            flaggedLabel.SetBinding(Label.TextProperty, new Binding("FlaggedTileCount", stringFormat: "Flagged {0}"));
            var bugCountLabel = new Label { BindingContext = board, TextColor = PurpleColor, FontAttributes = FontAttributes.Bold };
            bugCountLabel.SetBinding(Label.TextProperty, new Binding("BugCount", stringFormat: " out of {0} Bombs."));

            textStack = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        Text = "Tap to flag/unflag a potential Bomb.",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        IsVisible = false
                    },
                    new Label
                    {
                        Text = "Double-tap if you're sure it's not a Bomb.\nThe first double-tap is always safe!",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        IsVisible = false
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.Center,
                        Children = { flaggedLabel, bugCountLabel }
                    }
                }
            };
            Grid.SetRow(textStack, 0);
            Grid.SetColumn(textStack, 1);

            congratulationsText = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                IsVisible = false,
                Children = { CreateLetterLabel("W"), CreateLetterLabel("O"), CreateLetterLabel("N"), CreateLetterLabel("!") }
            };

            consolationText = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                Children = { CreateLetterLabel("L"), CreateLetterLabel("O"), CreateLetterLabel("S"), CreateLetterLabel("T") }
            };

            playAgainButton = new Button
            {
                Text = " Play Another Game? ",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.Black,
                BorderWidth = 2,
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                IsVisible = false
            };
            playAgainButton.Clicked += OnplayAgainButtonClicked;

            var boardGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { board, congratulationsText, consolationText, playAgainButton }
            };

            var boardView = new ContentView { Content = boardGrid };
            Grid.SetRow(boardView, 1);
            Grid.SetColumn(boardView, 1);
            boardView.SizeChanged += OnBoardContentViewSizeChanged;

            mainGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(9, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { textStack, boardView }
            };
            Grid.SetRow(mainGrid, 6);
            Grid.SetColumn(mainGrid, 0);
            Grid.SetColumnSpan(mainGrid, 3);

            GamBtnStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { mainGrid }
            };
            Grid.SetRow(GamBtnStk, 6);
            Grid.SetColumn(GamBtnStk, 0);
            Grid.SetColumnSpan(GamBtnStk, 3);

            ///result area
            AnsResImg = new ImageButton
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 160,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };

            LblMsg = new Label
            {
                TextColor = PurpleColor,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            FFLblMsg = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 80,
                BorderColor = GoldColor,
                CornerRadius = 10,
                Padding = new Thickness(0),
                Margin = new Thickness(2, 25),
                BackgroundColor = GoldColor,
                HasShadow = false,
                Content = LblMsg
            };
            Grid.SetRow(FFLblMsg, 2);
            Grid.SetColumn(FFLblMsg, 0);
            Grid.SetColumnSpan(FFLblMsg, 2);

            BtnDS = CreateNavButton();
            BtnDS.Clicked += BtnDSclk;
            BtnNxt = CreateNavButton();
            BtnNxt.Clicked += BtnNxtclk;
            ExtBtn = CreateNavButton();
            ExtBtn.Clicked += BtnExt;

            ResltStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Children = { AnsResImg, FFLblMsg, BtnDS, BtnNxt, ExtBtn }
            };
            Grid.SetRow(ResltStk, 6);
            Grid.SetColumn(ResltStk, 0);
            Grid.SetColumnSpan(ResltStk, 3);

            ///play grid
            var playGrid = new Grid
            {
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 2,
                ColumnSpacing = 2
            };
            for (int column = 0; column < 3; column++)
                playGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            foreach (var height in new double[] { 42, 2, 28, 1, 1, 1, 400, 5 })
                playGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(height) });
            playGrid.Children.Add(coinFrame);
            playGrid.Children.Add(pointFrame);
            playGrid.Children.Add(HowToPly);
            playGrid.Children.Add(scoreFrame);
            playGrid.Children.Add(levelFrame);
            playGrid.Children.Add(GamBtnStk);
            playGrid.Children.Add(ResltStk);

            PlyStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { playGrid }
            };

            ///ads
            myAds = new MTAdView
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = Device.Idiom == TargetIdiom.Phone ? 50 : 90
            };
            myAds.SetValue(MTAdView.PersonalizedAdsProperty, (bool?)true);
            myAds.AdsId = (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                ? "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"
                : null;

            var adStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0),
                Children = { myAds }
            };

            var pageStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5),
                Children = { PlyStk, adStack }
            };

            var mainView = new ContentView { Content = pageStack };
            mainView.SizeChanged += OnMainContentViewSizeChanged;
            Content = mainView;
        }

        /// <summary>
        /// The argument sets only the vertical text alignment. Every label starts with the text
        /// "Coins", which NewGame overwrites on the value labels.
        /// </summary>
        Label CreateStatLabel(TextAlignment verticalAlignment)
        {
            return new Label
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = verticalAlignment,
                Text = "Coins",
                TextColor = GoldColor,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
        }

        /// <summary>
        /// Two auto-height rows place top above bottom in a single star-width column.
        /// </summary>
        Grid CreateStatGrid(Label top, Label bottom)
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(top, 0, 0);
            grid.Children.Add(bottom, 0, 1);
            return grid;
        }

        /// <summary>
        /// The row and column are set on the frame itself and take effect when it is added to a
        /// Grid, as the play grid does.
        /// </summary>
        Frame CreateStatFrame(int row, int column, View content)
        {
            var frame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BorderColor = GoldColor,
                CornerRadius = 10,
                Padding = new Thickness(0),
                Margin = new Thickness(1),
                BackgroundColor = PurpleColor,
                HasShadow = true,
                Content = content
            };
            Grid.SetRow(frame, row);
            Grid.SetColumn(frame, column);
            return frame;
        }

        /// <summary>
        /// Each letter of the WON and LOST banners is a separate red label.
        /// </summary>
        Label CreateLetterLabel(string text)
        {
            return new Label { Text = text, TextColor = Color.Red };
        }

        /// <summary>
        /// Navigation buttons start hidden; StartTopicFlow and NextOrRvrsBtnShow reveal them
        /// according to the game mode.
        /// </summary>
        ImageButton CreateNavButton()
        {
            return new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                WidthRequest = 220,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
