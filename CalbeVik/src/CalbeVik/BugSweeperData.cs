using System;
using System.Collections.Generic;
using Plugin.Settings;
using Xamarin.Forms;

namespace CalbeVik
{
    public enum GameMode { Teaching, Normal, Completed }

    // The state of the bomb-sweeper board that the teaching and the board share.
    public static class DataStore
    {
        public static GameMode GameMode { get; set; } = GameMode.Normal;
        public static string BugSweeperRawDiff { get; set; } = "0";
        public static int[,] BugSweeperTall { get; set; }
        public static List<int[]> BugSweeperBugTileList { get; set; }
        public static int BugSweeperRequestOpenTile { get; set; }
        public static int BugSweeperRequestOpenTileCincy { get; set; }
        public static int FlagCount { get; set; }
        public static int board_area { get; set; }
        public static int board_water { get; set; }
        public static int CoinCount { get; set; }
        public static int PointCount { get; set; }
        public static int Score { get; set; }
        public static int Coin_gain { get; set; }
        public static int point_Gain { get; set; }
        public static int ConsolationCoinCount { get; set; }
        public static string Instruction { get; set; } =
            "Tap a tile once to flag a bomb, tap it twice to open it. The numbers tell how many bombs touch a tile. Open every tile that has no bomb.";
    }

    // The bombs and the tiles of a difficulty (0 easy, 1 medium, 2 hard) on the 8 x 8 board.
    public class BugSweeperDiff
    {
        public int BugCount { get; }
        public int TileCount { get; }

        public BugSweeperDiff(int difficulty)
        {
            BugCount = 3 + 2 * Math.Max(0, Math.Min(difficulty, 2));
            TileCount = 64;
        }
    }

    public static class StringExtensions
    {
        public static int ToInt(this string s) => int.TryParse(s, out var n) ? n : 0;
    }

    // The player's round results of the timed bomb-sweeper, and its statistics kept in the settings.
    public static class UserAppData
    {
        public static int roundPts;
        public static int roundCoins;
        public static double RoundTiming;
        public static double RoundErr;
        public static double RepAccmltr = 1;

        public static string GetVictoryStatus(string key) => CrossSettings.Current.GetValueOrDefault("BS_" + key, "0");
        public static void UpdateVictoryStatus(string key, string value) => CrossSettings.Current.AddOrUpdateValue("BS_" + key, value);
        public static void SetCoin(double coins) => roundCoins = (int)Math.Round(coins);
        public static void SetPoints(double points) => roundPts = (int)Math.Round(points);
        public static void Develope(string pageName) => UpdateVictoryStatus("Page", pageName);

        public static async void CallLeaderBdPage(object sender, EventArgs e) =>
            await Application.Current.MainPage.DisplayAlert("BombSweeper", "Victories: " + GetVictoryStatus("VictoryCount") +
                "\nRound points: " + roundPts + "\nRound coins: " + roundCoins, "OK");
    }

    // The round timer of the timed bomb-sweeper: it counts up every TimeInterval until TimeMax or RepeatCount.
    public class GameTimer
    {
        DateTime started;
        bool running;
        int repeats, round;

        public TimeSpan TimeSpan { get; set; }
        public TimeSpan TimeMax { get; set; }
        public TimeSpan TimeInterval { get; set; } = TimeSpan.FromSeconds(1);
        public string TimeFormat { get; set; }
        public int RepeatCount { get; set; }
        public TimeSpan TotalElapsedTime => running ? DateTime.Now - started : TimeSpan;
        public TimeSpan Duration => TimeMax;
        public event EventHandler RepeatedActionPerformed;

        public void TimeStart()
        {
            started = DateTime.Now;
            running = true;
            repeats = 0;
            int mine = ++round;
            Device.StartTimer(TimeInterval, () =>
            {
                if (!running || mine != round) return false;
                TimeSpan = DateTime.Now - started;
                RepeatedActionPerformed?.Invoke(this, EventArgs.Empty);
                return ++repeats < RepeatCount && TimeSpan < TimeMax;
            });
        }

        public void TimeStop()
        {
            if (running) TimeSpan = DateTime.Now - started;
            running = false;
        }
    }
}
