using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // Placeholders until issue 8 ("Vouchers, wallet, gift boxes and profile") brings these pages.
    public class GamVchLst : ContentPage { }
    public class GiftPage : ContentPage { }
}
