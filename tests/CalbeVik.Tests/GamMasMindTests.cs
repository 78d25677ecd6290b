using System.Linq;
using CalbeVik.Pages;
using Xunit;

namespace CalbeVik.Tests
{
    public class GamMasMindTests : GameTest
    {
        protected override string Tile => "Gm6Img";

        string PlayRow(params int[] colours)
        {
            foreach (var c in colours) Do("tap Btn" + c);
            return Do("tap BtnDone");
        }

        [Fact]
        public void TheSecretRowWinsAndSavesThePoints()
        {
            Assert.Contains("Level 1 - win 2 Points", OpenGame());
            var screen = PlayRow(GamMasMind.GamArry);
            Assert.Contains("You earned 2 Points", screen);
            screen = Do("tap BtnNxt");
            Assert.Contains("LblUsrPnt Label: 102", screen);
            Assert.Equal(102, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG06"]);
        }

        [Fact]
        public void EightWrongRowsLoseAndSaveNothing()
        {
            OpenGame();
            var wrong = Enumerable.Range(0, 8).First(c => !GamMasMind.GamArry.Contains(c));
            string screen = "";
            for (int row = 0; row < 8; row++) screen = PlayRow(wrong, wrong);
            Assert.Contains("BtnNxt ImageButton: [File: B_StartAgain.png]", screen);
            Do("tap BtnNxt");
            Assert.Equal(100, (int)User["GamPnt"]);
            Assert.Equal(0, (int)User["WAG06"]);
        }

        [Fact]
        public void ARowIsCheckedOnlyWhenFullAndDeleteTakesTheLastPeg()
        {
            OpenGame();
            var secret = GamMasMind.GamArry;
            Do("tap Btn" + secret[0]);
            var screen = Do("tap BtnDone");
            Assert.Contains("[0,0] ImageButton: [File: MMG0" + secret[0] + ".png]", screen);
            Assert.DoesNotContain("MMG0c.png", screen);
            Assert.Contains("[0,0] ImageButton: [File: ]", Do("tap BtnDel"));
            Do("tap Btn" + secret[0]);
            screen = PlayRow(Enumerable.Range(0, 8).First(c => !secret.Contains(c)));
            Assert.Contains("GameRes Grid\n        [0,0] Image: File: MMGxx.png\n        [0,0] ImageButton: [File: MMG0c.png]", screen);
        }
    }
}
