// Stand-in for Mono.Android's Android.Media (Android is not on this machine): an audio manager whose
// properties the device does not report, and the recorder of the microphone that the speech recognizer
// hears through (nothing is recorded).
namespace Android.Media
{
	public class AudioManager : Java.Lang.Object
	{
		public const string PropertyOutputSampleRate = "android.media.property.OUTPUT_SAMPLE_RATE";

		/// <summary>The stand-in device reports no audio properties.</summary>
		public string GetProperty(string key) => null;
	}

	public enum AudioSource
	{
		Default = 0,
		Mic = 1,
	}

	public enum ChannelIn
	{
		Default = 1,
		Mono = 16,
		Stereo = 12,
	}

	public enum Encoding
	{
		Invalid = 0,
		Default = 1,
		Pcm16bit = 2,
		Pcm8bit = 3,
	}

	public enum State
	{
		Uninitialized = 0,
		Initialized = 1,
	}

	public enum RecordState
	{
		Stopped = 1,
		Recording = 3,
	}

	public class AudioRecord : Java.Lang.Object
	{
		public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes) { }

		public State State => State.Initialized;
		public RecordState RecordingState { get; private set; } = RecordState.Stopped;

		public void StartRecording() => RecordingState = RecordState.Recording;
		public void Stop() => RecordingState = RecordState.Stopped;
		public void Release() => RecordingState = RecordState.Stopped;
	}
}
