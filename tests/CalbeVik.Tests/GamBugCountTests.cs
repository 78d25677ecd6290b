using Xunit;

namespace CalbeVik.Tests
{
    public class GamBugCountTests : GameTest
    {
        protected override string Tile => "Gm5Img";

        // The time runs out before any bug shows: the right count is 0.
        string TimeRunsOutAtOnce()
        {
            App.SDT = App.SDT.AddSeconds(31);
            return Do("wait 1.2");
        }

        [Fact]
        public void TheRightCountWinsAndSavesThePoints()
        {
            Assert.Contains("Level 1 - Count CalbeVik and win 2 Points", OpenGame());
            Assert.Contains("BtnTxtAns ImageButton", TimeRunsOutAtOnce());
            Do("tap B0");
            var screen = Do("tap BtnTxtAns");
            Assert.Contains("You earned 2 Points", screen);
            screen = Do("tap BtnNxt");
            Assert.Contains("LblUsrPnt Label: 102", screen);
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG05"]);
        }

        [Fact]
        public void AWrongCountLosesAndSavesNothing()
        {
            OpenGame();
            TimeRunsOutAtOnce();
            Do("tap B7");
            Assert.Contains("BtnNxt ImageButton: [File: B_StartAgain.png]", Do("tap BtnTxtAns"));
            Do("tap BtnNxt");
            Assert.Equal(100, (int)User["GamPnt"]);
            Assert.Equal(0, (int)User["WAG05"]);
        }

        [Fact]
        public void AnEmptyAnswerIsIgnoredAndDeleteTakesTheLastDigit()
        {
            OpenGame();
            TimeRunsOutAtOnce();
            var screen = Do("tap BtnTxtAns");
            Assert.Contains("BtnTxtAns ImageButton", screen);
            Assert.DoesNotContain("BtnNxt", screen);
            Do("tap B1");
            Do("tap B2");
            Assert.Contains("AnsTxtInput Label: 1\n", Do("tap BC"));
        }
    }
}
