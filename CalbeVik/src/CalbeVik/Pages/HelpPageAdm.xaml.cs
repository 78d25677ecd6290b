/*
 * Admin help page that lists pending help messages loaded through FirebaseHelper, lets a reply be
 * sent on a row, and opens one user's chat. OnAppearing and AddMsgBtnClk refresh the list the same
 * way: set App.PopMsg to -5 and push a busy popup, load the messages, set the two reply-visibility
 * flags, sort by date, bind, scroll to the newest, then close the popup. Row buttons pass a
 * CommandParameter whose text after the first 15 characters is used as the user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.ViewModel;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPageAdm : ContentPage
    {
        readonly LoginPageViewModel _viewModel;
        public HelpPageAdm()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };
            // Returning true cancels the default back navigation, because the detail page has
            // already been replaced with GamesPage.
            return true;
        }

        private FirebaseHelper firebaseHelper = new FirebaseHelper();

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            App.PopMsg = -5;
            // The push is not awaited, so loading starts while the popup is still opening.
            PopupNavigation.Instance.PushAsync(new PopupView());

            List<HlpMsg> pendinghlpmsgs = await firebaseHelper.GetAllPndHlpMsg();

            if (pendinghlpmsgs.Count > 0)
            {
                // A status of 1 sets ViwRplF true and ViwRplT false; any other status, for example
                // 0, sets ViwRplT true and ViwRplF false.
                for (int i = 0; i < pendinghlpmsgs.Count; i++)
                {
                    pendinghlpmsgs[i].ViwRplT = true;
                    pendinghlpmsgs[i].ViwRplF = false;
                    if (pendinghlpmsgs[i].MsgSts == 1)
                    {
                        pendinghlpmsgs[i].ViwRplT = false;
                        pendinghlpmsgs[i].ViwRplF = true;
                    }
                }

                // Ascending date puts the newest message last, which is the item scrolled to
                // below.
                var soerderdPendMsgs = pendinghlpmsgs.OrderBy(x => x.MsgDte).ToList();
                ListMsg.ItemsSource = soerderdPendMsgs;

                // Indexing Count - 1 is valid here only because this branch requires at least one
                // message.
                ListMsg.ScrollTo(soerderdPendMsgs[soerderdPendMsgs.Count - 1], ScrollToPosition.Start, false);
            }
            else
            {
                ListMsg.ItemsSource = new List<HlpMsg>();
            }

            // The popup is popped only when one is open.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // Clearing the selection removes the highlight and lets the same row be tapped again.
            if (sender is ListView lv) lv.SelectedItem = null;
        }
        async void AddMsgBtnClk(object sender, EventArgs e)
        {
            // Empty input does nothing, and no popup is shown.
            if (!String.IsNullOrEmpty(MsgInput.Text))
            {
                App.PopMsg = -5;
                PopupNavigation.Instance.PushAsync(new PopupView());
                var mx = ((ImageButton)sender).CommandParameter;
                // For a 20-character parameter this keeps the last 5 characters; a parameter
                // shorter than 15 characters makes Substring throw.
                var uid = mx.ToString().Substring(15, mx.ToString().Length - 15);
                // The whole trimmed parameter is passed as the unique id, while the suffix from
                // the line above is passed as the user id.
                var unqid = mx.ToString().Trim();
                bool isupdted = await firebaseHelper.UpdateUsrHlpMsg(uid, unqid, MsgInput.Text.ToString());
                if (isupdted)
                {
                    MsgInput.Text = "";
                    List<HlpMsg> pendinghlpmsgs = await firebaseHelper.GetAllPndHlpMsg();
                    if (pendinghlpmsgs.Count > 0)
                    {
                        for (int i = 0; i < pendinghlpmsgs.Count; i++)
                        {
                            pendinghlpmsgs[i].ViwRplT = true;
                            pendinghlpmsgs[i].ViwRplF = false;
                            if (pendinghlpmsgs[i].MsgSts == 1)
                            {
                                pendinghlpmsgs[i].ViwRplT = false;
                                pendinghlpmsgs[i].ViwRplF = true;
                            }
                        }
                        var soerderdPendMsgs = pendinghlpmsgs.OrderBy(x => x.MsgDte).ToList();
                        ListMsg.ItemsSource = soerderdPendMsgs;

                        ListMsg.ScrollTo(soerderdPendMsgs[soerderdPendMsgs.Count - 1], ScrollToPosition.Start, false);
                    }
                    else
                    {
                        ListMsg.ItemsSource = new List<HlpMsg>();
                    }
                }
                else
                {
                    // On failure the typed text is kept, so the reply can be sent again.
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync();
                }
            }
        }
        async void ShwChtBtnClk(object sender, EventArgs e)
        {
            var mx = ((ImageButton)sender).CommandParameter;
            var uid = mx.ToString().Substring(15, mx.ToString().Length - 15);
            // The user id is stored in App.HlpUid before the detail page is replaced with
            // HelpPageView.
            App.HlpUid = uid;
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new HelpPageView())
            {
                BarBackgroundColor = App.barclor
            };
        }

    }
}
