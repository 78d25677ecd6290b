/*
 * Shows the how-to-play page: the constructor sets the version label and the instructions text
 * based on App.Lang, and the back button returns to the games list by swapping the detail pane.
 */
using System;
using CalbeVik.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik.ViewModel;
using CalbeVik.Helpers;
namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class howToPlay : ContentPage
    {    
        private readonly LoginPageViewModel _viewModel;


        public howToPlay()
        {
            InitializeComponent();
			// The view model gets this page as its VisualElement, so it is tied to the page it
			// belongs to.
			_viewModel = new LoginPageViewModel
            {
                VisualElement = this
            };

            // Convert.ToString turns App.CurVer into text, so a version of 3 would show as "Ver
            // 3".
            LblVer.Text = "Ver " + Convert.ToString(App.CurVer);

			if (App.Lang == Language.AR)
            {
                LblHow.Text = "Play, collect points and redeem your points for recharge cards of any mobile network in Egypt.\n " +
                              "Earn coins by watching Ads & use coins to play games.\n " +
                              "Test your knowledge and mathematics ability.\n " +
                              "Switch between two games, Knowledge game and Mathematics games." +
                              "Answer the required number of questions in each level to earn the level points and progress to the next level. 10 levels are available in each game.\n " +
                              "CalbeVik.Play & Recharge.";

            }
            else
            {
                LblHow.Text = "Play, collect points and redeem your points for recharge cards of any mobile network in Egypt.\n " +
                              "Earn coins by watching Ads & use coins to play games.\n " +
                              "Test your knowledge and mathematics ability.\n " +
                              "Switch between two games, Knowledge game and Mathematics games.Answer the required number of questions in each level to earn the level points and progress to the next level. 10 levels are available in each game.\n " +
                              "CalbeVik.Play & Recharge.";

            }
        }

        /// <summary>
        /// Opens GamesPage in the detail pane instead of popping the navigation stack. The cast
        /// throws if the main page is not a MasterDetailPage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };

            // Returning true marks the back press as handled, so the system's default back action
            // does not also run.
            return true;
        }

 
    }
}
