// Stand-in for Xamarin.Forms' platform side (Forms.Init, LoadApplication), Device and DependencyService:
// what a phone's renderers do for the app, on one main thread, with no screen.
namespace Xamarin.Forms
{
    public static class Forms
    {
        internal static MainThread Main;

        public static void Init(string runtimePlatform)
        {
            Device.RuntimePlatform = runtimePlatform;
            Main = new MainThread();
            SynchronizationContext.SetSynchronizationContext(Main);
        }

        public static void LoadApplication(Application app)
        {
            app.Shown = true;
            app.MainPage.SendAppearing();
        }

        // Runs what was posted to the main thread until nothing is posted and no async handler still runs.
        public static void RunUntilIdle() => Main.RunUntilIdle();
    }

    class MainThread : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();
        int running;

        public override void Post(SendOrPostCallback callback, object state)
        {
            lock (posted) { posted.Enqueue((callback, state)); Monitor.PulseAll(posted); }
        }

        public override void OperationStarted()
        {
            lock (posted) running++;
        }

        public override void OperationCompleted()
        {
            lock (posted) { running--; Monitor.PulseAll(posted); }
        }

        public void RunUntilIdle()
        {
            while (true)
            {
                (SendOrPostCallback callback, object state) next;
                lock (posted)
                {
                    while (posted.Count == 0)
                    {
                        if (running == 0) return;
                        Monitor.Wait(posted);
                    }
                    next = posted.Dequeue();
                }
                next.callback(next.state);
            }
        }
    }

    public static class Device
    {
        public const string Android = "Android";
        public static string RuntimePlatform { get; internal set; }

        public static void BeginInvokeOnMainThread(Action action) => Forms.Main.Post(_ => action(), null);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor) => Implementor = implementor;
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        // Finds the [assembly: Dependency] class that implements T in the app's assemblies.
        public static T Get<T>() where T : class
        {
            // Where no registered class implements T, First throws here, unlike Xamarin.Forms,
            // which returns null; and each call makes a new instance, where Xamarin.Forms by
            // default hands back one shared instance.
            var implementor = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes(typeof(DependencyAttribute), false).Cast<DependencyAttribute>())
                .First(d => typeof(T).IsAssignableFrom(d.Implementor)).Implementor;
            return (T)Activator.CreateInstance(implementor);
        }
    }
}
