// Stands in for the phone's Xamarin.Forms platform (the part Xamarin.Forms.Platform.Android plays on a
// phone): the main thread with its queue, Device.PlatformServices (timers, OpenUri, named sizes),
// Device.Info, the system resources, and a watch on HTTP requests so that the host knows when the
// app's pending work has settled.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Welnonor.Host
{
    /// <summary>
    /// The UI thread: runs posted work one item at a time, and is the SynchronizationContext there,
    /// so that awaits started on it come back to it.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        int _pending;

        /// <summary>Gets what work throws (an async void's exception, say): a phone app would crash.</summary>
        public Action<Exception> Crashed;

        /// <summary>Runs whenever the queue has drained: the renderers' pass over what is shown.</summary>
        public Action Drained;

        public MainThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>Runs func on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until the queue has been empty, no HTTP request in flight and no thread pool work
        /// queued for a short quiet time (it covers short delays such as the HUD's 100 ms), at most
        /// maxMilliseconds.
        /// </summary>
        public void Settle(int maxMilliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            long quietSince = 0;
            while (clock.ElapsedMilliseconds < maxMilliseconds)
            {
                // Work queued for the thread pool (a worker task) counts as well.
                if (Volatile.Read(ref _pending) > 0 || HttpWatch.InFlight > 0 || ThreadPool.PendingWorkItemCount > 0)
                    quietSince = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - quietSince >= 300)
                    return;
                Thread.Sleep(10);
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                    if (_queue.Count == 0)
                        Drained?.Invoke();
                }
                catch (Exception e)
                {
                    Crashed?.Invoke(e);
                }
                finally
                {
                    Interlocked.Decrement(ref _pending);
                }
            }
        }
    }

    /// <summary>Counts the HTTP requests in flight, from the events HttpClient's handler writes.</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int _inFlight;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request")
                Interlocked.Increment(ref _inFlight);
            else if (e.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }

    /// <summary>Device.PlatformServices of an Android phone.</summary>
    sealed class PhonePlatformServices : IPlatformServices
    {
        readonly MainThread _main;
        readonly List<Timer> _timers = new List<Timer>();

        public PhonePlatformServices(MainThread main)
        {
            _main = main;
        }

        /// <summary>Gets the addresses the app opens (the phone would switch to its browser).</summary>
        public Action<Uri> UriOpened;

        public bool IsInvokeRequired => !_main.IsCurrent;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _main.Post(_ => action(), null);

        /// <summary>Every interval the callback is queued on the main thread, until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _main.Post(__ =>
            {
                if (!callback())
                    StopTimer(timer);
            }, null), null, interval, interval);
            lock (_timers)
                _timers.Add(timer);
        }

        void StopTimer(Timer timer)
        {
            timer.Dispose();
            lock (_timers)
                _timers.Remove(timer);
        }

        /// <summary>Stops every timer (the app process ends).</summary>
        public void StopTimers()
        {
            lock (_timers)
            {
                _timers.ForEach(t => t.Dispose());
                _timers.Clear();
            }
        }

        public void OpenUriAction(Uri uri) => UriOpened?.Invoke(uri);

        public Ticker CreateTicker() => new PhoneTicker(_main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's text sizes, in dp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Caption => 12, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Title => 24, _ => 14 };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage();

        public void QuitApplication() { }

        // Nothing is drawn, so every view measures the same.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    /// <summary>The animation clock: a frame every 16 ms, on the main thread.</summary>
    sealed class PhoneTicker : Ticker
    {
        readonly MainThread _main;
        Timer _timer;

        public PhoneTicker(MainThread main)
        {
            _main = main;
        }

        protected override void EnableTimer() => _timer = new Timer(_ => _main.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>A 1080 x 1920 phone screen at 3 pixels a dp, held upright.</summary>
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's own resources that Application merges in (none are used here).</summary>
    sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The app's private storage (Forms keeps its image cache there): a folder under temp.</summary>
    class PhoneStorage : IIsolatedStorageFile
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "welnonor-phone-store");

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(Full(path)));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
