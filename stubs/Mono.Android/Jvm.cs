// Stand-in for the Java VM behind Mono.Android: Java objects kept in a table by handle (each handle is one local
// or global reference), their classes by name, method ids by name and signature, and proxies: objects that
// implement Java interfaces by handing each call (method name and arguments) to a handler, as
// java.lang.reflect.Proxy does. Strings are java.lang.String objects; enum constants are one object each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Interop
{
    class JavaClass
    {
        internal readonly string Name;
        internal readonly List<JavaClass> Supers = new List<JavaClass>();
        internal JavaObject ClassObject;
        // The natives registered for a managed peer's class, by method name and signature.
        internal Dictionary<string, Delegate> Natives;

        internal JavaClass(string name) { Name = name; }

        internal bool Is(JavaClass other) => other == this || Supers.Any(s => s.Is(other));
    }

    class JavaObject
    {
        internal JavaClass Class;
        internal object Value;
        internal Func<string, object[], object> Handler;
    }

    public static class Jvm
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<IntPtr, JavaObject> refs = new Dictionary<IntPtr, JavaObject>();
        static readonly List<(string Name, string Signature)> methods = new List<(string, string)>();
        static readonly Dictionary<string, JavaObject> constants = new Dictionary<string, JavaObject>();
        static long last;

        // The loaded class of that name (java/lang/String form).
        internal static JavaClass Class(string name)
        {
            lock (gate)
            {
                if (!classes.TryGetValue(name, out var cls))
                {
                    classes[name] = cls = new JavaClass(name);
                    cls.ClassObject = new JavaObject { Value = cls };
                    cls.ClassObject.Class = name == "java/lang/Class" ? cls : Class("java/lang/Class");
                }
                return cls;
            }
        }

        // A new object that implements the interfaces and hands every call to handler(method name, arguments):
        // java.lang.String arguments come as strings, enum constants as their names.
        public static IntPtr NewProxy(Func<string, object[], object> handler, params string[] interfaces)
        {
            JavaClass cls;
            lock (gate) cls = new JavaClass("$Proxy" + (++last));
            cls.Supers.AddRange(interfaces.Select(Class));
            cls.ClassObject = new JavaObject { Class = Class("java/lang/Class"), Value = cls };
            return NewRef(new JavaObject { Class = cls, Handler = handler });
        }

        // A reference to the enum constant name of the enum class className.
        public static IntPtr Constant(string className, string name)
        {
            lock (gate)
            {
                if (!constants.TryGetValue(className + "." + name, out var obj))
                    constants[className + "." + name] = obj = new JavaObject { Class = Class(className), Value = name };
                return NewRef(obj);
            }
        }

        internal static IntPtr NewRef(JavaObject obj)
        {
            if (obj == null) return IntPtr.Zero;
            lock (gate)
            {
                var handle = new IntPtr(++last);
                refs[handle] = obj;
                return handle;
            }
        }

        internal static JavaObject Get(IntPtr handle)
        {
            lock (gate)
                return refs.TryGetValue(handle, out var obj) ? obj : throw new ArgumentException("Not a live Java reference: " + handle);
        }

        internal static void Delete(IntPtr handle)
        {
            lock (gate) refs.Remove(handle);
        }

        internal static IntPtr NewString(string value) =>
            value == null ? IntPtr.Zero : NewRef(new JavaObject { Class = Class("java/lang/String"), Value = value });

        // Only proxies have methods here; any other class has none (NoSuchMethodError).
        internal static IntPtr MethodId(IntPtr classRef, string name, string signature)
        {
            var cls = (JavaClass)Get(classRef).Value;
            if (!cls.Name.StartsWith("$Proxy"))
                throw new MissingMethodException(cls.Name, name + signature);
            lock (gate)
            {
                methods.Add((name, signature));
                return new IntPtr(methods.Count);
            }
        }

        internal static int ArgumentCount(IntPtr methodId)
        {
            var signature = methods[(int)methodId - 1].Signature;
            int count = 0;
            for (int i = 1; signature[i] != ')'; i++, count++)
            {
                while (signature[i] == '[') i++;
                if (signature[i] == 'L') i = signature.IndexOf(';', i);
            }
            return count;
        }

        // A call from the Java side on a managed peer: its native for name and signature runs with (jnienv, this,
        // argument references), as the Android runtime calls registered natives. Arguments: strings become
        // java.lang.String objects, handles are passed on; a returned String comes back as its text.
        public static object CallMethod(IntPtr self, string name, string signature, params object[] args)
        {
            var obj = Get(self);
            if (obj.Class.Natives == null || !obj.Class.Natives.TryGetValue(name + signature, out var native))
                throw new MissingMethodException(obj.Class.Name, name + signature);
            var refs = new[] { NewRef(obj) }.Concat(args.Select(a => a is string s ? NewString(s) : NewRef(a is IntPtr h ? Get(h) : null))).ToList();
            try
            {
                var result = native.DynamicInvoke(refs.Prepend(IntPtr.Zero).Cast<object>().ToArray());
                if (!(result is IntPtr r) || r == IntPtr.Zero) return null;
                refs.Add(r);
                return Get(r).Value;
            }
            finally { refs.ForEach(Delete); }
        }

        internal static IntPtr Call(IntPtr self, IntPtr methodId, IntPtr[] args)
        {
            var result = Get(self).Handler(methods[(int)methodId - 1].Name,
                args.Select(a => a == IntPtr.Zero ? null : Get(a).Value).ToArray());
            return result is string s ? NewString(s) : NewRef(result as JavaObject);
        }
    }
}
