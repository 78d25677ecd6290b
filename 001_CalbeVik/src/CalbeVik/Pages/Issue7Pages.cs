using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // Placeholders until issue 7 ("The hub's missing pages: GamSortBalls, GamSlotMch, GamMatchCards, HowToWin").
    public class GamSortBalls : ContentPage { public GamSortBalls() { Title = "GamSortBalls"; } }
    public class GamSlotMch : ContentPage { public GamSlotMch() { Title = "GamSlotMch"; } }
    public class GamMatchCards : ContentPage { public GamMatchCards() { Title = "GamMatchCards"; } }
    public class HowToWin : ContentPage { }
}
