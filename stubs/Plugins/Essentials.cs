// Stand-in for Xamarin.Essentials (not served here): the device. Location, country, device and display facts come
// from the phone's settings (environment variables, see README); the app's folder is CALBEVIK_HOME.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Environment.GetEnvironmentVariable("CALBEVIK_HOME") ?? "phone-data";
    }

    public class FeatureNotSupportedException : NotSupportedException { public FeatureNotSupportedException(string m = null) : base(m) { } }
    public class FeatureNotEnabledException : InvalidOperationException { public FeatureNotEnabledException(string m = null) : base(m) { } }
    public class PermissionException : UnauthorizedAccessException { public PermissionException(string m = null) : base(m) { } }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string Locality { get; set; }
    }

    public static class Geolocation
    {
        // CALBEVIK_LOCATION="lat,lng"; without it the location service is off.
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var text = Environment.GetEnvironmentVariable("CALBEVIK_LOCATION");
            if (string.IsNullOrEmpty(text)) throw new FeatureNotEnabledException("Location services are off");
            var p = text.Split(',');
            return Task.FromResult(new Location(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture)));
        }

        public static Task<Location> GetLastKnownLocationAsync() => GetLocationAsync(new GeolocationRequest());
    }

    public static class Geocoding
    {
        // The country of the phone's place: CALBEVIK_COUNTRY (an ISO code); no answer without it.
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var country = Environment.GetEnvironmentVariable("CALBEVIK_COUNTRY");
            IEnumerable<Placemark> marks = string.IsNullOrEmpty(country)
                ? new Placemark[0]
                : new[] { new Placemark { Location = new Location(latitude, longitude), CountryCode = country } };
            return Task.FromResult(marks);
        }
    }

    public struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => Environment.GetEnvironmentVariable("CALBEVIK_OS_VERSION") ?? "10";
        public static string Model => "Text phone";
    }

    public struct DisplayInfo
    {
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
    }

    // The phone's screen: 360 x 640 at density 3.
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 3);
    }

    // The phone's secure store (Android's keystore, a device): its values are kept apart from the preferences, in
    // keystore.json in the app's folder.
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) =>
            Task.FromResult(Plugin.Settings.CrossSettings.Current.GetValueOrDefault<string>(key, null, "keystore"));

        public static Task SetAsync(string key, string value)
        {
            Plugin.Settings.CrossSettings.Current.AddOrUpdateValue(key, value, "keystore");
            return Task.CompletedTask;
        }
    }

    // The phone has no browser: the address goes to its output.
    public static class Browser
    {
        public static Task OpenAsync(Uri uri)
        {
            Xamarin.Forms.MainLoop.Output("[browser] " + uri);
            return Task.CompletedTask;
        }
    }
}
