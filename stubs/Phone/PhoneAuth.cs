// Stand-in for Firebase Authentication (a sign-in service, not rebuilt): the platform's IAuth on the text phone.
// Accounts are kept in accounts.json in the app's folder; answers carry Firebase's ERROR_ codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CalbeVik;
using CalbeVik.DependencyServices;
using Newtonsoft.Json;

namespace Phone
{
    public class PhoneAuth : IAuth
    {
        class Account { public string Uid; public string Password; }

        static string FilePath => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "accounts.json");

        static Dictionary<string, Account> Read() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(File.ReadAllText(FilePath))
            : new Dictionary<string, Account>();

        static string Check(string email, string password)
        {
            int at = email?.IndexOf('@') ?? -1;
            if (at <= 0 || email.IndexOf('.', at) < 0) return "ERROR_INVALID_EMAIL";
            if (string.IsNullOrEmpty(password)) return "ERROR_WRONG_PASSWORD";
            return null;
        }

        static string Token(string uid) => "token-" + uid;

        public Task<string> LoginWithEmailPassword(string email, string password)
        {
            var error = Check(email, password);
            if (error != null) return Task.FromResult(error);
            if (!Read().TryGetValue(email.ToLowerInvariant(), out var acc)) return Task.FromResult("ERROR_USER_NOT_FOUND");
            if (acc.Password != password) return Task.FromResult("ERROR_WRONG_PASSWORD");
            App.UID = acc.Uid;
            return Task.FromResult(Token(acc.Uid));
        }

        public Task<string> SignUpWithEmailPassword(string email, string password)
        {
            var error = Check(email, password);
            if (error != null) return Task.FromResult(error);
            if (password.Length < 6) return Task.FromResult("ERROR_WEAK_PASSWORD");
            var accounts = Read();
            if (accounts.ContainsKey(email.ToLowerInvariant())) return Task.FromResult("ERROR_EMAIL_ALREADY_IN_USE");
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var uid = new string(RandomNumberGenerator.GetBytes(28).Select(b => chars[b % chars.Length]).ToArray());
            accounts[email.ToLowerInvariant()] = new Account { Uid = uid, Password = password };
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(accounts, Formatting.Indented));
            App.UID = uid;
            return Task.FromResult(Token(uid));
        }

        // The reset mail goes to the phone's output.
        public Task<string> ResetPassword(string email)
        {
            if (Check(email, "-") != null) return Task.FromResult("ERROR_INVALID_EMAIL");
            if (!Read().ContainsKey(email.ToLowerInvariant())) return Task.FromResult("ERROR_USER_NOT_FOUND");
            Xamarin.Forms.MainLoop.Output("[mail] password reset link sent to " + email);
            return Task.FromResult("");
        }
    }

    public class PhoneFileHelper : IFileHelper
    {
        public void SaveUserLanguagePreference(bool isArabic) =>
            File.WriteAllText(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "language.txt"), isArabic ? "ar" : "en");
    }
}
