// Stand-in for Xam.Plugins.Settings (not served here): a key/value store kept in settings.json in the app's folder
// (another file name: that name's .json).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue, string fileName = null);
        bool AddOrUpdateValue<T>(string key, T value, string fileName = null);
        void Remove(string key, string fileName = null);
        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static Abstractions.ISettings Current { get; } = new FileSettings();

        sealed class FileSettings : Abstractions.ISettings
        {
            static string FilePath(string fileName) => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, (fileName ?? "settings") + ".json");

            static Dictionary<string, string> Read(string fileName) => File.Exists(FilePath(fileName))
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath(fileName)))
                : new Dictionary<string, string>();

            static void Write(Dictionary<string, string> values, string fileName)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath(fileName)));
                File.WriteAllText(FilePath(fileName), JsonConvert.SerializeObject(values, Formatting.Indented));
            }

            public T GetValueOrDefault<T>(string key, T defaultValue, string fileName = null) =>
                Read(fileName).TryGetValue(key, out var v) ? (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;

            public bool AddOrUpdateValue<T>(string key, T value, string fileName = null)
            {
                var values = Read(fileName);
                values[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                Write(values, fileName);
                return true;
            }

            public void Remove(string key, string fileName = null) { var v = Read(fileName); v.Remove(key); Write(v, fileName); }
            public bool Contains(string key, string fileName = null) => Read(fileName).ContainsKey(key);
        }
    }
}
