/*
 * Builds and runs one bomb-flagging round page in code: InitializeComponent assembles a score
 * header, the Board with overlays for the win and loss banners, a result panel and a banner ad,
 * and startGame resets the labels and the board for a new round. The first startGame also
 * subscribes to the board's gameOver, foundMine and rescueMine events. From then on the board
 * drives the page: a finished round runs CoinCal to turn time and taps into points and coins, then
 * swaps the play panel for the result labels. The gameOver property, gameOn, fxRunning and
 * fxCompleted are shared flags that the handlers and animations set to stop or restart play.
 */
using System;
using System.Threading.Tasks;
using CalbeVik.Helpers;
using MarcTron.Plugin.Controls;
using Plugin.Settings;
using Xamarin.Forms;


namespace CalbeVik.Pages
{
    public partial class GamBugSweeper2 : ContentPage
    {
        private const string AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        /// <summary>
        /// Gold draws text and borders and purple fills frames, so the two colours theme every
        /// header frame and the message frame.
        /// </summary>
        private static readonly Color GoldColor = Color.FromRgb(255, 192, 0);
        private static readonly Color PurpleColor = Color.FromRgb(112, 48, 160);

        private StackLayout PlyStk;
        private Label LblUsrCin;
        private Label LblUsrCinLbl;
        private Label LblUsrPnt;
        private Label LblUsrPntLbl;
        private ImageButton HowToPly;
        private Label LblUsrScr;
        private Label LblUsrScrLbl;
        private Label LblLvLMsg;
        private StackLayout GamBtnStk;
        private Grid mainGrid;
        private StackLayout textStack;
        private Board board;
        private StackLayout congratulationsText;
        private StackLayout consolationText;
        private Button playAgainButton;
        private StackLayout ResltStk;
        private ImageButton AnsResImg;
        private Frame FFLblMsg;
        private Label LblMsg;
        private ImageButton BtnDS;
        private ImageButton BtnNxt;
        private ImageButton ExtBtn;
        private MTAdView myAds;

        private int mineCount { get; set; }
        /// <summary>
        /// Set by the board's foundMine and rescueMine events, but only foundMine redraws the label
        /// with it.
        /// </summary>
        private int currentMineFlaggedCount { get; set; } = 0;
        private int currentTileUnFlaggedCount { get; set; }

        private bool usrClkStart { get; set; } = false;
        private DateTime strtTime { get; set; }

        /// <summary>
        /// Step counter for UsrClkFx's grow loop; it is a field, so a second run resets it to 0 for
        /// both runs.
        /// </summary>
        int tmrCounter { get; set; } = 0;
        bool gameOn = true;
        /// <summary>
        /// fxCompleted asks a running AnsImg loop to stop early, and fxRunning is true while that
        /// loop runs.
        /// </summary>
        bool fxCompleted = false;
        bool fxRunning = false;
        /// <summary>
        /// Guards the event subscriptions in startGame so the handlers are attached once per page,
        /// not once per round.
        /// </summary>
        bool roundEventsSet = false;
        // The difficulty chosen for the next round: 0 hard, 1 super hard.
        static int Value;
        int badTapCount;
        double valDob;
        readonly GameTimer C1TmrGme = new GameTimer();
        /// <summary>
        /// Inverse view of board.isGameOn; with no board it reads true and writing it does nothing.
        /// </summary>
        bool gameOver
        {
            get
            {
                return (board != null) ? !board.isGameOn : true;
            }
            set
            {
                if (board != null)
                    board.isGameOn = !value;
            }
        }


        /// <summary>
        /// Builds the page in code; the header frames sit in row 0 of a three-column grid, and the
        /// 400-unit row 6 holds both the play stack and the result stack, which take turns being
        /// visible.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "BombSweeper";
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0) : new Thickness(0, 0, 0, 0);

            board = new Board();

            LblUsrCin = CreateInfoLabel(0, TextAlignment.End);
            LblUsrCinLbl = CreateInfoLabel(1, TextAlignment.Start);
            var coinFrame = CreateInfoFrame(0, LblUsrCin, LblUsrCinLbl);

            LblUsrPnt = CreateInfoLabel(0, TextAlignment.End);
            LblUsrPntLbl = CreateInfoLabel(1, TextAlignment.Start);
            var pointFrame = CreateInfoFrame(2, LblUsrPnt, LblUsrPntLbl);

            HowToPly = new ImageButton
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(HowToPly, 0);
            Grid.SetColumn(HowToPly, 1);
            HowToPly.Clicked += HowToPlyClk;

            LblUsrScr = CreateInfoLabel(0, TextAlignment.End);
            LblUsrScr.IsVisible = false;
            LblUsrScrLbl = CreateInfoLabel(1, TextAlignment.Start);
            LblUsrScrLbl.IsVisible = false;
            var timeFrame = CreateInfoFrame(1, LblUsrScr, LblUsrScrLbl);
            timeFrame.IsVisible = false;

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

            var flaggedLabel = new Label
            {
                BindingContext = board,
                TextColor = PurpleColor,
                FontAttributes = FontAttributes.Bold
            };
            flaggedLabel.SetBinding(Label.TextProperty, new Binding("FlaggedTileCount", stringFormat: "Flagged {0}"));

            var bugCountLabel = new Label
            {
                BindingContext = board,
                TextColor = PurpleColor,
                FontAttributes = FontAttributes.Bold
            };
            bugCountLabel.SetBinding(Label.TextProperty, new Binding("BugCount", stringFormat: " out of {0} Bombs."));

            var countStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            countStack.Children.Add(flaggedLabel);
            countStack.Children.Add(bugCountLabel);

            textStack = new StackLayout { Spacing = 0 };
            Grid.SetRow(textStack, 0);
            Grid.SetColumn(textStack, 1);
            textStack.Children.Add(new Label
            {
                Text = "Tap to flag/unflag a potential Bomb.",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false
            });
            textStack.Children.Add(new Label
            {
                Text = "Double-tap if you're sure it's not a Bomb.\nThe first double-tap is always safe!",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false
            });
            textStack.Children.Add(countStack);

            congratulationsText = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                IsVisible = false
            };
            congratulationsText.Children.Add(CreateLetterLabel("W"));
            congratulationsText.Children.Add(CreateLetterLabel("O"));
            congratulationsText.Children.Add(CreateLetterLabel("N"));
            congratulationsText.Children.Add(CreateLetterLabel("!"));

            consolationText = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            consolationText.Children.Add(CreateLetterLabel("L"));
            consolationText.Children.Add(CreateLetterLabel("O"));
            consolationText.Children.Add(CreateLetterLabel("S"));
            consolationText.Children.Add(CreateLetterLabel("T"));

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

            var boardGrid = new Grid();
            boardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            boardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            boardGrid.Children.Add(board);
            boardGrid.Children.Add(congratulationsText);
            boardGrid.Children.Add(consolationText);
            boardGrid.Children.Add(playAgainButton);

            var boardContentView = new ContentView { Content = boardGrid };
            Grid.SetRow(boardContentView, 1);
            Grid.SetColumn(boardContentView, 1);
            boardContentView.SizeChanged += OnBoardContentViewSizeChanged;

            mainGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(mainGrid, 6);
            Grid.SetColumn(mainGrid, 0);
            Grid.SetColumnSpan(mainGrid, 3);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(9, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainGrid.Children.Add(textStack);
            mainGrid.Children.Add(boardContentView);

            GamBtnStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(GamBtnStk, 6);
            Grid.SetColumn(GamBtnStk, 0);
            Grid.SetColumnSpan(GamBtnStk, 3);
            GamBtnStk.Children.Add(mainGrid);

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

            BtnDS = CreateResultButton(BtnDSclk);
            BtnNxt = CreateResultButton(BtnNxtclk);
            ExtBtn = CreateResultButton(BtnExt);

            ResltStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            Grid.SetRow(ResltStk, 6);
            Grid.SetColumn(ResltStk, 0);
            Grid.SetColumnSpan(ResltStk, 3);
            ResltStk.Children.Add(AnsResImg);
            ResltStk.Children.Add(FFLblMsg);
            ResltStk.Children.Add(BtnDS);
            ResltStk.Children.Add(BtnNxt);
            ResltStk.Children.Add(ExtBtn);

            var gameGrid = new Grid
            {
                Padding = new Thickness(1, 1, 1, 1),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 2,
                ColumnSpacing = 2
            };
            gameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(42) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(28) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(400) });
            gameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            gameGrid.Children.Add(coinFrame);
            gameGrid.Children.Add(pointFrame);
            gameGrid.Children.Add(HowToPly);
            gameGrid.Children.Add(timeFrame);
            gameGrid.Children.Add(levelFrame);
            gameGrid.Children.Add(GamBtnStk);
            gameGrid.Children.Add(ResltStk);

            PlyStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            PlyStk.Children.Add(gameGrid);

            myAds = new MTAdView
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            myAds.SetValue(MTAdView.PersonalizedAdsProperty, true);
            myAds.AdsId = (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS) ? AdUnitId : null;
            myAds.HeightRequest = Device.Idiom == TargetIdiom.Phone ? 50
                : (Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop) ? 90 : -1;

            var adStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0)
            };
            adStack.Children.Add(myAds);

            var pageStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5)
            };
            pageStack.Children.Add(PlyStk);
            pageStack.Children.Add(adStack);

            var mainContentView = new ContentView { Content = pageStack };
            mainContentView.SizeChanged += OnMainContentViewSizeChanged;

            Content = mainContentView;
        }

        /// <summary>
        /// Makes one of the two stacked header lines; row 0 is bottom-aligned and row 1 top-aligned
        /// so the pair meets in the middle of the frame, and the text starts as "Coins" until
        /// startGame overwrites it.
        /// </summary>
        private static Label CreateInfoLabel(int row, TextAlignment verticalAlignment)
        {
            var label = new Label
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
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            return label;
        }

        /// <summary>
        /// Wraps two labels in a two-row Auto-height grid inside a rounded purple frame, placed in
        /// header row 0 at the given column (0 coins, 1 time, 2 points).
        /// </summary>
        private static Frame CreateInfoFrame(int column, Label topLabel, Label bottomLabel)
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
            grid.Children.Add(topLabel);
            grid.Children.Add(bottomLabel);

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
                Content = grid
            };
            Grid.SetRow(frame, 0);
            Grid.SetColumn(frame, column);
            return frame;
        }

        private static Label CreateLetterLabel(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.Red
            };
        }

        /// <summary>
        /// Result buttons start hidden at width 220; the caller's handler is attached once here.
        /// </summary>
        private static ImageButton CreateResultButton(EventHandler clicked)
        {
            var button = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                WidthRequest = 220,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            button.Clicked += clicked;
            return button;
        }

        public void OnplayAgainButtonClicked(object sender, EventArgs eventArgs)
        {
            PlayAgainPressed();
        }

        /// <summary>
        /// Setting fxCompleted makes any running AnsImg loop exit, and clearing isGameOn is what
        /// lets startGame's guard pass.
        /// </summary>
        void PlayAgainPressed()
        {
            fxRunning = false;
            fxCompleted = true;
            board.isGameOn = false;

            startGame();

        }

        /// <summary>
        /// Calls the base OnAppearing before starting, so the base page's appearing logic still
        /// runs ahead of the new round.
        /// </summary>
        void StartRound()
        {
            base.OnAppearing();
            startGame();
        }

        private void startGame()
        {
            // Because gameOver mirrors !board.isGameOn, this test reduces to returning while the
            // board reports a round in progress.
            if (!board.isGameOn && !gameOver||!gameOver)
            {
                return;
            }

            // Integer arithmetic: 500 / 100 gives 5 bombs per round.
            mineCount = (100 * 5) / 100;
            fxCompleted = false;
            fxRunning = false;
            congratulationsText.IsVisible = false;
            consolationText.IsVisible = false;
            HowToPly.IsVisible = true;
            playAgainButton.IsVisible = false;
            AnsResImg.IsVisible = false;
            PlyStk.IsVisible = true;
            LblUsrCin.IsVisible = true;
            LblUsrCinLbl.IsVisible = true;
            LblUsrCinLbl.Text = "Flagged";
            LblUsrCin.Text = "0";
            LblUsrScr.IsVisible = false;
            LblUsrScrLbl.IsVisible = false;
            LblLvLMsg.IsVisible = false;
            LblUsrPnt.IsVisible = true;
            LblUsrPntLbl.IsVisible = true;
            // With 5 bombs this reads "0 out of 5 Bombs"; the plural "s" is added only when the
            // count exceeds 1.
            LblUsrPnt.Text = "0 out of " + mineCount.ToString() + " Bomb" + ((mineCount > 1) ? "s" : "");
            board.BugCount = mineCount;

            // The board is reset before it is rebuilt, and gameOver is cleared only afterwards, so
            // the new board starts in the playing state.
            board.resetBoard();
            board.createBoard();
            gameOver = false;
            usrClkStart = false;
            // Repeat rounds return here; the lambdas below stay attached from the first call and
            // keep acting on the same board field.
            if (roundEventsSet) return;
            roundEventsSet = true;
            // status true means a won round; both branches stop play, run CoinCal before reading
            // UserAppData's round totals, and hide the play stack in favour of the result labels.
            board.gameOver += (status, dt, dtstamp) =>
            {

                board.isGameOn = false;
                gameOver = true;
                gameOn = false;

                if (status)
                {
                    fxRunning = false;
                    fxCompleted = true;

                    CoinCal();

                    congratulationsText.IsVisible = true;
                    consolationText.IsVisible = false;
                    HowToPly.IsVisible = false;
                    playAgainButton.IsVisible = true;
                    AnsResImg.IsVisible = false;
                    AnsResImg.Source = null;
                    PlyStk.IsVisible = false;
                    LblUsrCin.IsVisible = true;
                    LblUsrCinLbl.IsVisible = true;
                    LblLvLMsg.IsVisible = false;
                    LblUsrCinLbl.Text = "Roundcoins";
                    LblUsrPntLbl.Text = "Roundpoints";
                    LblUsrPntLbl.IsVisible = true;
                    LblUsrPnt.IsVisible = true;
                    LblUsrPnt.Text = UserAppData.roundPts.ToString();
                    LblUsrCin.Text = UserAppData.roundCoins.ToString();
                    GamBtnStk.IsVisible = false;
                }
                else
                {
                    CoinCal();

                    congratulationsText.IsVisible = false;
                    consolationText.IsVisible = true;
                    HowToPly.IsVisible = false;
                    playAgainButton.IsVisible = true;
                    AnsResImg.IsVisible = false;
                    AnsResImg.Source = null;
                    PlyStk.IsVisible = false;
                    LblUsrCin.IsVisible = true;
                    LblUsrCinLbl.IsVisible = true;
                    LblUsrCinLbl.Text = "Roundcoins";
                    LblUsrCin.Text = UserAppData.roundCoins.ToString();
                    LblLvLMsg.IsVisible = false;
                    LblUsrScr.IsVisible = false;
                    LblUsrScrLbl.IsVisible = false;
                    LblUsrPntLbl.Text = "Roundpoints";
                    LblUsrPntLbl.IsVisible = true;
                    LblUsrPnt.IsVisible = true;
                    LblUsrPnt.Text = UserAppData.roundPts.ToString();
                    GamBtnStk.IsVisible = false;
                }
            };

            // The argument i is the board's running flagged count, copied here and then shown in
            // the coins label.
            board.foundMine += i =>
            {
                currentMineFlaggedCount = i;
                UpdateFlgLbl();
            };

            board.rescueMine += i =>
            {
                currentMineFlaggedCount = i;
            };
        }

        private void UpdateFlgLbl()
        {
            LblUsrCin.Text = currentMineFlaggedCount.ToString();
        }

        /// <summary>
        /// Leaves for the main menu and reports the press as handled by returning true.
        /// </summary>
        bool OnBackButtonPressedMenu()
        {
            base.OnBackButtonPressed();
            GotoMainMenu();
            return true;
        }

        public void HowToPlyClk(object sender, EventArgs eventArgs)
        {
            ShowHowToPly();
        }

        /// <summary>
        /// Replaces the whole app root with a fresh navigation page rather than pushing, so the
        /// current stack is dropped.
        /// </summary>
        public void GotoMainMenu()
        {
           
            Xamarin.Forms.NavigationPage mainMenu = new Xamarin.Forms.NavigationPage(new MainPageM());
            mainMenu.BarBackgroundColor = App.barclor;
            mainMenu.BarTextColor = Color.White;

            // On UWP the ScreenWidth and ScreenHeight resources must exist and hold doubles, or
            // the casts throw; they are applied after the new root is set.
            if (Device.RuntimePlatform == Device.UWP)
            {
                var width = (double)App.Current.Resources["ScreenWidth"];
                var height = (double)App.Current.Resources["ScreenHeight"];
                Application.Current.MainPage = mainMenu;
                Application.Current.MainPage.WidthRequest = width;
                Application.Current.MainPage.HeightRequest = height;
            }

            else
            {
                Application.Current.MainPage = mainMenu;
            }

        }

        /// <summary>
        /// The timer is stopped and zeroed only if a round was started by the user; otherwise the
        /// page just navigates away.
        /// </summary>
        public void BtnDSclkMenu(object sender, EventArgs eventArgs)
        {
            if (usrClkStart)
            {
                C1TmrGme.TimeStop();
                C1TmrGme.TimeSpan = TimeSpan.Zero;
                usrClkStart = false;
                gameOver = false;
                gameOn = false;
            }

            GotoMainMenu();
        }

        public void BtnNxtclkLevel(object sender, EventArgs eventArgs)
        {
            if (usrClkStart)
            {
                C1TmrGme.TimeStop();
                C1TmrGme.TimeSpan = TimeSpan.Zero;
                usrClkStart = false;
                board.isGameOn = false;
                gameOver = true;
                gameOn = false;

            }

            // The stored "Speed" value picks the next page: 1 gives super hard, while 0 and any
            // other value give hard.
            int diff = Convert.ToInt32(UserAppData.GetVictoryStatus("Speed"));

            switch (diff)
            {
                case 0:
                    PromptBugSweeper2Hard();

                    break;

                case 1:
                    PromptBugSweeper2SuperHard();

                    break;

                default:
                    PromptBugSweeper2Hard();

                    break;
            }

        }

        /// <summary>
        /// Records the chosen page name with UserAppData, then pushes a new instance of this page.
        /// </summary>
        private void PromptBugSweeper2Hard()
        {
            Value = 0; //==> 0 easy
            UserAppData.Develope("GamBugSweeper2");
            Navigation.PushAsync(new GamBugSweeper2());
        }

        private void PromptBugSweeper2SuperHard()
        {
            Value = 1;
            UserAppData.Develope("GamBugSweeper2SuperHardPage");
            Navigation.PushAsync(new GamBugSweeper2());
        }

        /// <summary>
        /// Stops a running timer the same way as the next-level button before opening the
        /// leaderboard.
        /// </summary>
        public void BtnExtLeaderBd(object sender, EventArgs eventArgs)
        {

            if (usrClkStart)
            {
                C1TmrGme.TimeStop();
                C1TmrGme.TimeSpan = TimeSpan.Zero;
                usrClkStart = false;
                board.isGameOn = false;
                gameOver = true;
                gameOn = false;

            }

            UserAppData.CallLeaderBdPage(sender, eventArgs);
        }

        /// <summary>
        /// Opacity is reset to 1 first so a second message shows even after an earlier fade; the
        /// frame stays visible but transparent after the 2-second fade.
        /// </summary>
        async void ShowHiddenMsg(string str)
        {
            FFLblMsg.Opacity = 1;
            LblMsg.Text = str;
            FFLblMsg.IsVisible = true;
            await FFLblMsg.FadeTo(0, 2000, null);            

        }

        /// <summary>
        /// Runs AnsImg with no image and without showing it, which still stops play and runs the
        /// timed loop.
        /// </summary>
        void InvalidateFx()
        {

            AnsImg(null, false);

        }

        /// <summary>
        /// Ends play, then grows the image from 0 to 100 in 5 ms steps, about half a second in all;
        /// if fxCompleted turns true, i jumps to 150 and the loop exits after that step's delay.
        /// </summary>
        async void AnsImg(String ImgScr,bool Visible)
        {

            if (Visible)
            {
                AnsResImg.IsVisible = true;
            }
            
            AnsResImg.Source = ImgScr;
            board.isGameOn = false;
            gameOver = true;
            gameOn = false;
            FFLblMsg.Opacity = 1;
            FFLblMsg.IsVisible = false;
            fxRunning = true;
            

            for (int i = 0; i <= 100; i++)
            {

                if (fxCompleted)
                {
                    i = 150;

                }
                else
                {
                    AnsResImg.WidthRequest = i;
                    AnsResImg.HeightRequest = i;
                    AnsResImg.Scale = i;

                }

                await Task.Delay(5);
            }
            fxRunning = false;                            
            AnsResImg.IsVisible = false;
            AnsResImg.Source = null;            

        }

        /// <summary>
        /// Grows the image over five 10 ms steps (widths 0, 50, 100, 150, 200), then sets width 220
        /// to match the result buttons.
        /// </summary>
        async void UsrClkFx()
        {
            tmrCounter = 0;

            while (tmrCounter <= 4)
            {
                AnsResImg.WidthRequest = tmrCounter * 50;
                AnsResImg.Scale = tmrCounter;

                await Task.Delay(10);

                gameOver = false;
                tmrCounter++;
            }

            AnsResImg.WidthRequest = 220;
        }

        /// <summary>
        /// Sets up a one-second tick that rewrites the elapsed-time label as hh:mm:ss; if any setup
        /// step throws, the timer is stopped rather than left half-started.
        /// </summary>
        void StartTimer()
        {
            try
            {
                LblUsrCinLbl.IsVisible = false;
                C1TmrGme.TimeMax = new TimeSpan(0, 30, 00, 0);
                C1TmrGme.TimeSpan = TimeSpan.Zero;
                LblUsrScr.Text = C1TmrGme.TimeSpan.ToString("hh\\:mm\\:ss");
                LblUsrScrLbl.IsVisible = true;
                LblUsrScrLbl.Text = "Time Elapsed:";
                LblUsrScr.IsVisible = true;
                C1TmrGme.TimeFormat = "hh\\:mm\\:ss";
                C1TmrGme.TimeInterval = TimeSpan.FromSeconds(1);
                C1TmrGme.RepeatCount = 30;
                // A new handler is added on each call, so every StartTimer call adds one more
                // label update per tick.
                C1TmrGme.RepeatedActionPerformed += (sender, e) =>
                {
                    LblUsrScr.Text = C1TmrGme.TimeSpan.ToString("hh\\:mm\\:ss");
                };

                C1TmrGme.TimeStart();

            }
            catch (Exception ex)
            {
                C1TmrGme.TimeStop();
            }

        }

        /// <summary>
        /// Scores the finished round from the timer and badTapCount, stores the timing and error
        /// values in UserAppData, then awards points and scaled coins.
        /// </summary>
        void CoinCal()
        {
           
            double elapsedTimeSec = C1TmrGme.TotalElapsedTime.TotalSeconds;
            double RoundTming = C1TmrGme.Duration. TotalSeconds;
            double RoundErr = badTapCount;

            UserAppData.RoundTiming = RoundTming;
            UserAppData.RoundErr = RoundErr;

            // With no errors and zero duration the score is 0; otherwise the first branch that
            // matches sets it.
            if (RoundErr == 0 && RoundTming == 0)
            {
                
                valDob = 0;
                
            }
            else
            {
                
               

                if(RoundErr == 0 )
                {
                   
                    // Example: elapsed 19 s and duration 10 s give (19 - 10) / 0.9 * 100 = 1000.
                    valDob = (elapsedTimeSec - RoundTming) / 0.9 * 100;

                }
                else if (RoundTming == 0)
                {
                   
                    valDob = (elapsedTimeSec - RoundErr) / 0.9 * 100;

                }
                else if (RoundErr > 0 && RoundTming > 0)
                {
                   
                    // Example: elapsed 20 s and 4 bad taps give (20 - 0.25) / 0.9 * 100, about
                    // 2194.
                    valDob = (elapsedTimeSec - 1 / RoundErr) / 0.9 * 100;

                }

            }

            // A stored victory count below 1 is raised to 1 and saved, so the multiplier is never
            // zero.
            int VictCnt = Convert.ToInt32(UserAppData.GetVictoryStatus("VictoryCount"));

            if (VictCnt < 1)
            {
                VictCnt = 1;
                UserAppData.UpdateVictoryStatus("VictoryCount", "1");
            }

            // Example: 3 victories give 30 / 100.0 = 0.3, so coins are 30% of the points times
            // RepAccmltr.
            double multiplyer = (VictCnt * 10) / 100.0;          
           
            UserAppData.SetCoin((valDob * multiplyer)*UserAppData.RepAccmltr);
            UserAppData.SetPoints(valDob);
            
        }

        /// <summary>
        /// On Android and iOS a cell is one fourteenth of the grid width and one third of the
        /// board's requested height, capped at 70; elsewhere it stays 50 by 50. It then calls
        /// startGame, which returns at once while a round is running.
        /// </summary>
        public void ResizeBoardCells(object sender, EventArgs eventArgs)
        {
            var width = 50.0;
            var height = 50.0;
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                width = mainGrid.Width / 14;
                height = board.HeightRequest / 3;
                //Check if the height of the device will cause the buttons to be too big - (x.Height => 5.5)
                if (height > 70)
                {
                    height = 70;
                }
            }

            board.CellWidth = width;
            board.CellHeight = height;

            startGame();
        }
    }
}
