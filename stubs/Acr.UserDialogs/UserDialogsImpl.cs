// Stand-in for Acr.UserDialogs (not served here): dialogs are recorded and answered by the run's driver.
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs.Infrastructure;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Shows nothing: each dialog is recorded in <see cref="DialogDriver"/>; an alert is dismissed at
    /// once, a confirmation takes the driver's next answer (none is a cancel).
    /// </summary>
    public class UserDialogsImpl : IUserDialogs
    {
        public UserDialogsImpl(Func<object> getTopActivity)
        {
            TopActivityFunc = getTopActivity;
        }

        protected Func<object> TopActivityFunc { get; }

        /// <summary>
        /// Unlike the library, which shows an alert and runs OnAction when OK is tapped, this stub
        /// only records the alert and runs OnAction at once.
        /// </summary>
        public virtual IDisposable Alert(AlertConfig config)
        {
            DialogDriver.Record(DialogKind.Alert, config.Title, config.Message);
            config.OnAction?.Invoke();
            return new Dismissed();
        }

        public virtual IDisposable Confirm(ConfirmConfig config)
        {
            // The answer comes from DialogDriver and is false when none is queued; the library
            // waits for the user's tap.
            var answer = DialogDriver.NextAnswer();
            DialogDriver.Record(DialogKind.Confirm, config.Title, config.Message, answer);
            config.OnAction?.Invoke(answer);
            return new Dismissed();
        }

        public virtual IProgressDialog Progress(ProgressDialogConfig config) => new ProgressDialog(config.Title);

        public IDisposable Alert(string message, string title = null, string okText = null) =>
            Alert(new AlertConfig { Message = message, Title = title, OkText = okText });

        public Task AlertAsync(string message, string title = null, string okText = null) =>
            AlertAsync(new AlertConfig { Message = message, Title = title, OkText = okText });

        public Task AlertAsync(AlertConfig config)
        {
            var closed = new TaskCompletionSource<bool>();
            var onAction = config.OnAction;
            config.OnAction = () =>
            {
                onAction?.Invoke();
                closed.TrySetResult(true);
            };
            Alert(config);
            return closed.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            ConfirmAsync(new ConfirmConfig { Message = message, Title = title, OkText = okText, CancelText = cancelText }, cancelToken);

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var answered = new TaskCompletionSource<bool>();
            cancelToken?.Register(() => answered.TrySetCanceled());
            var onAction = config.OnAction;
            config.OnAction = ok =>
            {
                onAction?.Invoke(ok);
                answered.TrySetResult(ok);
            };
            Confirm(config);
            return answered.Task;
        }

        /// <summary>
        /// onCancel, cancelText and maskType are ignored here; the library uses them for a cancel
        /// button and the mask.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, object maskType = null)
        {
            var dialog = Progress(new ProgressDialogConfig { Title = title });
            if (show)
            {
                dialog?.Show();
            }

            return dialog;
        }

        private sealed class Dismissed : IDisposable
        {
            public void Dispose()
            {
            }
        }

        private class ProgressDialog : IProgressDialog
        {
            private readonly string _title;

            public ProgressDialog(string title)
            {
                _title = title;
            }

            public bool IsShowing { get; private set; }

            public void Show()
            {
                IsShowing = true;
                DialogDriver.Record(DialogKind.ProgressShown, _title, null);
            }

            public void Hide()
            {
                if (IsShowing)
                {
                    IsShowing = false;
                    DialogDriver.Record(DialogKind.ProgressHidden, _title, null);
                }
            }

            public void Dispose() => Hide();
        }
    }
}
