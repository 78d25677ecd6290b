using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CalbeVik.Tests
{
    // The hub's games GamSortBalls (tile 1), GamSlotMch (tile 2, the Lucky Minute), GamMatchCards (tile 3), HowToWin (tile 9).
    public class HubGamesTests : GameTest
    {
        string tile = "Gm1Img";
        protected override string Tile => tile;

        static List<List<string>> Tubes(string screen) =>
            Regex.Matches(screen, @"\[0,\d\] Button: \[(.*)\]").Select(m => m.Groups[1].Value == "-" ? new List<string>()
                : m.Groups[1].Value.Split(' ').ToList()).ToList();

        static bool Fits(List<List<string>> t, int a, int b) => a != b && t[a].Count > 0 && t[b].Count < 3 && (t[b].Count == 0 || t[b].Last() == t[a].Last());

        // The shortest way to sort the tubes.
        static List<(int, int)> Solve(List<List<string>> start)
        {
            string Key(List<List<string>> t) => string.Join("|", t.Select(x => string.Concat(x)));
            var seen = new HashSet<string> { Key(start) };
            var todo = new Queue<(List<List<string>>, List<(int, int)>)>(new[] { (start, new List<(int, int)>()) });
            while (todo.Count > 0)
            {
                var (t, path) = todo.Dequeue();
                if (t.All(x => x.Count == 0 || (x.Count == 3 && x.All(b => b == x[0])))) return path;
                for (int a = 0; a < t.Count; a++)
                    for (int b = 0; b < t.Count; b++)
                        if (Fits(t, a, b))
                        {
                            var n = t.Select(x => x.ToList()).ToList();
                            n[b].Add(n[a].Last());
                            n[a].RemoveAt(n[a].Count - 1);
                            if (seen.Add(Key(n))) todo.Enqueue((n, path.Append((a, b)).ToList()));
                        }
            }
            return null;
        }

        // Sorts the deal on the screen; answers the last screen.
        string Sort(string screen)
        {
            var moves = Solve(Tubes(screen));
            Assert.NotNull(moves);
            foreach (var (a, b) in moves)
            {
                Do($"tap GameGrid 0,{a}");
                screen = Do($"tap GameGrid 0,{b}");
            }
            return screen;
        }

        [Fact]
        public void SortedBallsWinTheLevelAndItsPointsAreSaved()
        {
            Assert.Contains("You earned 2 Points", Sort(OpenGame()));
            Do("tap BtnNxt");
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG01"]);
            // Every deal can be sorted: many fresh deals of levels 1 to 3.
            for (int round = 0; round < 20; round++)
            {
                Sort(Do("show"));
                var screen = Do("tap BtnNxt");
                Assert.Contains("Sort 4 colours", screen);
                Assert.NotNull(Solve(Tubes(screen)));
                Do("back");
                Sort(Do("tap " + tile));
                Do("tap BtnNxt");
            }
        }

        [Fact]
        public void ABallGoesOnlyOntoItsColourOrAnEmptyTube()
        {
            var tubes = Tubes(OpenGame());
            Do("tap GameGrid 0,0");
            var moved = Tubes(Do($"tap GameGrid 0,{tubes.Count - 1}"));
            Assert.Equal(2, moved[0].Count);
            Assert.Equal(tubes[0].Last(), moved[tubes.Count - 1].Single());
            // Plays on until a ball faces a tube with room whose top is another colour; that move is refused.
            for (int step = 0; step < 20; step++)
            {
                var pair = (from a in Enumerable.Range(0, moved.Count) from b in Enumerable.Range(0, moved.Count)
                            where a != b && moved[a].Count > 0 && moved[b].Count is > 0 and < 3 && moved[b].Last() != moved[a].Last()
                            select (a, b)).FirstOrDefault((-1, -1));
                if (pair.Item1 >= 0)
                {
                    Do($"tap GameGrid 0,{pair.Item1}");
                    Assert.Equal(moved.Select(t => string.Concat(t)), Tubes(Do($"tap GameGrid 0,{pair.Item2}")).Select(t => string.Concat(t)));
                    return;
                }
                var (x, y) = Solve(moved).First();
                Do($"tap GameGrid 0,{x}");
                moved = Tubes(Do($"tap GameGrid 0,{y}"));
            }
        }

        static string Card(string screen, int i) => Regex.Match(screen, $@"\[{i / 4},{i % 4}\] Button: \[(.)\]").Groups[1].Value;

        [Fact]
        public void FoundPairsWinTheLevelAndUnmatchedCardsTurnBack()
        {
            tile = "Gm3Img";
            var screen = OpenGame();
            int n = Regex.Matches(screen, @"Button: \[\?\]").Count;
            var faces = new Dictionary<int, string>();
            bool turnedBack = false;
            for (int i = 0; i + 1 < n; i += 2)
            {
                faces[i] = Card(Do($"tap GameGrid {i / 4},{i % 4}"), i);
                screen = Do($"tap GameGrid {(i + 1) / 4},{(i + 1) % 4}");
                faces[i + 1] = Card(screen, i + 1);
                if (screen.Contains("accomplished")) break;
                if (faces[i] != faces[i + 1])
                {
                    var later = Do("wait 1.1");
                    for (int w = 0; w < 10 && Card(later, i) != "?"; w++) later = Do("wait 0.5");
                    Assert.Equal("?", Card(later, i));
                    Assert.Equal("?", Card(later, i + 1));
                    turnedBack = true;
                }
            }
            foreach (var pair in faces.GroupBy(f => f.Value).Where(g => Card(Do("show"), g.First().Key) == "?"))
            {
                var (a, b) = (pair.First().Key, pair.Last().Key);
                Do($"tap GameGrid {a / 4},{a % 4}");
                screen = Do($"tap GameGrid {b / 4},{b % 4}");
            }
            Assert.Contains("You earned 2 Points", screen);
            Assert.True(turnedBack || screen.Contains("accomplished"));
            Do("tap BtnNxt");
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG03"]);
        }

        [Fact]
        public void TheLuckyMinuteSavesItsWinsAndRefusesBeforeItsTime()
        {
            tile = "Gm2Img";
            OpenGame();
            var screen = Do("alert accept");
            Assert.Contains("Lucky Minute", screen);
            for (int i = 0; i < 20 && !Regex.IsMatch(screen, @"earned [1-9]"); i++) screen = Do("tap BtnSpin");
            var won = int.Parse(Regex.Match(screen, @"earned (\d+)").Groups[1].Value);
            Assert.Contains("You earned " + won + " Points", TimeRunsOut(61));
            Do("tap BtnNxt");
            Assert.True((int)User["GamPnt"] >= 100 + won);
            Assert.Equal(1, (int)User["WAG08"]);
            screen = Do("tap BtnNxt");
            Assert.Contains("Gm2Img", screen);
            Assert.Contains("Lucky Minute will be available after", Do("tap Gm2Img"));
        }

        [Fact]
        public void HowToWinShowsTheSettingsText()
        {
            tile = "Gm9Img";
            var screen = OpenGame();
            Assert.Contains("== How to Win! ==", screen);
            Assert.Contains("Every 500 points give you a gift box", screen);
        }
    }
}
