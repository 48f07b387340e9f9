/*
 * Activity hosting the Forms VoiceControlPage that also serves as the Android speech recognition
 * listener. It forwards partial and final results to VoiceControlViewModel, and turns any
 * recognizer error into a no-match restart. When the recognizer is ready, a one-shot six-second
 * timer starts. If it elapses while the view model is still listening, the latest partial matches
 * are submitted as the result, or a no-match restart follows if there are none. An interaction
 * raised by the view model stops the timer.
 */
using Acr.UserDialogs.Infrastructure;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using AndroidX.AppCompat.App;
using RenroFen.ViewModels.Projects.DistributionBoard;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.Widget;
using Plugin.CurrentActivity;
using Speech = Android.Speech;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.App;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using MvvmCross.Binding.BindingContext;
using System.Timers;

namespace RenroFen.Droid.Views.Projects.DistributionBoard
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class VoiceControlView : BaseView, Speech.IRecognitionListener
    {
        /// <summary>
        /// In milliseconds, as Timer.Interval expects, so 6000 is six seconds.
        /// </summary>
        private const int ConstantSpeechTimeout = 6000;

        /// <summary>
        /// This is System.Timers.Timer, so Elapsed runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private Timer _speechTimeOut;

        private MvvmCross.ViewModels.IMvxInteraction _voiceControlListeningInteraction;

        /// <summary>
        /// Hides the base property with a typed one. The getter returns null if the base view model
        /// is not a VoiceControlViewModel.
        /// </summary>
        public new VoiceControlViewModel ViewModel
        {
            get => base.ViewModel as VoiceControlViewModel;
            set => base.ViewModel = value;
        }

        private string Tag
        {
            get { return "Voice"; }
        }


        /// <summary>
        /// The setter detaches the handler from the previous interaction before attaching it to the
        /// new one, so rebinding never leaves two subscriptions. It is bound one-way from the view
        /// model in OnCreate.
        /// </summary>
        public IMvxInteraction VoiceControlListeningInteraction
        {
            get => _voiceControlListeningInteraction;
            set
            {
                if (_voiceControlListeningInteraction != null)
                    _voiceControlListeningInteraction.Requested -= OnInteractionRequested;

                _voiceControlListeningInteraction = value;

                _voiceControlListeningInteraction.Requested += OnInteractionRequested;
            }
        }

        public void OnBeginningOfSpeech()
        {
            Log.Debug(Tag, "OnBeginningOfSpeech");
        }

        public void OnBufferReceived(byte[] buffer)
        {
            Log.Debug(Tag, "OnBufferReceived");
        }

        public void OnEndOfSpeech()
        {
            Log.Debug(Tag, "OnEndOfSpeech");
        }

        /// <summary>
        /// Every error code is treated the same way: no match, then restart.
        /// </summary>
        public void OnError([GeneratedEnum] SpeechRecognizerError error)
        {
            ViewModel.SetNoMatchAndRestart();
        }

        public void OnEvent(int eventType, Bundle @params)
        {
            Log.Debug(Tag, "OnEvent");
        }

        public void OnPartialResults(Bundle partialResults)
        {
            // Each callback replaces PartialMatches instead of adding to it.
            ViewModel.PartialMatches = new List<string>(partialResults.GetStringArrayList(SpeechRecognizer.ResultsRecognition));
            // Entries are joined with spaces, so the two entries "a" and "b" become "a b".
            ViewModel.VoiceRecognitionMessage = string.Join(" ", ViewModel.PartialMatches);
            Log.Debug(Tag, "partial : " + ViewModel.PartialMatches.FirstOrDefault());
        }

        public void OnReadyForSpeech(Bundle @params)
        {
            Log.Debug(Tag, "OnReadyForSpeech");
            // The timer is created at the end of OnCreate, so a callback before that skips the
            // countdown.
            if (_speechTimeOut != null)
            {
                _speechTimeOut.Interval = ConstantSpeechTimeout;
                // Removing before adding keeps at most one Elapsed subscription from this code
                // across repeated ready callbacks.
                _speechTimeOut.Elapsed -= SpeechTimeOut_Elapsed;
                _speechTimeOut.Elapsed += SpeechTimeOut_Elapsed;
                _speechTimeOut.Start();

            }
        }

        public void OnResults(Bundle results)
        {
            var matches = new List<string>(results.GetStringArrayList(SpeechRecognizer.ResultsRecognition));
            ViewModel.SpeechToTextResult(matches);
            // Final results stop the timer, so the timeout will not resubmit the partial matches.
            _speechTimeOut?.Stop();
            if (!ViewModel.IsMatchingAppliance)
            {
                ViewModel.SetNoMatchAndRestart();
            }
        }

        public void OnRmsChanged(float rmsdB)
        {
            Log.Debug(Tag, "OnRmsChanged");
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Registers this activity as the current one for plugins that look it up.
            CrossCurrentActivity.Current.Activity = this;

            this.SupportActionBar.Hide();

            var voiceControlPage = new VoiceControlPage();
            voiceControlPage.ViewModel = ViewModel;
            var fragment = voiceControlPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewPagerContainer, fragment).Commit();

            var set = this.CreateBindingSet<VoiceControlView, VoiceControlViewModel>();
            // OneWay: only the view model pushes a new interaction into the view.
            set.Bind().For(view => view.VoiceControlListeningInteraction).To(viewModel => viewModel.VoiceControlListeningInteraction).OneWay();
            set.Apply();

            _speechTimeOut = new Timer();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.ViewPagerLayout);
        }

        /// <summary>
        /// Any request raised by the view model's listening interaction stops the pending speech
        /// timeout.
        /// </summary>
        private void OnInteractionRequested(object sender, EventArgs e)
        {
            _speechTimeOut.Stop();
        }

        /// <summary>
        /// Unsubscribing and stopping first make the handler run once per ready cycle. For example,
        /// if the six seconds pass with only the partial list ["x"], then SpeechToTextResult(["x"])
        /// is called. It restarts only if that did not match an appliance.
        /// </summary>
        private void SpeechTimeOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            _speechTimeOut.Elapsed -= SpeechTimeOut_Elapsed;
            _speechTimeOut.Stop();
            if (ViewModel.IsListening)
            {
                if (ViewModel.PartialMatches != null)
                {
                    ViewModel.SpeechToTextResult(ViewModel.PartialMatches);
                    _speechTimeOut.Stop();
                    if (!ViewModel.IsMatchingAppliance)
                    {
                        ViewModel.SetNoMatchAndRestart();
                    }
                }
                else
                {
                    ViewModel.SetNoMatchAndRestart();
                }
            }
        }
    }
}
