using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace CalbeVik.Helpers
{
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        public static string LastEmail
        {
            get => AppSettings.GetValueOrDefault(nameof(LastEmail), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(LastEmail), value);
        }

        // The password is kept in the device's secure store, not in the preferences.
        public static string LastPass
        {
            get => SecureStorage.GetAsync(nameof(LastPass)).Result ?? string.Empty;
            set { AppSettings.Remove(nameof(LastPass)); SecureStorage.SetAsync(nameof(LastPass), value).Wait(); }
        }

        // The back-office SQL Server the Account page imports from (this machine unless set).
        public static string SqlSrv
        {
            get => AppSettings.GetValueOrDefault(nameof(SqlSrv), "127.0.0.1");
            set => AppSettings.AddOrUpdateValue(nameof(SqlSrv), value);
        }

        public static string LastLang
        {
            get => AppSettings.GetValueOrDefault(nameof(LastLang), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(LastLang), value);
        }
    }
}
