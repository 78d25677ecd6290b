using CalbeVik.Helpers;
using CalbeVik.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using CalbeVik.ViewModel;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Account : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        public string GetDeviceMacAddress()
        {
            foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    return BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes());
                }
            }

            return "NoMac";
        }

        private FirebaseHelper firebaseHelper = new FirebaseHelper();
        public Account()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel
            {
                VisualElement = this
            };

        }
        protected override bool OnBackButtonPressed()
        {
            (Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = CalbeVik.App.barclor };
            return true;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
        private async void Prd_Frm_Sql_to_FB(object sender, EventArgs e)
        {
        }
        private async void Vch_Frm_Sql_to_FB(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Settings.SqlSrv;
            builder.UserID = "<db-user>";
            builder.Password = "<db-password>";
            builder.InitialCatalog = "quiz_data";
            try
            {
                using (var connection = new

                SqlConnection(builder.ConnectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    string mySelectQuery = "SELECT CusVchDat.* FROM CusVchDat   where VchTyp = 3 and New = 1; ";
                    sb.Append(mySelectQuery);
                    var sqlquery = sb.ToString();
                    SqlCommand oCmd = new SqlCommand(sqlquery, connection);
                    connection.Open();
                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        int CntMove = 0;
                        int Cnt = 0;
                        txtId.Text = "0";
                        var moved = new List<int>();
                        while (oReader.Read())
                        {
                            Cnt += 1;
                            CusVch CusVchO = new CusVch();
                            CusVchO.VchId = Convert.ToInt32(oReader["VchId"]);
                            CusVchO.VchCde = oReader["VchCde"].ToString();
                            CusVchO.VchNam = oReader["VchName"].ToString();
                            CusVchO.VchNamE = oReader["VchNamE"].ToString();
                            CusVchO.VchNamA = oReader["VchNamA"].ToString();
                            CusVchO.VchDsc = oReader["VchDscE"].ToString();
                            CusVchO.VchDscE = oReader["VchDscE"].ToString();
                            CusVchO.VchDscA = oReader["VchDscA"].ToString();
                            CusVchO.VchVldDys = Convert.ToInt32(oReader["VchVldDys"]);
                            CusVchO.VchPnt = Convert.ToInt32(oReader["VchPnt"]);
                            CusVchO.VchPntDis = Convert.ToInt32(oReader["VchPntDis"]);
                            CusVchO.VchBgnDte = Convert.ToDateTime(oReader["VchBgnDte"]);
                            CusVchO.VchExpDte = Convert.ToDateTime(oReader["VchExpDte"]);
                            CusVchO.VchImgPth = oReader["VchImgPth"].ToString();
                            CusVchO.CusCde = Convert.ToInt16(oReader["CusId"]);
                            CusVchO.ClsCde = Convert.ToInt16(oReader["ClsId"]);
                            CusVchO.VchOrd = Convert.ToInt16(oReader["VchOrd"]);
                            CusVchO.VchNbr = Convert.ToInt16(oReader["VchNbr"]);
                            CusVchO.VchNbrUsd = Convert.ToInt16(oReader["VchNbrUsd"]);
                            CusVchO.LocG = oReader["LocG"].ToString();
                            CusVchO.LocT = oReader["LocT"].ToString();
                            CusVchO.VchSts = Convert.ToInt16(oReader["VchSts"]);
                            CusVchO.DisPer = Convert.ToInt16(oReader["DisPer"]);
                            CusVchO.DisPerUsr = Convert.ToInt16(oReader["DisPerUsr"]);
                            CusVchO.CatCde = Convert.ToInt32(oReader["CatCde"].ToString());
                            CusVchO.VchTyp = Convert.ToInt32(oReader["VchTyp"].ToString());
                            CusVchO.VchLgoNam = oReader["VchLgoNam"].ToString();
                            CusVchO.MinPur = Convert.ToInt16(oReader["MinPur"]);
                            CusVchO.CusNam = "";
                            CusVchO.CatNam = "";
                            CusVchO.ClsNAm = "";
                            CusVchO.VchCdeTyp = Convert.ToInt32(oReader["VchCdeTyp"].ToString());
                            CusVchO.VchWnzEgp = Convert.ToInt32(oReader["VchWnzEgp"].ToString());
                            CusVchO.CntCde = oReader["CntCde"].ToString();

                            if (await firebaseHelper.AddCusVch(CusVchO))
                            {
                                CntMove += 1;
                                moved.Add(CusVchO.VchId);
                            }

                            txtId.Text = CntMove.ToString() + " / " + Cnt.ToString();
                        }
                        oReader.Close();
                        connection.Close();
                        if (moved.Count == 0) return;

                        try
                        {
                            using (var connection2 = new SqlConnection(builder.ConnectionString))
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("Update [CusVchDat] ");
                                sb2.Append(" Set New = 2 where VchTyp = 3 and New = 1 and VchId in (" + string.Join(",", moved) + "); ");
                                var sqlquery2 = sb2.ToString();
                                SqlCommand oCmd2 = new SqlCommand(sqlquery2, connection2);
                                connection2.Open();
                                using (SqlDataReader oReader2 = oCmd2.ExecuteReader())
                                {
                                }
                                connection2.Close();
                            }
                        }
                        catch (SqlException ex)
                        { txtId.Text = ex.Message; }
                    }
                }
            }
            catch (SqlException ex)
            { txtId.Text = ex.Message; }
        }
        private async void BtnImpGamItm(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Settings.SqlSrv;
            builder.UserID = "<db-user>";
            builder.Password = "<db-password>";
            builder.InitialCatalog = "quiz_data";
            try
            {
                using (var connection = new

                SqlConnection(builder.ConnectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SELECT   * ");
                    sb.Append("FROM [GamDat] where NewJ = 1; ");
                    var sqlquery = sb.ToString();
                    SqlCommand oCmd = new SqlCommand(sqlquery, connection);
                    connection.Open();
                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        var moved = new List<int>();
                        while (oReader.Read())
                        {
                            GamItm GamItmO = new GamItm();
                            GamItmO.ItmCde = Convert.ToInt32(oReader["ItmCde"]);
                            GamItmO.GamNbr = Convert.ToInt32(oReader["GamNbr"]);
                            GamItmO.ItmTyp = Convert.ToInt32(oReader["ItmTyp"]);
                            GamItmO.ItmDef = Convert.ToInt32(oReader["ItmDef"]);
                            GamItmO.ItmAns = oReader["ItmAns"].ToString();
                            GamItmO.ItmPnt = Convert.ToInt32(oReader["ItmPnt"]);
                            GamItmO.ItmTim = Convert.ToInt32(oReader["ItmTim"]);
                            GamItmO.ItmaAns1 = oReader["ItmaAns1"].ToString();
                            GamItmO.ItmaAns2 = oReader["ItmaAns2"].ToString();
                            GamItmO.ItmaAns3 = oReader["ItmaAns3"].ToString();
                            GamItmO.ItmaAns4 = oReader["ItmaAns4"].ToString();
                            GamItmO.ItmQsnTxt = oReader["ItmQsnTxt"].ToString();
                            GamItmO.ItmQsnLnk = oReader["ItmQsnLnk"].ToString();
                            GamItmO.ItmImgNam = oReader["ItmImgNam"].ToString();
                            if (await firebaseHelper.AddGamItm(GamItmO)) moved.Add(GamItmO.ItmCde);
                        }
                        oReader.Close();
                        connection.Close();
                        if (moved.Count == 0) return;

                        try
                        {
                            using (var connection2 = new SqlConnection(builder.ConnectionString))
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("Update [GamDat] ");
                                sb2.Append(" Set NewJ = 2 where NewJ = 1 and ItmCde in (" + string.Join(",", moved) + "); ");
                                var sqlquery2 = sb2.ToString();
                                SqlCommand oCmd2 = new SqlCommand(sqlquery2, connection2);
                                connection2.Open();
                                using (SqlDataReader oReader2 = oCmd2.ExecuteReader())
                                {
                                }
                                connection2.Close();
                            }
                        }
                        catch (SqlException ex)
                        { txtId.Text = ex.Message; }
                    }
                }
            }
            catch (SqlException ex)
            { txtId.Text = ex.Message; }
        }
        private async void BtnImpGamLvl(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Settings.SqlSrv;
            builder.UserID = "<db-user>";
            builder.Password = "<db-password>";
            builder.InitialCatalog = "quiz_data";
            try
            {
                using (var connection = new

                SqlConnection(builder.ConnectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SELECT   * ");
                    sb.Append("FROM [GamLvlDat] where NewJ = 1; ");
                    var sqlquery = sb.ToString();
                    SqlCommand oCmd = new SqlCommand(sqlquery, connection);
                    connection.Open();
                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        var moved = new List<int>();
                        while (oReader.Read())
                        {
                            GamLvl GamLvlO = new GamLvl();
                            GamLvlO.GLId = Convert.ToInt32(oReader["GLId"]);
                            GamLvlO.LvlNbr = Convert.ToInt32(oReader["LvlNbr"]);
                            GamLvlO.QsnNbr = Convert.ToInt32(oReader["QsnNbr"]);
                            GamLvlO.QsnDef = Convert.ToInt32(oReader["QsnDef"]);
                            GamLvlO.LvLPnt = Convert.ToInt32(oReader["LvLPnt"]);
                            if (await firebaseHelper.AddGamLvl(GamLvlO)) moved.Add(GamLvlO.GLId);
                        }
                        oReader.Close();
                        connection.Close();
                        if (moved.Count == 0) return;

                        try
                        {
                            using (var connection2 = new SqlConnection(builder.ConnectionString))
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("Update [GamLvlDat] ");
                                sb2.Append(" Set NewJ = 2 where NewJ = 1 and GLId in (" + string.Join(",", moved) + "); ");
                                var sqlquery2 = sb2.ToString();
                                SqlCommand oCmd2 = new SqlCommand(sqlquery2, connection2);
                                connection2.Open();
                                using (SqlDataReader oReader2 = oCmd2.ExecuteReader())
                                {
                                }
                                connection2.Close();
                            }
                        }
                        catch (SqlException ex)
                        { txtId.Text = ex.Message; }
                    }
                }
            }
            catch (SqlException ex)
            { txtId.Text = ex.Message; }
        }
        private async void BtnImpCrdClk(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Settings.SqlSrv;
            builder.UserID = "<db-user>";
            builder.Password = "<db-password>";
            builder.InitialCatalog = "quiz_data";
            try
            {
                using (var connection = new

                SqlConnection(builder.ConnectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SELECT MobCrdDatBG.* , CusVchDat.VchNamE ");
                    sb.Append(" from [MobCrdDatBG] Inner Join [CusVchDat] ON MobCrdDatBG.VchId = CusVchDat.VchId ");
                    sb.Append(" where MobCrdDatBG.new = 1; ");
                    var sqlquery = sb.ToString();
                    SqlCommand oCmd = new SqlCommand(sqlquery, connection);
                    connection.Open();
                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        int CntMove = 0;
                        int Cnt = 0;
                        txtId.Text = "0";
                        var moved = new List<int>();
                        while (oReader.Read())
                        {
                            Cnt += 1;
                            MobCrdDat MobCrdDatO = new MobCrdDat();
                            MobCrdDatO.CrdID = Convert.ToInt32(oReader["CrdID"]);
                            MobCrdDatO.VchID = Convert.ToInt32(oReader["VchID"]);
                            MobCrdDatO.CrdCde = oReader["CrdCde"].ToString();
                            MobCrdDatO.CrdNam = oReader["VchNamE"].ToString();
                            MobCrdDatO.CrdNte = "";
                            MobCrdDatO.CrdSts = Convert.ToInt32(oReader["CrdSts"]);


                            if (await firebaseHelper.AddMobCrd(MobCrdDatO))
                            {
                                CntMove += 1;
                                moved.Add(MobCrdDatO.CrdID);
                            }

                            txtId.Text = CntMove.ToString() + " / " + Cnt.ToString();
                        }
                        oReader.Close();
                        connection.Close();
                        if (moved.Count == 0) return;

                        try
                        {
                            using (var connection2 = new SqlConnection(builder.ConnectionString))
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("Update [MobCrdDatBG] ");
                                sb2.Append(" Set New = 2 where New = 1 and CrdID in (" + string.Join(",", moved) + "); ");
                                var sqlquery2 = sb2.ToString();
                                SqlCommand oCmd2 = new SqlCommand(sqlquery2, connection2);
                                connection2.Open();
                                using (SqlDataReader oReader2 = oCmd2.ExecuteReader())
                                {
                                }
                                connection2.Close();
                            }
                        }
                        catch (SqlException ex)
                        { txtId.Text = ex.Message; }

                    }
                }
            }
            catch (SqlException ex)
            { txtId.Text = ex.Message; }
        }
        private async void BtnImpGamPrm(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Settings.SqlSrv;
            builder.UserID = "<db-user>";
            builder.Password = "<db-password>";
            builder.InitialCatalog = "quiz_data";
            try
            {
                using (var connection = new

                SqlConnection(builder.ConnectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SELECT   * ");
                    sb.Append("FROM [PrmDat] where New = 1; ");
                    var sqlquery = sb.ToString();
                    SqlCommand oCmd = new SqlCommand(sqlquery, connection);
                    connection.Open();
                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        int CntMove = 0;
                        int Cnt = 0;
                        txtId.Text = "0";
                        var moved = new List<int>();
                        while (oReader.Read())
                        {
                            Cnt += 1;
                            PrmVch CrdO = new PrmVch();
                            CrdO.PrmID = Convert.ToInt32(oReader["PrmID"]);
                            CrdO.PrmCde = oReader["PrmCde"].ToString();
                            CrdO.PrmCin = Convert.ToInt32(oReader["PrmCin"]);
                            CrdO.PrmPnt = Convert.ToInt32(oReader["PrmPnt"]);
                            CrdO.PrmNte = oReader["PrmNte"].ToString();
                            CrdO.PrmSts = Convert.ToInt32(oReader["PrmSts"]);
                            if (await firebaseHelper.AddGamPrm(CrdO))
                            {
                                CntMove += 1;
                                moved.Add(CrdO.PrmID);
                            }
                            txtId.Text = CntMove.ToString() + " / " + Cnt.ToString();
                        }
                        oReader.Close();
                        connection.Close();
                        if (moved.Count == 0) return;

                        try
                        {
                            using (var connection2 = new SqlConnection(builder.ConnectionString))
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("Update [PrmDat] ");
                                sb2.Append(" Set New = 2 where New = 1 and PrmID in (" + string.Join(",", moved) + "); ");
                                var sqlquery2 = sb2.ToString();
                                SqlCommand oCmd2 = new SqlCommand(sqlquery2, connection2);
                                connection2.Open();
                                using (SqlDataReader oReader2 = oCmd2.ExecuteReader())
                                {
                                }
                                connection2.Close();
                            }
                        }
                        catch (SqlException ex)
                        { txtId.Text = ex.Message; }

                    }
                }
            }
            catch (SqlException ex)
            { txtId.Text = ex.Message; }
        }
        private async void BtnImpDrwWon(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Settings.SqlSrv;
            builder.UserID = "<db-user>";
            builder.Password = "<db-password>";
            builder.InitialCatalog = "quiz_data";
            try
            {
                using (var connection = new

                SqlConnection(builder.ConnectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SELECT   * ");
                    sb.Append("FROM [DrwWon] where New = 1; ");
                    var sqlquery = sb.ToString();
                    SqlCommand oCmd = new SqlCommand(sqlquery, connection);
                    connection.Open();
                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        int CntMove = 0;
                        int Cnt = 0;
                        txtId.Text = "0";
                        while (oReader.Read())
                        {
                            Cnt += 1;
                            if (await firebaseHelper.AddGamGft(oReader["Uid"].ToString(), Convert.ToInt32(oReader["Pnt"]), Convert.ToInt32(oReader["Cin"]), Convert.ToInt32(oReader["Bxs"]), Convert.ToInt32(oReader["Adl"]), Convert.ToInt32(oReader["Adp"]), Convert.ToInt32(oReader["Plk"]), 1, "Draw", "Won"))
                            {
                                CntMove += 1;
                            }
                            txtId.Text = CntMove.ToString() + " / " + Cnt.ToString();
                        }
                        oReader.Close();
                        connection.Close();

                        try
                        {
                            using (var connection2 = new SqlConnection(builder.ConnectionString))
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("Update [DrwWon] ");
                                sb2.Append(" Set New = 2 where New = 1; ");
                                var sqlquery2 = sb2.ToString();
                                SqlCommand oCmd2 = new SqlCommand(sqlquery2, connection2);
                                connection2.Open();
                                using (SqlDataReader oReader2 = oCmd2.ExecuteReader())
                                {
                                }
                                connection2.Close();
                            }
                        }
                        catch (SqlException ex)
                        { txtId.Text = ex.Message; }

                    }
                }
            }
            catch (SqlException ex)
            { txtId.Text = ex.Message; }
        }

        private async void BtnDelOldUsrClk(object sender, EventArgs e)
        {
            var AfcCnt = 0;
            var allUsrs = await firebaseHelper.GetAllUsers();
            for (int i = 0; i < allUsrs.Count; i++)
            {
                txtName.Text = allUsrs[i].Uid;
                var ELp = (App.SDT.AddSeconds(App.ElpSec) - allUsrs[i].LstLog).TotalDays;
                if (ELp >= App.CurApp.DelIAU)
                {
                    AfcCnt += 1;
                    await firebaseHelper.DeleteUserW(allUsrs[i].Uid);
                }
                txtId.Text = AfcCnt.ToString() + " / " + i.ToString() + " / " + allUsrs.Count.ToString();
            }
        }
        private async void BtnTestClk(object sender, EventArgs e)
        {
        }

        private async void BtnEncClk(object sender, EventArgs e)
        {
        }
        private async void BtnDecClk(object sender, EventArgs e)
        {
            string strDec = AesOperation.DecryptString("<aes-key>".PadLeft(32, 'a').ToLower(), "pMJnpReWh+6nrBNnYed3qusrkRw0v3zYFQu6DfL/+Eh=");
            var strRes = await firebaseHelper.Decr(strDec);
            txtId.Text = strRes;
        }

        private async void BtnCrtAppSet(object sender, EventArgs e)
        {
            await firebaseHelper.AddAppSettings();
        }
        private async void BtnDelete_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Success", "Person Deleted Successfully", "OK");

        }
        private async void NClk(object sender, EventArgs e)
        {
        }

    }
}
