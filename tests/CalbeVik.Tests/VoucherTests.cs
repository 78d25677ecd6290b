using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbeVik.Tests
{
    // The voucher store (GamVchLst, GamVchBuy), the wallet (MyWallet), the gift boxes (GiftPage) and the profile.
    public class VoucherTests : PhoneTest
    {
        string uid;
        JToken User => Store["Users"][uid];
        JObject Vouchers => (JObject)Store["UsrVch"]?[uid] ?? new JObject();

        string Register()
        {
            Start();
            var screen = Do("tap AppRegister");
            uid = App.UID;
            return screen;
        }

        [Fact]
        public void TheLocationBringsTheCountrysVouchersAndOneIsBought()
        {
            Register();
            var screen = Do("tap BtnPntRed");
            Assert.Contains("Google Play 5 USD", screen);
            Assert.DoesNotContain("Vodafone", screen);
            Environment.SetEnvironmentVariable("CALBEVIK_LOCATION", "30.04,31.23");
            Environment.SetEnvironmentVariable("CALBEVIK_COUNTRY", "EG");
            screen = Do("tap BtnLoc");
            Assert.Equal("EG", (string)User["CntCde"]);
            Assert.Contains("row 1:\n    VchImg CachedImage: File: googleplay5.png", screen);
            Assert.Contains("Vodafone 10 EGP", screen);
            Assert.DoesNotContain("STC", screen);
            Assert.Contains("ItmImg CachedImage: File: vodafone10.png", Do("tap VchImgBtn 2"));
            Do("tap BtnOk2");

            Do("tap AddCartBtn 2");
            Assert.Contains("Net Price : 8 Coins", Do("tap btnConfirm"));
            Do("alert accept");
            Assert.Equal(12, (int)User["GamCin"]);
            Assert.Equal(8, (int)User["GamCinUsd"]);
            var bought = Vouchers.Properties().Single().Value;
            Assert.Equal(1, (int)bought["VchSts"]);
            Assert.Equal(1, (int)bought["VchId"]);
            Assert.Contains("The code will appear here when your card is ready.", Do("menu Wallet"));
        }

        [Fact]
        public void TooFewCoinsAreRefused()
        {
            Register();
            Do("tap BtnPntRed");
            var screen = Do("tap AddCartBtn 1");
            Assert.Contains("WaltChk Label: You don't have enough coins.", screen);
            Assert.DoesNotContain("btnConfirm", screen);
        }

        [Fact]
        public void AFailedWriteGivesTheCoinsBack()
        {
            Environment.SetEnvironmentVariable("CALBEVIK_COUNTRY", "EG");
            Environment.SetEnvironmentVariable("CALBEVIK_LOCATION", "30.04,31.23");
            Register();
            Do("tap BtnPntRed");
            Do("tap AddCartBtn 2");
            Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", "1");
            try { Assert.Contains("[alert] Error: Connection problem", Do("tap btnConfirm")); }
            finally { Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", null); }
            Assert.Equal(20, App.CurUsr.GamCin);
            Assert.Equal(20, App.CUL.GamCinL);
            Assert.Empty(Vouchers.Properties());

            // The coins are saved, then the voucher can't be: the saved coins are given back too.
            Do("alert accept");
            Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", "UsrVch");
            try { Assert.Contains("[alert] Error: Connection problem", Do("tap btnConfirm")); }
            finally { Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", null); }
            Assert.Equal(20, (int)User["GamCin"]);
            Assert.Empty(Vouchers.Properties());
        }

        [Fact]
        public void TheWalletShowsTheCodeOnceTheCardIsDelivered()
        {
            Register();
            var vch = new JObject { ["Uid"] = uid, ["VchId"] = 1, ["VchUnq"] = "U1", ["VchNamE"] = "Vodafone 10 EGP", ["VchCde"] = "1111-2222",
                ["VchSts"] = 1, ["VchTyp"] = 3, ["VchExpDte"] = "2027-01-01T00:00:00" };
            EditStore(s => s["UsrVch"] = new JObject { [uid] = new JObject { ["U1"] = vch } });
            var screen = Do("menu Wallet");
            Assert.Contains("The code will appear here", screen);
            Assert.DoesNotContain("1111-2222", screen);
            EditStore(s => s["UsrVch"][uid]["U1"]["VchSts"] = 2);
            Assert.Contains("1111-2222", Do("menu Wallet"));
        }

        [Fact]
        public void AWonBoxIsOpenedAndItsCoinsCredited()
        {
            Register();
            EditStore(s => s["Won"] = new JObject { [uid] = new JObject { ["GftUid"] = uid, ["GftCin"] = 40, ["GftBxs"] = 0, ["GftTyp"] = 1, ["GftMsg"] = "Draw" } });
            Do("menu Games");
            Do("alert accept");
            Assert.Contains("Click on key to open 0 Boxes", Do("tap BtnGift"));
            Do("tap BtnOpnBox");
            Do("wait 7");
            Assert.Equal(60, (int)User["GamCin"]);
            Assert.Equal(40, (int)User["GamCinHis"]);
            Assert.Null(Store["Won"][uid]);
            Assert.Contains("LblUsrCin Label: 60", Do("back"));
        }

        [Fact]
        public void ABoxThatCantBeTakenGivesAllBack()
        {
            Register();
            EditStore(s => s["Won"] = new JObject { [uid] = new JObject { ["GftUid"] = uid, ["GftCin"] = 40, ["GftAdL"] = 2, ["GftAdP"] = 3, ["GftTyp"] = 1 } });
            Do("menu Games");
            Do("alert accept");
            Do("tap BtnGift");
            Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", "Won");
            try { Do("tap BtnOpnBox"); Do("wait 7"); }
            finally { Environment.SetEnvironmentVariable("CALBEVIK_DB_READONLY", null); }
            Assert.Equal(20, App.CurUsr.GamCin);
            Assert.Equal(0, App.CurUsr.WAG02);
            Assert.Equal(0, App.CurUsr.WtcAdsP);
            Assert.NotNull(Store["Won"][uid]);
        }

        [Fact]
        public void TheProfileIsEditedAndSaved()
        {
            Register();
            var screen = Do("menu Profile");
            Assert.Contains("QR_CODE: " + uid, screen);
            Do("tap BtnEdit");
            Do("type NameInput Mona Ali");
            Do("type EmailInput mona@mail.example");
            Do("type MobileInput 0100000000");
            Do("type AddressInput Cairo");
            screen = Do("tap BtnUpdate");
            Assert.Contains("NameInput Entry: \"Mona Ali\" (disabled)", screen);
            Assert.Equal("Mona Ali", (string)User["Nam"]);
            Assert.Equal("mona@mail.example", (string)User["UsrEml"]);
            Assert.Equal("0100000000", (string)User["Mob"]);
            Assert.Equal("Cairo", (string)User["Add"]);
            Assert.Equal(1, (int)User["PrsUpd"]);
        }
    }
}
