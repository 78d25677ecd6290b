// Stand-in for Rg.Plugins.Popup (not served here): the popup stack shown above the current page.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : Contracts.IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();
        public static Contracts.IPopupNavigation Instance => MainLoop.Service<Contracts.IPopupNavigation>(() => new PopupNavigation());
        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            var top = stack.LastOrDefault();
            if (top == null) throw new System.IndexOutOfRangeException("No Page in PopupStack");
            stack.Remove(top);
            top.SendDisappearing();
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true) { while (stack.Count > 0) await PopAsync(animate); }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) =>
            Services.PopupNavigation.Instance.PushAsync(page, animate);
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) =>
            Services.PopupNavigation.Instance.PopAsync(animate);
    }
}
