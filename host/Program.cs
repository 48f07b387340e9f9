using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataLayer.Storage;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Droid;
using RenroFen.Droid.Media;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Host
{
    /// <summary>
    /// Does Android's part and no more: gives the app its private storage, creates its Application,
    /// launches its launcher activity on the Android stand-in, and prints each screen as it is shown.
    /// </summary>
    public static class AppHost
    {
        public static int Main(string[] args)
        {
            return Run(args.Length > 0 ? args[0] : "data", Console.Out, webApiBaseUri: args.Length > 1 ? args[1] : null, openIdBaseUri: args.Length > 2 ? args[2] : null);
        }

        /// <summary>
        /// Starts the app with its files under <paramref name="dataFolder"/> and waits until the shown
        /// screen stays the same; returns 1 when an error escaped the app, else 0. A
        /// <paramref name="webApiBaseUri"/> is written to the app's options first, as its web API and catalogue address,
        /// and an <paramref name="openIdBaseUri"/> as the address of its sign-in.
        /// </summary>
        public static int Run(string dataFolder, TextWriter output, int settleMilliseconds = 3000, string webApiBaseUri = null, string openIdBaseUri = null)
        {
            // Android's personal folder of the app is, on this machine, <home>/Documents.
            var home = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Xamarin.Essentials.FileSystem.AppDataDirectory = home;
            if (webApiBaseUri != null)
            {
                var options = new OptionRepository(new DataFolderPath());
                options.InitializeAsync().Wait();
                options.WebApiBaseUri = options.CatalogApiBaseUri = webApiBaseUri;
                options.OpenIdBaseUri = openIdBaseUri;
                options.MailBaseUri = new Uri(webApiBaseUri).GetLeftPart(UriPartial.Authority);
                options.DeepCatalogBaseUri = options.MailBaseUri + "/media/";
                options.SaveOptions();
            }

            var errors = 0;
            void Error(object error)
            {
                Interlocked.Increment(ref errors);
                output.WriteLine("error: " + error);
            }

            UnhandledExceptionEventHandler unhandled = (sender, e) => Error(e.ExceptionObject);
            EventHandler<UnobservedTaskExceptionEventArgs> unobserved = (sender, e) => Error(e.Exception);
            Action<Activity> shown = activity => output.WriteLine("shown: " + Describe(activity));
            AppDomain.CurrentDomain.UnhandledException += unhandled;
            TaskScheduler.UnobservedTaskException += unobserved;
            ActivityThread.ActivityStarted += shown;

            try
            {
                ActivityThread.Launch(new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer));

                var last = Describe(ActivityThread.Top);
                var stableSince = DateTime.UtcNow;
                while (DateTime.UtcNow - stableSince < TimeSpan.FromMilliseconds(settleMilliseconds))
                {
                    Thread.Sleep(200);
                    var now = Describe(ActivityThread.Top);
                    if (now != last)
                    {
                        last = now;
                        stableSince = DateTime.UtcNow;
                    }
                }

                output.WriteLine("on screen: " + last);

                // What the app caught and reported itself (no network, no server) is shown, but it
                // is the app's own handling, not a failed start.
                foreach (var entry in Microsoft.AppCenter.LocalRecord.Entries.Where(e => e.StartsWith("Error:")))
                    output.WriteLine("app reported: " + entry);
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= unhandled;
                TaskScheduler.UnobservedTaskException -= unobserved;
                ActivityThread.ActivityStarted -= shown;
            }

            return errors == 0 ? 0 : 1;
        }

        /// <summary>The activity, its Forms page, its view model and the texts its views hold.</summary>
        public static string Describe(Activity activity)
        {
            if (activity == null)
                return "(none)";

            var text = new StringBuilder(activity.GetType().Name);
            var page = (activity as FragmentActivity)?.SupportFragmentManager.Fragments.OfType<PageFragment>().FirstOrDefault()?.Page;
            if (page != null)
                text.Append(" page=").Append(page.GetType().Name);

            var viewModel = (activity as IMvxAndroidView)?.ViewModel;
            if (viewModel != null)
                text.Append(" viewModel=").Append(viewModel.GetType().Name);

            foreach (var view in activity.Views.OrderBy(v => v.Key))
            {
                if (view.Value.Visibility != ViewStates.Visible)
                    continue;
                if (view.Value is TextView textView && !string.IsNullOrEmpty(textView.Text))
                    text.Append(Environment.NewLine).Append("  ").Append(IdName(view.Key)).Append(": \"").Append(textView.Text).Append('"');
                else if (view.Value is ProgressBar progressBar)
                    text.Append(Environment.NewLine).Append("  ").Append(IdName(view.Key)).Append(": ").Append(progressBar.Progress).Append('%');
            }

            return text.ToString();
        }

        private static string IdName(int id)
        {
            return typeof(Resource.Id).GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name ?? id.ToString();
        }
    }
}
