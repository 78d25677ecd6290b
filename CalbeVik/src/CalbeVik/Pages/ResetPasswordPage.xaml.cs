using System;
using CalbeVik.DependencyServices;
using CalbeVik.Resx.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        public ResetPasswordPage()
        {
            InitializeComponent();
        }

        private async void ResetClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(EmailInput.Text))
            {
                await DisplayAlert(Strings.Error, Strings.Plz_Ent_Eml_Pass, Strings.OK);
                return;
            }
            string token = await DependencyService.Get<IAuth>().ResetPassword(EmailInput.Text);
            if (token.Contains("ERROR_"))
                App.ShowError(token);
            else
            {
                await DisplayAlert(Strings.Information, Strings.RstPassSent, Strings.OK);
                await Navigation.PopAsync();
            }
        }
    }
}
