// Stand-in for Xamarin.Forms (not served here). This file: visual elements, layouts and controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name { get; }
        public ContentPropertyAttribute(string name) { Name = name; }
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);

        public bool IsVisible { get => Get(true); set => Set(value); }
        public bool IsEnabled { get => Get(true); set => Set(value); }
        public double Opacity { get => Get(1.0); set => Set(value); }
        public Color BackgroundColor { get => Get<Color>(); set => Set(value); }
        public Brush Background { get => Get<Brush>(); set => Set(value); }
        public double WidthRequest { get => Get(-1.0); set => Set(value); }
        public double HeightRequest { get => Get(-1.0); set => Set(value); }
        public double MinimumWidthRequest { get => Get(-1.0); set => Set(value); }
        public double MinimumHeightRequest { get => Get(-1.0); set => Set(value); }
        public double Rotation { get => Get<double>(); set => Set(value); }
        public double RotationY { get => Get<double>(); set => Set(value); }
        public double Scale { get => Get(1.0); set => Set(value); }
        public double TranslationX { get => Get<double>(); set => Set(value); }
        public double TranslationY { get => Get<double>(); set => Set(value); }
        public FlowDirection FlowDirection { get => Get<FlowDirection>(); set => Set(value); }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;
        public event EventHandler SizeChanged;

        public void Layout(Rectangle bounds)
        {
            X = bounds.X; Y = bounds.Y;
            bool changed = Width != bounds.Width || Height != bounds.Height;
            Width = bounds.Width; Height = bounds.Height;
            if (changed) SizeChanged?.Invoke(this, EventArgs.Empty);
            LayoutChildren(bounds.Width, bounds.Height);
        }

        // The plain layout pass: requested sizes win, the rest share the parent's room.
        protected virtual void LayoutChildren(double width, double height)
        {
            var kids = LogicalChildren.OfType<VisualElement>().ToList();
            double y = 0;
            foreach (var k in kids)
            {
                double w = k.WidthRequest > 0 ? k.WidthRequest : width;
                double h = k.HeightRequest > 0 ? k.HeightRequest : Math.Max(0, height / Math.Max(1, kids.Count));
                k.Layout(new Rectangle(0, y, w, h));
                y += h;
            }
        }

        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(WidthRequest > 0 ? WidthRequest : Math.Min(widthConstraint, 360), HeightRequest > 0 ? HeightRequest : 40));

        public bool Focus() => true;
    }

    public class View : VisualElement
    {
        readonly ObservableList<IGestureRecognizer> gestures;
        public View() { gestures = new ObservableList<IGestureRecognizer>(g => Adopt(g as Element)); }
        public Thickness Margin { get => Get<Thickness>(); set => Set(value); }
        public LayoutOptions HorizontalOptions { get => Get(LayoutOptions.Fill); set => Set(value); }
        public LayoutOptions VerticalOptions { get => Get(LayoutOptions.Fill); set => Set(value); }
        public IList<IGestureRecognizer> GestureRecognizers => gestures;
        public override IEnumerable<Element> LogicalChildren => gestures.OfType<Element>();
    }

    public static class ViewExtensions
    {
        // Animations set the end value at once and finish after their length.
        static async Task<bool> Animate(Action set, uint length)
        {
            set();
            var delay = Task.Delay((int)length);
            MainLoop.Current?.Track(delay);
            await delay;
            return true;
        }
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null) => Animate(() => view.Opacity = opacity, length);
        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) => Animate(() => view.Rotation = rotation, length);
        public static Task<bool> RotateYTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) => Animate(() => view.RotationY = rotation, length);
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) => Animate(() => view.Scale = scale, length);
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null) => Animate(() => { view.TranslationX = x; view.TranslationY = y; }, length);
    }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public class TapGestureRecognizer : GestureRecognizer
    {
        public ICommand Command { get => Get<ICommand>(); set => Set(value); }
        public object CommandParameter { get => Get<object>(); set => Set(value); }
        public int NumberOfTapsRequired { get; set; } = 1;
        public event EventHandler Tapped;

        public void SendTapped(View sender)
        {
            if (Command?.CanExecute(CommandParameter) ?? false) Command.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class TappedEventArgs : EventArgs
    {
        public object Parameter { get; }
        public TappedEventArgs(object parameter) { Parameter = parameter; }
    }

    public class PanUpdatedEventArgs : EventArgs
    {
        public GestureStatus StatusType { get; }
        public int GestureId { get; }
        public double TotalX { get; }
        public double TotalY { get; }
        public PanUpdatedEventArgs(GestureStatus type, int gestureId, double totalx, double totaly) { StatusType = type; GestureId = gestureId; TotalX = totalx; TotalY = totaly; }
    }

    public class PanGestureRecognizer : GestureRecognizer
    {
        public event EventHandler<PanUpdatedEventArgs> PanUpdated;
        public void SendPan(View sender, GestureStatus status, double totalX, double totalY) =>
            PanUpdated?.Invoke(sender, new PanUpdatedEventArgs(status, 1, totalX, totalY));
    }

    public abstract class Layout : View
    {
        public Thickness Padding { get => Get<Thickness>(); set => Set(value); }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ObservableList<T> children;
        protected Layout() { children = new ObservableList<T>(c => Adopt(c), c => c.Parent = null); }
        public IList<T> Children => children;
        public override IEnumerable<Element> LogicalChildren => children.Concat(base.LogicalChildren);
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get => Get<StackOrientation>(); set => Set(value); }
        public double Spacing { get => Get(6.0); set => Set(value); }
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
    }

    public class RowDefinition { public GridLength Height { get; set; } = GridLength.Star; }
    public class ColumnDefinition { public GridLength Width { get; set; } = GridLength.Star; }
    public class RowDefinitionCollection : List<RowDefinition> { }
    public class ColumnDefinitionCollection : List<ColumnDefinition> { }

    public interface IGridList<T> : IList<T> where T : View
    {
        void Add(View view, int left, int top);
        void Add(View view, int left, int right, int top, int bottom);
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);

        readonly GridList list;
        public Grid() { list = new GridList(base.Children); }

        public new IGridList<View> Children => list;
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public double RowSpacing { get => Get(6.0); set => Set(value); }
        public double ColumnSpacing { get => Get(6.0); set => Set(value); }

        public static void SetRow(BindableObject b, int v) => b.SetValue(RowProperty, v);
        public static void SetColumn(BindableObject b, int v) => b.SetValue(ColumnProperty, v);
        public static void SetRowSpan(BindableObject b, int v) => b.SetValue(RowSpanProperty, v);
        public static void SetColumnSpan(BindableObject b, int v) => b.SetValue(ColumnSpanProperty, v);
        public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
        public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject b) => (int)b.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject b) => (int)b.GetValue(ColumnSpanProperty);

        class GridList : System.Collections.ObjectModel.Collection<View>, IGridList<View>
        {
            readonly IList<View> owner;
            public GridList(IList<View> owner) : base(owner) { this.owner = owner; }
            public void Add(View view, int left, int top) { SetColumn(view, left); SetRow(view, top); Add(view); }
            public void Add(View view, int left, int right, int top, int bottom)
            {
                SetColumn(view, left); SetRow(view, top); SetColumnSpan(view, right - left); SetRowSpan(view, bottom - top); Add(view);
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public View Content { get => Get<View>(); set { Set(value); Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => (Content == null ? Enumerable.Empty<Element>() : new Element[] { Content }).Concat(base.LogicalChildren);
    }

    public class Frame : ContentView
    {
        public Color BorderColor { get => Get<Color>(); set => Set(value); }
        public float CornerRadius { get => Get(-1f); set => Set(value); }
        public bool HasShadow { get => Get(true); set => Set(value); }
    }

    public class ScrollView : ContentView
    {
        public Task ScrollToAsync(double x, double y, bool animated) => Task.CompletedTask;
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => Task.CompletedTask;
    }

    [ContentProperty("Text")]
    public class Span : GestureElement
    {
        public string Text { get => Get<string>(); set => Set(value); }
        public Color TextColor { get => Get<Color>(); set => Set(value); }
        public TextDecorations TextDecorations { get => Get<TextDecorations>(); set => Set(value); }
        public double FontSize { get => Get<double>(); set => Set(value); }
        public FontAttributes FontAttributes { get => Get<FontAttributes>(); set => Set(value); }
    }

    public class GestureElement : Element
    {
        readonly ObservableList<IGestureRecognizer> gestures;
        public GestureElement() { gestures = new ObservableList<IGestureRecognizer>(g => Adopt(g as Element)); }
        public IList<IGestureRecognizer> GestureRecognizers => gestures;
        public override IEnumerable<Element> LogicalChildren => gestures.OfType<Element>();
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        readonly ObservableList<Span> spans;
        public FormattedString() { spans = new ObservableList<Span>(s => Adopt(s)); }
        public IList<Span> Spans => spans;
        public override IEnumerable<Element> LogicalChildren => spans;
        public override string ToString() => string.Concat(spans.Select(s => s.Text));
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
        public string Text { get => Get<string>(); set => Set(value); }
        public FormattedString FormattedText { get => Get<FormattedString>(); set { Set(value); Adopt(value); } }
        public Color TextColor { get => Get<Color>(); set => Set(value); }
        public double FontSize { get => Get(14.0); set => Set(value); }
        public FontAttributes FontAttributes { get => Get<FontAttributes>(); set => Set(value); }
        public TextAlignment HorizontalTextAlignment { get => Get<TextAlignment>(); set => Set(value); }
        public TextAlignment VerticalTextAlignment { get => Get<TextAlignment>(); set => Set(value); }
        public TextDecorations TextDecorations { get => Get<TextDecorations>(); set => Set(value); }
        public Thickness Padding { get => Get<Thickness>(); set => Set(value); }
        public int MaxLines { get => Get(-1); set => Set(value); }
        public override IEnumerable<Element> LogicalChildren => FormattedText == null ? base.LogicalChildren : base.LogicalChildren.Append(FormattedText);
    }

    // What Button and ImageButton share: a command, the Clicked event and the tap that raises them.
    public abstract class ButtonView : View
    {
        public Color BorderColor { get => Get<Color>(); set => Set(value); }
        public double BorderWidth { get => Get(-1.0); set => Set(value); }
        public int CornerRadius { get => Get(-1); set => Set(value); }
        public Thickness Padding { get => Get<Thickness>(); set => Set(value); }
        public ICommand Command { get => Get<ICommand>(); set => Set(value); }
        public object CommandParameter { get => Get<object>(); set => Set(value); }
        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        public void SendClicked()
        {
            if (!IsEnabled) return;
            Pressed?.Invoke(this, EventArgs.Empty);
            Released?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) ?? false) Command.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Button : ButtonView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button));
        public string Text { get => Get<string>(); set => Set(value); }
        public Color TextColor { get => Get<Color>(); set => Set(value); }
        public double FontSize { get => Get(14.0); set => Set(value); }
        public FontAttributes FontAttributes { get => Get<FontAttributes>(); set => Set(value); }
        public ImageSource ImageSource { get => Get<ImageSource>(); set => Set(value); }
    }

    public class ImageButton : ButtonView
    {
        public ImageSource Source { get => Get<ImageSource>(); set => Set(value); }
        public Aspect Aspect { get => Get<Aspect>(); set => Set(value); }
    }

    public class Image : View
    {
        public ImageSource Source { get => Get<ImageSource>(); set => Set(value); }
        public Aspect Aspect { get => Get<Aspect>(); set => Set(value); }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public string OldTextValue { get; }
        public string NewTextValue { get; }
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
    }

    public class InputView : View
    {
        public string Text
        {
            get => Get<string>();
            set
            {
                var old = Text;
                if (MaxLength >= 0 && value != null && value.Length > MaxLength) value = value.Substring(0, MaxLength);
                Set(value);
                if (old != value) TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }
        public string Placeholder { get => Get<string>(); set => Set(value); }
        public Keyboard Keyboard { get => Get<Keyboard>(); set => Set(value); }
        public int MaxLength { get => Get(int.MaxValue); set => Set(value); }
        public Color TextColor { get => Get<Color>(); set => Set(value); }
        public Color PlaceholderColor { get => Get<Color>(); set => Set(value); }
        public double FontSize { get => Get(14.0); set => Set(value); }
        public FontAttributes FontAttributes { get => Get<FontAttributes>(); set => Set(value); }
        public bool IsReadOnly { get => Get<bool>(); set => Set(value); }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public bool IsPassword { get => Get<bool>(); set => Set(value); }
        public TextAlignment HorizontalTextAlignment { get => Get<TextAlignment>(); set => Set(value); }
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Editor : InputView
    {
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class ToggledEventArgs : EventArgs
    {
        public bool Value { get; }
        public ToggledEventArgs(bool value) { Value = value; }
    }

    public class Switch : View
    {
        public bool IsToggled
        {
            get => Get<bool>();
            set { var old = IsToggled; Set(value); if (old != value) Toggled?.Invoke(this, new ToggledEventArgs(value)); }
        }
        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get => Get<bool>(); set => Set(value); }
        public Color Color { get => Get<Color>(); set => Set(value); }
    }

    public abstract class Cell : Element { }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public View View { get => Get<View>(); set { Set(value); Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => View == null ? Enumerable.Empty<Element>() : new Element[] { View };
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell));
        public string Text { get => Get<string>(); set => Set(value); }
        public string Detail { get => Get<string>(); set => Set(value); }
        public Color TextColor { get => Get<Color>(); set => Set(value); }
        public Color DetailColor { get => Get<Color>(); set => Set(value); }
    }

    // A template builds its content anew for each item (rows of a ListView).
    public class DataTemplate
    {
        readonly Func<object> loadTemplate;
        public DataTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate; }
        public DataTemplate(Type type) { loadTemplate = () => Activator.CreateInstance(type); }
        public object CreateContent() => loadTemplate();
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
    }

    public class ListView : View
    {
        List<Cell> rows = new List<Cell>();

        public IEnumerable ItemsSource { get => Get<IEnumerable>(); set { Set(value); BuildRows(); } }
        public DataTemplate ItemTemplate { get => Get<DataTemplate>(); set { Set(value); BuildRows(); } }
        public object SelectedItem { get => Get<object>(); set => Set(value); }
        public bool HasUnevenRows { get => Get<bool>(); set => Set(value); }
        public int RowHeight { get => Get(-1); set => Set(value); }
        public Color SeparatorColor { get => Get<Color>(); set => Set(value); }
        public bool IsPullToRefreshEnabled { get => Get<bool>(); set => Set(value); }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public IReadOnlyList<Cell> Rows => rows;
        public override IEnumerable<Element> LogicalChildren => rows.Concat(base.LogicalChildren);

        void BuildRows()
        {
            foreach (var r in rows) r.Parent = null;
            rows = new List<Cell>();
            if (ItemsSource == null) return;
            foreach (var item in ItemsSource)
            {
                var cell = ItemTemplate?.CreateContent() as Cell ?? new TextCell { Text = item?.ToString() };
                cell.Parent = this;
                cell.BindingContext = item;
                rows.Add(cell);
            }
        }

        public void SendItemTapped(int index)
        {
            var item = ItemsSource.Cast<object>().ElementAt(index);
            SelectedItem = item;
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }

        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }
    }

    public class OnIdiom<T>
    {
        public T Phone { get; set; }
        public T Tablet { get; set; }
        public T Desktop { get; set; }
        public T TV { get; set; }
        public T Watch { get; set; }
        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.Phone;
    }

    public class OnPlatform<T>
    {
        public T Android { get; set; }
        public T iOS { get; set; }
        public T Default { get; set; }
        public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android;
    }
}
