// Stand-in for FFImageLoading.Forms (not served here): CachedImage holds what 009 binds and loads its source, written from 009's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using SkiaSharp;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An image view: each new Source is read through ImageService and decoded with SkiaSharp; a decoded
    /// image raises Success. Nothing is drawn.
    /// </summary>
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CachedImage)bindable).LoadSource());

        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

        /// <summary>
        /// ErrorPlaceholder is stored but never shown in this stub, while FFImageLoading displays
        /// it when a load fails.
        /// </summary>
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        /// <summary>
        /// The transformations are kept but never applied to the loaded image here, unlike
        /// FFImageLoading, which runs them on the decoded bitmap.
        /// </summary>
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage),
            defaultValueCreator: bindable => new List<ITransformation>());

        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType?), typeof(CachedImage));

        /// <summary>
        /// DownsampleToViewSize has no effect in this stub, and neither has FadeAnimationEnabled
        /// below. In FFImageLoading, the first resizes the decoded image to the view's size and the
        /// second fades the image in.
        /// </summary>
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);

        public static readonly BindableProperty LoadingDelayProperty = BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);

        private CancellationTokenSource _loading;

        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public ImageSource ErrorPlaceholder
        {
            get => (ImageSource)GetValue(ErrorPlaceholderProperty);
            set => SetValue(ErrorPlaceholderProperty, value);
        }

        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }

        public CacheType? CacheType
        {
            get => (CacheType?)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public bool FadeAnimationEnabled
        {
            get => (bool)GetValue(FadeAnimationEnabledProperty);
            set => SetValue(FadeAnimationEnabledProperty, value);
        }

        public int LoadingDelay
        {
            get => (int)GetValue(LoadingDelayProperty);
            set => SetValue(LoadingDelayProperty, value);
        }

        /// <summary>
        /// A file name that is no existing file is taken as a compiled resource, as on the device.
        /// </summary>
        private static TaskParameter ToTaskParameter(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource uri when uri.Uri != null:
                    return ImageService.Instance.LoadUrl(uri.Uri.OriginalString);
                case FileImageSource file when !string.IsNullOrEmpty(file.File):
                    return File.Exists(file.File) ? ImageService.Instance.LoadFile(file.File) : ImageService.Instance.LoadCompiledResource(file.File);
                case StreamImageSource stream when stream.Stream != null:
                    return ImageService.Instance.LoadStream(stream.Stream);
                default:
                    return null;
            }
        }

        private async void LoadSource()
        {
            _loading?.Cancel();
            var parameter = Source == null ? null : ToTaskParameter(Source);
            if (parameter == null)
                return;
            if (CacheType.HasValue)
                parameter.WithCache(CacheType.Value);

            var loading = _loading = new CancellationTokenSource();
            ImageInformation information = null;
            try
            {
                if (LoadingDelay > 0)
                    await Task.Delay(LoadingDelay, loading.Token).ConfigureAwait(false);
                var data = await parameter.ReadDataAsync(loading.Token).ConfigureAwait(false);
                using (var codec = SKCodec.Create(new MemoryStream(data)))
                {
                    if (codec != null)
                        information = new ImageInformation(parameter.Path, codec.Info.Width, codec.Info.Height);
                }
            }
            catch (Exception)
            {
                // A source that cannot be read or decoded raises no Success.
            }

            // A failed load ends silently in this stub, whereas FFImageLoading's CachedImage
            // raises its Error event.
            if (information != null && !loading.IsCancellationRequested)
                Success?.Invoke(this, new CachedImageEvents.SuccessEventArgs(information));
        }
    }
}
