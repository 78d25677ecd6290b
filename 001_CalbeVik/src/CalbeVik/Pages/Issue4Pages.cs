using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // Placeholders until issue 4 ("Games from the hub: GamBugKill, GamBugCount, Gam2048, GamMasMind") brings these pages.
    public class GamMasMind : ContentPage { public GamMasMind() { Title = "GamMasMind"; } }
}
