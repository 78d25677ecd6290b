// Stand-in for Xamarin.Forms (not served here): a headless object model with the members CalbeVik uses.
// This file: bindable properties, bindings, elements and name scopes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public bool Attached { get; }

        BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, bool attached)
        {
            PropertyName = name; ReturnType = returnType; DeclaringType = declaringType; DefaultValue = defaultValue; Attached = attached;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null) =>
            new BindableProperty(propertyName, returnType, declaringType, defaultValue, false);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null) =>
            new BindableProperty(propertyName, returnType, declaringType, defaultValue, true);

        internal string Key => Attached ? DeclaringType.Name + "." + PropertyName : PropertyName;
    }

    public abstract class BindingBase { }

    public class Binding : BindingBase
    {
        public string Path { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }

        public Binding() { }
        public Binding(string path, object source = null, string stringFormat = null)
        {
            Path = path; Source = source; StringFormat = stringFormat;
        }

        // Walks "A.B", "Language[Email]" on the source; null when a step is missing.
        internal object Evaluate(object context, List<INotifyPropertyChanged> watched)
        {
            object cur = Source ?? context;
            if (string.IsNullOrEmpty(Path) || Path == ".") return Format(cur);
            foreach (var part in Path.Split('.'))
            {
                if (cur == null) return null;
                if (cur is INotifyPropertyChanged npc) watched?.Add(npc);
                var name = part; string index = null;
                int b = part.IndexOf('[');
                if (b >= 0) { name = part.Substring(0, b); index = part.Substring(b + 1, part.Length - b - 2); }
                if (name.Length > 0)
                {
                    var p = cur.GetType().GetProperty(name);
                    if (p == null) return null;
                    cur = p.GetValue(cur);
                    if (cur is INotifyPropertyChanged inner && index != null) watched?.Add(inner);
                }
                if (index != null && cur != null)
                {
                    var ip = cur.GetType().GetProperties().FirstOrDefault(x => x.GetIndexParameters().Length == 1);
                    if (ip == null) return null;
                    var pt = ip.GetIndexParameters()[0].ParameterType;
                    cur = ip.GetValue(cur, new[] { pt == typeof(int) ? (object)int.Parse(index) : index });
                }
            }
            return Format(cur);
        }

        object Format(object v) => StringFormat != null && v != null ? string.Format(StringFormat, v) : v;
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<(string prop, Binding binding)> bindings = new List<(string, Binding)>();
        readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
        object bindingContext;
        bool hasOwnContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        internal BindableObject InheritedFrom { get; set; }

        public object BindingContext
        {
            get => hasOwnContext ? bindingContext : InheritedFrom?.BindingContext;
            set { bindingContext = value; hasOwnContext = value != null; ContextChanged(); }
        }

        internal void ContextChanged()
        {
            ApplyBindings();
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
            foreach (var c in BindingChildren()) if (!c.hasOwnContext) c.ContextChanged();
        }

        internal virtual IEnumerable<BindableObject> BindingChildren() => Enumerable.Empty<BindableObject>();

        protected T Get<T>([CallerMemberName] string name = null) => values.TryGetValue(name, out var v) ? (T)v : default;
        protected T Get<T>(T fallback, [CallerMemberName] string name = null) => values.TryGetValue(name, out var v) ? (T)v : fallback;

        protected void Set<T>(T value, [CallerMemberName] string name = null)
        {
            if (values.TryGetValue(name, out var old) && Equals(old, value)) return;
            values[name] = value;
            OnPropertyChanged(name);
        }

        public object GetValue(BindableProperty property)
        {
            if (!property.Attached) return XamlValues.Property(GetType(), property.PropertyName).GetValue(this);
            return values.TryGetValue(property.Key, out var v) ? v : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (!property.Attached) { XamlValues.Property(GetType(), property.PropertyName).SetValue(this, value); return; }
            values[property.Key] = value;
            OnPropertyChanged(property.Key);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding) => SetBinding(targetProperty.PropertyName, binding);

        public void SetBinding(string propertyName, BindingBase binding)
        {
            bindings.RemoveAll(b => b.prop == propertyName);
            bindings.Add((propertyName, (Binding)binding));
            ApplyBindings();
        }

        void ApplyBindings()
        {
            foreach (var w in watched) w.PropertyChanged -= SourceChanged;
            watched.Clear();
            var ctx = BindingContext;
            foreach (var (prop, binding) in bindings)
            {
                if (binding.Source == null && ctx == null) continue;
                var value = binding.Evaluate(ctx, watched);
                var p = XamlValues.Property(GetType(), prop);
                p.SetValue(this, XamlValues.Convert(value, p.PropertyType));
            }
            foreach (var w in watched.Distinct()) w.PropertyChanged += SourceChanged;
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e) => ApplyBindings();

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public class Element : BindableObject
    {
        Element parent;

        public string StyleId { get => Get<string>(); set => Set(value); }
        public string AutomationId { get => Get<string>(); set => Set(value); }

        public Element Parent
        {
            get => parent;
            set { parent = value; InheritedFrom = value; ContextChanged(); }
        }

        internal Dictionary<string, object> NameScope { get; set; }

        public T FindByName<T>(string name) => (T)FindByName(name);

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e.NameScope != null) return e.NameScope.TryGetValue(name, out var v) ? v : null;
            return null;
        }

        // The children this element owns, in tree order (layout children, content, gesture recognizers...).
        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        internal override IEnumerable<BindableObject> BindingChildren() => LogicalChildren;

        internal void Adopt(Element child) { if (child != null) child.Parent = this; }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.FindByName<T>(name);
    }

    public class ObservableList<T> : System.Collections.ObjectModel.Collection<T>
    {
        readonly Action<T> added;
        readonly Action<T> removed;
        public ObservableList(Action<T> added, Action<T> removed = null) { this.added = added; this.removed = removed; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); added?.Invoke(item); }
        protected override void SetItem(int index, T item) { removed?.Invoke(this[index]); base.SetItem(index, item); added?.Invoke(item); }
        protected override void RemoveItem(int index) { removed?.Invoke(this[index]); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var i in this.ToList()) removed?.Invoke(i); base.ClearItems(); }
    }

}

namespace Xamarin.Forms.Internals
{
    public class NameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public static void SetNameScope(BindableObject bindable, NameScope scope) { if (bindable is Element e) e.NameScope = scope.names; }
        public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;
        public object FindByName(string name) => names.TryGetValue(name, out var v) ? v : null;
    }
}

namespace Xamarin.Forms
{
    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path) =>
            self.SetBinding(targetProperty, new Binding(path));
    }
}
