// Stand-in for Mono.Android's Android.Speech (Android is not on this machine): a plain recognizer that
// hears what the run says (SpeechRecognizer.Speak) and hands it to its listener as a recognition result.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Speech
{
	/// <summary>
	/// Started recognizers wait in one shared list until Speak empties it and hands the phrase to
	/// each listener on the main thread.
	/// </summary>
	public enum SpeechRecognizerError
	{
		NetworkTimeout = 1,
		Network = 2,
		Audio = 3,
		Server = 4,
		Client = 5,
		SpeechTimeout = 6,
		NoMatch = 7,
		RecognizerBusy = 8,
		InsufficientPermissions = 9,
	}

	public interface IRecognitionListener : IJavaObject
	{
		void OnBeginningOfSpeech();
		void OnBufferReceived(byte[] buffer);
		void OnEndOfSpeech();
		void OnError(SpeechRecognizerError error);
		void OnEvent(int eventType, Bundle @params);
		void OnPartialResults(Bundle partialResults);
		void OnReadyForSpeech(Bundle @params);
		void OnResults(Bundle results);
		void OnRmsChanged(float rmsdB);
	}

	public static class RecognizerIntent
	{
		public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";
		public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";
		public const string LanguageModelFreeForm = "free_form";
		public const string ExtraLanguage = "android.speech.extra.LANGUAGE";
		public const string ExtraMaxResults = "android.speech.extra.MAX_RESULTS";
		public const string ExtraPartialResults = "android.speech.extra.PARTIAL_RESULTS";
		public const string ExtraSpeechInputCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_COMPLETE_SILENCE_LENGTH_MILLIS";
		public const string ExtraSpeechInputPossiblyCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_POSSIBLY_COMPLETE_SILENCE_LENGTH_MILLIS";
		public const string ExtraSpeechInputMinimumLengthMillis = "android.speech.extras.SPEECH_INPUT_MINIMUM_LENGTH_MILLIS";
	}

	public class SpeechRecognizer : Java.Lang.Object
	{
		public const string ResultsRecognition = "results_recognition";

		static readonly List<SpeechRecognizer> Listening = new List<SpeechRecognizer>();

		SpeechRecognizer() { }

		public IRecognitionListener Listener { get; private set; }
		public bool IsListening => Listening.Contains(this);

		/// <summary>
		/// Always true in this stub, unlike Android, which reports whether a recognition service is
		/// installed.
		/// </summary>
		public static bool IsRecognitionAvailable(Context context) => true;

		public static SpeechRecognizer CreateSpeechRecognizer(Context context) => new SpeechRecognizer();

		/// <summary>The run says a phrase: each recognizer listening hears it, stops and hands it to its
		/// listener's OnResults; false when none listens.</summary>
		public static bool Speak(string phrase)
		{
			SpeechRecognizer[] hearing;
			lock (Listening)
			{
				hearing = Listening.ToArray();
				Listening.Clear();
			}
			// The listener is called on the main thread, as Android does.
			Android.App.ActivityThread.MainThread.Send(_ =>
			{
				foreach (var recognizer in hearing)
				{
					var results = new Bundle();
					results.PutStringArrayList(ResultsRecognition, new List<string> { phrase });
					// OnReadyForSpeech, which Android calls first, is never called here.
					recognizer.Listener?.OnBeginningOfSpeech();
					recognizer.Listener?.OnEndOfSpeech();
					recognizer.Listener?.OnResults(results);
				}
			}, null);
			return hearing.Length > 0;
		}


		public void SetRecognitionListener(IRecognitionListener listener) => Listener = listener;

		/// <summary>
		/// The intent's extras are ignored here, unlike Android.
		/// </summary>
		public void StartListening(Intent recognizerIntent)
		{
			lock (Listening)
				Listening.Add(this);
		}

		public void StopListening() => Cancel();

		public void Cancel()
		{
			lock (Listening)
				Listening.Remove(this);
		}

		public void Destroy() => Cancel();
	}
}
