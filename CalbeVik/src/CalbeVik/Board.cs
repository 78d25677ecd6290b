using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace CalbeVik
{
    // The bomb-sweeper board: a grid of tiles. One tap flags or unflags a tile, a double tap opens it; the first
    // opening is always safe; opening a bomb loses, opening every other tile wins.
    public class Board : Grid
    {
        enum TileStatus { Hidden, Flagged, Exposed }

        class Tile : ContentView
        {
            public int Row, Col, Near;
            public bool IsBug, Marked;
            public TileStatus Status;
            public readonly Label Face = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

            public override string ToString() => Marked && Status == TileStatus.Hidden ? "?"
                : Status == TileStatus.Flagged ? "F" : Status == TileStatus.Hidden ? "." : IsBug ? "*" : Near == 0 ? " " : Near.ToString();
        }

        Tile[,] tiles = new Tile[0, 0];
        bool bugsPlaced;
        DateTime startTime;

        public event EventHandler GameStarted;
        public event EventHandler<bool> GameEnded;
        public event Action<bool, DateTime, DateTime> gameOver;
        public event Action<int> foundMine;
        public event Action<int> rescueMine;

        public bool isGameOn { get; set; }
        public double CellWidth { get; set; }
        public double CellHeight { get; set; }

        public int BugCount { get => Get<int>(); set => Set(value); }
        public int FlaggedTileCount { get => Get<int>(); private set => Set(value); }

        // The bug tile the teaching shows (an index into DataStore.BugSweeperBugTileList).
        public int currentPoint
        {
            get => Get<int>();
            set { Set(value); if (DataStore.GameMode == GameMode.Teaching) RedrawView(); }
        }

        public Board()
        {
            RowSpacing = ColumnSpacing = 1;
        }

        // A new round of the level: App.Gam_ROWS x App.Gam_COLS tiles hiding App.Gam_BUGS bugs.
        public void NewGameInitialize()
        {
            DataStore.GameMode = GameMode.Normal;
            BugCount = App.Gam_BUGS;
            resetBoard();
            createBoard();
        }

        public void resetBoard()
        {
            Children.Clear();
            tiles = new Tile[0, 0];
            FlaggedTileCount = 0;
            isGameOn = false;
        }

        // Tiles of the level's size; BugCount bugs go in at the first opening.
        public void createBoard()
        {
            Build(Math.Max(1, App.Gam_ROWS), Math.Max(1, App.Gam_COLS));
            bugsPlaced = false;
            isGameOn = true;
        }

        // The board the DataStore describes: its matrix and bug tiles; while teaching, the current bug is marked.
        public void RedrawView()
        {
            var tall = DataStore.BugSweeperTall;
            if (tall == null) return;
            var bugs = DataStore.BugSweeperBugTileList ?? new List<int[]>();
            Build(tall.GetLength(0), tall.GetLength(1));
            foreach (var b in bugs) tiles[b[1], b[2]].IsBug = true;
            CountNear();
            bugsPlaced = true;
            BugCount = bugs.Count;
            DataStore.board_area = tall.Length;
            DataStore.board_water = tall.Cast<int>().Count(v => v == 0);
            if (DataStore.GameMode == GameMode.Teaching && bugs.Count > 0)
            {
                var b = bugs[((currentPoint % bugs.Count) + bugs.Count) % bugs.Count];
                tiles[b[1], b[2]].Marked = true;
            }
            Refresh();
            isGameOn = DataStore.GameMode != GameMode.Completed;
        }

        void Build(int rows, int cols)
        {
            Children.Clear();
            RowDefinitions = new RowDefinitionCollection();
            ColumnDefinitions = new ColumnDefinitionCollection();
            for (int r = 0; r < rows; r++) RowDefinitions.Add(new RowDefinition());
            for (int c = 0; c < cols; c++) ColumnDefinitions.Add(new ColumnDefinition());
            tiles = new Tile[rows, cols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    var tile = new Tile { Row = r, Col = c };
                    tile.Content = tile.Face;
                    var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                    tap.Tapped += (s, e) => Flag(tile);
                    var doubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
                    doubleTap.Tapped += (s, e) => Open(tile);
                    tile.GestureRecognizers.Add(tap);
                    tile.GestureRecognizers.Add(doubleTap);
                    tiles[r, c] = tile;
                    Children.Add(tile, c, r);
                }
            FlaggedTileCount = 0;
            Refresh();
        }

        IEnumerable<Tile> All => tiles.Cast<Tile>();

        IEnumerable<Tile> Around(Tile t)
        {
            for (int r = t.Row - 1; r <= t.Row + 1; r++)
                for (int c = t.Col - 1; c <= t.Col + 1; c++)
                    if (r >= 0 && c >= 0 && r < tiles.GetLength(0) && c < tiles.GetLength(1) && (r != t.Row || c != t.Col))
                        yield return tiles[r, c];
        }

        void CountNear()
        {
            foreach (var t in All) t.Near = Around(t).Count(n => n.IsBug);
        }

        void Refresh()
        {
            foreach (var t in All) t.Face.Text = t.ToString();
        }

        void Flag(Tile tile)
        {
            if (!isGameOn || tile.Status == TileStatus.Exposed) return;
            tile.Status = tile.Status == TileStatus.Flagged ? TileStatus.Hidden : TileStatus.Flagged;
            FlaggedTileCount = All.Count(t => t.Status == TileStatus.Flagged);
            Refresh();
            if (tile.Status == TileStatus.Flagged) foundMine?.Invoke(FlaggedTileCount);
            else rescueMine?.Invoke(FlaggedTileCount);
        }

        void Open(Tile tile)
        {
            if (!isGameOn || tile.Status != TileStatus.Hidden) return;
            if (!bugsPlaced)
            {
                var free = All.Where(t => t != tile).OrderBy(t => Guid.NewGuid()).Take(Math.Min(BugCount, tiles.Length - 1));
                foreach (var t in free) t.IsBug = true;
                CountNear();
                bugsPlaced = true;
                startTime = DateTime.Now;
                GameStarted?.Invoke(this, EventArgs.Empty);
            }
            if (tile.IsBug)
            {
                foreach (var t in All.Where(t => t.IsBug)) t.Status = TileStatus.Exposed;
                End(false);
                return;
            }
            Expose(tile);
            FlaggedTileCount = All.Count(t => t.Status == TileStatus.Flagged);
            if (All.All(t => t.IsBug || t.Status == TileStatus.Exposed)) End(true);
            else Refresh();
        }

        // Opens the tile, and around it while it touches no bug.
        void Expose(Tile tile)
        {
            var todo = new Stack<Tile>(new[] { tile });
            while (todo.Count > 0)
            {
                var t = todo.Pop();
                if (t.Status == TileStatus.Exposed || t.IsBug) continue;
                t.Status = TileStatus.Exposed;
                DataStore.BugSweeperRequestOpenTile++;
                DataStore.BugSweeperRequestOpenTileCincy++;
                if (t.Near == 0) foreach (var n in Around(t)) todo.Push(n);
            }
        }

        void End(bool won)
        {
            isGameOn = false;
            Refresh();
            GameEnded?.Invoke(this, won);
            gameOver?.Invoke(won, startTime, DateTime.Now);
        }

        public override string ToString()
        {
            var sb = new StringBuilder("   " + string.Concat(Enumerable.Range(0, tiles.GetLength(1)).Select(c => " " + c)));
            for (int r = 0; r < tiles.GetLength(0); r++)
                sb.Append("\n" + r.ToString().PadLeft(2) + " " + string.Concat(Enumerable.Range(0, tiles.GetLength(1)).Select(c => " " + tiles[r, c])));
            return sb.ToString();
        }
    }
}
