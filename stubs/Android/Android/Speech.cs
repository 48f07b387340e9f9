// Stand-in for Mono.Android's Android.Speech (Android is not on this machine): this device has no speech
// recognition service, so IsRecognitionAvailable answers false.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Speech
{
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

		SpeechRecognizer() { }

		public IRecognitionListener Listener { get; private set; }
		public bool IsListening { get; private set; }

		public static bool IsRecognitionAvailable(Context context) => false;

		public static SpeechRecognizer CreateSpeechRecognizer(Context context) => new SpeechRecognizer();

		public void SetRecognitionListener(IRecognitionListener listener) => Listener = listener;

		public void StartListening(Intent recognizerIntent) => IsListening = true;
		public void StopListening() => IsListening = false;
		public void Cancel() => IsListening = false;
		public void Destroy() => IsListening = false;
	}
}
