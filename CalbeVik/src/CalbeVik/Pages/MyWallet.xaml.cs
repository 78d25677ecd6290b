/*
 * Shows the current user's wallet. When the page appears, it loads vouchers through
 * firebaseHelper.GetAllUsrVch(3, 1), fills each voucher's display text in the app's language,
 * binds the list to ListVch and writes the user's coin balances into the labels. The back button
 * swaps the detail pane to GamesPage instead of popping.
 */
using System;
using CalbeVik.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyWallet : ContentPage
    {
        readonly LoginPageViewModel _viewModel;
        Helpers.FirebaseHelper firebaseHelper = new Helpers.FirebaseHelper();

        public MyWallet()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel
            {
                VisualElement = this
            };
        }
        /// <summary>
        /// Returning true consumes the back press. The cast assumes MainPage is a MasterDetailPage,
        /// and a new GamesPage replaces the detail each time.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var myvchs = await firebaseHelper.GetAllUsrVch(3, 1);

            for (int vchno = 0; vchno < myvchs.Count; vchno++)
            {
                // The current culture formats the expiry date first. Arabic then overwrites it
                // with the ar-AE culture so month names follow the language.
                myvchs[vchno].VchDsp = Resx.Lang.Strings.Vldtill + " : " + myvchs[vchno].VchExpDte.ToString("dd-MMM-yyyy");

                if (App.Lang == Language.AR)
                {
                    myvchs[vchno].VchDsp = Resx.Lang.Strings.Vldtill + " : " + myvchs[vchno].VchExpDte.ToString("dd-MMM-yyyy", new System.Globalization.CultureInfo("ar-AE"));
                }

                // Unless VchSts is 2, the voucher code is replaced by placeholder text, so the
                // real code only shows in that status.
                if (myvchs[vchno].VchSts != 2)
                    myvchs[vchno].VchCde = Resx.Lang.Strings.TheCodeWil;

                myvchs[vchno].VchDsc = Resx.Lang.Strings.ExpCrd;

                if (App.Lang == Language.AR)
                    myvchs[vchno].VchNam = myvchs[vchno].VchNamA;
                else
                    myvchs[vchno].VchNam = myvchs[vchno].VchNamE;
            }
            // Binding happens after the loop, so rows show the already localized fields.
            ListVch.ItemsSource = myvchs;

            Walt.Text = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCin.ToString() + " BrinGo " + Resx.Lang.Strings.Coin;
            Walt2.Text = Resx.Lang.Strings.YouHave + " " + App.CurUsr.GamCinS.ToString() + " DOGE crypto " + Resx.Lang.Strings.Coin;
            // Reads GamCinS, the same balance shown in Walt2.
            Walt3.Text = App.CurUsr.GamCinS.ToString() + " Pending Withdrawal DOGE " + Resx.Lang.Strings.Coin;
            YurVch.Text = "";
        }
        /// <summary>
        /// Clearing SelectedItem removes the highlight and lets the same row be tapped again.
        /// </summary>
        void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var listView = (sender as ListView);
            if (listView != null) listView.SelectedItem = null;
        }
    }
}
