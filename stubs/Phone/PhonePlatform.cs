// Stand-in for the phone: what Forms.Init and the platform head give Xamarin.Forms at run time
// (one UI thread with its SynchronizationContext, platform services, the Properties file).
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
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>The UI thread: every posted callback, and every await of the app, runs here in order.</summary>
    class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int busy, operations;
        public readonly Thread Thread;
        public Action AfterEachItem;
        public Exception Crash;

        public UiThread()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            Thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                    AfterEachItem?.Invoke();
                }
                catch (Exception e)
                {
                    // An exception in a work item is recorded, only the first one kept, and the
                    // loop goes on, whereas an unhandled exception on an Android UI thread ends
                    // the app.
                    Crash = Crash ?? e;
                }
                finally
                {
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref busy);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        // async void methods of the app count as work in progress until they end.
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        public bool Idle => Volatile.Read(ref busy) == 0 && Volatile.Read(ref operations) == 0;

        public void Stop() => queue.CompleteAdding();
    }

    /// <summary>Counts the HTTP requests the app has in flight.</summary>
    class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int InFlight;
        static IDisposable subscription;

        public static void Install()
        {
            subscription = subscription ?? DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key.EndsWith(".Start")) Interlocked.Increment(ref InFlight);
            else if (e.Key.EndsWith(".Stop")) Interlocked.Decrement(ref InFlight);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly UiThread ui;
        readonly Action<string> print;

        public PlatformServices(UiThread ui, Action<string> print)
        {
            this.ui = ui;
            this.print = print;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != ui.Thread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Named sizes are fixed numbers that ignore the element type and useOldSizes, unlike a
        /// platform that picks them per device and element.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 12 : size == NamedSize.Large ? 20 : size == NamedSize.Medium ? 16 : 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
        /// <summary>
        /// Opening a URI only prints it and quitting does nothing, where a phone would open the
        /// browser or close the app.
        /// </summary>
        public void OpenUriAction(Uri uri) => print("OPEN " + uri);
        public void QuitApplication() { }
        /// <summary>
        /// Every view measures 100 by 40 whatever its content or constraints; a platform measures
        /// the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }
    }

    /// <summary>The app's private storage (Xamarin.Forms keeps its image cache there): a folder under the temp directory.</summary>
    class AppStorage : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "phone-storage");

        static string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    class PhoneTicker : Ticker
    {
        /// <summary>
        /// The ticker never runs, so animations driven by it get no frames, unlike a platform
        /// ticker that signals each frame.
        /// </summary>
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Current.Properties, kept in the JSON file that PHONE_PROPERTIES names.</summary>
    class PropertiesFile : IDeserializer
    {
        public static string Path = "phone-properties.json";

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            var properties = new Dictionary<string, object>();
            if (File.Exists(Path))
                foreach (var p in JObject.Parse(File.ReadAllText(Path)).Properties())
                    properties[p.Name] = ((JValue)p.Value).Value;
            return Task.FromResult<IDictionary<string, object>>(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(Path, JsonConvert.SerializeObject(properties, Formatting.Indented));
            return Task.CompletedTask;
        }
    }
}
