// Stand-in for Plugin.FacebookClient (a sign-in service, not rebuilt): the phone's Facebook account comes from its
// settings CALBEVIK_FB_ID, CALBEVIK_FB_NAME, CALBEVIK_FB_EMAIL (see README); without an id the login fails.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Plugin.FacebookClient.Abstractions
{
    public enum FacebookActionStatus { Canceled, Unauthorized, Completed, Error }

    public class FacebookResponse<T>
    {
        public FacebookActionStatus Status { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
        public FacebookResponse(FacebookActionStatus status, string message, T data) { Status = status; Message = message; Data = data; }
    }

    public interface IFacebookClient
    {
        bool IsLoggedIn { get; }
        Task<FacebookResponse<bool>> LoginAsync(string[] permissions);
        Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions);
        void Logout();
    }
}

namespace Plugin.FacebookClient
{
    using Abstractions;

    public static class CrossFacebookClient
    {
        public static IFacebookClient Current => Xamarin.Forms.MainLoop.Service<IFacebookClient>(() => new PhoneFacebook());

        sealed class PhoneFacebook : IFacebookClient
        {
            static string Setting(string name) => Environment.GetEnvironmentVariable("CALBEVIK_FB_" + name);
            public bool IsLoggedIn { get; private set; }

            public Task<FacebookResponse<bool>> LoginAsync(string[] permissions)
            {
                IsLoggedIn = !string.IsNullOrEmpty(Setting("ID"));
                return Task.FromResult(IsLoggedIn
                    ? new FacebookResponse<bool>(FacebookActionStatus.Completed, "", true)
                    : new FacebookResponse<bool>(FacebookActionStatus.Error, "No Facebook account on this phone", false));
            }

            // The Graph "me" answer: only the fields asked for that the account has.
            public Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions)
            {
                if (!IsLoggedIn) return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Unauthorized, "Not logged in", null));
                var me = new JObject();
                foreach (var f in fields)
                {
                    if (f == "id") me["id"] = Setting("ID");
                    else if (f == "name") me["name"] = Setting("NAME") ?? "";
                    else if (f == "email" && !string.IsNullOrEmpty(Setting("EMAIL"))) me["email"] = Setting("EMAIL");
                    else if (f == "picture") me["picture"] = new JObject { ["data"] = new JObject { ["url"] = "https://graph.facebook.example/" + Setting("ID") + "/picture" } };
                }
                return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Completed, "", me.ToString()));
            }

            public void Logout() => IsLoggedIn = false;
        }
    }
}
