/*
 * Messenger message reporting a document's download state: its id and name, a DownloadStatus
 * value, a progress figure and a deletion flag, all set after construction.
 */
using RenroFen.Services;

namespace RenroFen.Messages
{
    public class DownloadStatusChangedMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public DownloadStatusChangedMessage(object sender)
            : base(sender)
        { }

        public int DocumentId { get; set; }

        public DownloadStatus DownloadStatus { get; set; }

        public double Progress { get; set; }

        public bool IsDeleted { get; set; }

        public string DocumentName { get; set; }
    }
}
