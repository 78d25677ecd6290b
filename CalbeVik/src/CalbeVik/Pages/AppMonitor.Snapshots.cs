using CalbeVik.Models;
using CalbeVik.Services;
using CalbeVik.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    public partial class AppMonitor : ContentPage
    {
        void InitHttp()
        {
            this.BindingContext = new LoginPageViewModel();
            RefreshData();
        }
        async void UsrRspEvent(object sender, EventArgs args)
        {
            ReqEnt.Text = UsrInf.userUID;
            ReqEnt2.Text = DateTime.Now.Ticks.ToString();
        }
        async void ReadAdFiles(object sender, EventArgs args)
        {
            Lbl01.Text = CounterFiles.ReadAdFile("2NmE4AGydu");
            Lbl02.Text = CounterFiles.ReadAdFile("N6xtxNG4pY");
            Lbl03.Text = CounterFiles.ReadAdFile("EGR86juNtd");
            Lbl04.Text = CounterFiles.ReadAdFile("mGKBxfC6wf");
            Lbl05.Text = CounterFiles.ReadAdFile("dKdgD3JQRU");
            Lbl06.Text = CounterFiles.ReadAdFile("1Y3KLKgkA4");
            Lbl07.Text = CounterFiles.ReadAdFile("HtLWPH7nPJ");
            Lbl08.Text = CounterFiles.ReadAdFile("wnYdN7bVBY");
            Lbl09.Text = CounterFiles.ReadAdFile("apdmaxOQ5X");
        }
        async void BtnPntDtlHttp(object sender, EventArgs args)
        {
            AdsDtl.IsVisible = false;
            RefreshData();
        }
        async void TakSnpHttp(object sender, EventArgs args)
        {
            try
            {
                AdsDtl.IsVisible = false;
                LblInf.Text = "Please Wait...";

                if ((ReqEnt.Text == "0") || (ReqEnt.Text == UsrInf.userUID))
                {

                    var msg = new HttpRequestMessage(HttpMethod.Get, "http://stats.example/StatisticsNew/SnapAppMonitorV4.php?ReqEnt=" + ReqEnt.Text + "&ReqEnt2=" + ReqEnt2.Text + "&PntEnt=" + PntEnt.Text + "&CinEnt=" + CinEnt.Text + "&MsgEnt=" + Helper.encode(MsgEnt.Text));
                    var client = new HttpClient();
                    var reply = await client.SendAsync(msg);
                    reply.EnsureSuccessStatusCode();
                    LblInf.Text = "Done " + DateTime.Now.Ticks.ToString();
                    RefreshData();
                }
                else
                {
                    LblInf.Text = "Only Your UID Can Take Snapshoot";
                }
            }
            catch (Exception ex2)
            {
                LblInf.Text = ex2.Message;
            }
        }
        async void BtnRunHttp(object sender, EventArgs args)
        {
            AdsDtl.IsVisible = false;
            RefreshData();
        }
        async void RefreshData()
        {
            try
            {
                LblInf.Text = "Please Wait...";
                if (CurRpt == null)
                {
                    LblAds.Text = CounterFiles.ReadKeyFile("ReadCntPlayAds");
                    LblPnt.Text = CounterFiles.ReadKeyFile("ReadCntPnt");
                    LblCin.Text = CounterFiles.ReadKeyFile("ReadCntCin");
                    LblBox.Text = CounterFiles.ReadKeyFile("ReadCntBox");
                    Lbl05.Text = "Local Saved : " + CounterFiles.ReadPointsToFile("ReadFileCntPnt").Length.ToString();
                    Lbl06.Text = CounterFiles.ReadKeyFile("QueryCntAdsScore");
                    Lbl07.Text = CounterFiles.ReadKeyFile("QueryCntPoints");
                    Lbl08.Text = CounterFiles.ReadKeyFile("QueryCntCoins");
                    Lbl09.Text = CounterFiles.ReadKeyFile("QueryCntBoxes");
                }

                var httpClient = new HttpClient();
                var response = await httpClient.GetStringAsync("http://stats.example/StatisticsNew/SnapAppMonitorV4.php?GetLists=" + ReqEnt.Text);
                var snapsJson = JsonConvert.DeserializeObject<string[]>(response);
                var items = new List<SnapShootClass>();
                if (snapsJson != null)
                    for (var i = 0; i < snapsJson.Length; i++)
                    {
                        var currentJsonArray = JsonConvert.DeserializeObject<string[]>(snapsJson[i]);
                        items.Add(new SnapShootClass
                        {
                            SnapUid = currentJsonArray[0],
                            SnapDate = currentJsonArray[1],
                        });
                    }
                ListSnp.ItemsSource = items;

                LblInf.Text = "Done";
            }
            catch (Exception ex1)
            {
                LblInf.Text = ex1.Message;
            }
        }
        async void SnapItmTapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                var obj = args.Item as SnapShootClass;
                ReqEnt.Text = obj.SnapUid;
                RefreshData();
            }
            catch { }
        }
    }
    #region External
    public class SnapShootClass
    {
        public string SnapDate { get; set; }
        public string SnapUid { get; set; }
    }
    #endregion
}
