/*
 * Extends the Acr.UserDialogs Android implementation so alerts, confirms and progress dialogs
 * requested while the top activity is in the background wait until it returns to the foreground.
 * Only a top activity implementing IActivityStateService can defer; otherwise each dialog shows at
 * once.
 */
using System;
using Acr.UserDialogs;
using Android.App;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class UserDialogsService : UserDialogsImpl
    {
        public UserDialogsService(Func<Activity> getTopActivity)
            : base(getTopActivity)
        {
        }
        
        public override IDisposable Alert(AlertConfig config)
        {
            // A null top activity, or one not implementing IActivityStateService, gives null here
            // and the dialog is shown straight away.
            var activityStateService = TopActivityFunc.Invoke() as IActivityStateService;
            if (activityStateService != null &&
                !activityStateService.IsActivityInForeground())
            {
                activityStateService.CallOnBackOnForeground(() => base.Alert(config));
                // Deferred dialogs return null, so callers get no handle to dismiss them.
                return null;
            }
            else
            {
                return base.Alert(config);
            }
        }

        public override IDisposable Confirm(ConfirmConfig config)
        {
            var activityStateService = TopActivityFunc.Invoke() as IActivityStateService;
            if (activityStateService != null &&
                !activityStateService.IsActivityInForeground())
            {
                activityStateService.CallOnBackOnForeground(() => base.Confirm(config));
                return null;
            }
            else
            {
                return base.Confirm(config);
            }
        }

        public override IProgressDialog Progress(ProgressDialogConfig config)
        {
            var activityStateService = TopActivityFunc.Invoke() as IActivityStateService;
            if (activityStateService != null &&
                !activityStateService.IsActivityInForeground())
            {
                activityStateService.CallOnBackOnForeground(() => base.Progress(config));
                // A deferred progress dialog also returns null, so a caller that updates or hides
                // it must handle null.
                return null;
            }
            else
            {
                return base.Progress(config);
            }
        }
    }
}
