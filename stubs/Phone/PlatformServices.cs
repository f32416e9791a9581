// Stand-in for the phone's platform head (Xamarin.Forms.Platform.Android/iOS): the services Forms asks the
// platform for (main thread, timers, sizes, opening links, ticker, system styles), without drawing anything.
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

namespace Phone
{
    /// <summary>The phone's main (UI) thread: a queue of work that the driver pumps on the thread that drives it.</summary>
    public class MainQueue
    {
        readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        readonly CountingScheduler _startTasks = new CountingScheduler();
        int _httpInFlight;
        int _handlersRunning;
        public Action AfterWork = () => { };
        /// <summary>True while the app waits for the user (an alert, the sign-in prompt or a modal page).</summary>
        public Func<bool> WaitingForUser = () => false;
        public Thread Thread { get; private set; }
        public Action<Exception> OnError = e => { };

        public void Post(Action a) => _work.Add(a);
        /// <summary>Queues the app's start: the tasks it starts, and theirs, go through a scheduler that a pump waits for.</summary>
        public void PostStart(Action a) => Post(() =>
        {
            var start = new Task(a);
            start.RunSynchronously(_startTasks);
            start.GetAwaiter().GetResult();
        });
        public bool IsMainThread => Thread.CurrentThread == Thread;

        /// <summary>Runs queued work until nothing is queued, no HTTP request is in flight, no event handler of the app is
        /// still running (unless it waits for the user) and no task begun at the start is (these two at most 5 s without work)
        /// for <paramref name="quiet"/>, at most <paramref name="limit"/>.</summary>
        public void Pump(TimeSpan quiet, TimeSpan limit)
        {
            Thread = Thread.CurrentThread;
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            try
            {
                var end = Stopwatch.StartNew();
                var idle = Stopwatch.StartNew();
                while (end.Elapsed < limit)
                {
                    if (_work.TryTake(out var a, 20)) { Run(a); idle.Restart(); continue; }
                    if (Volatile.Read(ref _httpInFlight) > 0) idle.Restart();
                    else if (idle.Elapsed >= quiet && _work.Count == 0 && (Settled() || idle.Elapsed >= TimeSpan.FromSeconds(5))) break; // what just ended may have posted work
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { OnError(e); }
            try { AfterWork(); }
            catch (Exception e) { OnError(e); }
        }

        internal void HttpStarted() => Interlocked.Increment(ref _httpInFlight);
        internal void HttpStopped() => Interlocked.Decrement(ref _httpInFlight);
        internal void HandlerStarted() => Interlocked.Increment(ref _handlersRunning);
        internal void HandlerStopped() => Interlocked.Decrement(ref _handlersRunning);

        bool Settled() => (Volatile.Read(ref _handlersRunning) == 0 || WaitingForUser()) && !_startTasks.Busy;
    }

    /// <summary>The thread pool, counting the tasks queued to it that have not run yet or are running.</summary>
    class CountingScheduler : TaskScheduler
    {
        int _tasks;
        public bool Busy => Volatile.Read(ref _tasks) > 0;
        protected override void QueueTask(Task task)
        {
            Interlocked.Increment(ref _tasks);
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                try { TryExecuteTask(task); }
                finally { Interlocked.Decrement(ref _tasks); }
            }, null);
        }
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);
        protected override IEnumerable<Task> GetScheduledTasks() => new Task[0];
    }

    /// <summary>Async continuations of the app come back to the main thread, as on a phone.</summary>
    class MainContext : SynchronizationContext
    {
        readonly MainQueue _q;
        public MainContext(MainQueue q) { _q = q; }
        public override void Post(SendOrPostCallback d, object state) => _q.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (_q.IsMainThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                _q.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }
        public override SynchronizationContext CreateCopy() => new MainContext(_q);
        // async void methods (the app's event handlers) report their start and end here
        public override void OperationStarted() => _q.HandlerStarted();
        public override void OperationCompleted() => _q.HandlerStopped();
    }

    /// <summary>Counts HTTP requests in flight in this process (the app's calls to the backend), so a screen waits for their answers.</summary>
    class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static MainQueue Queue;
        static HttpWatch _instance;
        readonly ConcurrentDictionary<object, MainQueue> _inFlight = new ConcurrentDictionary<object, MainQueue>();
        public static void Install() { if (_instance == null) DiagnosticListener.AllListeners.Subscribe(_instance = new HttpWatch()); }
        public void OnNext(DiagnosticListener l)
        {
            if (l.Name == "HttpHandlerDiagnosticListener")
                l.Subscribe(this, (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }
        public void OnNext(KeyValuePair<string, object> e)
        {
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
            var q = Queue;
            if (request == null) return;
            if (e.Key.EndsWith(".Start") && q != null && _inFlight.TryAdd(request, q)) q.HttpStarted();
            else if (e.Key.EndsWith(".Stop") && _inFlight.TryRemove(request, out var started)) started.HttpStopped();
        }
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    class PhonePlatformServices : IPlatformServices
    {
        readonly MainQueue _q;
        readonly Action<string> _open;
        readonly string _storage;
        static readonly HttpClient Http = new HttpClient();
        public Action Quit = () => { };

        public PhonePlatformServices(MainQueue q, Action<string> open, string storage) { _q = q; _open = open; _storage = storage; }

        public bool IsInvokeRequired => !_q.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => _q.Post(action);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Header: return 24;
                case NamedSize.Title: return 22;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
        }
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(_storage);
        public void OpenUriAction(Uri uri) => _open(uri.OriginalString);
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            var running = 1;
            timer = new Timer(_ => _q.Post(() =>
            {
                if (Volatile.Read(ref running) == 0) return;
                if (!callback()) { running = 0; timer.Dispose(); }
            }), null, interval, interval);
        }
        public void QuitApplication() => Quit();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
    }

    /// <summary>Isolated storage as a plain folder (Forms caches downloaded images there).</summary>
    class FolderStorage : IIsolatedStorageFile
    {
        readonly string _root;
        public FolderStorage(string root) { _root = root; }
        string P(string path) => Path.Combine(_root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(P(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
    }

    /// <summary>A ticker the system has switched off, so every animation jumps to its end at once.</summary>
    class PhoneTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }
}
