using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamMatchCards : GamBase
    {
        const int Cols = 4;
        readonly Random rnd = new Random();
        List<string> cards = new List<string>();
        bool[] open = new bool[0], found = new bool[0];
        int first = -1;
        bool turning;

        public GamMatchCards()
        {
            InitializeComponent();
            InitGame();
        }

        protected override string HowToPlyText =>
            "-Turn two cards at a time.\n-Two cards that match stay open; two that don't turn back.\n-Find all the pairs before the time is out.";

        protected override void CountLevel(int count) => App.CurUsr.WAG03 += count;

        // Level n: n + 2 pairs (at most 8), face down in rows of four.
        protected override void CreateDummyGrids()
        {
            int pairs = Math.Min(CurLvl + 2, 8);
            cards = Enumerable.Range(0, pairs).SelectMany(p => new[] { ((char)('A' + p)).ToString(), ((char)('A' + p)).ToString() })
                .OrderBy(c => rnd.Next()).ToList();
            open = new bool[cards.Count];
            found = new bool[cards.Count];
            first = -1;
            turning = false;
            LblLvLMsg.Text = Resx.Lang.Strings.Level + CurLvl + " - Find " + pairs + " pairs " + Resx.Lang.Strings.AndWin + " " + LvlPnt + " " + Resx.Lang.Strings.Points;
            Draw();
            StartClock(20 + 10 * pairs);
        }

        void Draw()
        {
            GameGrid.Children.Clear();
            for (int i = 0; i < cards.Count; i++)
            {
                var card = new Button
                {
                    Text = open[i] || found[i] ? cards[i] : "?",
                    CommandParameter = i,
                    BackgroundColor = found[i] ? Color.FromHex("#FFC000") : Color.FromHex("#7030A0"),
                    TextColor = Color.White,
                    HeightRequest = 70
                };
                card.Clicked += CardClk;
                GameGrid.Children.Add(card, i % Cols, i / Cols);
            }
        }

        async void CardClk(object sender, EventArgs e)
        {
            int i = (int)((Button)sender).CommandParameter;
            if (turning || open[i] || found[i]) return;
            open[i] = true;
            if (first < 0)
            {
                first = i;
                Draw();
                return;
            }
            int a = first;
            first = -1;
            if (cards[a] == cards[i])
            {
                found[a] = found[i] = true;
                Draw();
                if (found.All(f => f)) LevelWon();
                return;
            }
            Draw();
            turning = true;
            await Task.Delay(1000);
            open[a] = open[i] = false;
            turning = false;
            Draw();
        }
    }
}
