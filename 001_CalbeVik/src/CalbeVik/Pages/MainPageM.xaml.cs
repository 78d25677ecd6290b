using System;
using System.Collections.Generic;
using CalbeVik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageM : MasterDetailPage
    {
        public MainPageM()
        {
            InitializeComponent();

            MnuLst.ItemsSource = new List<MasterPageItem>
            {
                new MasterPageItem { id = 1, Title = "Games", Icon = "Game1.png", TargetType = typeof(GamesPage) },
                new MasterPageItem { id = 2, Title = "Quiz", Icon = "Game2.png", TargetType = typeof(GamePlay) },
                new MasterPageItem { id = 3, Title = "Score Quiz", Icon = "Game3.png", TargetType = typeof(GamesPage2) },
            };
            Detail = new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor };
        }

        private void MnuItmTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (MasterPageItem)e.Item;
            App.MnuClk = true;
            Page page = (Page)Activator.CreateInstance(item.TargetType);
            page.Title = item.Title;
            Detail = new NavigationPage(page) { BarBackgroundColor = App.barclor };
            IsPresented = false;
        }
    }
}
