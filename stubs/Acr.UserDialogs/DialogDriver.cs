// Stand-in for Acr.UserDialogs (not served here): the record of dialogs and the answers that the run's driver gives.
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Acr.UserDialogs.Infrastructure
{
    public enum DialogKind
    {
        Alert,
        Confirm,
        ProgressShown,
        ProgressHidden
    }

    public class DialogRecord
    {
        public DialogKind Kind { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public bool? Answer { get; set; }
    }

    /// <summary>
    /// A host or test queues answers to confirmations in <see cref="Answers"/> (true = OK) and reads
    /// what was shown in <see cref="Records"/>. With no answer queued, a confirmation is cancelled.
    /// </summary>
    public static class DialogDriver
    {
        private static readonly List<DialogRecord> _records = new List<DialogRecord>();

        public static ConcurrentQueue<bool> Answers { get; } = new ConcurrentQueue<bool>();

        public static IReadOnlyList<DialogRecord> Records
        {
            get
            {
                lock (_records)
                {
                    return _records.ToArray();
                }
            }
        }

        public static void Clear()
        {
            lock (_records)
            {
                _records.Clear();
            }

            Answers.Clear();
        }

        internal static bool NextAnswer() => Answers.TryDequeue(out var answer) && answer;

        internal static void Record(DialogKind kind, string title, string message, bool? answer = null)
        {
            lock (_records)
            {
                _records.Add(new DialogRecord { Kind = kind, Title = title, Message = message, Answer = answer });
            }
        }
    }
}
