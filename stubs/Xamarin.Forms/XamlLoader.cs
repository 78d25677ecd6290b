// Stand-in for Xamarin.Forms (not served here). This file: the run-time XAML loader that the generated
// InitializeComponent() calls, as Xamarin.Forms does for pages that are not compiled by XamlC.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, Exception inner = null) : base(message, inner) { }
    }

    public static class Extensions
    {
        static readonly ConcurrentDictionary<Type, string> sources = new ConcurrentDictionary<Type, string>();

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var xaml = sources.GetOrAdd(callingType, FindXaml);
            new XamlLoader(view).Load(XDocument.Parse(xaml).Root);
            return view;
        }

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            new XamlLoader(view).Load(XDocument.Parse(xaml).Root);
            return view;
        }

        // The .xaml files are embedded resources of the page's assembly; the one whose x:Class is the type wins.
        static string FindXaml(Type type)
        {
            var asm = type.Assembly;
            foreach (var name in asm.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
            {
                using var reader = new StreamReader(asm.GetManifestResourceStream(name));
                var text = reader.ReadToEnd();
                var cls = XDocument.Parse(text).Root.Attribute(XamlLoader.X + "Class")?.Value;
                if (cls == type.FullName) return text;
            }
            throw new XamlParseException("No embedded XAML for " + type.FullName);
        }
    }

    sealed class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        readonly object root;
        // Event handlers are joined once the tree is built, so that building it calls none of them.
        List<Action> events = new List<Action>();

        public XamlLoader(object root) { this.root = root; }

        public void Load(XElement element)
        {
            var scope = new Dictionary<string, object>();
            if (root is Element e) e.NameScope = scope;
            Fill(root, element, scope);
            JoinEvents();
        }

        void JoinEvents()
        {
            var join = events;
            events = new List<Action>();
            foreach (var j in join) j();
        }

        static Type ResolveType(XName name, string typeArgs = null, XElement context = null)
        {
            string ns = name.NamespaceName, local = name.LocalName;
            if (ns == X.NamespaceName)
                return local switch { "Double" => typeof(double), "Int32" => typeof(int), "String" => typeof(string), "Boolean" => typeof(bool), _ => null };
            string clrNs = ns == FormsNs ? "Xamarin.Forms" : ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : null;
            if (clrNs == null) return null;
            if (typeArgs != null) local += "`1";
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clrNs + "." + local)).FirstOrDefault(t => t != null)
                ?? throw new XamlParseException($"Type {clrNs}.{local} not found");
            if (typeArgs != null)
            {
                var arg = typeArgs.Split(':');
                var argName = arg.Length == 2 ? context.GetNamespaceOfPrefix(arg[0]) + arg[1] : context.GetDefaultNamespace() + arg[0];
                type = type.MakeGenericType(ResolveType(argName));
            }
            return type;
        }

        object Create(XElement element, Dictionary<string, object> scope)
        {
            var type = ResolveType(element.Name, element.Attribute(X + "TypeArguments")?.Value, element);
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().Single();
                return new DataTemplate(() =>
                {
                    var s = new Dictionary<string, object>();
                    var o = Create(content, s);
                    if (o is Element el) el.NameScope = s;
                    JoinEvents();
                    return o;
                });
            }
            if (type == typeof(double) || type == typeof(int) || type == typeof(string) || type == typeof(bool))
                return XamlValues.Convert(element.Value, type);
            var obj = Activator.CreateInstance(type);
            Fill(obj, element, scope);
            return obj;
        }

        void Fill(object obj, XElement element, Dictionary<string, object> scope)
        {
            var type = obj.GetType();
            foreach (var attr in element.Attributes())
            {
                if (attr.IsNamespaceDeclaration) continue;
                var an = attr.Name;
                if (an.Namespace == X)
                {
                    if (an.LocalName == "Name")
                    {
                        scope[attr.Value] = obj;
                        if (obj is Element el && el.StyleId == null) el.StyleId = attr.Value;
                    }
                    continue;
                }
                if (an.Namespace != XNamespace.None) continue; // d:, mc: design-time attributes
                SetMember(obj, type, an.LocalName, attr.Value, element);
            }

            var contentProp = ContentProperty(type);
            foreach (var child in element.Elements())
            {
                var local = child.Name.LocalName;
                int dot = local.IndexOf('.');
                if (dot > 0)
                {
                    var owner = ResolveType(child.Name.Namespace + local.Substring(0, dot));
                    var prop = local.Substring(dot + 1);
                    var values = child.Elements().Select(c => Create(c, scope)).ToList();
                    if (owner.IsAssignableFrom(type)) SetProperty(obj, XamlValues.Property(type, prop), values);
                    else owner.GetMethod("Set" + prop).Invoke(null, new[] { obj, values.Single() });
                }
                else
                {
                    if (contentProp == null) throw new XamlParseException($"{type.Name} has no content property");
                    SetProperty(obj, XamlValues.Property(type, contentProp), new List<object> { Create(child, scope) });
                }
            }
            if (!element.HasElements && contentProp != null && !string.IsNullOrWhiteSpace(element.Value) && XamlValues.Property(type, contentProp).PropertyType == typeof(string))
                XamlValues.Property(type, contentProp).SetValue(obj, element.Value.Trim());
        }

        static string ContentProperty(Type type) =>
            type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).Cast<ContentPropertyAttribute>().FirstOrDefault()?.Name;

        static void SetProperty(object obj, PropertyInfo prop, List<object> values)
        {
            var current = prop.GetValue(obj);
            if (current is IList list && !(values.Count == 1 && prop.PropertyType.IsInstanceOfType(values[0]) && prop.CanWrite))
            {
                foreach (var v in values) list.Add(v);
                return;
            }
            prop.SetValue(obj, XamlValues.Convert(values.Single(), prop.PropertyType));
        }

        void SetMember(object obj, Type type, string name, string value, XElement element)
        {
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(element.GetDefaultNamespace() + name.Substring(0, dot));
                var setter = owner.GetMethod("Set" + name.Substring(dot + 1));
                setter.Invoke(null, new[] { obj, XamlValues.Convert(Markup(value), setter.GetParameters()[1].ParameterType) });
                return;
            }
            var ev = type.GetEvent(name);
            if (ev != null)
            {
                var handler = root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new XamlParseException($"No method {value} on {root.GetType().Name} for event {name}");
                events.Add(() => ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, handler)));
                return;
            }
            var prop = XamlValues.Property(type, name) ?? throw new XamlParseException($"No property {name} on {type.Name}");
            var v = Markup(value);
            if (v is Binding b) { ((BindableObject)obj).SetBinding(name, b); return; }
            prop.SetValue(obj, XamlValues.Convert(v, prop.PropertyType));
        }

        // {Binding Path}, {Binding Path=P, StringFormat='...'} and {OnPlatform Android=..., iOS=...}.
        static object Markup(string value)
        {
            if (!value.StartsWith("{") || value.StartsWith("{}")) return value.StartsWith("{}") ? value.Substring(2) : value;
            var body = value.Trim('{', '}').Trim();
            int sp = body.IndexOf(' ');
            var kind = sp < 0 ? body : body.Substring(0, sp);
            var args = new Dictionary<string, string>();
            string positional = null;
            if (sp > 0)
                foreach (var part in SplitArgs(body.Substring(sp + 1)))
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0) positional = part.Trim();
                    else args[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim().Trim('\'');
                }
            switch (kind)
            {
                case "Binding":
                    return new Binding(positional ?? (args.TryGetValue("Path", out var p) ? p : "."),
                        stringFormat: args.TryGetValue("StringFormat", out var f) ? f : null);
                case "OnPlatform":
                    return args.TryGetValue("Android", out var a) ? a : args.TryGetValue("Default", out var d) ? d : null;
                case "OnIdiom":
                    return args.TryGetValue("Phone", out var ph) ? ph : args.TryGetValue("Default", out var df) ? df : null;
                default:
                    throw new XamlParseException("Unsupported markup " + value);
            }
        }

        static IEnumerable<string> SplitArgs(string s)
        {
            int depth = 0, start = 0; bool quote = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\'') quote = !quote;
                else if (!quote && s[i] == '[') depth++;
                else if (!quote && s[i] == ']') depth--;
                else if (!quote && depth == 0 && s[i] == ',') { yield return s.Substring(start, i - start); start = i + 1; }
            }
            yield return s.Substring(start);
        }
    }
}

namespace Xamarin.Forms
{
    // Text from XAML (and bound values) into the property's type, as the types' converters do.
    public static class XamlValues
    {
        public static object Convert(object value, Type target)
        {
            if (value == null) return target.IsValueType ? Activator.CreateInstance(target) : null;
            if (target.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(target);
            if (u != null) target = u;
            var implicitOp = value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == target);
            if (implicitOp != null) return implicitOp.Invoke(null, new[] { value });
            if (target == typeof(string)) return value.ToString();
            if (!(value is string s)) return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            s = s.Trim();
            var inv = CultureInfo.InvariantCulture;
            if (target.IsEnum) return Enum.Parse(target, s.Replace(" ", ""), true);
            if (target == typeof(double)) return NamedSize(s) ?? double.Parse(s, inv);
            if (target == typeof(float)) return float.Parse(s, inv);
            if (target == typeof(int)) return int.Parse(s, inv);
            if (target == typeof(bool)) return bool.Parse(s);
            if (target == typeof(Color)) return s.StartsWith("#") ? Color.FromHex(s) : (Color)typeof(Color).GetProperty(s).GetValue(null);
            if (target == typeof(Thickness))
            {
                var n = Numbers(s);
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (target == typeof(Rectangle)) { var n = Numbers(s); return new Rectangle(n[0], n[1], n[2], n[3]); }
            if (target == typeof(LayoutOptions)) return typeof(LayoutOptions).GetField(s).GetValue(null);
            if (target == typeof(Keyboard)) return typeof(Keyboard).GetProperty(s).GetValue(null);
            if (target == typeof(ImageSource)) return (ImageSource)s;
            if (target == typeof(Brush)) return new SolidColorBrush((Color)Convert(s, typeof(Color)));
            if (target == typeof(GridLength))
            {
                if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
                if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : double.Parse(s.TrimEnd('*'), inv), GridUnitType.Star);
                return new GridLength(double.Parse(s, inv));
            }
            if (target == typeof(object)) return s;
            throw new Xaml.XamlParseException($"Cannot convert '{s}' to {target.Name}");
        }

        // The most derived property of that name (Grid.Children hides Layout<View>.Children).
        public static PropertyInfo Property(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            return null;
        }

        static double[] Numbers(string s) => s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();

        static object NamedSize(string s) => s switch
        {
            "Micro" => 10.0, "Small" => 12.0, "Medium" => 17.0, "Large" => 22.0, "Title" => 24.0, "Body" => 16.0, "Default" => 14.0, _ => null
        };
    }
}
