using Xunit;

namespace CalbeVik.Tests
{
    public class Gam2048Tests : GameTest
    {
        protected override string Tile => "Gm8Img";

        // Swipes round the board until the score passes the level's target.
        string PlayTheLevel()
        {
            var moves = new[] { "down", "left", "down", "right", "up" };
            string screen = "";
            for (int i = 0; i < 1000 && !screen.Contains("accomplished"); i++)
            {
                screen = Do("swipe overlay " + moves[i % moves.Length]);
                if (screen.Contains("[alert] GameOver")) screen = Do("alert accept");
            }
            return screen;
        }

        [Fact]
        public void AWonLevelSavesThePoints()
        {
            Assert.Contains("Level 1 - Reach 300 and win 2 Points", OpenGame());
            var screen = PlayTheLevel();
            Assert.Contains("You earned 2 Points", screen);
            screen = Do("tap BtnNxt");
            Assert.Contains("Level 2 - Reach 900 and win 4 Points", screen);
            Assert.Contains("LblUsrPnt Label: 102", screen);
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG05"]);
        }

        [Fact]
        public void ExitAfterTheLevelReturnsToTheHub()
        {
            OpenGame();
            PlayTheLevel();
            Assert.Contains("Gm8Img", Do("tap ExtBtn"));
            Assert.Equal(100, (int)User["GamPnt"]);
        }
    }
}
