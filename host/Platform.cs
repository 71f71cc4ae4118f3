// Stands in for Xamarin.Forms' Android and iOS platform packages: the phone's main thread,
// Device.PlatformServices and the system styles that Application needs.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GALNOREL.Host
{
    /// <summary>
    /// The main thread: one thread that runs queued work in order (BeginInvokeOnMainThread work,
    /// timer callbacks and, as its SynchronizationContext, the continuations of awaits).
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly List<Timer> _timers = new List<Timer>();
        private readonly Thread _thread;
        private int _pending;
        private volatile bool _stopped;
        private long _lastBusy = Environment.TickCount64;

        /// <summary>
        /// Runs on the main thread after each item of work (the host tracks the shown page there).
        /// </summary>
        public Action AfterEach { get; set; }

        /// <summary>
        /// Receives what an item of work throws (on a phone, a crash).
        /// </summary>
        public Action<Exception> OnError { get; set; }

        public MainThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>
        /// Queues the work; false once the thread is stopped.
        /// </summary>
        public bool Enqueue(Action work)
        {
            lock (_queue)
            {
                if (_queue.IsAddingCompleted)
                    return false;
                Interlocked.Increment(ref _pending);
                _queue.Add(work);
                return true;
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs the function on the main thread and returns its result.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
                return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (!Enqueue(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            }))
                throw new InvalidOperationException("The main thread is stopped.");
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Calls back on the main thread after the interval, again while the callback returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Enqueue(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    StopTimer(timer);
            }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            lock (_timers)
                _timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        private void StopTimer(Timer timer)
        {
            lock (_timers)
                _timers.Remove(timer);
            timer.Dispose();
        }

        /// <summary>
        /// Waits until the queue is empty and has been quiet for the given time, at most max.
        /// </summary>
        public void WaitIdle(TimeSpan quiet, TimeSpan max)
        {
            long end = Environment.TickCount64 + (long)max.TotalMilliseconds;
            while (Environment.TickCount64 < end)
            {
                if (Volatile.Read(ref _pending) == 0 && Environment.TickCount64 - Interlocked.Read(ref _lastBusy) >= quiet.TotalMilliseconds)
                    return;
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Stops the timers and the thread; work still queued is dropped.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
            lock (_timers)
            {
                foreach (Timer timer in _timers)
                    timer.Dispose();
                _timers.Clear();
            }
            lock (_queue)
                _queue.CompleteAdding();
            if (!IsCurrent)
                _thread.Join();
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (Action work in _queue.GetConsumingEnumerable())
            {
                if (!_stopped)
                {
                    Run(work);
                    Run(AfterEach);
                }
                Interlocked.Exchange(ref _lastBusy, Environment.TickCount64);
                Interlocked.Decrement(ref _pending);
            }
        }

        private void Run(Action work)
        {
            try
            {
                work?.Invoke();
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
            }
        }
    }

    /// <summary>
    /// Device.PlatformServices of the phone, on the given main thread.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread _mainThread;
        private readonly Action<string> _output;

        public PlatformServices(string runtimePlatform, MainThread mainThread, Action<string> output)
        {
            RuntimePlatform = runtimePlatform;
            _mainThread = mainThread;
            _output = output;
        }

        public string RuntimePlatform { get; }

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Enqueue(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _mainThread.StartTimer(interval, callback);

        public void OpenUriAction(Uri uri) => _output("opens " + uri);

        public Ticker CreateTicker() => new MainThreadTicker(_mainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>
        /// Font sizes of the phone's named sizes.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on this phone.");

        /// <summary>
        /// Nothing is drawn, so every view asks for the same small size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(40, 40));

        public void QuitApplication() => _output("quits");
    }

    /// <summary>
    /// The animation clock: a signal every 16 ms on the main thread while animations run.
    /// </summary>
    internal class MainThreadTicker : Ticker
    {
        private readonly MainThread _mainThread;
        private Timer _timer;

        public MainThreadTicker(MainThread mainThread)
        {
            _mainThread = mainThread;
        }

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => _mainThread.Enqueue(() => SendSignals(16)), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// The system styles behind Device.Styles, which Application asks DependencyService for.
    /// </summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = TextStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = TextStyle(16);
            resources[Device.Styles.BodyStyleKey] = TextStyle(14);
            resources[Device.Styles.CaptionStyleKey] = TextStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = TextStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = TextStyle(12);
            return resources;
        }

        private static Style TextStyle(double fontSize)
        {
            return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }
}
