using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik;
using CalbeVik.ViewModel;
using CalbeVik.Resx.Lang;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        readonly private LoginPageViewModel _viewModel;

        
        public About()
        {
            InitializeComponent();

          
            _viewModel = new LoginPageViewModel()
            {
                VisualElement = this
            };

            LblAbout.Text = Strings.AboutUs;

            if (App.Lang == Language.AR)
            {
                LblVer.Text = "الأصدار " + Convert.ToString(App.CurVer);
            }
            else
            {
                LblVer.Text= "Version " + Convert.ToString(App.CurVer);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }
    }
}
