// Stand-in for Xam.Plugins.Settings (not served here): a key/value store kept in settings.json in the app's folder.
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
            static string FilePath => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "settings.json");

            static Dictionary<string, string> Read() => File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();

            static void Write(Dictionary<string, string> values)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }

            public T GetValueOrDefault<T>(string key, T defaultValue, string fileName = null) =>
                Read().TryGetValue(key, out var v) ? (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;

            public bool AddOrUpdateValue<T>(string key, T value, string fileName = null)
            {
                var values = Read();
                values[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                Write(values);
                return true;
            }

            public void Remove(string key, string fileName = null) { var v = Read(); v.Remove(key); Write(v); }
            public bool Contains(string key, string fileName = null) => Read().ContainsKey(key);
        }
    }
}
