using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using RenroFen.Droid;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class BindingThreadTests
    {
        public class Download : MvxNotifyPropertyChanged
        {
            private int _progress;

            public int Progress
            {
                get => _progress;
                set => SetProperty(ref _progress, value);
            }
        }

        [Fact]
        public void AValueChangedOnManyThreadsAtOnceKeepsItsBindingWhole()
        {
            Mvx.IoCProvider = new MvxIoCContainer();
            new Setup().InitializePrimary();
            var screen = new StartTests.Screen();
            var label = new TextView(screen);
            var download = new Download();
            screen.CreateBinding(label).For(v => v.Text).To<Download>(d => d.Progress).Apply();
            screen.BindingContext.DataContext = download;

            Parallel.For(1, 200000, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i => download.Progress = i);
            download.Progress = 0;

            Assert.Equal("0", label.Text);
            var handlers = (PropertyChangedEventHandler)typeof(MvxNotifyPropertyChanged).GetField("PropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(download);
            Assert.Single(handlers.GetInvocationList());
        }
    }
}
