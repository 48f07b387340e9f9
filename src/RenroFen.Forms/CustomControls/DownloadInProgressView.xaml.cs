/*
 * Pulses download-in-progress feedback: an image and a label swing between full and 0.6 opacity
 * while three dot labels fade out one by one and back in. FadeDownloadInProgressAsync starts the
 * three animation routines together and repeats that round until StopFadingOfDownloadInProgress
 * clears the shared flag. The flag is read only before each round, so stopping lets the current
 * round play to its end.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadInProgressView : ContentView
    { 
        private bool _isDownloadInProgress;

        public DownloadInProgressView()
        {
            InitializeComponent();
        }

        public async Task FadeDownloadInProgressAsync()
        {
            _isDownloadInProgress = true;
            while (_isDownloadInProgress)
            {
                var fadeImageTask = Task.Run(FadeImageAsync);
                var fadeDownloadInProgressLabelTask = Task.Run(FadeDownloadInProgressLabelAsync);
                var fadeThreeDotsLabelTask = Task.Run(FadeThreeDotsLabelAsync);

                // Each routine lasts about 6000 ms (image 6 × 1000, label 4 × 1500, dots 6 ×
                // 1000), so awaiting all three keeps the elements in step, and the next loop check
                // comes roughly every 6 seconds.
                await Task.WhenAll(fadeImageTask, fadeDownloadInProgressLabelTask, fadeThreeDotsLabelTask).ConfigureAwait(false);
            }
        }

        public void StopFadingOfDownloadInProgress()
        {
            // Takes effect only when the loop next checks the flag; running fades are not
            // cancelled.
            _isDownloadInProgress = false;
        }

        private async Task FadeThreeDotsLabelAsync()
        {
            const uint fadingDuration = 1000;
            const uint waitingDuration = 1000;

            // Dots vanish from last to first, taking 3000 ms in total.
            await ThirdDotLabel.FadeTo(0, fadingDuration).ConfigureAwait(false);
            await SecondDotLabel.FadeTo(0, fadingDuration).ConfigureAwait(false);
            await FirstDotLabel.FadeTo(0, fadingDuration).ConfigureAwait(false);

            // The dots reappear from first to third over another 3000 ms, completing the 6000 ms
            // round.
            await FirstDotLabel.FadeTo(1, waitingDuration).ConfigureAwait(false);
            await SecondDotLabel.FadeTo(1, waitingDuration).ConfigureAwait(false);
            await ThirdDotLabel.FadeTo(1, waitingDuration).ConfigureAwait(false);
        }

        private async Task FadeDownloadInProgressLabelAsync()
        {
            const uint fadingDuration = 1500;
            const double targetFadeDownloadInProgressLabelOpacity = 0.6;

            await DownloadInProgressLabel.FadeTo(1, fadingDuration).ConfigureAwait(false);
            // Two full-to-0.6 cycles at 1500 ms each match the image's three 1000 ms cycles.
            await DownloadInProgressLabel.FadeTo(targetFadeDownloadInProgressLabelOpacity, fadingDuration).ConfigureAwait(false);

            await DownloadInProgressLabel.FadeTo(1, fadingDuration).ConfigureAwait(false);
            await DownloadInProgressLabel.FadeTo(targetFadeDownloadInProgressLabelOpacity, fadingDuration).ConfigureAwait(false);
        }

        private async Task FadeImageAsync()
        {
            const uint fadingDuration = 1000;
            const double targetFadeImageOpacity = 0.6;

            await DownloadInProgressImage.FadeTo(1, fadingDuration).ConfigureAwait(false);
            await DownloadInProgressImage.FadeTo(targetFadeImageOpacity, fadingDuration).ConfigureAwait(false);

            await DownloadInProgressImage.FadeTo(1, fadingDuration).ConfigureAwait(false);
            await DownloadInProgressImage.FadeTo(targetFadeImageOpacity, fadingDuration).ConfigureAwait(false);

            await DownloadInProgressImage.FadeTo(1, fadingDuration).ConfigureAwait(false);
            await DownloadInProgressImage.FadeTo(targetFadeImageOpacity, fadingDuration).ConfigureAwait(false);
        }
    }
}
