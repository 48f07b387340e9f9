/*
 * Connects the app to the Batch SDK: starts Firebase and Batch with a key chosen through the base
 * class, opens the app's notification settings, and writes typed user attributes. Everything runs
 * against the activity that was on top when the service was built.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Com.Batch.Android;
using Firebase;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Services;
using RenroFen.Services.Implementation.Batch;
using Android.Net;

namespace RenroFen.Droid.Services
{
    public class BatchService : BaseBatchService, IBatchService
    {
        private const string ConstDevApiKey = "YOUR_BATCH_DEV_API_KEY";
        private const string ConstBetaApiKey = "YOUR_BATCH_BETA_API_KEY";
        private const string ConstProdApiKey = "YOUR_BATCH_PROD_API_KEY";

        private readonly Activity _topActivity;

        public BatchService(IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity, IOptionService optionService)
            : base(optionService)
        {
            // Read once; later calls keep this activity even after another one comes to the top.
            _topActivity = mvxAndroidCurrentTopActivity.Activity;
        }

        public override string InstallationId => Batch.User.InstallationID;

        protected override string BetaApiKey => ConstBetaApiKey;

        protected override string ProductionApiKey => ConstProdApiKey;

        public override void InitializeBatch()
        {
            FirebaseApp.InitializeApp(_topActivity.ApplicationContext);

            Batch.SetConfig(new Config(GetApiKey()));
            // Registered on the Application so the helper sees every activity's lifecycle events.
            _topActivity.Application.RegisterActivityLifecycleCallbacks(new BatchActivityLifecycleHelper());

            Batch.Push.SetSmallIconResourceId(Resource.Drawable.batch_notif_icon_jalberex);
        }

        public override Task AuthorizeNotificationAsync()
        {
            // Opens this app's details page in system settings; the task completes at once,
            // without waiting for the user.
            var applicationSettingsIntent = new Intent(
                Android.Provider.Settings.ActionApplicationDetailsSettings,
                Android.Net.Uri.FromParts("package", _topActivity.PackageName, null));

            _topActivity.StartActivity(applicationSettingsIntent);

            return Task.CompletedTask;
        }

        public override void SetAttribute(string key, object value)
        {
            // Nullable flag: null gives !null = null, and ?? true makes that true, so both null
            // and false skip the write.
            if (!OptionService.IsBatchDataCollectionEnabled ?? true)
            {
                return;
            }

            if (value is bool)
            {
                Batch.User.InvokeEditor().SetAttribute(key, (bool)value).Save();
            }
            else if (value is double)
            {
                Batch.User.InvokeEditor().SetAttribute(key, (double)value).Save();
            }
            else if (value is string)
            {
                Batch.User.InvokeEditor().SetAttribute(key, (string)value).Save();
            }
            else if (value is DateTime)
            {
                var date = DateTimeToNativeDate((DateTime)value);
                Batch.User.InvokeEditor().SetAttribute(key, date).Save();
            }
            else if (value is long || value is int)
            {
                // A boxed int is not a long, so both are tested and widened to Int64; other types,
                // such as float or decimal, are dropped without a write.
                Batch.User.InvokeEditor().SetAttribute(key, Convert.ToInt64(value)).Save();
            }
        }

        private static Java.Util.Date DateTimeToNativeDate(DateTime date)
        {
            var epochDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Milliseconds since the Unix epoch, e.g. 1970-01-01 00:00:01 UTC gives 1000; an
            // Unspecified DateTime is taken as local time by ToUniversalTime.
            return new Java.Util.Date((long)date.ToUniversalTime().Subtract(epochDate).TotalMilliseconds);
        }
    }
}
