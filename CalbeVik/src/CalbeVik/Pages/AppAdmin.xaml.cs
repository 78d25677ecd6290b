using CalbeVik.ViewModel;
using CalbeVik.Models;
using CalbeVik.Helpers;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppAdmin : ContentPage
    {
        readonly LoginPageViewModel _viewModel;
        List<CusVch> allVch { get; set; }
        List<string> allUsrLst { get; set; }
        FirebaseHelper firebaseHelper = new FirebaseHelper();
        public AppAdmin()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel() { VisualElement = this }; 
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            { BarBackgroundColor = App.barclor };
            return true;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            BtnRun.IsEnabled = false;
            LblInf.Text = "Please Wait";
            allUsrLst = await firebaseHelper.GetAllUsrHaveVchr();

            List<UsrVch> AllActVch = new List<UsrVch>();
            for (int i = 0; i < allUsrLst.Count; i++)
            {
                List<UsrVch> allUsrVch = await firebaseHelper.GetAllUsrAllVchAll(allUsrLst[i].ToString());
                if (allUsrVch != null)
                {
                    for (int j = 0; j < allUsrVch.Count; j++)
                    {
                        if (allUsrVch[j].VchSts == 1)
                        {
                            AllActVch.Add(allUsrVch[j]);
                        }
                        else if ((App.SDT.AddSeconds(App.ElpSec) - allUsrVch[j].VchBgnDte).TotalDays >= allUsrVch[j].VchVldDys)
                        {
                            await firebaseHelper.DelUsrVch(allUsrVch[j].Uid, allUsrVch[j].VchUnq, 2);
                        }
                    }
                }
            }

            List<MobCrdDat> AllMobCrd = await firebaseHelper.GetAllMobCrd();
            for (int i = 0; i < AllMobCrd.Count; i++)
            {
                if (AllMobCrd[i].CrdSts == 1)
                {
                    await firebaseHelper.DelMobCrd(AllMobCrd[i].CrdCde, AllMobCrd[i].VchID);
                }
            }

            allVch = await firebaseHelper.GetAllCusVch(3, 1);
            for (int i = 0; i < allVch.Count; i++)
            {
                List<MobCrdDat> allCrd = await firebaseHelper.GetActMobCrdTyp(allVch[i].VchId);
                allVch[i].AvlVch = allCrd.Count;
                for (int j = 0; j < AllActVch.Count; j++)
                {
                    if (AllActVch[j].VchId == allVch[i].VchId)
                    {
                        allVch[i].ReqVch = allVch[i].ReqVch + 1;
                    }
                }
            }
            ListVch.ItemsSource = allVch;
            LblInf.Text = "";
            BtnRun.IsEnabled = true;
        }

        private void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            if (sender is ListView lv) lv.SelectedItem = null;
        }

        private async void BtnRunClk(object sender, EventArgs e)
        {
            LblInf.Text = "Started Please Wait";
            BtnRun.IsEnabled = false;
            for (int i = 0; i < allVch.Count; i++)
            {
                int cc = 0;
                List<MobCrdDat> allCrd = await firebaseHelper.GetActMobCrdTyp(allVch[i].VchId);
                allVch[i].AvlVch = allCrd.Count;
                if (allCrd.Count > 0)
                {
                    for (int j = 0; j < allUsrLst.Count; j++)
                    {
                        List<UsrVch> allUsrVch = await firebaseHelper.GetAllUsrAllVchByID(allVch[i].VchId, 1, allUsrLst[j].ToString());
                        if (allUsrVch.Count > 0)
                        {
                            for (int k = 0; k < allUsrVch.Count; k++)
                            {
                                if (await firebaseHelper.UseMobCrd(allCrd[cc].CrdCde, allVch[i].VchId, allUsrLst[j].ToString()))
                                {
                                    allVch[i].AvlVch = allVch[i].AvlVch - 1;
                                    cc++;
                                    if (await firebaseHelper.UseUsrVch(allVch[i].VchId, allUsrLst[j].ToString(), allUsrVch[k].VchUnq,
                                        allCrd[cc - 1].CrdCde))
                                    {
                                        allVch[i].ReqVch = allVch[i].ReqVch - 1;
                                        ListVch.ItemsSource = null;
                                        ListVch.ItemsSource = allVch;
                                    }
                                    else
                                    {
                                        await firebaseHelper.AddMobCrd(allCrd[cc - 1]);
                                        allVch[i].AvlVch = allVch[i].AvlVch + 1;
                                        await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                                    }
                                }
                                else
                                {
                                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                                }
                                if (cc >= allCrd.Count)
                                    break;
                            }
                        }
                        if (cc >= allCrd.Count)
                            break;
                    }
                }
            }
            ListVch.ItemsSource = null;
            ListVch.ItemsSource = allVch;
            LblInf.Text = "Finshed";
            BtnRun.IsEnabled = true;
        }
    }
}
