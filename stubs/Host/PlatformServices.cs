// Stand-in for the phone platform under Xamarin.Forms: what a platform head's Forms.Init provides
// (main thread, timers, animation ticks, named sizes, screen), run on the console instead.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DaltaLio.Host
{
    public class HostPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => HostMainThread.Invoke(action);

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => GetHash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Header: case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 18;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the console host.");

        public void OpenUriAction(Uri uri) => PhoneHost.Record("open uri " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!HostMainThread.Run(callback))
                    timer.Dispose();
            }, null, interval, interval);
        }

        public void QuitApplication() => PhoneHost.Record("quit");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    /// <summary>
    /// The phone's main thread: the app's work runs one piece at a time (a tap, a timer, the
    /// continuation of an await begun here), and work handed to the main thread while a piece
    /// runs goes right after it, as a device's message loop does.
    /// </summary>
    public sealed class HostMainThread : SynchronizationContext
    {
        static readonly object gate = new object();
        static readonly HostMainThread context = new HostMainThread();
        static readonly Queue<Action> queued = new Queue<Action>();
        [ThreadStatic] static int depth;

        public static IDisposable Enter()
        {
            Monitor.Enter(gate);
            var previous = Current;
            SetSynchronizationContext(context);
            depth++;
            return new Exit(previous);
        }

        sealed class Exit : IDisposable
        {
            readonly SynchronizationContext _previous;

            public Exit(SynchronizationContext previous) => _previous = previous;

            public void Dispose()
            {
                try
                {
                    while (depth == 1 && queued.Count > 0)
                        queued.Dequeue()();
                }
                finally
                {
                    depth--;
                    SetSynchronizationContext(_previous);
                    Monitor.Exit(gate);
                }
            }
        }

        public static T Run<T>(Func<T> work)
        {
            using (Enter())
                return work();
        }

        public static void Run(Action work)
        {
            using (Enter())
                work();
        }

        public static void Invoke(Action work)
        {
            if (Monitor.IsEntered(gate))
                queued.Enqueue(work);
            else
                Run(work);
        }

        public override void Post(SendOrPostCallback callback, object state) => ThreadPool.QueueUserWorkItem(_ => Run(() => callback(state)));

        public override void Send(SendOrPostCallback callback, object state) => Run(() => callback(state));
    }

    class HostTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => HostMainThread.Run(() => SendSignals()), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
