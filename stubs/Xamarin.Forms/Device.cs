// Stand-in for Xamarin.Forms (not served here). This file: the device, the main loop, services and messages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms
{
    // The phone's one UI thread: work posted here runs in order on the thread that pumps it. The loop flows with the
    // execution context, so timers of an app that was started on an earlier loop post to that loop, not to this one.
    public sealed class MainLoop : SynchronizationContext
    {
        static readonly AsyncLocal<MainLoop> current = new AsyncLocal<MainLoop>();
        readonly BlockingCollection<(SendOrPostCallback cb, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        public static MainLoop Current => current.Value;
        public List<Exception> Errors { get; } = new List<Exception>();
        public static Action<string> Output { get; set; } = Console.WriteLine;

        public MainLoop() : this(true) { }
        MainLoop(bool current) { if (current) MainLoop.current.Value = this; }

        // The services of this run of the app (a new loop is a new process): ad service, popups, alerts...
        readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();
        static readonly MainLoop none = new MainLoop(false);
        public static T Service<T>(Func<T> make) => (T)(Current ?? none).services.GetOrAdd(typeof(T), _ => make());

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);

        bool RunOne(int timeoutMs)
        {
            if (!queue.TryTake(out var item, timeoutMs)) return false;
            var prev = SynchronizationContext.Current;
            SetSynchronizationContext(this);
            try { item.cb(item.state); }
            catch (Exception e) { Errors.Add(e); }
            finally { SetSynchronizationContext(prev); }
            return true;
        }

        int pending;

        // Work that will post back when it ends (an animation): the screen is not settled before it has.
        public void Track(System.Threading.Tasks.Task task)
        {
            Interlocked.Increment(ref pending);
            task.ContinueWith(_ => Post(__ => Interlocked.Decrement(ref pending), null));
        }

        // Runs posted work until the queue has stayed empty for quietMs and no animation is running.
        public void RunUntilIdle(int quietMs = 30)
        {
            while (RunOne(quietMs) || Volatile.Read(ref pending) > 0) { }
        }

        // Runs posted work (timers, delays) for the given real time.
        public void RunFor(TimeSpan time)
        {
            var end = DateTime.UtcNow + time;
            for (var left = end - DateTime.UtcNow; left > TimeSpan.Zero; left = end - DateTime.UtcNow)
                RunOne((int)Math.Ceiling(left.TotalMilliseconds));
            RunUntilIdle();
        }
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        public const string UWP = "UWP";
        public static string RuntimePlatform => Android;
        public static TargetIdiom Idiom => TargetIdiom.Phone;

        public static void BeginInvokeOnMainThread(Action action) =>
            (MainLoop.Current ?? throw new InvalidOperationException("no main loop")).Post(_ => action(), null);

        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        // Repeats on the main loop while the callback answers true (the running timers are kept from the collector).
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback()) return;
                lock (timers) timers.Remove(timer);
                timer.Dispose();
            }), null, Timeout.Infinite, Timeout.Infinite);
            lock (timers) timers.Add(timer);
            timer.Change(interval, interval);
        }

        public static void OpenUri(Uri uri) => MainLoop.Output("[browser] " + uri);
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static void Init() => IsInitialized = true;
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public Type Implementor { get; }
        public DependencyAttribute(Type implementor) { Implementor = implementor; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T { types[typeof(T)] = typeof(TImpl); instances.Remove(typeof(T)); }
        public static void RegisterSingleton<T>(T instance) where T : class => instances[typeof(T)] = instance;

        public static T Get<T>() where T : class
        {
            if (instances.TryGetValue(typeof(T), out var o)) return (T)o;
            if (!types.TryGetValue(typeof(T), out var impl))
                impl = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetCustomAttributes(typeof(DependencyAttribute), false).Cast<DependencyAttribute>())
                    .Select(d => d.Implementor).FirstOrDefault(typeof(T).IsAssignableFrom);
            if (impl == null) return null;
            var made = (T)Activator.CreateInstance(impl);
            instances[typeof(T)] = made;
            return made;
        }
    }

    public static class MessagingCenter
    {
        static List<(object subscriber, string message, Type sender, Action<object, object> callback)> subs =>
            MainLoop.Service(() => new List<(object, string, Type, Action<object, object>)>());

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class =>
            subs.Add((subscriber, message, typeof(TSender), (s, a) => callback((TSender)s, (TArgs)a)));

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class =>
            subs.Add((subscriber, message, typeof(TSender), (s, a) => callback((TSender)s)));

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class =>
            subs.RemoveAll(x => x.subscriber == subscriber && x.message == message);

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            foreach (var s in subs.Where(x => x.message == message && (sender == null || x.sender.IsInstanceOfType(sender))).ToList())
                s.callback(sender, args);
        }
    }
}

namespace Xamarin.Forms
{
    public class Command : System.Windows.Input.ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;
        public Command(Action execute) : this(_ => execute()) { }
        public Command(Action<object> execute, Func<object, bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
