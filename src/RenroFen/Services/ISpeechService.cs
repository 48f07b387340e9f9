/*
 * Runs speech-to-text with observable state, raising PropertyChanged and needing disposal.
 * SpeechToTextAsync returns recognized text, DetectedText keeps the latest, OnSpeechToTextResult
 * receives the list of matches, and StopListening's flag chooses whether the session ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface ISpeechService : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Specifies the latest text detected from the speech recognition
        /// </summary>
        string DetectedText { get; }
        bool IsMicroAvailable { get; }
        bool IsRunning { get; }

        void Initialise();
        Task<string> SpeechToTextAsync();
        void StopListening(bool endSession);
        void OnSpeechToTextResult(IList<string> matches);
        void OpenAppSettings();
        void UpdateSpeechRecognizer();
    }
}
