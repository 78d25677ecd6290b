/*
 * Lists the help messages of the user held in App.HlpUid, oldest first. On appearing it pushes a
 * loading popup, fetches the messages through FirebaseHelper, sets each message's reply flags and
 * calls DeleteUsrHlpMsg for answered ones at least ten days old. It then binds the sorted list,
 * scrolls to the newest entry and pops the popup.
 */
using System;
using System.Linq;
using CalbeVik.ViewModel;
using CalbeVik.Helpers;
using CalbeVik.Models;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;


namespace CalbeVik.Pages
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HelpPageView : Xamarin.Forms.ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        FirebaseHelper firebaseHelper = new FirebaseHelper();
        public HelpPageView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Returning true consumes the back press, so the page is not popped and the detail is
        /// replaced with HelpPageAdm instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((Xamarin.Forms.MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail = new Xamarin.Forms.NavigationPage(new HelpPageAdm()) { BarBackgroundColor = App.barclor };
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            App.PopMsg = -5;
            // Not awaited, so the fetch starts while the popup is still being shown.
            _ = PopupNavigation.Instance.PushAsync(new PopupView());
            var allMsg = await firebaseHelper.GetUsrAllHlpMsg(App.HlpUid);

            if (allMsg.Count > 0)
            {
                for (int i = 0; i< allMsg.Count; i++)
                {
                    // Messages default to the ViwRplT view, and only status 1 switches them to
                    // ViwRplF.
                    allMsg[i].ViwRplT = true;
                    allMsg[i].ViwRplF = false;

                    if (allMsg[i].MsgSts == 1)
                    {
                        allMsg[i].ViwRplT = false;
                        allMsg[i].ViwRplF = true;

                        // Age is App.SDT plus App.ElpSec seconds, minus MsgDte; a message twelve
                        // days old is deleted. It stays in allMsg, so it is still shown this time.
                        if ((App.SDT.AddSeconds(App.ElpSec)- allMsg[i].MsgDte).TotalDays >= 10)
                        {
                            await firebaseHelper.DeleteUsrHlpMsg(allMsg[i].Uid,allMsg[i].UnqId);
                        }
                    }

                }
                List<HlpMsg> result = allMsg.OrderBy(x => x.MsgDte).ToList();
                ListMsg.ItemsSource = result;
                // The list is non-empty here, and after the ascending sort the last item is the
                // newest.
                ListMsg.ScrollTo(result[result.Count - 1], Xamarin.Forms.ScrollToPosition.MakeVisible, false);
            }
            else
            {
                ListMsg.ItemsSource = new List<HlpMsg>();
            }
            
            
            // Checking the stack first avoids calling PopAsync when no popup is open.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        private void ListItmTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var listView = sender as Xamarin.Forms.ListView;
            if (listView != null)
            {
                // Clearing the selection removes the highlight and lets the same row be tapped
                // again.
                listView.SelectedItem = null;
            }
        }


    }
}
