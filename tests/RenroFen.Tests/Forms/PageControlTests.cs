/*
 * Gives each test a freshly started app on the main screen and holds the helpers that other UI
 * tests reuse. The helpers find elements in a Forms page tree, poll until a condition holds, and
 * tap buttons or texts by executing their bound commands. The constructor runs the host in a new
 * temporary data folder and blocks until the navigation stack is replaced with the main view
 * model; Dispose puts HOME back and deletes the folder. The tests check the home tab, create and
 * rename a showroom album, and load a photo into a new album.
 */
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
        /// <summary>
        /// Read when the test instance is built, before the host runs, so Dispose can put it back.
        /// </summary>
        private readonly string _home = Environment.GetEnvironmentVariable("HOME");
        /// <summary>
        /// A new random folder for each test instance, so no data carries over between tests.
        /// </summary>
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

        /// <summary>
        /// Depth-first search of the logical tree: the element itself first, then each child's
        /// subtree in order; null when nothing of type T matches.
        /// </summary>
        internal static T Find<T>(Element element, Func<T, bool> match) where T : Element
        {
            if (element is T found && match(found))
                return found;
            // Children are searched lazily, so the search stops at the first subtree that returns
            // a match.
            return ((IElementController)element).LogicalChildren.Select(child => Find(child, match)).FirstOrDefault(child => child != null);
        }

        /// <summary>
        /// Polls done every 100 ms and fails the test if it stays false: at most 100 checks with 99
        /// sleeps between them, about 10 s.
        /// </summary>
        internal static void WaitFor(Func<bool> done)
        {
            var wait = 0;
            while (!done() && ++wait < 100)
                Thread.Sleep(100);
            // wait reaches 100 only when the last check also failed.
            Assert.True(wait < 100);
        }

        /// <summary>Taps the button of a command once the page's view model has made it (on appearing) and it can run.</summary>
        internal static void Tap(Element page, Func<System.Windows.Input.ICommand> made)
        {
            // The command is fetched again on every check, because the view model may create it
            // later.
            WaitFor(() => made()?.CanExecute(null) == true);
            var command = made();
            // Matched by the command instance, so only a visible button bound to that very command
            // qualifies.
            var button = Find<Button>(page, b => b.Command == command && b.IsVisible);
            Assert.NotNull(button);
            // Runs the command with the button's own parameter rather than sending a visual tap.
            button.Command.Execute(button.CommandParameter);
        }

        /// <summary>The page of type T on screen: the top activity's own, or the last pushed into a tab.</summary>
        internal static T Shown<T>() where T : Page
        {
            // Up to 50 tries, each followed by 100 ms, so about 5 s pass before the timeout names
            // the page type.
            for (var i = 0; i < 50; i++, Thread.Sleep(100))
            {
                // LastOrDefault prefers a page inside a tab, because tab fragments come after the
                // activity's own fragments.
                var page = PageFragments().Select(fragment => fragment.Page).OfType<T>().LastOrDefault();
                if (page != null)
                    return page;
            }
            throw new TimeoutException(typeof(T).Name);
        }

        /// <summary>The fragments of the pages on the top activity, and those pushed into its tabs.</summary>
        internal static System.Collections.Generic.IEnumerable<Xamarin.Forms.Platform.Android.PageFragment> PageFragments()
        {
            var fragments = ((AndroidX.Fragment.App.FragmentActivity)ActivityThread.Top).SupportFragmentManager.Fragments;
            // Only one level down is searched: the fragments held by each top-level fragment's
            // child manager.
            return fragments.Concat(fragments.SelectMany(tab => tab.ChildFragmentManager.Fragments)).OfType<Xamarin.Forms.Platform.Android.PageFragment>();
        }

        /// <summary>Taps what holds this text once it shows: the nearest view around it with a tap command or a tap gesture.</summary>
        internal static void TapText(Element page, string text)
        {
            for (var wait = 0; wait < 100; wait++, Thread.Sleep(100))
            {
                // From the label upward, the first element that has a command decides: the command
                // runs if it can, otherwise this round ends and the search starts again after 100
                // ms.
                for (Element tapped = Find<Label>(page, label => label.Text == text && label.IsVisible); tapped != null; tapped = tapped.Parent)
                {
                    var gesture = (tapped as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    // A TapHelper command wins over a tap gesture's command on the same element.
                    var command = RenroFen.Forms.Helpers.TapHelper.GetCommand(tapped) ?? gesture?.Command;
                    var parameter = RenroFen.Forms.Helpers.TapHelper.GetCommandParameter(tapped) ?? gesture?.CommandParameter;
                    if (command == null)
                        continue;
                    if (!command.CanExecute(parameter))
                        break;
                    command.Execute(parameter);
                    return;
                }
            }
            // Reached after 100 rounds, about 10 s, with nothing run.
            Assert.Fail("nothing to tap: " + text);
        }

        [Fact]
        public void TheHomeTabShowsItsWelcomeMessageAndOffersToCreateAProject()
        {
            var home = Shown<HomeTabPage>();

            // The welcome text and the command are filled in after the page appears, so both are
            // waited for before the tree is searched.
            WaitFor(() => !string.IsNullOrEmpty(home.ViewModel.WelcomeMessage) && home.ViewModel.CreateNewProjectCommand != null);
            Assert.NotNull(Find<Label>(home, label => label.Text == home.ViewModel.WelcomeMessage && label.IsVisible));
            Assert.NotNull(Find<Button>(home, button => button.Command == home.ViewModel.CreateNewProjectCommand && button.IsVisible));
        }

        /// <summary>A new album of the showroom's My albums tab, named by taps on its create screen.</summary>
        private static void CreateAnAlbum(string name)
        {
            ((MainView)ActivityThread.Top).SwitchTab(TabType.Showroom);
            var showroom = Shown<ShowroomTabPage>();
            // The tab has read its albums (their sorting is worded) before a new one is written.
            WaitFor(() => showroom.ViewModel.MyAlbumsTabCommand != null && showroom.ViewModel.AlbumSortingLabel != null);
            showroom.ViewModel.MyAlbumsTabCommand.Execute(null);
            Tap(showroom, () => showroom.ViewModel.CreateAlbumCommand);
            var create = Shown<CreateNewAlbumPage>();
            WaitFor(() => create.ViewModel.CreateAlbumCommand != null);
            // The first Entry on the page takes the name.
            Find<Entry>(create, entry => true).Text = name;
            Tap(create, () => create.ViewModel.CreateAlbumCommand);
        }

        [Fact]
        public void AnAlbumIsCreatedAndRenamedByTaps()
        {
            CreateAnAlbum("Kitchen");
            // Skips the picture step, which leads on to the album page.
            TapText(Shown<AddAlbumPicturePage>(), Message.Portable.Resources.AppResources.AlbumPictureAddPictureLater);

            var album = Shown<AlbumPage>();
            WaitFor(() => album.ViewModel.AlbumTitle == "Kitchen");
            Tap(album, () => album.ViewModel.OpenThreeDotsMenuCommand);
            Tap(album, () => album.ViewModel.RenameAlbumCommand);
            Dialog dialog = null;
            // The rename prompt is a native dialog, found as the last one still showing.
            WaitFor(() => (dialog = ActivityThread.Dialogs.LastOrDefault(shown => shown.IsShowing)) != null);
            var prompt = dialog.ContentView;
            prompt.FindViewById<Android.Widget.EditText>(Resource.Id.popupInput_Et_Input).Text = "Bathroom";
            prompt.FindViewById<Android.Widget.Button>(Resource.Id.popupInput_Bt_Ok).PerformClick();

            WaitFor(() => album.ViewModel.AlbumTitle == "Bathroom");
            Assert.NotNull(Find<Label>(album, label => label.Text == "Bathroom"));
            // Pressing OK both renames the album and closes the dialog.
            Assert.False(dialog.IsShowing);
        }

        [Fact]
        public void APhotoLoadedFromThePhoneGoesIntoTheNewAlbum()
        {
            CreateAnAlbum("Garden");
            // The photo picker returns this path next, so an 800 × 600 PNG is written there before
            // the tap.
            Xamarin.Essentials.MediaPicker.NextPhotoPath = Path.Combine(_dataFolder, "photo.png");
            using (var bitmap = new SkiaSharp.SKBitmap(800, 600))
            using (var file = File.Create(Xamarin.Essentials.MediaPicker.NextPhotoPath))
                bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 90);
            TapText(Shown<AddAlbumPicturePage>(), Message.Portable.Resources.AppResources.AlbumPictureLoadFromPhone);

            var album = Shown<AlbumPage>();
            // One picture in the album means the loaded photo was added.
            WaitFor(() => album.ViewModel.AlbumPictureList.Count == 1);
        }
    }
}
