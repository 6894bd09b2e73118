// Stand-in for the phone platform under Xamarin.Forms: what a platform head's Forms.Init provides
// (main thread, timers, animation ticks, named sizes, screen), run on the console instead.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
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

        public bool IsInvokeRequired => !HostMainThread.Current.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (HostMainThread.Current.IsCurrent)
                action();
            else
                HostMainThread.Current.Post(_ => action(), null);
        }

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
            var stopped = false;
            timer = new Timer(_ => HostMainThread.Current.Post(__ =>
            {
                if (!stopped && !callback())
                {
                    stopped = true;
                    timer.Dispose();
                }
            }, null), null, interval, interval);
        }

        public void QuitApplication() => PhoneHost.Record("quit");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    /// <summary>
    /// The phone's main thread: it runs what is posted to it one at a time, in order, and is the
    /// context the app's awaits come back to, as on a device. Run does the work there and waits.
    /// </summary>
    public class HostMainThread : SynchronizationContext
    {
        public static readonly HostMainThread Current = new HostMainThread();

        readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        readonly Thread _thread;

        HostMainThread()
        {
            _thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in _work.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => _work.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

        public void Run(Action action) => Run(() =>
        {
            action();
            return true;
        });

        public T Run<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }
    }

    class HostTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => HostMainThread.Current.Post(__ => SendSignals(), null), null, 0, 16);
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
