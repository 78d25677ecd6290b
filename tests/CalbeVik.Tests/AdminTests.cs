using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbeVik.Tests
{
    // The admin pages: AppAdmin (cards for requests), MontCard (requests), AppMonitor (report, gift, lock, snapshots), Account.
    public class AdminTests : PhoneTest
    {
        string uid;

        // Two users: the admin (signed in) and another one, whose uid this answers.
        string TwoUsers()
        {
            Start();
            Do("tap AppRegister");
            var other = App.UID;
            File.Delete(Path.Combine(Home, "settings.json"));
            Start();
            Do("tap AppRegister");
            uid = App.UID;
            return other;
        }

        void Request(string user, int vchId, string unq, int daysAgo = 0) =>
            EditStore(s =>
            {
                if (s["UsrVch"] == null) s["UsrVch"] = new JObject();
                if (s["UsrVch"][user] == null) s["UsrVch"][user] = new JObject();
                s["UsrVch"][user][unq] = new JObject { ["Uid"] = user, ["VchId"] = vchId, ["VchUnq"] = unq, ["VchSts"] = 1, ["VchTyp"] = 3,
                    ["VchVldDys"] = 30, ["VchBgnDte"] = App.SDT.AddDays(-daysAgo), ["VchExpDte"] = App.SDT.AddDays(30) };
            });

        [Fact]
        public void DistributeGivesTheCardsThereAreAndTheWalletShowsTheCode()
        {
            var other = TwoUsers();
            Request(uid, 2, "A1");
            Request(other, 2, "B1");
            Request(other, 2, "B2");
            var screen = Do("menu App Admin");
            Assert.Contains("VchNamLbl Label: Orange 25 EGP\n    VchAvlLbl Label: 1\n    VchReqLbl Label: 3", screen);
            screen = Do("tap BtnRun");
            Assert.Contains("VchNamLbl Label: Orange 25 EGP\n    VchAvlLbl Label: 0\n    VchReqLbl Label: 2", screen);
            var all = new[] { Store["UsrVch"][uid]["A1"], Store["UsrVch"][other]["B1"], Store["UsrVch"][other]["B2"] };
            var given = all.Single(v => (int)v["VchSts"] == 2);
            Assert.Equal("OR25-1172-8836-0459", (string)given["VchCde"]);
            Assert.Equal(1, (int)Store["MobCrd"]["2"]["OR25-1172-8836-0459"]["CrdSts"]);
            if ((string)given["Uid"] == uid) Assert.Contains("OR25-1172-8836-0459", Do("menu Wallet"));
        }

        [Fact]
        public void ARequestIsDeletedAfterTheQuestion()
        {
            TwoUsers();
            Request(uid, 1, "A1");
            Do("menu Cards");
            Assert.Contains(uid, Do("tap BtnRun"));
            Assert.Contains("[alert] Question?: Delete Card ? [Yes|No]", Do("tap BtnDelCrd 1"));
            Assert.Contains("Deleted", Do("alert accept"));
            Assert.Null(Store["UsrVch"][uid]?["A1"]);
        }

        [Fact]
        public void TheReportFindsATamperedUserItsFiguresStayAndItsSnapshotIsStored()
        {
            var other = TwoUsers();
            EditStore(s => { s["Users"][other]["GamPnt"] = 5000; s["Users"][other]["WAG07"] = 3; });
            Do("menu App Monitor");
            Do("type ReqEnt 1");
            var screen = Do("tap BtnRun");
            Assert.Contains("UsrUidLbl Label: " + other, screen);
            Assert.DoesNotContain("UsrUidLbl Label: " + uid, screen);
            Assert.Contains("Lbl07 Label: 3", Do("tap BtnAdsDtl"));
            Do("type ReqEnt 0");
            Do("tap BtnTakSnp");
            Assert.Single(((JObject)Store["UsrRpt"]).Properties());
            Do("wait 0.5");
            Assert.Contains("\"Uid\": \"0\"", File.ReadAllText(Path.Combine(StatsHome, "stats.json")));
            Assert.Contains("LblPnt Label: Total Points : 5000", Do("tap BtnDatDtl"));
        }

        [Fact]
        public void AGiftNeedsNumbersAndNoUnusedOneAndTheUserReceivesIt()
        {
            var other = TwoUsers();
            Do("menu App Monitor");
            Do("type ReqEnt2 U" + other.Substring(0, 6));
            Do("tap BtnRun");
            Do("type PntEnt abc");
            Do("type CinEnt 5");
            Assert.Contains("[alert] Error: Wrog Points value", Do("tap BtnGift 1"));
            Do("alert accept");
            Do("type PntEnt 30");
            Assert.Contains("Added", Do("tap BtnGift 1"));
            Do("alert accept");
            Do("type PntEnt 30");
            Do("type CinEnt 5");
            Assert.Contains("User already have unused Gift!!", Do("tap BtnGift 1"));
            Assert.Equal(30, (int)Store["Gift"][other]["GftPnt"]);
        }

        [Fact]
        public void AUserIsLockedAndUnlocked()
        {
            var other = TwoUsers();
            Do("menu App Monitor");
            Do("type ReqEnt2 U" + other.Substring(0, 6));
            Do("tap BtnRun");
            Assert.Contains("LblDsp9 Label: Status: Locked", Do("tap BtnLock 1") + Do("alert accept"));
            Assert.NotNull(Store["UsersLock"][other]);
            Do("tap BtnLock 1");
            Do("alert accept");
            Assert.Null(Store["UsersLock"][other]);
        }

        [Fact]
        public void AccountDeletesInactiveUsersAndCreatesTheSettings()
        {
            var other = TwoUsers();
            EditStore(s => s["Users"][other]["LstLog"] = App.SDT.AddDays(-100));
            Do("menu Account");
            Do("tap btnDelOldUsr");
            Assert.Null(Store["Users"][other]);
            Assert.NotNull(Store["Users"][uid]);
            EditStore(s => s.Remove("AppSet"));
            Do("tap btnCrtAppSet");
            Assert.Equal(30, (int)Store["AppSet"]["AppVer"]);
        }
    }
}
