using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // Placeholder until issue 3 ("The menu page MainPageM and the games hub GamesPage") brings the real menu page.
    public partial class MainPageM : MasterDetailPage
    {
        public MainPageM()
        {
            Master = new ContentPage { Title = "Menu" };
            Detail = new NavigationPage(new ContentPage { Title = "CalbeVik" }) { BarBackgroundColor = App.barclor };
        }
    }
}
