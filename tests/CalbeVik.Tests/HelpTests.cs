using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace CalbeVik.Tests
{
    // Help messages (HelpPage, HelpPageAdm, HelpPageView) and the information pages of the menu.
    public class HelpTests : PhoneTest
    {
        string uid;

        void Register()
        {
            Start();
            Do("tap AppRegister");
            uid = App.UID;
        }

        IEnumerable<JToken> Messages => ((JObject)Store["HlpMsg"]?[uid])?.Properties().Select(p => p.Value) ?? Enumerable.Empty<JToken>();

        void Send(string text)
        {
            Do("menu Help");
            Do("type MsgInput " + text);
            Do("tap BtnAddMsg");
            Do("wait 1");
        }

        [Fact]
        public void ASentMessageIsStoredPendingAndTheAdminsReplyReachesTheUser()
        {
            Register();
            Send("My coins are missing");
            Send("And my voucher");
            var msg = Messages.Single(m => (string)m["UsrMsg"] == "My coins are missing");
            Assert.Equal(0, (int)msg["MsgSts"]);
            Assert.Equal(uid, ((string)msg["UnqId"]).Substring(15));
            Assert.Equal("My coins are missing", (string)msg["UsrMsgT"]);

            var screen = Do("menu Help Admin");
            Assert.Contains("My coins are missing", screen);
            Do("type MsgInput We are checking it");
            Do("tap BtnRplMsg 1");
            Do("wait 0.5");
            msg = Messages.Single(m => (string)m["UsrMsg"] == "My coins are missing");
            Assert.Equal(1, (int)msg["MsgSts"]);
            Assert.Equal("We are checking it", (string)msg["RplMsg"]);
            Assert.DoesNotContain("My coins are missing", Do("show"));

            screen = Do("tap BtnShwCht 1");
            Assert.Contains("== HelpPageView ==", screen);
            Assert.Contains("We are checking it", screen);
            Assert.Contains("And my voucher", screen);
            Assert.Contains("== HelpPageAdm ==", Do("back"));

            Assert.Contains("We are checking it", Do("menu Help"));
        }

        [Fact]
        public void AnEmptyMessageAndAnEmptyReplyWriteNothing()
        {
            Register();
            Do("menu Help");
            Do("tap BtnAddMsg");
            Assert.Empty(Messages);
            Send("Hello");
            Do("menu Help Admin");
            Do("tap BtnRplMsg 1");
            Assert.Equal(0, (int)Messages.Single()["MsgSts"]);
        }

        [Fact]
        public void AnsweredMessagesOlderThanTenDaysAreDeleted()
        {
            Register();
            Send("Old question");
            Send("New question");
            var old = Messages.Single(m => (string)m["UsrMsg"] == "Old question");
            EditStore(s =>
            {
                var m = s["HlpMsg"][uid][(string)old["UnqId"]];
                m["MsgSts"] = 1;
                m["MsgDte"] = App.SDT.AddDays(-11);
            });
            Do("menu Help");
            Assert.Equal("New question", (string)Messages.Single()["UsrMsg"]);
            Assert.DoesNotContain("Old question", Do("menu Help"));
        }

        [Fact]
        public void AboutTermsAndHowToPlayOpenFromTheMenu()
        {
            Register();
            Assert.Contains("Version 30", Do("menu About"));
            var opened = new List<string>();
            MainLoop.Output = opened.Add;
            try
            {
                Do("menu Terms");
                Do("tap TermsBtn");
                Do("tap PlicyBtn");
            }
            finally { MainLoop.Output = System.Console.WriteLine; }
            Assert.Equal(new[] { "[browser] http://www.app-info.example/terms.html", "[browser] http://www.app-info.example/policy.html" }, opened);
            Assert.Contains("Play, collect points and redeem", Do("menu How to Play"));
        }
    }
}
