using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // Placeholder until issue 5 ("BombSweeper: GamBugSweeper and GamBugSweeper2") brings this page.
    public class GamBugSweeper : ContentPage { public GamBugSweeper() { Title = "GamBugSweeper"; } }
}
