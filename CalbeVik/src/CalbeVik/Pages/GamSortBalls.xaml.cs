using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamSortBalls : GamBase
    {
        static readonly string[] Clr = { "R", "G", "B", "Y", "P", "O" };
        const int TubeSize = 3;
        readonly Random rnd = new Random();
        List<List<string>> tubes = new List<List<string>>();
        int selected = -1;

        public GamSortBalls()
        {
            InitializeComponent();
            InitGame();
        }

        protected override string HowToPlyText =>
            "-Tap a tube to take its top ball, then tap the tube to put it in.\n-A ball goes only onto a ball of its colour or into an empty tube.\n-Sort each colour into a tube of its own before the time is out.";

        protected override void CountLevel(int count) => App.CurUsr.WAG01 += count;

        // Level n: n + 1 colours of three balls, mixed over as many tubes, and one empty tube; dealt again until it can be sorted.
        protected override void CreateDummyGrids()
        {
            int colours = Math.Min(CurLvl + 1, Clr.Length);
            do
            {
                var balls = Enumerable.Range(0, colours).SelectMany(c => Enumerable.Repeat(Clr[c], TubeSize)).OrderBy(b => rnd.Next()).ToList();
                tubes = Enumerable.Range(0, colours + 1).Select(t => balls.Skip(t * TubeSize).Take(TubeSize).ToList()).ToList();
            } while (Sorted() || !CanSort());
            selected = -1;
            LblLvLMsg.Text = Resx.Lang.Strings.Level + CurLvl + " - Sort " + colours + " colours " + Resx.Lang.Strings.AndWin + " " + LvlPnt + " " + Resx.Lang.Strings.Points;
            Draw();
            StartClock(30 + 15 * colours);
        }

        void Draw()
        {
            GameGrid.Children.Clear();
            GameGrid.ColumnDefinitions = new ColumnDefinitionCollection();
            for (int t = 0; t < tubes.Count; t++)
            {
                GameGrid.ColumnDefinitions.Add(new ColumnDefinition());
                var tube = new Button
                {
                    Text = tubes[t].Count == 0 ? "-" : string.Join(" ", tubes[t]),
                    CommandParameter = t,
                    BackgroundColor = t == selected ? Color.FromHex("#FFC000") : Color.Transparent,
                    TextColor = Color.FromHex("#7030A0"),
                    HeightRequest = 160
                };
                tube.Clicked += TubeClk;
                GameGrid.Children.Add(tube, t, 0);
            }
            LblSel.Text = selected < 0 ? "" : "Tube " + (selected + 1) + " taken";
        }

        bool CanMove(int from, int to) =>
            tubes[from].Count > 0 && tubes[to].Count < TubeSize && (tubes[to].Count == 0 || tubes[to].Last() == tubes[from].Last());

        // A search over the moves CanMove allows from the deal (the tubes it reaches are few): can it be sorted?
        bool CanSort()
        {
            var deal = tubes;
            var seen = new HashSet<string>();
            var todo = new Stack<List<List<string>>>(new[] { deal });
            bool found = false;
            while (!found && todo.Count > 0)
            {
                tubes = todo.Pop();
                if (!seen.Add(string.Join("|", tubes.Select(t => string.Concat(t))))) continue;
                found = Sorted();
                for (int from = 0; from < tubes.Count; from++)
                    for (int to = 0; to < tubes.Count; to++)
                        if (from != to && CanMove(from, to))
                        {
                            var next = tubes.Select(t => t.ToList()).ToList();
                            next[to].Add(next[from].Last());
                            next[from].RemoveAt(next[from].Count - 1);
                            todo.Push(next);
                        }
            }
            tubes = deal;
            return found;
        }

        bool Sorted() => tubes.All(t => t.Count == 0 || (t.Count == TubeSize && t.All(b => b == t[0])));

        void TubeClk(object sender, EventArgs e)
        {
            int t = (int)((Button)sender).CommandParameter;
            if (selected < 0)
                selected = tubes[t].Count > 0 ? t : -1;
            else
            {
                if (t != selected && CanMove(selected, t))
                {
                    tubes[t].Add(tubes[selected].Last());
                    tubes[selected].RemoveAt(tubes[selected].Count - 1);
                }
                selected = -1;
            }
            Draw();
            if (Sorted()) LevelWon();
        }
    }
}
