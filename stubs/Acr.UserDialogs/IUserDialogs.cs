// Stand-in for Acr.UserDialogs (not served here): dialogs are recorded and answered by the run's driver.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        IDisposable Alert(AlertConfig config);
        Task AlertAsync(string message, string title = null, string okText = null);
        Task AlertAsync(AlertConfig config);
        IDisposable Confirm(ConfirmConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        IProgressDialog Progress(ProgressDialogConfig config);
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, object maskType = null);
    }

    public interface IProgressDialog : IDisposable
    {
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    /// <summary>The dialog service that the app uses; a host may replace it (e.g. with the Android one).</summary>
    public static class UserDialogs
    {
        /// <summary>
        /// Starts as a recording UserDialogsImpl with no activity, so the app can use it at once.
        /// In Acr.UserDialogs the getter throws until Init has set an instance.
        /// </summary>
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl(() => null);
    }

    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public Action<bool> OnAction { get; set; }
    }

    public class ProgressDialogConfig
    {
        public string Title { get; set; }
        public bool IsDeterministic { get; set; }

        public ProgressDialogConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ProgressDialogConfig SetIsDeterministic(bool isDeterministic)
        {
            IsDeterministic = isDeterministic;
            return this;
        }
    }
}
