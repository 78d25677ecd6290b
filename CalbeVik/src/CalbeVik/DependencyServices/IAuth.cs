using System.Threading.Tasks;

namespace CalbeVik.DependencyServices
{
    // Firebase Authentication on the platform. Each call answers a token, or a text holding the "ERROR_..." code;
    // a successful sign-in or sign-up leaves the account's uid in App.UID.
    public interface IAuth
    {
        Task<string> LoginWithEmailPassword(string email, string password);
        Task<string> SignUpWithEmailPassword(string email, string password);
        Task<string> ResetPassword(string email);
    }
}
