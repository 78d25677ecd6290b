/*
 * Shows and edits the signed-in user's profile, which is held in App.CurUsr. Each time the page
 * appears it refills the fields from App.CurUsr, shows the user id as a QR value and as a short
 * label, and locks the page read-only. Edit unlocks the inputs. Cancel restores the stored values
 * and locks them again. Update copies the inputs into App.CurUsr, switches to language 1 with
 * English culture, saves that preference and sends the record through FirebaseHelper, locking the
 * page only if that succeeds.
 */
using System;
using CalbeVik.Common;
using CalbeVik.DependencyServices;
using CalbeVik.Helpers;
using CalbeVik.Resx.Lang;
using CalbeVik.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class UserProfile : ContentPage
    {

        /// <summary>
        /// Created in the constructor with this page as its VisualElement.
        /// </summary>
        readonly LoginPageViewModel _viewModel;
        public UserProfile()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel();
            _viewModel.VisualElement = this;

            // The button images are picked once, at construction, so a later change of App.Lang
            // does not swap them on this page instance.
            if (App.Lang == Language.AR)
            {
                BtnUpdate.Source = "B_SaveA.png";
                BtnEdit.Source = "B_EditA.png";
                BtnCancel.Source = "B_CancelA.png";
            }
            else
            {
                BtnUpdate.Source = "B_Save.png";
                BtnEdit.Source = "B_Edit.png";
                BtnCancel.Source = "B_Cancel.png";
            }

        }

        /// <summary>
        /// Back replaces the detail page with a new games page rather than popping, and true
        /// suppresses default back handling. MainPage must be a MasterDetailPage or the cast
        /// throws.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail =  new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor } ;
            return true;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Every appearance resets to read-only mode, and the texts below are reloaded, so any
            // unsaved typing from an earlier visit is dropped.
            LangS.IsEnabled = false;
            NameInput.IsEnabled = false;
            EmailInput.IsEnabled = false;
            MobileInput.IsEnabled = false;
            AddressInput.IsEnabled = false;

            BtnUpdate.IsVisible = false;
            BtnCancel.IsVisible = false;
            BtnEdit.IsVisible = true;

            // The switch is off for language 1 and on for any other value.
            if(App.Lang == 1)
            {
                LangS.IsToggled = false;
            }
            else
            {
                LangS.IsToggled = true;
            }
            QRview.BarcodeValue = App.CurUsr.Uid.ToString();

            if (App.CurUsr.PrsUpd == 1)
            {

                NameInput.Text = App.CurUsr.Nam.ToString();
                EmailInput.Text = App.CurUsr.UsrEml.ToString();
            }
            else
            {

                NameInput.Text = App.CurUsr.Nam.ToString();
                EmailInput.Text = App.CurUsr.UsrEml.ToString();
            }
            MobileInput.Text = App.CurUsr.Mob.ToString();
            AddressInput.Text = App.CurUsr.Add.ToString();

            // Shows the first 8 characters of App.UID; Substring throws if its string form is
            // shorter than 8.
            UidLbl.Text = App.UID.ToString().Substring(0,8);
        }

        async void BtnUpdateClk(object sender, EventArgs e)
        {
            // App.CurUsr is overwritten before the remote call, so after a failed save a Cancel
            // shows these new values, not the earlier ones.
            App.CurUsr.Nam = NameInput.Text;
            App.CurUsr.UsrEml = EmailInput.Text;
            App.CurUsr.Mob = MobileInput.Text;
            App.CurUsr.Add = AddressInput.Text;
            App.CurUsr.PrsUpd = 1;
            // Saving always sets language 1 in the record, in App.Lang and in Settings.LastLang,
            // so the check below takes the English branch.
            App.CurUsr.Lng = 1;
            App.Lang = 1;
            Settings.LastLang = "1";
            bool _isArabic = false;
            if (App.Lang == 1)
            {
                CommonHelper.ChangeLanguage(GlobalEnum.LanguageShortCode.en);
            }
            else
            {
                CommonHelper.ChangeLanguage(GlobalEnum.LanguageShortCode.ar);
                _isArabic = true;
            }

            DependencyService.Get<IFileHelper>().SaveUserLanguagePreference(_isArabic);
            FirebaseHelper fr = new FirebaseHelper();
            var isSuccess =  await fr.UpdateUserPrs((App.CurUsr.Uid.ToString()));
            if (isSuccess)
            {

                // Notifies subscribers of the "Hi" message, with BindingContext as the sender.
                MessagingCenter.Send(BindingContext, "Hi", "John");

                LangS.IsEnabled = false;
                NameInput.IsEnabled = false;
                EmailInput.IsEnabled = false;
                MobileInput.IsEnabled = false;
                AddressInput.IsEnabled = false;

                BtnUpdate.IsVisible = false;
                BtnCancel.IsVisible = false;
                BtnEdit.IsVisible = true;
            }
            else
            {
                // On failure the inputs stay enabled, so the user can retry or cancel.
                await DisplayAlert(Strings.Error, Strings.ConPrb, Strings.OK);
            }
        }

        async void BtnCancelClk(object sender, EventArgs e)
        {
            NameInput.Text = App.CurUsr.Nam;
            EmailInput.Text = App.CurUsr.UsrEml;
            MobileInput.Text = App.CurUsr.Mob;
            AddressInput.Text = App.CurUsr.Add;

            LangS.IsEnabled = false;
            NameInput.IsEnabled = false;
            EmailInput.IsEnabled = false;
            MobileInput.IsEnabled = false;
            AddressInput.IsEnabled = false;

            BtnUpdate.IsVisible = false;
            BtnCancel.IsVisible = false;
            BtnEdit.IsVisible = true;
        }

        async void BtnEditClk(object sender, EventArgs e)
        {
            // Enables exactly the controls that OnAppearing, Cancel and a successful Update
            // disable, and flips the same three buttons.
            LangS.IsEnabled = true;
            NameInput.IsEnabled = true;
            EmailInput.IsEnabled = true;
            MobileInput.IsEnabled = true;
            AddressInput.IsEnabled = true;

            BtnUpdate.IsVisible = true;
            BtnCancel.IsVisible = true;
            BtnEdit.IsVisible = false;
        }
    }
}
