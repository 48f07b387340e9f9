/*
 * Shows the album rename prompt through PopupDialogService on a started test screen, types into
 * its input field, and presses OK. The prompt starts with the album's current title, and the view
 * model's Finished event is expected to receive the trimmed new title while the dialog closes.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using RenroFen.Droid;
using RenroFen.Droid.Services;
using RenroFen.Services;
using RenroFen.ViewModels.Showroom;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class PopupDialogTests
    {
        [Fact]
        public void TheAlbumRenamePromptCanBeTypedIntoAndSaved()
        {
            Mvx.IoCProvider = new MvxIoCContainer();
            new Setup().InitializePrimary();
            ActivityThread.StartActivity(null, new Intent(null, typeof(StartTests.Screen)));
            // AlbumTitle is the text the prompt's input field starts with.
            var rename = new RenameAlbumViewModel(null, Fake.Of<IAlbumService>()) { AlbumTitle = "Album" };
            object renamed = null;
            // The handler keeps the title that Finished reports so it can be checked after the
            // click.
            rename.Finished += (sender, title) => renamed = title;

            new PopupDialogService(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()).ShowInputPrompt(rename);
            // The dialog that was just shown is the last one recorded by ActivityThread.
            var dialog = ActivityThread.Dialogs.Last();
            Assert.True(dialog.IsShowing);
            Assert.Equal("Album", dialog.ContentView.FindViewById<EditText>(Resource.Id.popupInput_Et_Input).Text);
            // The surrounding spaces check trimming: " Kitchen " is expected to come back as
            // "Kitchen".
            dialog.ContentView.FindViewById<EditText>(Resource.Id.popupInput_Et_Input).Text = " Kitchen ";
            dialog.ContentView.FindViewById<Button>(Resource.Id.popupInput_Bt_Ok).PerformClick();

            Assert.Equal("Kitchen", renamed);
            // Pressing OK also dismisses the dialog.
            Assert.False(dialog.IsShowing);
        }
    }
}
