using System;
using System.IO;
using Xamarin.Essentials;

namespace CalbeVik.Services
{
    // The counters the monitor keeps on the phone: one small file each, in the app's folder ("0" when none yet).
    public static class CounterFiles
    {
        static string Read(string key)
        {
            string path = Path.Combine(FileSystem.AppDataDirectory, key);
            return File.Exists(path) ? File.ReadAllText(path) : "0";
        }

        public static string ReadAdFile(string key) => Read(key);
        public static string ReadKeyFile(string key) => Read(key);
        public static string ReadPointsToFile(string key) => File.Exists(Path.Combine(FileSystem.AppDataDirectory, key)) ? Read(key) : "";
    }

    // The signed-in user, as App.UID.
    public static class UsrInf
    {
        public static string userUID => App.UID;
    }

    public static class Helper
    {
        public static string encode(string text) => Uri.EscapeDataString(text ?? "");
    }
}
