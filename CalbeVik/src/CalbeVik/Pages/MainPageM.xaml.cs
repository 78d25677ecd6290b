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

            var items = new List<MasterPageItem>
            {
                new MasterPageItem { id = 1, Title = "Games", Icon = "Game1.png", TargetType = typeof(GamesPage) },
                new MasterPageItem { id = 2, Title = "Quiz", Icon = "Game2.png", TargetType = typeof(GamePlay) },
                new MasterPageItem { id = 3, Title = "Score Quiz", Icon = "Game3.png", TargetType = typeof(GamesPage2) },
                new MasterPageItem { id = 5, Title = "Profile", Icon = "Profile.png", TargetType = typeof(UserProfile) },
                new MasterPageItem { id = 6, Title = "Help", Icon = "Help.png", TargetType = typeof(HelpPage) },
                new MasterPageItem { id = 7, Title = "How to Play", Icon = "HowToPlay.png", TargetType = typeof(howToPlay) },
                new MasterPageItem { id = 9, Title = "Terms", Icon = "Terms.png", TargetType = typeof(Terms) },
                new MasterPageItem { id = 10, Title = "Help Admin", Icon = "Help.png", TargetType = typeof(HelpPageAdm) },
                new MasterPageItem { id = 11, Title = "App Admin", Icon = "Admin.png", TargetType = typeof(AppAdmin) },
                new MasterPageItem { id = 12, Title = "Cards", Icon = "Admin.png", TargetType = typeof(MontCard) },
                new MasterPageItem { id = 13, Title = "App Monitor", Icon = "Admin.png", TargetType = typeof(AppMonitor) },
                new MasterPageItem { id = 14, Title = "Account", Icon = "Admin.png", TargetType = typeof(Account) },
            };
            if (App.CurApp.AbtVis == 1)
                items.Insert(items.Count - 6, new MasterPageItem { id = 8, Title = "About", Icon = "About.png", TargetType = typeof(About) });
            if (App.CurApp.WltVis == 1)
                items.Insert(3, new MasterPageItem { id = 4, Title = "Wallet", Icon = "Wallet.png", TargetType = typeof(MyWallet) });
            MnuLst.ItemsSource = items;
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
