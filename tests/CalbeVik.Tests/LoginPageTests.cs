using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbeVik.Tests
{
    public class LoginPageTests : PhoneTest
    {
        JObject OnlyUser() => (JObject)((JObject)Store["Users"]).Properties().Single().Value;

        [Fact]
        public void StartShowsSplashThenTheLoginScreenTheSettingsLayOut()
        {
            var screen = Start();
            int login = screen.IndexOf("StkLogo");
            Assert.True(screen.IndexOf("File: Splash.png") is var splash && splash >= 0 && splash < login);
            var after = screen.Substring(login);
            Assert.Contains("AppRegister ImageButton", after);
            Assert.Contains("FcBkLog ImageButton", after);
            Assert.DoesNotContain("Btn_Login", after);
            Assert.DoesNotContain("GogkLog", after);
            Assert.DoesNotContain("[popup", after);
        }

        [Fact]
        public void RegisterCreatesTheUserWithTheStartValuesAndMovesOn()
        {
            Start();
            var screen = Do("tap AppRegister");
            Assert.Contains("[menu]", screen);
            var user = OnlyUser();
            Assert.Equal(100, (int)user["GamPnt"]);
            Assert.Equal(20, (int)user["GamCin"]);
            Assert.Equal(1, (int)user["UpdUsr"]);
            Assert.Equal(App.UID, (string)user["Uid"]);
            Assert.Equal(100, App.CUL.GamPntL);
            Assert.Equal(20, App.CUL.GamCinL);
            Assert.Equal(1, App.CUL.WtcAdsL);
        }

        [Fact]
        public void LoginAfterRestartLogsTheSameUserInAndWritesTheLog()
        {
            Start();
            Do("tap AppRegister");
            var uid = App.UID;
            Assert.DoesNotContain(App.Pass, File.ReadAllText(Path.Combine(Home, "settings.json")));
            EditStore(s => s["Users"][uid]["LstLog"] = "2020-01-01T00:00:00");
            var screen = Start();
            Assert.Contains("Btn_Login ImageButton", screen);
            Assert.DoesNotContain("AppRegister", screen);
            Assert.Contains("[menu]", Do("tap Btn_Login"));
            Assert.Equal(uid, App.CurUsr.Uid);
            var user = OnlyUser();
            Assert.True((System.DateTime)user["LstLog"] > new System.DateTime(2026, 1, 1));
            Assert.Equal("Android 10", (string)user["OSVer"]);
            Assert.Equal(100, App.CUL.GamPntL);
        }

        [Fact]
        public void LoginKeepsTheCountryOfThePlaceTheUserIsIn()
        {
            Start();
            Do("tap AppRegister");
            System.Environment.SetEnvironmentVariable("CALBEVIK_LOCATION", "30.04,31.23");
            System.Environment.SetEnvironmentVariable("CALBEVIK_COUNTRY", "EG");
            Start();
            Do("tap Btn_Login");
            var user = OnlyUser();
            Assert.Equal("EG", (string)user["CntCde"]);
            Assert.Equal("30.04", (string)user["LocT"]);
        }

        [Fact]
        public void FacebookSignsUpAUserWhoIsLoggedInAgainAtTheNextStart()
        {
            SetFacebook("1234567", "Mona Ali", "mona@mail.example");
            Start();
            Assert.Contains("[menu]", Do("tap FcBkLog"));
            var user = OnlyUser();
            Assert.Equal("1", (string)user["LogTyp"]);
            Assert.Equal("Mona Ali", (string)user["Nam"]);
            Assert.Equal("1234567", (string)user["FbkId"]);
            Assert.Equal("mona@mail.example", (string)user["UsrEml"]);
            Assert.Contains("[menu]", Start());
        }

        [Fact]
        public void FacebookWithoutAnEmailStillSignsUp()
        {
            SetFacebook("7654321", "Omar", null);
            Start();
            Assert.Contains("[menu]", Do("tap FcBkLog"));
            Assert.Equal("", (string)OnlyUser()["UsrEml"]);
        }

        [Fact]
        public void FacebookAccountTakenOnAnotherPhoneLogsThatUserIn()
        {
            SetFacebook("1234567", "Mona Ali", "mona@mail.example");
            Start();
            Do("tap FcBkLog");
            var uid = App.UID;
            File.Delete(Path.Combine(Home, "settings.json"));
            Start();
            Assert.Contains("[menu]", Do("tap FcBkLog"));
            Assert.Equal(uid, App.CurUsr.Uid);
            Assert.Single(((JObject)Store["Users"]).Properties());
        }

        [Fact]
        public void FacebookLoginFailureIsReported()
        {
            Start();
            Assert.Contains("[alert] Error: No Facebook account on this phone", Do("tap FcBkLog"));
            Assert.Contains("[alert] Error: Cann't Login", Do("alert accept"));
            Assert.False(Store.ContainsKey("Users"));
        }

        [Fact]
        public void NoSettingsRecordEndsInTheConnectionProblemAlert()
        {
            File.WriteAllText(Path.Combine(Home, "firebase.json"), "{}");
            var screen = Start();
            Assert.Contains("[alert] Error: Connection problem, please try again. [OK]", screen);
            Assert.Contains("EmailInput Entry", screen);
        }

        [Fact]
        public void EmptyEmailOrPasswordIsRefused()
        {
            File.WriteAllText(Path.Combine(Home, "firebase.json"), "{}");
            Start();
            Do("alert accept");
            Assert.Contains("Please enter your e-mail and password.", Do("tap Btn_Login"));
            Do("alert accept");
            Do("type EmailInput a@b.example");
            Assert.Contains("Please enter your e-mail and password.", Do("tap Btn_Login"));
        }

        [Fact]
        public void WrongPasswordIsReported()
        {
            Start();
            Do("tap AppRegister");
            var keystore = Path.Combine(Home, "keystore.json");
            var s = JObject.Parse(File.ReadAllText(keystore));
            s["LastPass"] = "W_wrong_s";
            File.WriteAllText(keystore, s.ToString());
            Start();
            var screen = Do("tap Btn_Login");
            Assert.Contains("[alert] Error: The password is wrong.", screen);
            Assert.DoesNotContain("[menu]", screen);
        }

        [Fact]
        public void MissingUserRecordShowsTheUidAfterThreeTries()
        {
            Start();
            Do("tap AppRegister");
            var uid = App.UID;
            EditStore(s => ((JObject)s["Users"]).Remove(uid));
            Start();
            var screen = Do("tap Btn_Login");
            Assert.Contains("UidLbl Label: " + uid.Substring(0, 8), screen);
            Assert.Contains("[alert] Error: Connection problem", screen);
        }

        [Fact]
        public void LockedUserIsThrownOut()
        {
            Start();
            Do("tap AppRegister");
            var uid = App.UID;
            EditStore(s => s["UsersLock"] = new JObject { [uid] = new JObject { ["Uid"] = uid } });
            var output = RunPhoneProcess("tap Btn_Login\nalert accept\nshow\n");
            Assert.Contains("[alert] Error: Connection problem", output);
            Assert.DoesNotContain("> show", output);
        }
    }
}
