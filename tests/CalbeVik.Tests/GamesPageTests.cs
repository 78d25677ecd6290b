using System;
using CalbeVik.Helpers;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace CalbeVik.Tests
{
    public class GamesPageTests : PhoneTest
    {
        string uid;

        string Register()
        {
            Start();
            var screen = Do("tap AppRegister");
            uid = App.UID;
            return screen;
        }

        JToken User => Store["Users"][uid];

        void PutRecord(string target, int pnt, int cin, string msg) =>
            EditStore(s => s[target] = new JObject { [uid] = new JObject { ["GftUid"] = uid, ["GftPnt"] = pnt, ["GftCin"] = cin, ["GftTyp"] = 1, ["GftMsg"] = msg } });

        [Fact]
        public void HubShowsThePointsAndCoinsOfTheUser()
        {
            var screen = Register();
            Assert.Contains("LblUsrPnt Label: 100", screen);
            Assert.Contains("LblUsrCin Label: 20", screen);
            Assert.Contains("myAds MTAdView: banner YOUR_ADMOB_BANNER_ID", screen);
        }

        [Fact]
        public void AWaitingGiftIsCreditedOnceAndSaved()
        {
            Register();
            PutRecord("Gift", 50, 5, "Welcome");
            var screen = Do("menu Games");
            Assert.Contains("[alert] Information: You got a Gift with\n50 Point\n5 Coin\n\nWelcome", screen);
            screen = Do("alert accept");
            Assert.Contains("LblUsrPnt Label: 150", screen);
            Assert.Contains("LblUsrCin Label: 25", screen);
            Assert.Equal(150, (int)User["GamPnt"]);
            Assert.Equal(150, (int)User["GamPntPrm"]);
            Assert.Equal(25, (int)User["GamCin"]);
            Assert.Equal(5, (int)User["GamCinP"]);
            Assert.Null(Store["Gift"][uid]);
            var checkedCounters = new FirebaseHelper().DecStrtoNbrInp(uid, (string)User["Uidv"]).Result;
            Assert.Equal(150, checkedCounters.GamPntL);
            Assert.Equal(25, checkedCounters.GamCinL);

            Assert.DoesNotContain("[alert]", Do("menu Games"));
            Assert.Equal(150, (int)User["GamPnt"]);
        }

        [Fact]
        public void AFailedSaveRollsTheGiftBack()
        {
            Register();
            PutRecord("Gift", 50, 5, "Welcome");
            Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", "1");
            try
            {
                var screen = Do("menu Games");
                Assert.Contains("[alert] Error: Connection problem, please try again.", screen);
                Assert.Equal(100, App.CurUsr.GamPnt);
                Assert.Equal(20, App.CurUsr.GamCin);
                Assert.Equal(100, App.CUL.GamPntL);
                Assert.Equal(20, App.CUL.GamCinL);
            }
            finally { Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", null); }
            Assert.Equal(100, (int)User["GamPnt"]);
            Assert.NotNull(Store["Gift"][uid]);

            // The gift is taken, then the user can't be saved: the gift is put back.
            Do("alert accept");
            Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", "Users");
            try { Assert.Contains("[alert] Error: Connection problem, please try again.", Do("menu Games")); }
            finally { Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", null); }
            Assert.Equal(50, (int)Store["Gift"][uid]["GftPnt"]);
            Assert.Equal(100, App.CurUsr.GamPnt);
        }

        [Fact]
        public void AWonPrizeIsAnnounced()
        {
            Register();
            PutRecord("Won", 0, 40, "Draw");
            Assert.Contains("Your Coin Box Key is ready", Do("menu Games"));
        }

        [Fact]
        public void TheMenuShowsTheChosenPageAsDetail()
        {
            Register();
            var menu = (MasterDetailPage)Application.Current.MainPage;
            var before = ((NavigationPage)menu.Detail).CurrentPage;
            Assert.Contains("== Games ==", Do("menu Games"));
            var after = ((NavigationPage)menu.Detail).CurrentPage;
            Assert.IsType<CalbeVik.Pages.GamesPage>(after);
            Assert.NotSame(before, after);
            Assert.False(App.MnuClk);
        }

        [Fact]
        public void VoucherStoreOpensTitledWithTheCoins()
        {
            Register();
            Assert.Contains("== You have 20 Coins ==", Do("tap BtnPntRed"));
        }

        [Fact]
        public void LuckyMinuteOpensAfterTheWatchedVideo()
        {
            Register();
            Assert.Contains("Watch Video to Continue!", Do("tap Gm2Img"));
            Assert.Contains("== GamSlotMch ==", Do("alert accept"));
        }

        [Fact]
        public void BackOnTheHubAsksBeforeLeaving()
        {
            Register();
            var output = RunPhoneProcess("tap Btn_Login\nback\nalert cancel\nshow\nback\nalert accept\nshow\n");
            Assert.Contains("[alert] Alert!: Do you really want to exit? [Yes|No]", output);
            var afterCancel = output.Substring(output.IndexOf("> show"));
            Assert.Contains("LblUsrPnt", afterCancel);
            Assert.Equal(output.IndexOf("> show"), output.LastIndexOf("> show"));
        }
    }
}
