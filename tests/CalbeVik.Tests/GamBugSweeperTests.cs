using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CalbeVik.Pages;
using Xamarin.Forms;
using Xunit;

namespace CalbeVik.Tests
{
    public class GamBugSweeperTests : GameTest
    {
        protected override string Tile => "Gm7Img";

        // The board as the phone shows it: '.' hidden, 'F' flagged, '*' bomb, ' ' or a digit opened.
        static char[][] Board(string screen) =>
            Regex.Matches(screen, @"^[ \d]\d ((?: [ .F*\d])+)$", RegexOptions.Multiline)
                .Select(m => m.Groups[1].Value.Where((ch, i) => i % 2 == 1).ToArray()).ToArray();

        static IEnumerable<(int r, int c)> Around(char[][] b, int r, int c) =>
            from rr in Enumerable.Range(r - 1, 3) from cc in Enumerable.Range(c - 1, 3)
            where rr >= 0 && cc >= 0 && rr < b.Length && cc < b[0].Length && (rr != r || cc != c) select (rr, cc);

        // What the opened numbers tell for sure: tiles that must be bombs, and tiles that must be safe.
        static (HashSet<(int, int)> bombs, HashSet<(int, int)> safe) Deduce(char[][] b)
        {
            var bombs = new HashSet<(int, int)>();
            var safe = new HashSet<(int, int)>();
            for (bool more = true; more;)
            {
                more = false;
                for (int r = 0; r < b.Length; r++)
                    for (int c = 0; c < b[r].Length; c++)
                    {
                        if (!char.IsDigit(b[r][c])) continue;
                        int n = b[r][c] - '0';
                        var hidden = Around(b, r, c).Where(t => b[t.r][t.c] == '.').ToList();
                        int known = hidden.Count(bombs.Contains);
                        var open = hidden.Where(t => !bombs.Contains(t) && !safe.Contains(t)).ToList();
                        if (open.Count > 0 && known + open.Count == n) { open.ForEach(t => bombs.Add(t)); more = true; }
                        else if (open.Count > 0 && known == n) { open.ForEach(t => safe.Add(t)); more = true; }
                    }
            }
            return (bombs, safe);
        }

        // Plays the round: the first opening, then what is sure, else a guess; answers the last screen.
        string PlayRound()
        {
            var screen = Do("doubletap board 0,0");
            for (int i = 0; i < 40 && Board(screen).SelectMany(x => x).Contains('.') && !Regex.IsMatch(screen, "congratulationsText|consolationText"); i++)
            {
                var b = Board(screen);
                var (bombs, safe) = Deduce(b);
                var next = safe.Any() ? safe.First()
                    : Enumerable.Range(0, b.Length).SelectMany(r => Enumerable.Range(0, b[r].Length).Select(c => (r, c)))
                        .First(t => b[t.r][t.c] == '.' && !bombs.Contains(t));
                screen = Do($"doubletap board {next.Item1},{next.Item2}");
            }
            return Do("wait 2.5");
        }

        // Plays rounds until one of the level is won (Next goes on from a lower level, Start again after a loss).
        string WinARound(int level = 1)
        {
            for (int round = 0; round < 120; round++)
            {
                var screen = PlayRound();
                if (screen.Contains("B_Next.png") && screen.Contains($"Level {level} -")) return screen;
                Do("tap BtnNxt");
            }
            return "";
        }

        [Fact]
        public void AWonLevelSavesThePointsAndGoesOnInGamBugSweeper2()
        {
            Assert.Contains("Level 1 - win 2 Points", OpenGame());
            Assert.Contains("You earned 2 Points", WinARound());
            Do("tap BtnNxt");
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG07"]);
            var detail = (NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail;
            Assert.IsType<GamBugSweeper2>(detail.CurrentPage);
            Assert.Equal(2, App.Gam_BS_Curlvl);

            var screen = Do("show");
            Assert.Contains("Level 2 - win 4 Points", screen);
            Assert.Contains(" out of 4 Bombs.", screen);
            Assert.Equal(4, Board(screen).Length);
            Assert.Contains("B_GamExit.png", WinARound(2));
            int points = (int)User["GamPnt"], games = (int)User["WAG07"];
            Do("tap BtnNxt");
            Assert.Equal(points + 4, (int)User["GamPnt"]);
            Assert.Equal(games + 1, (int)User["WAG07"]);
            Assert.Equal(3, App.Gam_BS_Curlvl);
        }

        [Fact]
        public void OpeningABombLosesAndSavesNothing()
        {
            OpenGame();
            var screen = Do("doubletap board 0,0");
            for (int i = 0; i < 16 && !screen.Contains("*"); i++)
            {
                var b = Board(screen);
                var (bombs, _) = Deduce(b);
                var t = bombs.Any() ? bombs.First() : Enumerable.Range(0, 16).Select(k => (k / 4, k % 4)).First(x => b[x.Item1][x.Item2] == '.');
                screen = Do($"doubletap board {t.Item1},{t.Item2}");
            }
            if (!screen.Contains("*")) return; // every opening was safe: the round was won instead
            var b2 = Board(screen);
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    if (char.IsDigit(b2[r][c]))
                        Assert.Equal(b2[r][c] - '0', Around(b2, r, c).Count(x => b2[x.r][x.c] == '*'));
            Assert.Contains("B_StartAgain.png", Do("wait 1.5"));
            Assert.Equal(100, (int)User["GamPnt"]);
            Assert.Equal(0, (int)User["WAG07"]);
        }

        [Fact]
        public void TheFirstOpeningIsSafeAndFlagsToggle()
        {
            OpenGame();
            var screen = Do("tap board 3,3");
            Assert.Equal('F', Board(screen)[3][3]);
            Assert.Contains("Flagged 1", screen);
            Assert.Equal('F', Board(Do("doubletap board 3,3"))[3][3]);
            screen = Do("tap board 3,3");
            Assert.Equal('.', Board(screen)[3][3]);
            Assert.Contains("Flagged 0", screen);
            var first = Board(Do("doubletap board 1,1"))[1][1];
            Assert.True(first == ' ' || char.IsDigit(first));
        }
    }
}
