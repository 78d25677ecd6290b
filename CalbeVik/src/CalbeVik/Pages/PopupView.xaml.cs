/*
 * Builds a popup whose layout and text are chosen from the shared static App.PopMsg, which is read
 * once in the constructor and again when OkClick runs. The constructor first applies a default
 * layout, then each listed code changes only what differs: -5, -4 and -3 switch to the S02 or S03
 * sections and use App.PopImg for images, while the other codes only set LblMsg text from
 * Resx.Lang.Strings or from App.MsgPop. OkClick reads App.PopMsg again, so the value must not
 * change while the popup is open. For -1 and 0 it ends the process; for the other codes it
 * handles, it pops the top popup from the Rg.Plugins.Popup stack.
 */
using System;
using CalbeVik.ViewModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
/// <summary>
///  Popup Page
/// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupView
    {
        readonly LoginPageViewModel _viewModel;

        public PopupView()
        {
            InitializeComponent();

            // The view model is given this page as its VisualElement, and _viewModel keeps that
            // instance for the page's lifetime.
            _viewModel = new LoginPageViewModel
            {
                VisualElement = this
            };
            // Default layout applied before the switch. A PopMsg value with no case below, such as
            // 6, keeps this layout and leaves LblMsg text as it was.
            LblMsg.IsVisible = true;
            BtnOk.IsVisible = true;
            S01.IsVisible = true;
            S02.IsVisible = false;
            S03.IsVisible = false;
            PPar.IsVisible = false;
            BtnOk2.Text = Resx.Lang.Strings.Clos;
            // Wheat is the default S03 background. Case -3 keeps it, and case -4 replaces it with
            // Transparent.
            S03.BackgroundColor = Color.Wheat;
            ItmImg2.IsVisible = false;
            ItmImg3.IsVisible = false;
            ItmImg4.IsVisible = false;

            switch (App.PopMsg)
            {
                // S01, the label and the OK button are hidden, and S02 and PPar are shown. OkClick
                // has no -5 case, so a click there leaves this popup open.
                case -5:
                    LblMsg.Text = "";
                    S01.IsVisible = false;
                    S02.IsVisible = true;
                    LblMsg.IsVisible = false;
                    BtnOk.IsVisible = false;
                    PPar.IsVisible = true;
                    break;
                // The same App.PopImg is assigned to all four image views, but ItmImg stays hidden
                // and only ItmImg2 to ItmImg4 are shown. BtnOk2 is hidden as well, so this layout
                // offers no close button of its own.
                case -4:
                    ItmImg.IsVisible = false;
                    ItmImg2.IsVisible = true;
                    ItmImg3.IsVisible = true;
                    ItmImg4.IsVisible = true;
                    ItmImg.Source = App.PopImg;
                    ItmImg2.Source = App.PopImg;
                    ItmImg3.Source = App.PopImg;
                    ItmImg4.Source = App.PopImg;
                    LblMsg.Text = "";
                    S03.BackgroundColor = Color.Transparent;
                    S01.IsVisible = false;
                    S02.IsVisible = false;
                    S03.IsVisible = true;
                    LblMsg.IsVisible = false;
                    BtnOk.IsVisible = false;
                    BtnOk2.IsVisible = false;
                    PPar.IsVisible = true;
                    break;
                // Only ItmImg is filled in this case. S03 keeps its Wheat background, and BtnOk2
                // stays visible with its Clos text.
                case -3:
                    ItmImg.Source = App.PopImg;
                    LblMsg.Text = "";
                    S01.IsVisible = false;
                    S02.IsVisible = false;
                    S03.IsVisible = true;
                    LblMsg.IsVisible = false;
                    BtnOk.IsVisible = false;
                    PPar.IsVisible = true;
                    break;
                // Cases -2 and -1 show the same text but behave differently in OkClick: -2 closes
                // the popup, and -1 ends the process.
                case -2:
                    LblMsg.Text = Resx.Lang.Strings.ConPrb;
                    break;
                case -1:
                    LblMsg.Text = Resx.Lang.Strings.ConPrb;
                    break;
                case 0:
                    LblMsg.Text = Resx.Lang.Strings.NewVer;
                    break;
                case 1:
                    LblMsg.Text = Resx.Lang.Strings.ComSon;
                    break;
                case 2:
                    LblMsg.Text = Resx.Lang.Strings.Don;
                    break;
                case 3:
                    LblMsg.Text = Resx.Lang.Strings.BuyMsg3;
                    break;
                case 4:
                    LblMsg.Text = Resx.Lang.Strings.BuyMsg4;
                    break;
                case 5:
                    LblMsg.Text = Resx.Lang.Strings.SavErr;
                    break;

                // Shows caller-supplied text from App.MsgPop instead of a resource string.
                case 99:
                    LblMsg.Text = App.MsgPop;
                    break;
            }
        }
        /// <summary>
        /// The action is chosen by App.PopMsg at click time, not at construction time.
        /// </summary>
        public async void OkClick(object sender, EventArgs e)
        {
            switch (App.PopMsg)
            {
                case -4:
                    // PopAsync is called only when the popup stack holds at least one page, so a
                    // click with an empty stack does nothing.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case -3:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case -2:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case -1:
                    // For -1 and 0, the click terminates the app's own process instead of closing
                    // the popup.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    break;

                case 0:
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    break;

                case 1:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;
                case 2:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case 3:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case 4:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case 5:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;

                case 99:
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    break;
            }
        }
    }
}
