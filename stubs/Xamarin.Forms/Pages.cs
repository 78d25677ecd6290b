// Stand-in for Xamarin.Forms (not served here). This file: pages, navigation, alerts and the application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Alert
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Accept { get; set; }
        public string Cancel { get; set; }
        internal TaskCompletionSource<bool> Answer { get; } = new TaskCompletionSource<bool>();
        public void Close(bool accepted) { Application.Alerts.Remove(this); Answer.TrySetResult(accepted); }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
    }

    public class Page : VisualElement
    {
        readonly PageNavigation navigation;
        public Page() { navigation = new PageNavigation(this); }

        public string Title { get => Get<string>(); set => Set(value); }
        public ImageSource IconImageSource { get => Get<ImageSource>(); set => Set(value); }
        public Thickness Padding { get => Get<Thickness>(); set => Set(value); }
        public bool IsBusy { get => Get<bool>(); set => Set(value); }
        public INavigation Navigation => navigation;
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        internal bool Shown { get; private set; }
        internal List<Page> ModalPages => navigation.Modals;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        public void SendAppearing()
        {
            if (Shown) return;
            Shown = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            if (this is ContentPage) Layout(new Rectangle(0, 0, 360, 640)); // the phone's screen
            foreach (var p in VisibleChildPages()) p.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!Shown) return;
            foreach (var p in VisibleChildPages()) p.SendDisappearing();
            Shown = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        internal virtual IEnumerable<Page> VisibleChildPages() => Enumerable.Empty<Page>();

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var alert = new Alert { Title = title, Message = message, Accept = accept, Cancel = cancel };
            Application.Alerts.Add(alert);
            return alert.Answer.Task;
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) => Task.FromResult(cancel);

        // The page that holds the navigation stack this page lives in.
        internal NavigationPage Host => Parent as NavigationPage;

        sealed class PageNavigation : INavigation
        {
            readonly Page page;
            internal readonly List<Page> Modals = new List<Page>();
            public PageNavigation(Page page) { this.page = page; }

            NavigationPage Nav => page as NavigationPage ?? page.Host
                ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

            Page Root { get { Page p = page; while (p.Parent is Page parent) p = parent; return p; } }

            public IReadOnlyList<Page> NavigationStack => (page as NavigationPage ?? page.Host)?.Stack ?? new List<Page> { page };
            public IReadOnlyList<Page> ModalStack => Root.ModalPages;
            public Task PushAsync(Page p) => Nav.Push(p);
            public Task PushAsync(Page p, bool animated) => Nav.Push(p);
            public Task<Page> PopAsync() => Nav.Pop();
            public Task<Page> PopAsync(bool animated) => Nav.Pop();
            public async Task PopToRootAsync() { while (Nav.Stack.Count > 1) await Nav.Pop(); }
            public void InsertPageBefore(Page p, Page before) => Nav.Insert(p, before);
            public void RemovePage(Page p) => Nav.Remove(p);

            public Task PushModalAsync(Page p)
            {
                var root = Root;
                var under = root.ModalPages.LastOrDefault() ?? root;
                p.Parent = root;
                root.ModalPages.Add(p);
                if (root.Shown) { under.SendDisappearing(); p.SendAppearing(); }
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync()
            {
                var root = Root;
                var top = root.ModalPages.LastOrDefault();
                if (top == null) return Task.FromResult<Page>(null);
                root.ModalPages.Remove(top);
                top.SendDisappearing();
                var under = root.ModalPages.LastOrDefault() ?? root;
                if (root.Shown) under.SendAppearing();
                return Task.FromResult(top);
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get => Get<View>(); set { Set(value); Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);

        internal readonly List<Page> Stack = new List<Page>();

        public NavigationPage() { }
        public NavigationPage(Page root) { Stack.Add(root); root.Parent = this; }

        public Color BarBackgroundColor { get => Get<Color>(); set => Set(value); }
        public Color BarTextColor { get => Get<Color>(); set => Set(value); }
        public Page CurrentPage => Stack.LastOrDefault();
        public Page RootPage => Stack.FirstOrDefault();

        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasBackButton(BindableObject page, bool value) => page.SetValue(HasBackButtonProperty, value);

        internal override IEnumerable<Page> VisibleChildPages() => Stack.Count == 0 ? Enumerable.Empty<Page>() : new[] { CurrentPage };
        public override IEnumerable<Element> LogicalChildren => Stack;

        internal Task Push(Page page)
        {
            var old = CurrentPage;
            Stack.Add(page);
            page.Parent = this;
            if (Shown) { old?.SendDisappearing(); page.SendAppearing(); }
            return Task.CompletedTask;
        }

        internal Task<Page> Pop()
        {
            if (Stack.Count <= 1) return Task.FromResult<Page>(null);
            var top = CurrentPage;
            Stack.RemoveAt(Stack.Count - 1);
            if (Shown) { top.SendDisappearing(); CurrentPage.SendAppearing(); }
            return Task.FromResult(top);
        }

        internal void Insert(Page page, Page before)
        {
            int i = Stack.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be in the navigation stack");
            Stack.Insert(i, page);
            page.Parent = this;
        }

        internal void Remove(Page page)
        {
            bool wasTop = page == CurrentPage;
            Stack.Remove(page);
            if (wasTop && Shown) { page.SendDisappearing(); CurrentPage?.SendAppearing(); }
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (Stack.Count > 1) { Pop(); return true; }
            return false;
        }
    }

    public class MasterDetailPage : Page
    {
        Page master, detail;

        public Page Master { get => master; set { master = value; value.Parent = this; } }

        public Page Detail
        {
            get => detail;
            set
            {
                var old = detail;
                detail = value;
                value.Parent = this;
                if (Shown) { old?.SendDisappearing(); value.SendAppearing(); }
            }
        }

        public bool IsPresented { get => Get<bool>(); set => Set(value); }
        internal override IEnumerable<Page> VisibleChildPages() => detail == null ? Enumerable.Empty<Page>() : new[] { detail };
        public override IEnumerable<Element> LogicalChildren => new[] { master, detail }.Where(p => p != null);
        protected override bool OnBackButtonPressed() => detail != null && detail.SendBackButtonPressed();
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class Application : Element
    {
        Page mainPage;
        public static Application Current { get; set; }
        public static List<Alert> Alerts => MainLoop.Service(() => new List<Alert>());

        public Application() { Current = this; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                var old = mainPage;
                mainPage = value;
                value.Parent = this;
                old?.SendDisappearing();
                value.SendAppearing();
            }
        }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        public void SendStart() => OnStart();
    }

    public class BackButtonBehavior : BindableObject
    {
        public ICommand Command { get => Get<ICommand>(); set => Set(value); }
        public bool IsEnabled { get => Get(true); set => Set(value); }
    }

    public class Shell : Page
    {
        public static readonly BindableProperty BackButtonBehaviorProperty = BindableProperty.CreateAttached("BackButtonBehavior", typeof(BackButtonBehavior), typeof(Shell));
        public static void SetBackButtonBehavior(BindableObject obj, BackButtonBehavior behavior) => obj.SetValue(BackButtonBehaviorProperty, behavior);
    }
}
