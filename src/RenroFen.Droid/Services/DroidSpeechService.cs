/*
 * Turns one spoken phrase into text with the Android SpeechRecognizer. Initialise builds the
 * recognition intent once. Each SpeechToTextAsync call then hands back a pending task, creates the
 * recognizer on the current VoiceControlView (which is also its listener) if needed, and starts
 * listening. The task stays pending until OnSpeechToTextResult or StopListening completes it
 * through DoStopWithTextResult. That method also tears the recognizer down, so the next request
 * builds a new one. The recognizer is held in a static property, so all instances share it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Speech;
using Java.Util;
using Message.Portable.Resources;
using MvvmCross;
using Plugin.CurrentActivity;
using RenroFen.Droid.Views;
using RenroFen.Droid.Views.Projects.DistributionBoard;
using RenroFen.Services;
using Math = System.Math;

namespace RenroFen.Droid.Services
{
    public class DroidSpeechService : ISpeechService
    {
        /// <summary>
        /// Activity captured on each SpeechToTextAsync call. It is both the recognition listener
        /// and the source of the UI thread used for teardown.
        /// </summary>
        private VoiceControlView _context;

        private Intent _intentSpeech;

        private bool _isRunning;

        /// <summary>
        /// Created lazily in SpeechToTextAsync and set back to null on teardown, so each session
        /// after a stop gets a fresh recognizer.
        /// </summary>
        public static SpeechRecognizer Recognizer { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isMicroAvailable;

        private string _detectedText;

        /// <summary>
        /// Pending result for the current request. It is replaced on every request and set to null
        /// once completed, so only one caller is answered per session.
        /// </summary>
        private TaskCompletionSource<string> _source = new TaskCompletionSource<string>();

        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRunning)));
            }
        }

        public string DetectedText
        {
            get => _detectedText;
            set
            {
                _detectedText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DetectedText)));
            }
        }

        public bool IsMicroAvailable
        {
            get => _isMicroAvailable;
            set
            {
                _isMicroAvailable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsMicroAvailable)));
            }
        }

        /// <summary>
        /// Must run before SpeechToTextAsync, whose StartListening call uses this intent. It asks
        /// for free-form speech, 2 s of silence to end input, at least 20 s of listening, a single
        /// result, partial results and the default locale.
        /// </summary>
        public void Initialise()
        {
            _intentSpeech = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraSpeechInputCompleteSilenceLengthMillis, 2 * 1000);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraSpeechInputPossiblyCompleteSilenceLengthMillis, 2 * 1000);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraSpeechInputMinimumLengthMillis, 20 * 1000);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraMaxResults, 1);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraLanguage, Java.Util.Locale.Default);
            _intentSpeech.PutExtra(RecognizerIntent.ExtraPartialResults, true);

            IsMicroAvailable = true;
        }

        /// <summary>
        /// If the current activity is not a VoiceControlView and no recognizer exists yet, nothing
        /// starts and the returned task stays pending until a stop or result arrives.
        /// </summary>
        public Task<string> SpeechToTextAsync()
        {
            _source = new TaskCompletionSource<string>();

            try
            {
                _context = CrossCurrentActivity.Current.Activity as VoiceControlView;

                if (Recognizer == null && _context != null)
                {
                    if (SpeechRecognizer.IsRecognitionAvailable(_context))
                    {
                        Recognizer = SpeechRecognizer.CreateSpeechRecognizer(_context);
                        Recognizer.SetRecognitionListener(_context);
                    }
                    else
                    {
                        // The alert is not awaited, and the returned task is left pending.
                        Mvx.IoCProvider.Resolve<IUserDialogs>().AlertAsync(AppResources.VoiceControlSpeechServiceNotAvailable);
                    }
                }

                if (Recognizer != null)
                {
                    Recognizer.StartListening(_intentSpeech);

                    IsRunning = true;
                }
            }
            catch (Java.Lang.SecurityException ex)
            {
                // Java failures resolve the task with an empty string instead of faulting it, so
                // callers see "no text" rather than an exception.
                Logger.AddError(ex);
                _source.TrySetResult(string.Empty);
            }
            catch (Java.Lang.Exception ex)
            {
                Logger.AddError(ex);
                _source.TrySetResult(string.Empty);
            }

            return _source.Task;
        }

        /// <summary>
        /// endSession is not read. Any pending request is completed with an empty string.
        /// </summary>
        public void StopListening(bool endSession = true)
        {
            DoStopWithTextResult(string.Empty);
        }

        /// <summary>
        /// Only the first match is used, and a null or empty list yields an empty string.
        /// DetectedText is raised before the task completes.
        /// </summary>
        public void OnSpeechToTextResult(IList<string> matches)
        {
            var text = string.Empty;
            if (matches != null && matches.Count > 0)
            {
                text = matches[0];
            }

            DetectedText = text;
            DoStopWithTextResult(text);
        }

        public void OpenAppSettings()
        {
            // Opens this app's system details page, started from the activity captured by the last
            // SpeechToTextAsync call.
            _context.StartActivity(new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Application.Context.PackageName)));
        }

        public void UpdateSpeechRecognizer()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The task is completed first, then the recognizer is released, then IsRunning is cleared.
        /// Because _source is nulled, a later stop or result finds nothing left to complete. Errors
        /// are logged, not rethrown.
        /// </summary>
        private void DoStopWithTextResult(string textResult)
        {
            try
            {
                if (_source != null)
                {
                    // This guard exists because SetResult throws on a task that is already
                    // completed, for example one set to empty by the catch blocks in
                    // SpeechToTextAsync.
                    if (!_source.Task.IsCompleted)
                    {
                        _source.SetResult(textResult);
                    }

                    _source = null;
                }

                DisposeSpeechRecognizer();

                IsRunning = false;
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Error while stoping the Speech Service");
            }
        }

        private void DisposeSpeechRecognizer()
        {
            // Without a context, or when recognition is unavailable, the recognizer is left as it
            // is.
            if (_context != null && Recognizer != null && SpeechRecognizer.IsRecognitionAvailable(_context))
            {
                // SpeechRecognizer must be driven from the main thread. The null-conditional calls
                // cover the case where an earlier queued teardown has already cleared the static
                // property.
                _context.RunOnUiThread(() =>
                {
                    Recognizer?.StopListening();
                    Recognizer?.Cancel();
                    Recognizer?.Destroy();
                    Recognizer = null;
                });
            }
        }
    }
}
