using System;
using CalbeVik.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    // The Lucky Minute: one minute of spins (App.GamPlyCnf at most). Two matching symbols win App.PntInt points,
    // three win App.PntRwd points and App.GamCinRwd coins (and App.PntSFB more points for a Facebook player).
    // The next Lucky Minute comes App.CurApp.IntSec seconds after this one (User.LstInt).
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamSlotMch : GamBase
    {
        static readonly string[] Sym = { "7", "BAR", "Cherry", "Bell", "Lemon", "Star" };
        readonly Random rnd = new Random();
        int spinsLeft;
        int wonCoins;
        bool played;

        public GamSlotMch()
        {
            InitializeComponent();
            InitGame();
        }

        protected override string HowToPlyText =>
            "-Spin the reels during your lucky minute.\n-Two matching symbols win " + App.PntInt + " points, three win " + App.PntRwd +
            " points and " + App.GamCinRwd + " coins.";

        protected override void CountLevel(int count)
        {
            App.CurUsr.WAG08 += count;
            App.CurUsr.GamCin += wonCoins;
            App.CurUsr.GamCinP += wonCoins;
            App.CUL.GamCinL += wonCoins;
            wonCoins = 0;
        }

        protected override void CreateDummyGrids()
        {
            if (played)
            {
                BtnExt(null, null);
                return;
            }
            spinsLeft = App.GamPlyCnf;
            ErnScr = 0;
            wonCoins = 0;
            LblLvLMsg.Text = "Lucky Minute - " + Resx.Lang.Strings.win + " " + Resx.Lang.Strings.Points;
            Reel1.Text = Reel2.Text = Reel3.Text = "-";
            LblSpin.Text = spinsLeft + " spins";
            StartClock(60);
        }

        void BtnSpinClk(object sender, EventArgs e)
        {
            if (spinsLeft <= 0) return;
            spinsLeft--;
            string a = Sym[rnd.Next(Sym.Length)], b = Sym[rnd.Next(Sym.Length)], c = Sym[rnd.Next(Sym.Length)];
            Reel1.Text = a;
            Reel2.Text = b;
            Reel3.Text = c;
            if (a == b && b == c)
            {
                ErnScr += App.PntRwd + (App.FBLoggedIn ? App.PntSFB : 0);
                wonCoins += App.GamCinRwd;
            }
            else if (a == b || b == c || a == c)
                ErnScr += App.PntInt;
            LblSpin.Text = spinsLeft + " spins, " + Resx.Lang.Strings.YouErned + " " + ErnScr + " " + Resx.Lang.Strings.Points;
            if (spinsLeft == 0) TimeOut();
        }

        // The minute is over: the next one comes after IntSec seconds; what was won can be saved.
        protected override async void TimeOut()
        {
            played = true;
            LvlPnt = 0;
            App.CurUsr.LstInt = App.SDT.AddSeconds(App.ElpSec).AddSeconds(App.CurApp.IntSec);
            await new FirebaseHelper().UpdateUser(App.UID, "LstInt", App.CurUsr.LstInt.ToString());
            if (ErnScr > 0) LevelWon();
            else LevelLost();
        }
    }
}
