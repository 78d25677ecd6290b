using System.ComponentModel;
using System.Windows.Input;
using CalbeVik.Common;
using CalbeVik.DependencyServices;
using CalbeVik.Helpers;
using CalbeVik.Resx.Lang;
using Xamarin.Forms;

namespace CalbeVik.ViewModel
{
    // Texts by key for {Binding Language[Key]} in the pages.
    public class LocalizedResources
    {
        public string this[string key] => Strings.ResourceManager.GetString(key, Strings.Culture);
    }

    // The language view model of every page: texts, flow direction and the language switch.
    public class LoginPageViewModel : INotifyPropertyChanged
    {
        VisualElement visualElement;

        public event PropertyChangedEventHandler PropertyChanged;

        public LocalizedResources Language { get; } = new LocalizedResources();
        public string BuyConf => Strings.BuyConf;
        public ICommand BackCommand { get; } = new Command(() => { });
        public ICommand ChangeLanguageCommand { get; }

        public LoginPageViewModel()
        {
            ChangeLanguageCommand = new Command(() =>
            {
                bool isArabic = App.Lang == 1;
                App.Lang = isArabic ? 0 : 1;
                Settings.LastLang = App.Lang.ToString();
                CommonHelper.ChangeLanguage(isArabic ? GlobalEnum.LanguageShortCode.ar : GlobalEnum.LanguageShortCode.en);
                DependencyService.Get<IFileHelper>().SaveUserLanguagePreference(isArabic);
                VisualElement = visualElement;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Language)));
            });
        }

        public VisualElement VisualElement
        {
            get => visualElement;
            set
            {
                visualElement = value;
                if (value != null) value.FlowDirection = App.Lang == Helpers.Language.AR ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            }
        }
    }
}
