// Stand-in for FFImageLoading (not served here): a load that runs for a view, and its runner.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FFImageLoading.Work
{
    public interface IScheduledWork
    {
        void Cancel();

        bool IsCancelled { get; }

        bool IsCompleted { get; }
    }

    internal class ImageLoaderTask : IScheduledWork
    {
        private readonly TaskParameter _parameter;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public ImageLoaderTask(TaskParameter parameter)
        {
            _parameter = parameter;
        }

        public bool IsCancelled => _cancellation.IsCancellationRequested;

        public bool IsCompleted { get; private set; }

        public void Cancel() => _cancellation.Cancel();

        public async Task RunAsync()
        {
            try
            {
                // The data is read and cached; no view draws it here.
                await _parameter.ReadDataAsync(_cancellation.Token).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed or cancelled load leaves the view as it was.
            }
            IsCompleted = true;
        }
    }
}
