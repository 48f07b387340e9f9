/*
 * Probes whether the microphone is usable. It builds an AudioRecord at the device's native output
 * sample rate, falling back to 44100 if that rate cannot be read. If that fails to initialize, it
 * tries a list of alternative rates. It then starts and stops a short recording. The result is
 * false when no rate initializes, the recorder is not idle beforehand, or recording does not
 * start.
 */
using Android.App;
using Android.Media;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class MicrophoneService : IMicrophoneService
    {
        public bool CheckMicroAvailability()
        {
            bool isRecorderInitialized = false;

            var isMicroAvailable = true;
            var validSampleRate = 44100;
            // Tried in this order only if the first rate fails, for example when a native rate of
            // 48000 does not initialize. Every attempt uses a 44100-byte buffer.
            var alternativeSampleRates = new int[] { 22050, 11025, 16000, 8000 };

            AudioManager audioManager = (AudioManager)Application.Context.GetSystemService(Android.Content.Context.AudioService);
            // If the property is missing or not numeric, 44100 stays in place.
            if (audioManager != null && int.TryParse(audioManager.GetProperty(AudioManager.PropertyOutputSampleRate), out int nativeSampleRate))
            {
                System.Diagnostics.Debug.WriteLine("Sample rate supported by the SoundPortBuffer of the device: " + nativeSampleRate);
                validSampleRate = nativeSampleRate;
            }

            // Use the device's output sample rate, but recording is always guaranteed to support 44100.
            AudioRecord audiorecorder = new AudioRecord(AudioSource.Mic, validSampleRate, ChannelIn.Mono, Android.Media.Encoding.Default, 44100);

            if (audiorecorder.State == Android.Media.State.Uninitialized)
            {
                foreach (var rate in alternativeSampleRates)
                {
                    audiorecorder = new AudioRecord(AudioSource.Mic, rate, ChannelIn.Mono, Android.Media.Encoding.Default, 44100);
                    if (audiorecorder.State == Android.Media.State.Initialized)
                    {
                        isRecorderInitialized = true;
                        break;
                    }
                }

                if (!isRecorderInitialized)
                {
                    // The logged rate is the first one tried, not the fallbacks.
                    Logger.AddLog("Failed to initialize audio recorder", validSampleRate.ToString(), true);
                    return false;
                }
            }

            try
            {
                // Check if we can start recording
                if (audiorecorder.RecordingState != RecordState.Stopped)
                {
                    isMicroAvailable = false;
                }

                audiorecorder.StartRecording();

                // Check if something is currently being recorded
                if (audiorecorder.RecordingState != RecordState.Recording)
                {
                    audiorecorder.Stop();
                    isMicroAvailable = false;
                }

                // Stop the recording
                audiorecorder.Stop();
            }
            finally
            {
                // Frees the native recorder even when StartRecording or Stop throws. The exception
                // still reaches the caller, since nothing catches it.
                audiorecorder.Release();
                audiorecorder = null;
            }

            return isMicroAvailable;
        }
    }
}
