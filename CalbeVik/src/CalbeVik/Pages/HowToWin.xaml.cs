using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowToWin : ContentPage
    {
        public HowToWin()
        {
            InitializeComponent();
            LblHTW.Text = App.CurApp.HTWMsgEn;
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
            return true;
        }
    }
}
