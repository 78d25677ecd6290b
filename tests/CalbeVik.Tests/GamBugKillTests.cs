using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbeVik.Tests
{
    public class GamBugKillTests : GameTest
    {
        protected override string Tile => "Gm4Img";

        // Taps the bugs that show until the level's count is caught.
        void CatchBugs(int count)
        {
            for (int i = 0; i < 40; i++)
            {
                var screen = Do("wait 1.2");
                if (int.Parse(Regex.Match(screen, @"LblResScr Label: (\d+) Catched").Groups[1].Value) >= count) return;
                foreach (Match m in Regex.Matches(screen, @"\[(\d+,\d+)\] ImageButton: \[File: KBGxx.png\]"))
                    Do("tap GameGrid " + m.Groups[1].Value);
            }
        }

        [Fact]
        public void AWonLevelSavesThePointsAndCounters()
        {
            OpenGame();
            CatchBugs(10);
            var screen = TimeRunsOut();
            Assert.Contains("LblLvLTim Label: Level  1 accomplished", screen);
            Assert.Contains("BtnNxt ImageButton: [File: B_Next.png]", screen);
            screen = Do("tap BtnNxt");
            Assert.Contains("LblUsrPnt Label: 102", screen);
            Assert.Contains("Level 2 - Catch 20", screen);
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(2, (int)User["GamPntErn"]);
            Assert.Equal(1, (int)User["WAG04"]);
            Assert.Equal(1, (int)User["WtcAdsP"]);
            screen = Do("back");
            Assert.Contains("Gm4Img", screen);
            Assert.Contains("LblUsrPnt Label: 102", screen);
        }

        [Fact]
        public void ALostLevelSavesNothing()
        {
            OpenGame();
            for (int i = 0; i < 10 && !Do("wait 1.2").Contains("KBGxx.png"); i++) { }
            var screen = TimeRunsOut();
            Assert.Contains("BtnNxt ImageButton: [File: B_StartAgain.png]", screen);
            Assert.DoesNotContain("BtnDS", screen);
            Assert.Contains("Level 1 - Catch 10", Do("tap BtnNxt"));
            Assert.Equal(100, (int)User["GamPnt"]);
            Assert.Equal(0, (int)User["WAG04"]);
        }

        [Fact]
        public void AWatchedVideoDoublesThePoints()
        {
            OpenGame();
            CatchBugs(10);
            Assert.Contains("BtnDS ImageButton: [File: B_WatchVideo.png]", TimeRunsOut());
            Do("tap BtnDS");
            Assert.Equal(104, (int)User["GamPnt"]);
            Assert.Equal(2, (int)User["WAG04"]);
        }

        [Fact]
        public void PointsPastTheBoxPriceWinAGiftBox()
        {
            OpenGame(startPoints: 499);
            CatchBugs(10);
            TimeRunsOut();
            var screen = Do("tap BtnNxt");
            Assert.Contains("[popup PopupView]", screen);
            Assert.Contains("[alert] Information: You Won new Gift Box", screen);
            Do("alert accept");
            Assert.Equal(1, (int)User["GamScr"]);
            Assert.Equal(500, (int)User["GamPntUsd"]);
        }

        [Fact]
        public void ExitAfterTheLevelReturnsToTheHub()
        {
            OpenGame();
            Assert.Contains("Catch the required number", Do("tap HowToPly"));
            Do("alert accept");
            TimeRunsOut();
            Assert.Contains("Gm4Img", Do("tap ExtBtn"));
        }
    }
}
