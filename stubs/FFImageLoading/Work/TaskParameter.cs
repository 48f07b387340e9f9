// Stand-in for FFImageLoading (not served here): one load request, built by ImageService's Load* methods.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
        private readonly ImageService _service;
        private readonly Func<CancellationToken, Task<Stream>> _openSource;

        internal TaskParameter(ImageService service, string path, Func<CancellationToken, Task<Stream>> openSource)
        {
            _service = service;
            Path = path;
            _openSource = openSource;
        }

        /// <summary>File path, URL, resource name or string content; null for a stream.</summary>
        public string Path { get; }

        /// <summary>Null keeps the default: cached in memory.</summary>
        public CacheType? CacheType { get; private set; }

        public IDataResolver CustomDataResolver { get; private set; }

        public TaskParameter WithCache(CacheType cacheType)
        {
            CacheType = cacheType;
            return this;
        }

        public TaskParameter WithCustomDataResolver(IDataResolver resolver)
        {
            CustomDataResolver = resolver;
            return this;
        }

        /// <summary>
        /// Opens the source's data: from the memory cache where allowed, else from the source, which is then cached.
        /// </summary>
        public async Task<Stream> OpenSourceAsync(CancellationToken token = default)
        {
            var useCache = CacheType != Cache.CacheType.None && CacheType != Cache.CacheType.Disk;
            if (useCache && _service.TryGetCached(Path, out var cached))
                return new MemoryStream(cached, false);

            var data = await ReadAllAsync(await _openSource(token).ConfigureAwait(false), token).ConfigureAwait(false);
            if (useCache)
                _service.AddToCache(Path, data);
            return new MemoryStream(data, false);
        }

        /// <summary>
        /// Reads the image data: through the custom resolver if one is set, else from the source.
        /// </summary>
        public async Task<byte[]> ReadDataAsync(CancellationToken token = default)
        {
            var stream = CustomDataResolver != null
                ? await CustomDataResolver.Resolve(Path, this, token).ConfigureAwait(false)
                : await OpenSourceAsync(token).ConfigureAwait(false);
            return await ReadAllAsync(stream, token).ConfigureAwait(false);
        }

        private static async Task<byte[]> ReadAllAsync(Stream stream, CancellationToken token)
        {
            using (stream)
            using (var buffer = new MemoryStream())
            {
                await stream.CopyToAsync(buffer, token).ConfigureAwait(false);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Loads into the view: work still running for that view is cancelled first. Nothing is drawn here.
        /// </summary>
        public Task<IScheduledWork> IntoAsync(object view) => _service.RunForViewAsync(this, view);
    }
}
