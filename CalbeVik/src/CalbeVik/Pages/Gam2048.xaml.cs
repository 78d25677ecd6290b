using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
	public partial class Gam2048 : ContentPage, ISwipeCallBack
    {
		private readonly CalbeVik.ViewModel.LoginPageViewModel _viewModel;
		private static System.Timers.Timer _timer;
		private double _shotClock;
		private DateTime _startTime { get; set; }
		private static int ErnScr { get; set; }
		private static int NewErnScr { get; set; }
		public static int PayCoinUsed { get; set; }
		private int ScrDbl { get; set; } = 300;
		private int LvlPnt { get; set; }
		private int LvlEnd { get; set; }
		private int ExtFlg { get; set; }
		private bool _shouldSetEvents = true;
		private int CurLvl { get; set; } = 1;
		private bool AlwCtu = true;
		private bool MstWtch = true;
		private int RewStart;
		public Grid grid;
		public int gameScore;
		public int[][] gameBoard;
		public int[][] previousGameBoard;
		public Dictionary<int, string> numberToColor = new Dictionary<int, string>();
		public int BOARD_SIZE = 4;
		private Random rnd = new Random();
		public double APP_WIDTH = 320; // max til 320


		/// <summary>
		/// The main pagLvlPnte For the game 2048 winthin this page we find the 2048 and all the othr reltive objects  
		/// </summary>
		public Gam2048()
		{
			InitializeComponent();

			_viewModel = new CalbeVik.ViewModel.LoginPageViewModel { VisualElement = this };

			App.ChkDateA = App.SDT.AddSeconds(App.ElpSec);
			App.ChkDateC = App.SDT.AddSeconds(App.ElpSec);
			App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);

			_timer = new System.Timers.Timer();
			_timer.Interval = 1000;
			_shotClock = 20;
			_timer.Enabled = true;
			_timer.Stop();

			var L = App.Lang;
			if (App.Lang == Language.AR)
			{
				HowToPly.Source = "HowToPlayA.png";
			}
			else
			{
				HowToPly.Source = "HowToPlay.png";
			}

			LblLvLMsg.Text = "2048 Game";
			LblLvLTim.Text = "2048 Game";

			LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level + CurLvl.ToString() + " - " + CalbeVik.Resx.Lang.Strings.Reach + " " + LvlEnd.ToString() + " " + CalbeVik.Resx.Lang.Strings.AndWin + " " + LvlPnt.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;

			GetLevelData();

			LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level + CurLvl.ToString() + " - " + CalbeVik.Resx.Lang.Strings.Reach + " " + LvlEnd.ToString() + " " + CalbeVik.Resx.Lang.Strings.AndWin + " " + LvlPnt.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;
			////// Create a Grid of BOARD_SIZE X BOARD_SIZE
			updateGrid();
			new SwipeListener(overlay, this);
			gameBoard = generateBoard();
			previousGameBoard = generateBoard();

			//// Dictionary to map number to a color.
			numberToColor.Add(0, "bbada0");
			numberToColor.Add(2, "eee4da");
			numberToColor.Add(4, "ede0c8");
			numberToColor.Add(8, "f2b179");
			numberToColor.Add(16, "f59563");
			numberToColor.Add(32, "f67c5f");
			numberToColor.Add(64, "f65e3b");
			numberToColor.Add(128, "edcf72");
			numberToColor.Add(256, "edcc61");
			numberToColor.Add(512, "edc850");
			numberToColor.Add(1024, "edc53f");
			numberToColor.Add(2048, "edc22e");
			addNumber(true);
			addNumber(true);
		}



		/////// Implementing the swipe callbacks of SwipeListner class : 
		public void onLeftSwipe(View view)
		{
			left();
		}
		public void onRightSwipe(View view)
		{
			right();
		}
		public void onTopSwipe(View view)
		{
			up();
		}
		public void onBottomSwipe(View view)
		{
			down();
		}
		public void onNothingSwiped(View view)
		{
		}

		/// <summary>
		/// This function gets called when the user starts the new game.
		/// It resets the score to 0 , create a new Grid graphix and increment the board size 
		/// and add two numbers to it to  start the game. 
		/// </summary>
		public async void startNewGame()
		{
			gameScore = 0;
			updateGrid();
			gameBoard = generateBoard();
			previousGameBoard = generateBoard();
			addNumber(true);
			addNumber(true);
		} // startNewGame ends


		/// <summary>
		/// generateBoard() function: Generates a board with BOARD_SIZE X BOARD_SIZE size. This function lis a helper function of startNewGame().
		/// <example>For example if BOARD_SIZE=4 , it generates a board of size 4X4.</example>
		/// If BOARD_SIZE = 5 it generates a board of size 5X5
		/// </summary>
		public int[][] generateBoard()
		{
			//generating a board with BOARD_SIZE size
			int[][] boardArray = new int[this.BOARD_SIZE][];
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				int[] cols = new int[this.BOARD_SIZE];
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					cols[j] = 0;
				}
				boardArray[i] = cols;
			}
			return boardArray;
		} // generateBoard ends 

		/// <summary>
		/// Saves the current state of the game.
		/// In Gameboard we update the scores and after the user swipes in one direction the gameboard gets updtaed.
		/// Used to check if game boaard is stable or not
		/// </summary>
		public void saveBoardState()
		{
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					previousGameBoard[i][j] = gameBoard[i][j];
				}
			}
		}// saveboard state ends

		/// <summary>
		/// This function is used when the addNumber function cannot add any number to the board in the beginning of the game.
		/// And also used to know when its game over for the user. it tells if a number can be added to the board anywhere.
		/// </summary>
		public bool canAdd()
		{
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				//sum() -> sum function calculates the X swipe.
				var sumOfXSwipeAsList = sum(gameBoard[i], false);
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					// if there is any value in the arery that has changed , return true; that means we still have empty space for numbers 
					if (sumOfXSwipeAsList[j] != gameBoard[i][j])
					{
						return true;
					}
				}
			}
			// if there is no space for numbers -> return false 
			return false;
		} // canAdd ends

		/// <summary>
		/// addNumber() function: This function is getting called when a user swipes in any direction,
		/// If any board can be generated then is generates a new number and adds it to the board.
		/// This is the most important function in the game.
		/// </summary>
		public async void addNumber(bool forceAdd = false)
		{
			// getting a  List of all empty tiles
			List<int[]> emptyTiles = new List<int[]>();
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					if (gameBoard[i][j] == 0)
					{
						emptyTiles.Add(new int[] { i, j });
					}
				}
			}

			if (emptyTiles.Count == 0)
			{
				//check if this is  GameOver !!
				var scoreBeforeCheck = gameScore;
				var canAdd1 = canAdd();
				Transpose();
				var canAdd2 = canAdd();
				// the check only simulates merges, so it must not change the score
				gameScore = scoreBeforeCheck;
				// If adding is not possible in none of the orientations(original and the transposed)-> game over
				if (!canAdd1 && !canAdd2)
				{
					Transpose();
					CurLvl = 1;
					LvlEnd = 0;


					await GetLevelData();

					if (await DisplayAlert("GameOver", "Start a new game?", "Yes", "No") == true)
					{
						startNewGame();
					}
				}
				else
				{
					Transpose();
				}
			}
			else
			{
				if (forceAdd || shouldAddNumber())
				{
					int r = rnd.Next(emptyTiles.Count);
					int[] tile = emptyTiles[r];
					int val = rnd.Next(0, 10);
					gameBoard[tile[0]][tile[1]] = val < 8 ? 2 : 4;
					scoreLabel.Text = "Score: " + gameScore.ToString();
					UpdateBoard();
					if (gameScore > LvlEnd)
					{
						EndCurLvl();
					}

				}
			}
		}// addNumber ends 

		/// <summary>
		///  Transpose: transposing the gameBoard.
		///  https://en.wikipedia.org/wiki/Transpose
		///  This  function sums the columns.
		/// </summary>
		public int[][] Transpose()
		{
			//Initialize empty board 
			int[][] backDictionary = new int[this.BOARD_SIZE][];

			for (int i = 0; i < BOARD_SIZE; i++)
			{
				backDictionary[i] = new int[this.BOARD_SIZE];
			}

			// saving gameboard data in backDictionary
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					backDictionary[i][j] = gameBoard[i][j];
				}
			}

			//transpose the array
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					gameBoard[i][j] = backDictionary[j][i];
				}
			}
			return backDictionary;
		} // transpose ends



		/// <summary>
		/// This function is a helper for the up and down function.
		/// It calculates the summary of vertical swipes.
		/// arr: The tiles in the  column of a given index .
		/// reverse: A boolean for reversing when the user swipes the opposite direction
		/// Because we are suming the values vertically, the summed values are saved in gameBoard not return to a temporary board.
		/// Summing means adding the two same digits and increase the current score by the addition value.
		/// </summary>
		public int[] sum(int[] arr, bool reverse)
		{
			var oldSize = arr.Length;
			// Eliminating Zero-holes: 
			var afterZeroRemoval = arr.Where(val => val != 0).ToArray();
			var appliedSum = new List<int>();

			if (reverse)
			{
				//reverse the array.
				for (int i = 0; i < afterZeroRemoval.Length / 2; i++)
				{
					var data = afterZeroRemoval[i];
					afterZeroRemoval[i] = afterZeroRemoval[afterZeroRemoval.Length - i - 1];
					afterZeroRemoval[afterZeroRemoval.Length - i - 1] = data;
				}
			}

			for (int i = 0; i < afterZeroRemoval.Length; i++)
			{
				if (i == afterZeroRemoval.Length - 1)
				{
					appliedSum.Add(afterZeroRemoval[i]);
					break;
				}
				else if (afterZeroRemoval[i] == afterZeroRemoval[i + 1])
				{
					// add to score 
					gameScore += 2 * afterZeroRemoval[i];
					appliedSum.Add(2 * afterZeroRemoval[i]);
					i++;
				}
				else
				{
					appliedSum.Add(afterZeroRemoval[i]);
				}
			}
			var missingValues = oldSize - appliedSum.Count();
			for (int i = 0; i < missingValues; i++)
			{
				appliedSum.Add(0);
			}

			if (reverse)
			{
				appliedSum.Reverse();
			}
			return appliedSum.ToArray();
		}// sum ends 

		/// <summary>
		/// down function: 
		/// Summing when the gesture is down.
		/// Calls the sum with reverse = true.
		/// Reverse is true, because the board is displayed with 0 in the beginning so , when it sums using suggested algorithm it brings
		/// 0 to the end. When the user swipes down it should be the opposite.
		/// Transposing twice is to get the array to its original form.
		/// Several changes in game board.
		/// </summary>
		public void down()
		{
			saveBoardState();
			Transpose();

			for (int i = 0; i < BOARD_SIZE; i++)
			{
				gameBoard[i] = sum(gameBoard[i], true);
			}

			Transpose();
			addNumber(false);
		}// down ends

		/// <summary>
		/// up function:
		/// Summing when the user swipes up.
		/// Reverse is false because the board is already in a format to sum from start to end.
		/// It saves the current state of the board by previousBoard.
		/// After performing necessary summing it adds a number which could be 2 or 4.
		/// </summary>
		public void up()
		{
			saveBoardState();
			Transpose();

			for (int i = 0; i < BOARD_SIZE; i++)
			{
				gameBoard[i] = sum(gameBoard[i], false);
			}

			Transpose();
			addNumber(false);
		}// end up

		/// <summary>
		/// left function:
		/// Summing horizontally when the user swipes left or right.
		/// </summary>
		public void left()
		{
			saveBoardState();

			for (int i = 0; i < BOARD_SIZE; i++)
			{
				gameBoard[i] = sum(gameBoard[i], false);
			}

			addNumber(false);
		}// end left

		/// <summary>
		/// right function:
		/// Summing horizontally in reverse when the user swipes right.
		/// </summary>
		public void right()
		{
			saveBoardState();

			for (int i = 0; i < BOARD_SIZE; i++)
			{
				gameBoard[i] = sum(gameBoard[i], true);
			}

			addNumber(false);
		}// end right

		/// <summary>
		/// Don't add number if there is no change on the board.
		/// So I save the state of the game and check if the current state is same as the previous state or not
		/// </summary>
		public bool shouldAddNumber()
		{
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					if (previousGameBoard[i][j] != gameBoard[i][j])
					{
						return true;
					}
				}
			}
			return false;
		}// shouldAddNumber ends

		/// <summary>
		/// Adjusting the size of the text according to the size of the board. This is done so that so large texts won't come out of button space.

		/// </summary>
		public int getTileFontSize()
		{
			// helper for adjusting the tile sizes.
			switch (this.BOARD_SIZE)
			{
				case 5:
					return 25;
				case 6:
					return 18;
				case 7:
					return 20;
				case 8:
					return 15;
				default:
					return 25;
			}
		}// getTilefontsizeends


		/// <summary>
		/// To change the color of a tile after each numbe update
		/// </summary>
		public void UpdateBoard()
		{
			// helper function
			grid.Children.Clear();
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				for (int j = 0; j < BOARD_SIZE; j++)
				{
					Button button = new Button
					{
						Text = this.gameBoard[i][j] == 0 ? "" : gameBoard[i][j].ToString(),
						FontSize = getTileFontSize(),
						BackgroundColor = Color.FromHex(numberToColor.ContainsKey(gameBoard[i][j]) ? numberToColor[gameBoard[i][j]] : numberToColor[2048])
					};
					button.SetValue(Grid.RowProperty, i);
					button.SetValue(Grid.ColumnProperty, j);
					grid.Children.Add(button);
				}
			}
		}// updateboard ends

		/// <summary>
		/// Starts a new game with its board size.
		///  Triggered when the clicks on start a new game.
		/// </summary>
		public async void newGameClicked(object sender, EventArgs args)
		{

			String boardSizeChosen = await this.chooseBoardSize(); // get the showed message on the screen

			// change the value of the boardsize accordingly

			bool flag = false;

			switch (boardSizeChosen)
			{
				case "3x3":
					this.BOARD_SIZE = 3;
					flag = true;
					break;
				case "4x4":
					this.BOARD_SIZE = 4;
					flag = true;
					break;
				case "5x5":
					this.BOARD_SIZE = 5;
					flag = true;
					break;
				case "6x6":
					this.BOARD_SIZE = 6;
					flag = true;
					break;
				case "7x7":
					this.BOARD_SIZE = 7;
					flag = true;
					break;
				case "8x8":
					this.BOARD_SIZE = 8;
					flag = true;
					break;

				default:
					//invalid case
					System.Console.WriteLine("Default case");
					break;
			}

			// if the case chosen is valid
			if (flag)
			{
				this.startNewGame();
			}

		}
		public async Task<String> chooseBoardSize()
		{
			return await DisplayActionSheet("Choose board size", null, null, "3x3", "4x4", "5x5", "6x6", "7x7", "8x8");
		}

		
		/// <summary>
		/// A new grid creation is done every time the board size is altered.
		/// </summary>
		public void updateGrid()
		{
			mainLayout.Children.Clear();

			grid = new Grid();
			for (int i = 0; i < BOARD_SIZE; i++)
			{
				// Add Rows
				grid.RowDefinitions.Add(new RowDefinition { Height = APP_WIDTH / BOARD_SIZE });
			}
			for (int j = 0; j < BOARD_SIZE; j++)
			{
				// Add Columns
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			}

			mainLayout.Children.Add(grid);
			
		}


		protected override bool OnBackButtonPressed()
		{
			_shouldSetEvents = true;
			_timer.Enabled = false; // needed for timer removal
			_timer.Dispose(); // needed for timer removal
			DisableEvents();

			(Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
			return true;
		}

		protected override async void OnAppearing()
		{

			App.PopMsg = -5;
			await PopupNavigation.Instance.PushAsync(new PopupView(), true);

			LblUsrPnt.Text = App.CurUsr.GamPnt.ToString();
			LblUsrPntLbl.Text = CalbeVik.Resx.Lang.Strings.Points;

			LblUsrCin.Text = App.CurUsr.GamCin.ToString();
			LblUsrCinLbl.Text = CalbeVik.Resx.Lang.Strings.Coin;

			LblUsrScr.Text = App.CurUsr.GamScr.ToString();
			LblUsrScrLbl.Text = CalbeVik.Resx.Lang.Strings.Score;
			var fbH = new Helpers.FirebaseHelper();


			base.OnAppearing();

			if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
			{
				LoadReward_OnClicked(null, null);
			}

			if (!CrossMTAdmob.Current.IsInterstitialLoaded())
			{
				LoadInterstitial_OnClicked(null, null);

			}

			if (_shouldSetEvents)
			{
				SetEvents();

				if (App.GamSrt == true)
				{
					App.GamSrt = false;
					CurLvl = 1;
					LvlEnd = 0;
					

					await GetLevelData();
				}

			}

			if (PopupNavigation.Instance.PopupStack.Count > 0)
			{
				await PopupNavigation.Instance.PopAsync(true);
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (App.MnuClk == true)
			{
				DisableEvents();
				_shouldSetEvents = true;
				App.MnuClk = false;

			}
		}

		async void EndCurLvl()
		{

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
			ErnScr = ErnScr + LvlPnt;
			PayCoinUsed = 0;

			LblLvLTim.Text = CalbeVik.Resx.Lang.Strings.Level + " " + CurLvl.ToString() + " " + CalbeVik.Resx.Lang.Strings.Accomplished;
			AnsResImg.IsVisible = false;
			LblMsg.IsVisible = true;
			FFLblMsg.IsVisible = true;
			LblMsg.Text = CalbeVik.Resx.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;
			LblMsg.TextColor = Color.FromHex("#7030A0");

			await GotoNextLvl();
		}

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
			if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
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

			LvlEnd = LvlEnd + (CurLvl * ScrDbl);


			return true;
		}

		private async Task<bool> DummyWait()
		{
			await Task.Delay(1000);
			return true;
		}


		private void OnTapSoon(object sender, EventArgs args)
		{
			App.PopMsg = 1;
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupView(), true);
		}

		private async void BtnExt(object sender, EventArgs e)
		{
			ExtFlg = 1;
			CurLvl = 1;
			LvlEnd = 0;
			ErnScr = 0;
			DisableEvents();
			(Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };

		}

		private async void BtnNxtclk(object sender, EventArgs e)
		{
			var ernbox = 0;
			ResltStk.IsVisible = false;
			CurLvl = CurLvl + 1;

			await GetLevelData();


			LblLvLMsg.Text = CalbeVik.Resx.Lang.Strings.Level + CurLvl.ToString() + " - " + CalbeVik.Resx.Lang.Strings.Reach + " " + LvlEnd.ToString() + " " + CalbeVik.Resx.Lang.Strings.AndWin + " " + LvlPnt.ToString() + " " + CalbeVik.Resx.Lang.Strings.Points;

			if (AlwCtu == false)
			{
				ExtFlg = 2; // Time has elapsed so exit to command page
			}
			else
			{
				ExtFlg = 0; // Load next level with remining time

				var NRO = 1;
				if (RewStart == 3)
				{
					ErnScr = ErnScr * 2; // Earned in Reward 
					NRO = 2;
				}
				if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
				{
					LoadReward_OnClicked(sender, e);
				}
				RewStart = 0;
				if (MstWtch == true)
				{
					// Earned Box 
					AlwCtu = true;
					if (App.Lang == Language.AR)
					{
						BtnNxt.Source = "B_NextA.png";
					}
					else
					{
						BtnNxt.Source = "B_Next.png";
					}
					App.CurUsr.GamPnt = App.CurUsr.GamPnt + ErnScr; // Move all the game point to user points
					App.CurUsr.GamPntErn = App.CurUsr.GamPntErn + ErnScr;  // Earned Points

					App.CUL.GamPntL = App.CUL.GamPntL + ErnScr;

					if (App.CurUsr.GamPnt - App.CurUsr.GamPntUsd >= App.CurApp.CinBoxPrc)  // Convert points to coin
					{
						App.CurUsr.GamPntUsd = App.CurUsr.GamPntUsd + App.CurApp.CinBoxPrc;
						App.CurUsr.GamScr = App.CurUsr.GamScr + 1;
						ernbox = 1;
					}


					var timeDiff = (App.SDT.AddSeconds(App.ElpSec) - App.ChkDateP).TotalSeconds;
					App.ChkDateP = App.SDT.AddSeconds(App.ElpSec);


					NewErnScr = ErnScr;
					App.TotErnPnt = App.TotErnPnt + ErnScr;
					ErnScr = 0;

					if (App.TotErnPnt > App.CurApp.ErnPntHr)
					{
						LogTimeLmt();
					}

					App.CurUsr.WtcAdsP = App.CurUsr.WtcAdsP + NRO;
					App.CurUsr.WAG05 = App.CurUsr.WAG05 + NRO;

					App.CUL.WtcAdsPL = App.CUL.WtcAdsPL + NRO;

					AnsResImg.IsVisible = false;

					var fb = new CalbeVik.Helpers.FirebaseHelper();
					if (await fb.UpdateUserGamPntCin(App.UID))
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
				App.PopMsg = -4; // Message displayed on pop page when ernbox Gift box number link to Marketing program.
				App.PopImg = "CoinBox.png";
				await PopupNavigation.Instance.PushAsync(new PopupView(), true);
				await DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, "You Won new Gift Box", CalbeVik.Resx.Lang.Strings.OK);
				if (PopupNavigation.Instance.PopupStack.Count > 0)
				{
					await PopupNavigation.Instance.PopAsync(true);
				}

			}

			if (ExtFlg == 0)
			{
				GamBtnStk.IsVisible = true;
				ResltStk.IsVisible = false;
			}
			else
			{
				CurLvl = 1;
				LvlEnd = 0;
				ErnScr = 0;
				(Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
			}
		}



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


		private async void LogTime(string fldnam)
		{
			var fb = new CalbeVik.Helpers.FirebaseHelper();
			var l = App.CurUsr.LstRwd.ToString();
			await fb.UpdateUser(App.UID, fldnam, l);
		}

		private async void LogTimeLmt()
		{
			var fb = new CalbeVik.Helpers.FirebaseHelper();
			App.CurUsr.LstRwd = (App.SDT.AddSeconds(App.ElpSec)).AddHours(1);
			var l = App.CurUsr.LstRwd.ToString();
			if (await fb.UpdateUser(App.UID, "LstRwd", l))
			{
				App.TotErnPnt = 0;
			}
		}

		private void SetEvents()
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

				/// Interstitial
				CrossMTAdmob.Current.OnInterstitialLoaded += Current_OnInterstitialLoaded;
				CrossMTAdmob.Current.OnInterstitialOpened += Current_OnInterstitialOpened;
				CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
			}
		}

		private void DisableEvents()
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

			/// Interstitial
			CrossMTAdmob.Current.OnInterstitialLoaded -= Current_OnInterstitialLoaded;
			CrossMTAdmob.Current.OnInterstitialOpened -= Current_OnInterstitialOpened;
			CrossMTAdmob.Current.OnInterstitialClosed -= Current_OnInterstitialClosed;

		}


		/// <summary>
		///  Ad Events When user close ad user is moved to next lvl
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
		///  Ad Events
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

		private void Current_OnRewardedVideoAdFailedToLoad(object sender, MTEventArgs e)
		{

		}

		private void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
		{
			ResltStk.IsVisible = false;
			BtnNxtclk(null, null);
		}

		private async void Current_OnRewarded(object sender, MTEventArgs e)
		{
			RewStart = 3;
			ResltStk.IsVisible = false;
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

		private void LoadReward_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.LoadRewardedVideo(App.AdmobRwd);
		}

		private void ShowReward_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.ShowRewardedVideo();
		}

		private void LoadInterstitial_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.LoadInterstitial(App.AdmobInt);
		}

		private void ShowInterstitial_OnClicked(object sender, EventArgs e)
		{
			CrossMTAdmob.Current.ShowInterstitial();
		}

		private void NextPage(object sender, EventArgs e)
		{
			DisableEvents();
		    
		}

		private void OnAdClick(object sender, EventArgs args)
		{
			CrossMTAdmob.Current.ShowRewardedVideo();

		}

		private async void HowToPlyClk(object sender, EventArgs args)
		{
			string HstDs = "-Game 2048.";
			if (App.Lang == Language.AR)
			{
				HstDs = "-Game 2048.";
			}

			
			DisplayAlert(CalbeVik.Resx.Lang.Strings.Information, HstDs, CalbeVik.Resx.Lang.Strings.OK);
		}

	

	}
}
