using System;
using System.IO;
using Android.App;
using Android.Widget;
using RenroFen.Droid;
using RenroFen.Droid.Views.Login;
using RenroFen.Host;
using RenroFen.ViewModels;
using Xunit;

namespace RenroFen.Tests.Start
{
    [Collection("Mvx")]
    public class AppStartTests
    {
        [Fact]
        public void TheAppStartsOnTheInitializationScreenBoundToItsViewModel()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var output = new StringWriter();

                Assert.Equal(0, AppHost.Run(dataFolder, output, 1000));

                var view = Assert.IsType<InitializationView>(ActivityThread.Top);
                var viewModel = Assert.IsType<InitializationViewModel>(view.ViewModel);
                var title = (TextView)view.Views[Resource.Id.title_text];
                Assert.False(string.IsNullOrEmpty(viewModel.InitializationScreenTitle));
                Assert.Equal(viewModel.InitializationScreenTitle, title.Text);
                Assert.Contains("title_text: \"" + title.Text + "\"", output.ToString());
                Assert.True(File.Exists(Path.Combine(dataFolder, "Documents", "RenroFen.db")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
