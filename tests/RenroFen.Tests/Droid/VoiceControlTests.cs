/*
 * Starts the whole app in a temporary data folder, opens the voice control screen and speaks two
 * phrases into it. For each phrase it checks that the app's speech service reports it as detected
 * text. HOME is saved first and restored in finally, together with the folder's removal, whatever
 * the outcome.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Speech;
using MvvmCross;
using MvvmCross.Navigation;
using RenroFen.Droid.Services;
using RenroFen.Droid.Views.Projects.DistributionBoard;
using RenroFen.Host;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class VoiceControlTests
    {
        [Fact]
        public async Task APhraseSaidOnTheVoiceControlScreenReachesTheApp()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));
                // The navigation result is discarded; the screen stays open for the phrases.
                _ = Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<VoiceControlViewModel, EmptyResult>();
                Assert.IsType<VoiceControlView>(ActivityThread.Top);

                // The cast fails unless the recognition service runs on the Android speech
                // service.
                var speech = (DroidSpeechService)Mvx.IoCProvider.Resolve<ITextRecognitionService>().SpeechService;

                // No appliance matches here, so the screen listens again for the second phrase.
                foreach (var phrase in new[] { "socket in the kitchen", "light in the hall" })
                {
                    var heard = false;
                    // Speak reports false until the screen is listening, so each phrase is retried
                    // up to 50 times 100 ms apart, about 5 s.
                    for (var i = 0; i < 50 && !heard; i++)
                    {
                        await Task.Delay(100);
                        heard = SpeechRecognizer.Speak(phrase);
                    }

                    Assert.True(heard);
                    // The detected text must equal the spoken phrase exactly.
                    Assert.Equal(phrase, speech.DetectedText);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
