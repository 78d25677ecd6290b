using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.Resx.Lang;
using CalbeVik.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMonitor : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        FirebaseHelper firebaseHelper = new FirebaseHelper();

        List<User> allUsr { get; set; }
        List<User> RAU { get; set; }
        List<string> LckUsr { get; set; }
        List<string> allUsrLst { get; set; }
        static UsrRpt CurRpt { get; set; }

        public AppMonitor()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel()
            {
                VisualElement = this
            };
            ListUsr.ItemTemplate = new DataTemplate(() => new UserCellTemplate { root = this }.LoadDataTemplate());
            InitHttp();
        }
        protected override bool OnBackButtonPressed()
        {
            (Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            BtnRun.IsEnabled = false;
            LblInf.Text = "Please Wait";
            LblPnt.Text = "Points";
            LblCin.Text = "Coins";
            LblAds.Text = "Ads";
            BtnTakSnp.IsVisible = false;
            CurRpt = null;
            LblInf.Text = "";
            BtnRun.IsEnabled = true;
            ReqEnt2.Placeholder = "Uid/Nam/Ver/Log>=/Days</Mac/County/Adm";
        }
        private void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            if (sender is ListView lv) lv.SelectedItem = null;
        }
        private async void BtnAdsDtlClk(object sender, EventArgs e)
        {
            if (AdsDtl.IsVisible)
            {
                AdsDtl.IsVisible = false;
                BtnAdsDtl.Text = "   Show Play Ads Details   ";
            }
            else
            {
                AdsDtl.IsVisible = true;
                BtnAdsDtl.Text = "   Hide Play Ads Details   ";
                if (CurRpt == null) ReadAdFiles(sender, e);
            }
        }
        private async void BtnPntDtlClk(object sender, EventArgs e)
        {
            BtnPntDtlHttp(sender, e);
            if (StkPntDtl.IsVisible)
            {
                StkPntDtl.IsVisible = false;
                BtnDatDtl.Text = "   Show Data Details   ";
            }
            else
            {
                StkPntDtl.IsVisible = true;
                BtnDatDtl.Text = "   Hide Data Details   ";
            }
        }
        private async void BtnGiftClk(object sender, EventArgs e)
        {
            var btn = (sender as Button);
            var cP = btn.CommandParameter;
            string UsrUid = Convert.ToString(cP);
            string trgt = "Gift"; if (ReqEnt2.Text == "Won" || ReqEnt2.Text == "won") trgt = "Won";
            if ((await firebaseHelper.GetGamGft(UsrUid, 1, trgt)) == null)
            {
                if (string.IsNullOrEmpty(MsgEnt.Text)) MsgEnt.Text = "";
                if (string.IsNullOrEmpty(PntEnt.Text) || string.IsNullOrEmpty(CinEnt.Text))
                { await DisplayAlert(Strings.Error, "Wrog Points or Coins value", Strings.OK); }
                else
                {
                    double dPnt = 0;
                    double dCin = 0;
                    if (double.TryParse(PntEnt.Text, out dPnt))
                    {
                        int Pnt = Convert.ToInt32(dPnt);
                        if (double.TryParse(CinEnt.Text, out dCin))
                        {
                            int Cin = Convert.ToInt32(dCin);
                            string MsgC = MsgEnt.Text.ToString().Trim();
                            if (await firebaseHelper.AddGamGft(UsrUid, Pnt, Cin, 0, 0, 0, 0, 1, MsgC, trgt))
                            {
                                PntEnt.Text = ""; CinEnt.Text = ""; MsgEnt.Text = "";
                                await DisplayAlert(Strings.Information, "Added", Strings.OK);
                            }
                            else { await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK); }
                        }
                        else { await DisplayAlert(Strings.Error, "Wrog Coins value", Strings.OK); }
                    }
                    else { await DisplayAlert(Strings.Error, "Wrog Points value", Strings.OK); }
                }
            }
            else { await DisplayAlert(Strings.Error, "User already have unused " + trgt + "!!", Strings.OK); }
        }
        private async void BtnLockClk(object sender, EventArgs e)
        {
            var btn = (sender as Button);
            var cP = btn.CommandParameter;
            string UsrUid = Convert.ToString(cP);
            int lck = -1;
            if ((await firebaseHelper.GetUserLock(UsrUid)) == null)
            {
                if (await firebaseHelper.AddUserLock(UsrUid))
                {
                    lck = 1;
                    await DisplayAlert(Strings.Information, "Locked", Strings.OK);
                }
                else
                { await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK); }
            }
            else
            {
                if (await firebaseHelper.DeleteUserLock(UsrUid))
                {
                    lck = 0;
                    await DisplayAlert(Strings.Information, "UnLocked", Strings.OK);
                }
                else
                { await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK); }
            }
            for (int i = 0; i < RAU.Count; i++)
            {
                if (RAU[i].Uid == UsrUid)
                {
                    if (lck == 1) { RAU[i].UsrDsp9 = "Status: Locked"; RAU[i].UsrDsp10 = "UnLock"; }
                    if (lck == 0) { RAU[i].UsrDsp9 = "Status: Active"; RAU[i].UsrDsp10 = "Lock"; }
                }
            }
            ListUsr.ItemsSource = null;
            ListUsr.ItemsSource = RAU;
        }
        private async void BtnTakSnpClk(object sender, EventArgs e)
        {
            BtnTakSnp.IsVisible = false;
            if (CurRpt != null)
            {
                if ((await firebaseHelper.AddRptSnpSht(CurRpt)) == true)
                {
                    BtnTakSnp.IsVisible = false;
                }
                else { BtnTakSnp.IsVisible = true; }
            }
            else { BtnTakSnp.IsVisible = true; }
            TakSnpHttp(sender, e);
        }
        private async void BtnRunClk(object sender, EventArgs e)
        {
            BtnRunHttp(sender, e);
            LblInf.Text = "Started Please Wait";
            BtnRun.IsEnabled = false;
            LblPnt.Text = "Points";
            LblCin.Text = "Coins";
            LblAds.Text = "Ads";
            BtnTakSnp.IsVisible = false;
            allUsr = await firebaseHelper.GetAllUsers();
            if (allUsr != null)
            {
                LckUsr = await firebaseHelper.GetAllUsersLock();
                int UC = allUsr.Count;
                long AllPoints = 0; long AllCoins = 0; long AllScr = 0; long AllBox = 0; long AllAds = 0; long AllAdsP = 0;
                long AllAdsT = 0; long AllPointsU = 0; long AllPointsH = 0; long AllCoinsU = 0; long AllCoinsE = 0;
                long AllCoinsP = 0; long AllCoinsS = 0; long AllCoinsT = 0; long AllPointsT = 0; long AllPointsE = 0;
                long AllPointsP = 0; long WAG00 = 0; long WAG01 = 0; long WAG02 = 0; long WAG03 = 0; long WAG04 = 0;
                long WAG05 = 0; long WAG06 = 0; long WAG07 = 0; long WAG08 = 0; long WAG09 = 0;
                RAU = new List<User>();
                long SelUsdPoints = 0; long SelPoints = 0; long SelCoins = 0; long UsrCnt = 0; long SelScr = 0;
                int RT = 0;
                if (!string.IsNullOrEmpty(ReqEnt.Text))
                {
                    double dbl = 0;
                    if (double.TryParse(ReqEnt.Text, out dbl))
                    {
                        RT = Convert.ToInt32(dbl);
                    }
                    else { RT = 0; }
                }
                for (int i = 0; i < allUsr.Count; i++)
                {
                    if (allUsr[i].WtcAds == 0) allUsr[i].WtcAds = 1;
                    if (allUsr[i].WtcAdsP == 0) allUsr[i].WtcAdsP = 1;
                    double usr = Convert.ToDouble(allUsr[i].GamPntHis + allUsr[i].GamPnt) / allUsr[i].WtcAdsP;
                    double perc = Math.Round(usr, 0);
                    allUsr[i].UsrDsp1 = "Cn: " + allUsr[i].GamCin.ToString() + "/" + allUsr[i].GamCinHis.ToString();
                    allUsr[i].UsrDsp2 = "Pt: " + (allUsr[i].GamPnt - allUsr[i].GamPntUsd).ToString() + "/" + ((allUsr[i].GamPnt + allUsr[i].GamPntHis)).ToString();
                    allUsr[i].UsrDsp3 = "Bx: " + (allUsr[i].GamScr).ToString() + "/" + ((allUsr[i].GamPnt + allUsr[i].GamPntHis) / 250).ToString();
                    allUsr[i].UsrDsp4 = "Wad: " + allUsr[i].WtcAdsP.ToString();
                    allUsr[i].UsrDsp5 = "PtU: " + allUsr[i].GamPntUsd.ToString() + "/" + ((allUsr[i].GamPnt + allUsr[i].GamPntHis)).ToString();
                    allUsr[i].UsrDsp6 = "Wper: " + (Math.Round(usr, 0)).ToString();
                    allUsr[i].UsrDsp7 = "App Ver: " + allUsr[i].LstVer.ToString();
                    allUsr[i].UsrDsp9 = "Status: Active"; allUsr[i].UsrDsp10 = "Lock";
                    for (int k = 0; k < LckUsr.Count; k++)
                    {
                        if (LckUsr[k].ToString() == allUsr[i].Uid)
                        { allUsr[i].UsrDsp9 = "Status: Locked"; allUsr[i].UsrDsp10 = "UnLock"; LckUsr.RemoveAt(k); break; }
                    }
                    if (allUsr[i].CntCde == null)
                    { allUsr[i].UsrDsp9 = allUsr[i].UsrDsp9 + " (xx)"; }
                    else { allUsr[i].UsrDsp9 = allUsr[i].UsrDsp9 + " (" + allUsr[i].CntCde.ToString() + ")"; }
                    allUsr[i].UsrDsp8 = "Last Log: " + allUsr[i].LstLog.ToString("dd-MMM-yyyy HH:mm:ss");
                    if (App.Lang == Language.AR) { allUsr[i].UsrDsp8 = "Last Log: " + allUsr[i].LstLog.ToString("dd-MMM-yyyy HH:mm:ss", new CultureInfo("ar-AE")); }
                    Enc EC = await firebaseHelper.DecStrtoNbrInp(allUsr[i].Uid, allUsr[i].Uidv);
                    allUsr[i].GamPntL = "TPt: " + EC.GamPntL.ToString();
                    allUsr[i].GamCinL = "Cn: " + EC.GamCinL.ToString();
                    Enc TC = await firebaseHelper.DecStrtoNbrInp(allUsr[i].Uid, allUsr[i].Uidu);
                    if (EC.WtcAdsL == 0) EC.WtcAdsL = 1;
                    allUsr[i].WtcAdsL = "WAd: " + EC.WtcAdsL.ToString() + "-" + EC.WtcAdsPL.ToString();
                    allUsr[i].WtcAdsL = " ";
                    long CurUsr = UsrCnt;
                    #region IF
                    int OK = 0;
                    switch (RT)
                    {
                        case 0:
                            OK = 1;
                            break;
                        case 1:
                            if (allUsr[i].GamPnt + allUsr[i].GamPntUsd != EC.GamPntL
                                || allUsr[i].GamCin != EC.GamCinL
                                || allUsr[i].WtcAds != EC.WtcAdsL)
                            { if (((EC.GamPntL + EC.GamCinL + EC.WtcAdsL) > 1)) OK = 1; OK = 1; }
                            break;
                        default:
                            if (perc > RT)
                            {
                                OK = 1;
                            }
                            break;
                    }
                    if (OK == 1)
                    {
                        if (string.IsNullOrEmpty(ReqEnt2.Text))
                        {
                            RAU.Add(allUsr[i]);
                            SelPoints += allUsr[i].GamPnt;
                            SelUsdPoints += allUsr[i].GamPntUsd;
                            SelCoins += allUsr[i].GamCin;
                            SelScr += allUsr[i].GamScr;
                            UsrCnt += 1;
                        }
                        else
                        {
                            string RPF = ReqEnt2.Text.Substring(0, 1);
                            string RPFV = ReqEnt2.Text.ToString().Substring(1, ReqEnt2.Text.ToString().Length - 1);
                            RPFV = RPFV.Trim();
                            int OP = 0;

                            switch (RPF.ToUpper())
                            {
                                case "U":
                                    if (allUsr[i].Uid.ToString().ToUpper().StartsWith(RPFV.ToUpper()))
                                    { OP = 1; }
                                    break;
                                case "N":
                                    if (allUsr[i].Nam.ToString().ToUpper().Contains(RPFV.ToUpper()) ||
                                        allUsr[i].FbkNam.ToString().ToUpper().Contains(RPFV.ToUpper()))
                                    { OP = 1; }
                                    break;
                                case "V":
                                    if (allUsr[i].LstVer.ToString().ToUpper().Trim() == RPFV.ToUpper())
                                    { OP = 1; }
                                    break;
                                case "L":
                                    double days = (App.SDT.AddSeconds(App.ElpSec) - allUsr[i].LstLog).TotalDays;
                                    double POI = 0;
                                    if (double.TryParse(RPFV, out POI))
                                    {
                                        int MX = Convert.ToInt32(POI);
                                        if (days >= MX) { OP = 1; }
                                    }
                                    break;
                                case "D":
                                    double days2 = (App.SDT.AddSeconds(App.ElpSec) - allUsr[i].LstLog).TotalDays;
                                    double POI2 = 0;
                                    if (double.TryParse(RPFV, out POI2))
                                    {
                                        int MX2 = Convert.ToInt32(POI2);
                                        if (days2 <= MX2) { OP = 1; }
                                    }
                                    break;
                                case "M":
                                    if (allUsr[i].MacAdd.ToString().ToUpper().StartsWith(RPFV.ToUpper()))
                                    { OP = 1; }
                                    break;
                                case "C":
                                    if (allUsr[i].CntCde != null)
                                        if (allUsr[i].CntCde.ToString().ToUpper().StartsWith(RPFV.ToUpper()))
                                        { OP = 1; }
                                    break;
                                case "A":
                                    if (allUsr[i].Uid.ToString() == "<ADMIN_UID_1>"
                                        || allUsr[i].Uid.ToString() == "<ADMIN_UID_2>"
                                        || allUsr[i].Uid.ToString() == "<ADMIN_UID_3>") OP = 1;
                                    break;
                            }
                            if (OP == 1)
                            {
                                RAU.Add(allUsr[i]);
                                SelPoints += allUsr[i].GamPnt;
                                SelUsdPoints += allUsr[i].GamPntUsd;
                                SelCoins += allUsr[i].GamCin;
                                SelScr = SelCoins + allUsr[i].GamScr;
                                UsrCnt += 1;
                            }
                        }
                        #endregion
                        if (CurUsr != UsrCnt)
                        {
                            AllPoints = AllPoints + allUsr[i].GamPnt - allUsr[i].GamPntUsd;
                            AllPointsU += allUsr[i].GamPntUsd; AllPointsH += allUsr[i].GamPntHis;
                            AllCoins += allUsr[i].GamCin; AllCoinsU += allUsr[i].GamCinUsd; AllScr += allUsr[i].GamScr;
                            AllAds += allUsr[i].WtcAds; AllPointsE += allUsr[i].GamPntErn; AllPointsP += allUsr[i].GamPntPrm; AllAdsP += allUsr[i].WtcAdsP;
                            AllCoinsP += allUsr[i].GamCinP; AllCoinsS += allUsr[i].GamCinS;
                            WAG01 += allUsr[i].WAG01; WAG02 += allUsr[i].WAG02; WAG03 += allUsr[i].WAG03;
                            WAG04 += allUsr[i].WAG04; WAG05 += allUsr[i].WAG05; WAG06 += allUsr[i].WAG06;
                            WAG07 += allUsr[i].WAG07; WAG08 += allUsr[i].WAG08; WAG09 += allUsr[i].WAG09;
                        }
                    }
                }
                AllAdsT = AllAdsP; AllPointsT = AllPoints + AllPointsU + AllPointsH;
                AllCoinsT = AllCoins + AllCoinsU; AllBox = AllScr + ((AllPoints + AllPointsU + AllPointsH) / 250);
                AllCoinsE = AllCoinsT - AllCoinsP - AllCoinsS;
                LblPnt.Text = "Total Points : " + AllPointsT.ToString() + "\nAct: " + AllPoints.ToString() + " / Usd: " + AllPointsU.ToString() + "\nHis: " + AllPointsH.ToString();
                LblCin.Text = "Total Coins: " + AllCoinsT.ToString() + "\nAct: " + AllCoins.ToString() + " / Usd: " + AllCoinsU.ToString();
                LblBox.Text = "Total Boxes: " + AllBox.ToString() + "\nAct: " + AllScr.ToString() + " / Usd: " + (AllBox - AllScr).ToString();
                LblAds.Text = "Total Ads: " + AllAdsT.ToString() + "\nPlay: " + AllAdsP.ToString();
                Lbl01.Text = WAG01.ToString();
                Lbl02.Text = WAG02.ToString();
                Lbl03.Text = WAG03.ToString();
                Lbl04.Text = WAG04.ToString();
                Lbl05.Text = WAG05.ToString();
                Lbl06.Text = WAG06.ToString();
                Lbl07.Text = WAG07.ToString();
                Lbl08.Text = WAG08.ToString();
                Lbl09.Text = WAG09.ToString();
                LblUsr.Text = "Users: " + UsrCnt.ToString() + " / Total: " + allUsr.Count;
                ListUsr.ItemsSource = null;
                ListUsr.ItemsSource = RAU;
                Random random = new Random();
                string SS = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 30)
                .Select(s => s[random.Next(s.Length)]).ToArray());
                long AU = RAU.Count;
                DateTime DT = App.SDT.AddSeconds(App.ElpSec);
                CurRpt = new UsrRpt();
                CurRpt.AllUsr = AU; CurRpt.AllPoints = AllPoints; CurRpt.AllCoins = AllCoins;
                CurRpt.AllAds = AllAds; CurRpt.AllAdsP = AllAdsP; CurRpt.AllAdsT = AllAdsT;
                CurRpt.AllPointsU = AllPointsU; CurRpt.AllCoinsU = AllCoinsU; CurRpt.AllCoinsE = AllCoinsE;
                CurRpt.AllCoinsP = AllCoinsP; CurRpt.AllCoinsS = AllCoinsS; CurRpt.AllCoinsT = AllCoinsT;
                CurRpt.AllPointsT = AllPointsT; CurRpt.AllPointsE = AllPointsE; CurRpt.AllPointsP = AllPointsP;
                CurRpt.WAG00 = WAG00; CurRpt.WAG01 = WAG01; CurRpt.WAG02 = WAG02; CurRpt.WAG03 = WAG03;
                CurRpt.WAG04 = WAG04; CurRpt.WAG05 = WAG05; CurRpt.WAG06 = WAG06; CurRpt.WAG07 = WAG07;
                CurRpt.WAG08 = WAG08; CurRpt.WAG09 = WAG09; CurRpt.SnpTim = DT; CurRpt.UnqCde = SS;
                BtnTakSnp.IsVisible = true;
            }
            LblInf.Text = "Finshed";
            BtnRun.IsEnabled = true;
        }
    }
}
