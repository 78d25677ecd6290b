using Xamarin.Forms;

namespace CalbeVik.Models
{
    public class FacebookProfile
    {
        public string FullName { get; set; }
        public UriImageSource Picture { get; set; }
        public string Email { get; set; }
        public string ID { get; set; }
    }
}
