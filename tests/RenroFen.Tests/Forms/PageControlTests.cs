using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using MvvmCross;
using MvvmCross.Navigation;
using RenroFen.Attributes;
using RenroFen.Droid;
using RenroFen.Droid.Views;
using RenroFen.Extensions;
using RenroFen.Forms.Pages.Home;
using RenroFen.Forms.Pages.Showroom;
using RenroFen.Host;
using RenroFen.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace RenroFen.Tests.Forms
{
    /// <summary>The controls a page offers, tapped as a user would from the main screen.</summary>
    [Collection("Mvx")]
    public class PageControlTests : IDisposable
    {
        private readonly string _home = Environment.GetEnvironmentVariable("HOME");
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PageControlTests()
        {
            Assert.Equal(0, AppHost.Run(_dataFolder, new StringWriter(), 500));
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().ReplaceImmediatelyAsync<MainViewModel>().Wait();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", _home);
            Directory.Delete(_dataFolder, true);
        }

        private static T Find<T>(Element element, Func<T, bool> match) where T : Element
        {
            if (element is T found && match(found))
                return found;
            return ((IElementController)element).LogicalChildren.Select(child => Find(child, match)).FirstOrDefault(child => child != null);
        }

        private static void Tap(Element page, System.Windows.Input.ICommand command)
        {
            var button = Find<Button>(page, b => b.Command == command && b.IsVisible);
            Assert.NotNull(button);
            button.Command.Execute(button.CommandParameter);
        }

        /// <summary>The page of type T on screen: the top activity's own, or the last pushed into a tab.</summary>
        private static T Shown<T>() where T : Page
        {
            for (var i = 0; i < 50; i++, Thread.Sleep(100))
            {
                var fragments = ((AndroidX.Fragment.App.FragmentActivity)ActivityThread.Top).SupportFragmentManager.Fragments;
                var page = fragments.Concat(fragments.SelectMany(tab => tab.ChildFragmentManager.Fragments))
                    .OfType<Xamarin.Forms.Platform.Android.PageFragment>().Select(fragment => fragment.Page).OfType<T>().LastOrDefault();
                if (page != null)
                    return page;
            }
            throw new TimeoutException(typeof(T).Name);
        }

        [Fact]
        public void TheHomeTabShowsItsWelcomeMessageAndOffersToCreateAProject()
        {
            var home = Shown<HomeTabPage>();

            Assert.False(string.IsNullOrEmpty(home.ViewModel.WelcomeMessage));
            Assert.NotNull(Find<Label>(home, label => label.Text == home.ViewModel.WelcomeMessage && label.IsVisible));
            Assert.NotNull(Find<Button>(home, button => button.Command == home.ViewModel.CreateNewProjectCommand && button.IsVisible));
        }

        [Fact]
        public void AnAlbumIsCreatedAndRenamedByTaps()
        {
            ((MainView)ActivityThread.Top).SwitchTab(TabType.Showroom);
            var showroom = Shown<ShowroomTabPage>();
            showroom.ViewModel.MyAlbumsTabCommand.Execute(null);
            Tap(showroom, showroom.ViewModel.CreateAlbumCommand);
            var create = Shown<CreateNewAlbumPage>();
            Find<Entry>(create, entry => true).Text = "Kitchen";
            Tap(create, create.ViewModel.CreateAlbumCommand);
            var later = Find<Label>(Shown<AddAlbumPicturePage>(), label => label.Text == Message.Portable.Resources.AppResources.AlbumPictureAddPictureLater);
            for (Element tapped = later; tapped != null; tapped = tapped.Parent)
            {
                var command = RenroFen.Forms.Helpers.TapHelper.GetCommand(tapped);
                if (command == null)
                    continue;
                command.Execute(RenroFen.Forms.Helpers.TapHelper.GetCommandParameter(tapped));
                break;
            }

            var album = Shown<AlbumPage>();
            Assert.Equal("Kitchen", album.ViewModel.AlbumTitle);
            Tap(album, album.ViewModel.OpenThreeDotsMenuCommand);
            Tap(album, album.ViewModel.RenameAlbumCommand);
            var dialog = ActivityThread.Dialogs.Last();
            var prompt = dialog.ContentView;
            prompt.FindViewById<Android.Widget.EditText>(Resource.Id.popupInput_Et_Input).Text = "Bathroom";
            prompt.FindViewById<Android.Widget.Button>(Resource.Id.popupInput_Bt_Ok).PerformClick();

            for (var i = 0; i < 50 && album.ViewModel.AlbumTitle != "Bathroom"; i++)
                Thread.Sleep(100);
            Assert.Equal("Bathroom", album.ViewModel.AlbumTitle);
            Assert.NotNull(Find<Label>(album, label => label.Text == "Bathroom"));
            Assert.False(dialog.IsShowing);
        }
    }
}
