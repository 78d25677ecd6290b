using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbeVik.Tests
{
    // GamePlay (menu "Quiz", quiz 5) and GamesPage2 with GamePlay2 (menu "Score Quiz", quiz 1).
    public class QuizTests : PhoneTest
    {
        string uid;
        JToken User => Store["Users"][uid];

        string Open(string menu)
        {
            Start();
            Do("tap AppRegister");
            uid = App.UID;
            return Do("menu " + menu);
        }

        // The question on the screen, found in the store by its text or its picture.
        JToken Question(string screen, int gamNbr)
        {
            var items = Store["GamItm"][gamNbr.ToString()].Children<JProperty>().SelectMany(d => d.Value.Children<JProperty>()).Select(p => p.Value);
            var text = Regex.Match(screen, @"LblQsTxt Label: (.*)").Groups[1].Value;
            var picture = Regex.Match(screen, @"QsnImg CachedImage: File: (.*)").Groups[1].Value;
            return items.First(i => (string)i["ItmTyp"] == "1" ? (string)i["ItmQsnLnk"] == picture : (string)i["ItmQsnTxt"] == text);
        }

        // Answers the question on the screen, rightly or not, after the clock has shown its time.
        string Answer(int gamNbr, bool right)
        {
            var q = Question(Do("wait 1.1"), gamNbr);
            var ans = (string)q["ItmAns"];
            if ((int)q["ItmTyp"] == 3)
            {
                foreach (var d in right ? ans : ans + "1") Do("tap B" + d);
                return Do("tap BtnTxtAns");
            }
            return Do("tap BtnAns" + (right ? ans : (int.Parse(ans) % 4 + 1).ToString()));
        }

        public override void Dispose()
        {
            Do("back");
            base.Dispose();
        }

        // Answers the level's questions rightly; answers the screen of its end.
        string FinishLevel(int questions)
        {
            string screen = "";
            for (int q = 0; q < questions; q++)
            {
                screen = Answer(5, right: true);
                if (q < questions - 1) Do("tap BtnNxt");
            }
            return screen;
        }

        [Fact]
        public void RightAnswersFinishALevelWhosePointsAreSavedUpToItsOwnCap()
        {
            // A quiz of two levels: the store's levels end where AppSet.LstGamLvl says.
            Start();
            EditStore(s =>
            {
                s["AppSet"]["LstGamLvl"] = 2;
                foreach (var l in s["GamLvl"].Children<JProperty>().Where(l => (int)l.Value["LvlNbr"] > 2).ToList()) l.Remove();
            });
            Assert.Contains("Answer  4  questions and win  10 Points", Open("Quiz"));
            Assert.Contains("You earned 11 Points", FinishLevel(4));
            Assert.Contains("Your points have been saved.", Do("tap BtnDS"));
            Assert.Equal(110, (int)User["GamPnt"]);
            Assert.Equal(1, (int)User["WAG02"]);

            Assert.Contains("Answer  5  questions and win  15 Points", Do("tap BtnNxt"));
            Assert.Contains("You earned 14 Points", FinishLevel(5));
            Do("tap BtnDS");
            Assert.Equal(124, (int)User["GamPnt"]);
            Assert.Contains("Level  1\n", Do("tap BtnNxt"));
        }

        [Fact]
        public void AWrongAnswerEndsTheLevel()
        {
            Open("Quiz");
            var screen = Answer(5, right: false);
            Assert.Contains("BtnNxt ImageButton: [File: B_StartAgain.png]", screen);
            Assert.Contains("Gm4Img", Do("tap BtnNxt"));
            Assert.Equal(100, (int)User["GamPnt"]);
        }

        [Fact]
        public void TheKeypadIgnoresAnEmptyAnswer()
        {
            Open("Quiz");
            for (int q = 0; q < 3; q++) { Answer(5, right: true); Do("tap BtnNxt"); }
            var screen = Do("tap BtnTxtAns");
            Assert.Contains("BtnTxtAns ImageButton", screen);
            Assert.DoesNotContain("ResltStk", screen);
            Do("tap B4");
            Assert.Contains("AnsTxtInput Label: \n", Do("tap BC"));
            for (int d = 0; d < 11; d++) Do("tap B9");
            Assert.Contains("AnsResImg ImageButton: [File: Wrong.png]", Do("tap BtnTxtAns"));
        }

        [Fact]
        public void ScoreQuizSavesTheScoreAndPaysToContinue()
        {
            Open("Score Quiz");
            Do("tap Gm1Img");
            Assert.Contains("Correct answer", Answer(1, right: true));
            Assert.Equal(1, (int)User["GamScr"]);
            Do("tap BtnNxt");
            var screen = Answer(1, right: false);
            Assert.Contains("TryAgnBtn Button: [Pay 1 Scr to continue]", screen);
            Do("tap TryAgnBtn");
            Assert.Equal(0, (int)User["GamScr"]);
        }

        [Fact]
        public void EachScoreQuizButtonPlaysItsOwnGame()
        {
            Open("Score Quiz");
            Do("tap Gm3Img");
            Assert.Contains("Correct answer", Answer(3, right: true));
        }

        [Fact]
        public void ScoreQuizRefusesToPayAtScoreZero()
        {
            Open("Score Quiz");
            Do("tap Gm1Img");
            var screen = Answer(1, right: false);
            Assert.Contains("Worng answer, You lost", screen);
            Assert.DoesNotContain("TryAgnBtn", screen);
            Assert.Equal(0, (int)User["GamScr"]);
        }
    }
}
