using System;
using System.Diagnostics;
using CalbeVik.Models;
using CalbeVik.Resx.Lang;
using Xamarin.Forms;

namespace CalbeVik
{
    public partial class App : Application
    {
        //--- Clock: SDT is taken once at start, ElpSec keeps running; SDT.AddSeconds(ElpSec) is now.
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        public static DateTime SDT = DateTime.Now;
        public static double ElpSec => Clock.Elapsed.TotalSeconds;

        public static int CurVer = 30;
        public static Color barclor = Color.FromHex("#7030A0");
        public static string AdmobBan = "YOUR_ADMOB_BANNER_ID";
        public static string AdmobInt = "YOUR_ADMOB_INTERSTITIAL_ID";
        public static string AdmobRwd = "YOUR_ADMOB_REWARDED_ID";

        //--- Login
        public static string UID;
        public static string EML;
        public static string Pass;
        public static bool IsUserLoggedIn;
        public static bool FBLoggedIn;
        public static string FB_ID;
        public static string FB_Email;
        public static string FB_Name;
        public static ImageSource FB_Image;
        public static User CurUsr;
        public static Enc CUL = new Enc();
        public static AppSet CurApp;
        public static CusVch CurVch;
        public static int Lang = 1;

        //--- Copies of the app settings
        public static string MagImgUrl;
        public static string WinImgUrl;
        public static string GamImgUrl;
        public static int PntInt;
        public static int PntRwd;
        public static int PntSFB;
        public static int GamCinRwd;
        public static int GamCinPly;
        public static int GamPntErn;
        public static int GamPlyCnf;
        public static int Lvl1Q;
        public static int RwdTmr;

        //--- Popup and navigation
        public static int PopMsg;
        public static string PopImg;
        public static string MsgPop;
        public static bool MnuClk;
        public static bool GamSrt;
        public static int CurGamNbr;
        public static int ScrnW;
        public static int ScrnH;
        public static string HlpUid;

        //--- Games
        public static DateTime ChkDateA;
        public static DateTime ChkDateC;
        public static DateTime ChkDateP;
        public static int TotErnPnt;
        public static int Gam_BS_Curlvl;
        public static int Gam_COLS;
        public static int Gam_ROWS;
        public static int Gam_BUGS;

        public App()
        {
            MainPage = new NavigationPage(new LoginPage()) { BarBackgroundColor = barclor };
        }

        // The sign-in service answers "ERROR_..." codes; show them as a readable alert.
        public static void ShowError(string token)
        {
            string msg = token;
            if (token.Contains("ERROR_EMAIL_ALREADY_IN_USE")) msg = "This e-mail is already registered.";
            else if (token.Contains("ERROR_WRONG_PASSWORD")) msg = "The password is wrong.";
            else if (token.Contains("ERROR_USER_NOT_FOUND")) msg = "There is no account with this e-mail.";
            else if (token.Contains("ERROR_INVALID_EMAIL")) msg = "The e-mail address is not valid.";
            else if (token.Contains("ERROR_WEAK_PASSWORD")) msg = "The password must have at least 6 characters.";
            Device.BeginInvokeOnMainThread(async () => await Current.MainPage.DisplayAlert(Strings.Error, msg, Strings.OK));
        }
    }
}
