// Stand-in for the phone platform under Xamarin.Forms: what a platform head's Forms.Init provides
// (main thread, timers, animation ticks, named sizes, screen), run on the console instead.
using System;
using System.Collections.Concurrent;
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

        public bool IsInvokeRequired => !MainThread.IsCurrent;

        /// <summary>
        /// Always light; a platform head reports the device's current theme instead.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => GetHash(input);

        /// <summary>
        /// Ignores the element type and useOldSizes and gives each size one fixed value, where the
        /// Android head gives other values when useOldSizes is set.
        /// </summary>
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

        public IIsolatedStorageFile GetUserStoreForApplication() => new HostStorage();

        /// <summary>
        /// Only records the URI; a platform head hands it to the system to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => PhoneHost.Record("open uri " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainThread.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => PhoneHost.Record("quit");

        /// <summary>
        /// Every view measures 100 by 40, whatever its content and constraints, where a platform
        /// head measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    // The app's isolated storage (image caches): a folder in the data folder.
    class HostStorage : IIsolatedStorageFile
    {
        static string Full(string path) => System.IO.Path.Combine(PhoneHost.DataFolder, "storage", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(System.IO.Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(System.IO.Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(System.IO.File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)System.IO.File.GetLastWriteTime(Full(path)));

        public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access) =>
            Task.FromResult<System.IO.Stream>(System.IO.File.Open(Full(path), mode, access));

        public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share) =>
            Task.FromResult<System.IO.Stream>(System.IO.File.Open(Full(path), mode, access, share));
    }

    /// <summary>
    /// The phone's main thread: one thread runs the app's UI work in turn, as a platform's message
    /// loop does. What the app posts to it, timers and the continuations of its awaits run there
    /// after the work at hand; the person's actions run there too.
    /// </summary>
    public static class MainThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = Start();

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Post(Action action) => queue.Add(action);

        public static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Invoke(Action action) => Invoke(() =>
        {
            action();
            return true;
        });

        static Thread Start()
        {
            var loop = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        // What an async void handler throws: the app on a phone would stop here.
                        PhoneHost.Record("crash " + e);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            loop.Start();
            return loop;
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    class HostTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => MainThread.Post(() => SendSignals()), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes, whatever machine this runs on; a platform head reads them from the device's
        /// display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    class HostSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty, so the system style keys find nothing here; a platform head fills this dictionary
        /// with its text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
