// Stand-in for Mono.Android's Android.Runtime, Java.Lang.Object and Java.Interop peer members: only the members
// that the generated binding code uses, working on the stand-in Java VM (Jvm.cs).
using System;
using System.Linq;
using System.Reflection;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }

        public string Name { get; }
        public string Signature { get; }
        // For an interface: the invoker class that wraps a Java object implementing it; for a member: the handler
        // that Java's calls on a managed implementer go to ("GetXxxHandler:Invoker type, assembly").
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public struct JValue
    {
        internal readonly IntPtr Handle;

        public JValue(IntPtr handle) { Handle = handle; }
        public JValue(IJavaObject value) { Handle = value == null ? IntPtr.Zero : value.Handle; }
    }

    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class JNIEnv
    {
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => Jvm.Get(obj).Class.Is((JavaClass)Jvm.Get(clazz).Value);
        public static string GetClassNameFromInstance(IntPtr obj) => Jvm.Get(obj).Class.Name.Replace('/', '.');
        public static IntPtr GetObjectClass(IntPtr obj) => Jvm.NewRef(Jvm.Get(obj).Class.ClassObject);
        public static IntPtr NewGlobalRef(IntPtr handle) => Jvm.NewRef(Jvm.Get(handle));
        public static void DeleteGlobalRef(IntPtr handle) => Jvm.Delete(handle);
        public static void DeleteLocalRef(IntPtr handle) => Jvm.Delete(handle);
        public static IntPtr NewString(string text) => Jvm.NewString(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero) return null;
            var text = (string)Jvm.Get(value).Value;
            if (transfer != JniHandleOwnership.DoNotTransfer) Jvm.Delete(value);
            return text;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => Jvm.MethodId(kls, name, signature);
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => Jvm.Call(jobject, jmethod, new IntPtr[0]);

        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            var args = new IntPtr[Jvm.ArgumentCount(jmethod)];
            for (int i = 0; i < args.Length; i++) args[i] = parms[i].Handle;
            Jvm.Call(jobject, jmethod, args);
        }
    }
}

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public IntPtr Handle { get; internal set; }
    }

    public sealed class JniType
    {
        public JniObjectReference PeerReference { get; internal set; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType { PeerReference = new JniObjectReference { Handle = Jvm.NewRef(Jvm.Class(jniPeerTypeName).ClassObject) } };
        }

        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
    }
}

namespace Java.Lang
{
    using Android.Runtime;

    public class Object : IJavaObject
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        // Without a transfer the peer takes its own reference, as Mono.Android does.
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = transfer == JniHandleOwnership.DoNotTransfer ? JNIEnv.NewGlobalRef(handle) : handle;
        }

        // A managed object gets its Java peer, as the Android runtime gives one: an object of its type's Java class,
        // which implements the Java interfaces its [Register]ed interfaces name and has as natives the handlers
        // that their members' connectors ("GetXxxHandler:Invoker type, assembly") give.
        public Object()
        {
            var type = GetType();
            var cls = Jvm.Class(type.FullName.Replace('.', '/'));
            lock (cls)
                if (cls.Natives == null)
                {
                    var interfaces = type.GetInterfaces();
                    cls.Supers.AddRange(interfaces.Select(i => i.GetCustomAttribute<RegisterAttribute>()?.Name).Where(n => n != null).Select(Jvm.Class));
                    cls.Natives = interfaces.SelectMany(i => i.GetMethods()).Select(m => m.GetCustomAttribute<RegisterAttribute>())
                        .Where(r => r?.Connector != null).Select(r => (r, connector: r.Connector.Split(':')))
                        .ToDictionary(x => x.r.Name + x.r.Signature, x => (Delegate)Type.GetType(x.connector[1], true)
                            .GetMethod(x.connector[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null));
                }
            Handle = Jvm.NewRef(new JavaObject { Class = cls, Value = this });
        }

        public IntPtr Handle { get; private set; }
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => typeof(Object);

        public void Dispose() => Dispose(true);

        // Java's toString() of the object: an enum constant's name, a string's text.
        public override string ToString() => Jvm.Get(Handle).Value as string ?? base.ToString();

        protected virtual void Dispose(bool disposing)
        {
            if (Handle != IntPtr.Zero) JNIEnv.DeleteGlobalRef(Handle);
            Handle = IntPtr.Zero;
        }

        // The managed peer of a Java object: a managed object's own peer answers that object; else, for an
        // interface, its invoker (named by the interface's Register).
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero) return null;
            if (Jvm.Get(handle).Value is T peer)
            {
                if (transfer != JniHandleOwnership.DoNotTransfer) Jvm.Delete(handle);
                return peer;
            }
            var type = typeof(T);
            if (type.IsInterface)
                type = type.Assembly.GetType(type.GetCustomAttribute<RegisterAttribute>().Connector, true);
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions,
                null, new object[] { handle, transfer }, null);
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);
    }
}
