using System.Globalization;
using CalbeVik.Resx.Lang;

namespace CalbeVik.Common
{
    public static class GlobalEnum
    {
        public enum LanguageShortCode { en, ar }
    }

    public static class CommonHelper
    {
        public static void ChangeLanguage(GlobalEnum.LanguageShortCode code)
        {
            var culture = new CultureInfo(code.ToString());
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Strings.Culture = culture;
        }
    }
}
