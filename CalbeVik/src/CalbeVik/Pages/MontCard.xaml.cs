/*
 * Loads every stored voucher into a list and lets each one be deleted after confirmation.
 * BtnRunClk fetches all users, then the ids of users that hold vouchers, then each such user's
 * vouchers, and fills each voucher's display fields before binding the combined list to ListVch.
 * DelCrdBtnclk splits a button's parameter into a user id and a voucher key, deletes that voucher
 * through FirebaseHelper, and then calls BtnRunClk again so the list reflects the deletion. The
 * same FirebaseHelper instance serves both handlers.
 */
using CalbeVik.ViewModel;
using CalbeVik.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik.Resx.Lang;
using System.Globalization;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MontCard : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        Helpers.FirebaseHelper firebaseHelper = new Helpers.FirebaseHelper();  
        List<string> allUsrLst { get; set; } 
        public MontCard()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel { VisualElement = this };
        }

        /// <summary>
        /// Replaces the detail page with a new GamesPage navigation stack, and returning true stops
        /// the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()        
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            { BarBackgroundColor = App.barclor };
            return true;
        }

        /// <summary>
        /// Clearing the selection leaves no row highlighted and lets the same row be tapped again.
        /// </summary>
        void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            if (sender is ListView lv)
            {
                lv.SelectedItem = null;
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void BtnRunClk(object sender, System.EventArgs e)
        {
            LblInf.Text = "Started Please Wait";
            // The button stays disabled until the list is rebuilt, so a second run cannot start
            // during the load.
            BtnRun.IsEnabled = false;
            List<User> allUsrs = await firebaseHelper.GetAllUsers();
            List<UsrVch> allVch = new List<UsrVch>();
            allUsrLst = await firebaseHelper.GetAllUsrHaveVchr();
            for (int i = 0; i < allUsrLst.Count; i++)
            {
                List<UsrVch> allUsr = await firebaseHelper.GetAllUsrAllVch(1, allUsrLst[i].ToString());
                for(int j=0;j< allUsr.Count; j++)
                {
                    // A linear search for the voucher's owner; the first match sets VchDsp1, and a
                    // voucher with no matching user keeps its existing VchDsp1.
                    for(int k=0; k < allUsrs.Count; k++)
                    {
                        if (allUsrs[k].Uid == allUsr[j].Uid)
                        {
                            if (!String.IsNullOrEmpty(allUsrs[k].Nam))
                            {
                                allUsr[j].VchDsp1 = allUsrs[k].Nam.ToString();
                                break; ;
                            }
                            else
                            {
                                allUsr[j].VchDsp1 = "Name not found";
                                break;
                            }
                        }
                    }
                    // This concatenation is the layout DelCrdBtnclk later splits at character 28.
                    allUsr[j].VchDspD = allUsr[j].Uid + allUsr[j].VchUnq;
                    allUsr[j].VchDsp = allUsr[j].Uid;
                    allUsr[j].VchDsp2 = allUsr[j].VchBgnDte.ToString("dd-MMM-yyy hh:mm tt");

                    if (App.Lang == Language.AR)
                    {
                        // Under Arabic, this overwrites the invariant-format date from the line
                        // above with the ar-AE culture.
                        allUsr[j].VchDsp2 = allUsr[j].VchBgnDte.ToString("dd-MMM-yyy hh:mm tt", new System.Globalization.CultureInfo("ar-AE"));
                    }

                    allVch.Add(allUsr[j]);
                }
            }

            ListVch.ItemsSource = null;
            ListVch.ItemsSource = allVch;
            LblInf.Text = "Finshed";
            BtnRun.IsEnabled = true;
        }

        private async void DelCrdBtnclk(object sender, EventArgs e)
        {
            bool delqs = await DisplayAlert("Question?", "Delete Card ?", "Yes", "No");
            if (delqs)
            {
                string FullCrdTxt = ((Button)sender).CommandParameter.ToString();
                // Takes the first 28 characters as the user id and the rest as the voucher key, so
                // a parameter shorter than 28 characters throws.
                string usrid = FullCrdTxt.ToString().Substring(0, 28);
                string vchUnq = FullCrdTxt.ToString().Substring(28, (FullCrdTxt.ToString().Length - 28));
                bool ok = await firebaseHelper.DelUsrVch(usrid, vchUnq, 1);
                if (ok)
                {
                    await DisplayAlert(Strings.Information, "Deleted", Strings.OK);
                    // Reloads the whole list so the deleted card disappears.
                    BtnRunClk(sender, e);
                }
                else
                {
                    await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
                }
            }
        }

    }
}
