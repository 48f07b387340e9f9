// Stand-in for FFImageLoading (not served here): the image service that 008 configures and loads through, written from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// Makes load requests, keeps loaded data in a memory cache and tracks the work running for each view.
    /// </summary>
    public class ImageService
    {
        private static readonly Lazy<ImageService> _instance = new Lazy<ImageService>(() => new ImageService());
        private static readonly HttpClient _defaultHttpClient = new HttpClient();
        /// <summary>
        /// Keeps raw source bytes keyed by path, with no size limit or eviction in this stub,
        /// unlike FFImageLoading, whose memory cache holds decoded images within a bounded size.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte[]> _memoryCache = new ConcurrentDictionary<string, byte[]>();
        private readonly ConcurrentDictionary<object, ImageLoaderTask> _works = new ConcurrentDictionary<object, ImageLoaderTask>();

        public static ImageService Instance => _instance.Value;

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration)
        {
            Config = configuration ?? new Configuration();
        }

        public TaskParameter LoadFile(string filepath) => new TaskParameter(this, filepath, _ => Task.FromResult<Stream>(File.OpenRead(filepath)));

        public TaskParameter LoadUrl(string url) => new TaskParameter(this, url, async token =>
        {
            var bytes = await (Config.HttpClient ?? _defaultHttpClient).GetByteArrayAsync(url, token).ConfigureAwait(false);
            return new MemoryStream(bytes);
        });

        public TaskParameter LoadString(string data) => new TaskParameter(this, data, _ => Task.FromResult<Stream>(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data))));

        /// <summary>
        /// A stream load gets a null path, so it is never cached here and
        /// Config.StreamChecksumsAsKeys is ignored, whereas FFImageLoading keys streams by checksum
        /// when that setting is on.
        /// </summary>
        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(this, null, stream);

        /// <summary>
        /// Compiled resources are looked up among the loaded assemblies' embedded resources, by name or by ".name" suffix.
        /// </summary>
        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(this, resourceName, _ =>
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == resourceName || n.EndsWith("." + resourceName, StringComparison.Ordinal));
                if (name != null)
                    return Task.FromResult(assembly.GetManifestResourceStream(name));
            }
            throw new FileNotFoundException("Compiled resource not found", resourceName);
        });

        /// <summary>
        /// Cancels the work last started for the view, if it still runs.
        /// </summary>
        public void CancelWorkForView(object view)
        {
            if (view != null && _works.TryRemove(view, out var work))
                work.Cancel();
        }

        internal bool TryGetCached(string key, out byte[] data)
        {
            data = null;
            return key != null && _memoryCache.TryGetValue(key, out data);
        }

        internal void AddToCache(string key, byte[] data)
        {
            if (key != null)
                _memoryCache[key] = data;
        }

        internal async Task<IScheduledWork> RunForViewAsync(TaskParameter parameter, object view)
        {
            var work = new ImageLoaderTask(parameter);
            if (view != null)
                _works.AddOrUpdate(view, work, (_, previous) => { previous.Cancel(); return work; });
            await work.RunAsync().ConfigureAwait(false);
            if (view != null)
                _works.TryRemove(new KeyValuePair<object, ImageLoaderTask>(view, work));
            return work;
        }
    }
}
