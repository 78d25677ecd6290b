/*
 * Shows terms and policy image buttons whose pictures follow the app language and open matching
 * web pages in the device browser, while the back button replaces the menu's detail area with the
 * games page.
 */
using CalbeVik.Models;
using CalbeVik.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Terms : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;

        public Terms()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel() { VisualElement = this };
            // Arabic uses its own button images with an A suffix, and every other language uses
            // the default images.
            if (App.Lang == CalbeVik.Helpers.Language.AR)
            {
                TermsBtn.Source = "B_TermsA.png";
                PlicyBtn.Source = "B_PolicyA.png";
            }
            else
            {
                TermsBtn.Source = "B_Terms.png";
                PlicyBtn.Source = "B_Policy.png";
            }
        }

        protected override bool OnBackButtonPressed()
        {
            (App.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };

            // Returning true marks the back press as handled, so the platform does not also pop or
            // close the page.
            return true;
        }
        private async void TermClick(object sender, EventArgs e)
        {

            Device.OpenUri(new Uri(@"http://www.app-info.example/terms.html"));
        }
        private async void PolicClick(object sender, EventArgs e)
        {

            Device.OpenUri(new Uri(@"http://www.app-info.example/policy.html"));
        }

    }
}
