/*
 * Runs the Android app end to end under xUnit: one shared server fixture starts the web API on a
 * loopback port with sample data, and each test boots the app host against it in a fresh app
 * folder. The helpers build on each other. Start boots the host, Top waits for a resumed activity,
 * Until polls a condition, and Tap, Tab, Pick and TapRow act on views and view models.
 * PassTheFirstScreens, AProjectIn and TheRoomsOverviewOfANewFlat chain these into common starting
 * points. Assertions read view model state, the static DialogDriver records and the files the app
 * writes under its folder: project.json, options.json, CSV exports and catalogue databases. Start
 * must come before any Top or Mvx resolve, because each start replaces the global IoC provider.
 * The "Mvx" collection keeps this class from running in parallel with other classes in that
 * collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Acr.UserDialogs.Infrastructure;
using Android.App;
using DataLayer.Portable.Preferences;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation.WiringAccessories;
using Google.Android.Material.BottomNavigation;
using Message.Portable.Resources;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.IoC;
using RenroFen.Attributes;
using RenroFen.Droid;
using RenroFen.Droid.Views;
using RenroFen.Droid.Views.Login;
using RenroFen.Droid.Views.Projects;
using RenroFen.Droid.Views.Projects.DistributionBoard;
using RenroFen.Droid.Views.Projects.MeterBoard;
using RenroFen.Droid.Renderers.RoomsOverviewDetails;
using RenroFen.Droid.Views.CustomControls.WiringAccessories;
using RenroFen.Droid.Views.Projects.WiringAccessories;
using RenroFen.Forms.CustomControls.WiringAccessories;
using RenroFen.Forms.Pages.Catalog;
using RenroFen.Forms.Pages.Projects;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.Tests.Forms;
using RenroFen.Host;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Account;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Home;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Items.ProjectShoppingList;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.ConsumerUnit;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.MeterBoard;
using RenroFen.ViewModels.Projects.ShoppingList;
using RenroFen.ViewModels.Projects.VisionConfigurator;
using RenroFen.ViewModels.Projects.WiringAccessories;
using RenroFen.WebApi;
using Xunit;

namespace RenroFen.Tests.Droid
{
    /// <summary>
    /// The app started against the web API stand-in serving the sample data, then
    /// driven by taps on its screens' views and the commands its pages bind.
    /// </summary>
    [Collection("Mvx")]
    public class ScreensTests : IClassFixture<ScreensTests.Server>, IDisposable
    {
        /// <summary>
        /// xUnit creates one instance for the whole class and disposes it after the last test, so
        /// every test talks to the same server and sample data. The constructor starts the web API
        /// and then writes the sample data. Dispose stops the server and then deletes its data
        /// folder.
        /// </summary>
        public sealed class Server : IDisposable
        {
            /// <summary>
            /// A random name under the temp path keeps each run's server data apart from the data
            /// of other runs. Dispose removes the whole tree with a recursive delete.
            /// </summary>
            public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public readonly WebApplication App;

            public Server()
            {
                // Port 0 lets the operating system pick a free port. The address actually bound is
                // only known after start, through App.Urls, which is why Urls.Single() is read
                // after StartAsync and never before. "--data" points the server at Folder.
                App = WebApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", Folder });
                // Fixture constructors are synchronous, so the start is awaited with Wait(). The
                // next line needs the bound address, which only exists once the server has
                // started.
                App.StartAsync().Wait();
                // The sample data is written into the server's folder with the bound address.
                // Tests later expect links built from that same address, such as the
                // product-support page.
                SampleBuilder.Build(Folder, App.Urls.Single());
            }

            /// <summary>
            /// The server is stopped before its folder is deleted, so the folder is removed only
            /// after the server has stopped.
            /// </summary>
            public void Dispose()
            {
                App.StopAsync().Wait();
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>
        /// HOME is read when the test instance is built, so Dispose can put the value back after
        /// the app host has run.
        /// </summary>
        private readonly string _home = Environment.GetEnvironmentVariable("HOME");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty app folder.
        /// Documents/&lt;region&gt;/projects, options.json, downloads and catalogue databases all
        /// end up under it.
        /// </summary>
        private readonly string _appFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// The shared fixture. Tests use its address for the app's API base and for the URLs they
        /// compare against.
        /// </summary>
        private readonly Server _server;

        /// <summary>
        /// xUnit passes in the class fixture. DialogDriver holds static queues and records, so it
        /// is cleared here to keep one test's queued answers and recorded dialogs from reaching the
        /// next test.
        /// </summary>
        public ScreensTests(Server server)
        {
            _server = server;
            DialogDriver.Clear();
        }

        /// <summary>
        /// Runs after each test. HOME is restored first, then the test's app folder is deleted with
        /// everything the app wrote.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", _home);
            Directory.Delete(_appFolder, true);
        }

        /// <summary>A start of the app, as after the process was ended.</summary>
        private void Start()
        {
            // A new container at each start drops every registration and singleton from the
            // previous start, as a process restart would. Tests that call Start twice, such as the
            // restart in the region test, resolve services afterwards from this new container.
            // Those services can only know what the app wrote to disk.
            Mvx.IoCProvider = new MvxIoCContainer();
            // As the host runs it: without the test runner's synchronization context.
            SynchronizationContext.SetSynchronizationContext(null);
            // The app runs on the test's folder, with the server's address plus "/api/" as its API
            // base. Its text output goes to a StringWriter that nothing reads.
            AppHost.Run(_appFolder, new StringWriter(), 500, _server.App.Urls.Single() + "/api/");
        }

        /// <summary>Waits for the screen of the given type to come on top and be resumed.</summary>
        private static T Top<T>() where T : Activity
        {
            // The property pattern only matches once the top activity is of type T and already
            // resumed, so a screen of that type that is still starting keeps the wait going.
            Until(() => ActivityThread.Top is T { State: ActivityState.Resumed });
            // The activity is read again after the wait, because Until returns no value.
            return (T)ActivityThread.Top;
        }

        /// <summary>Waits, as a user looks at the screen, until it shows what is expected (at most 20 s).</summary>
        internal static void Until(Func<bool> condition)
        {
            // The loop sleeps 50 ms per round and stops after 400 rounds, that is 20000 ms of
            // sleep. Time spent inside condition is not counted, so a slow condition can make the
            // real wait longer than 20 s.
            for (var waited = 0; !condition() && waited < 20000; waited += 50)
                Thread.Sleep(50);
            // The condition is checked one last time, so a condition that becomes true right at
            // the deadline still passes. A condition that never becomes true fails the test here
            // through xUnit's assert.
            Assert.True(condition());
        }

        /// <summary>
        /// The view is looked up by its resource id in the activity's Views. PerformClick then runs
        /// its click listener as a tap would.
        /// </summary>
        private static void Tap(Activity screen, int id) => screen.Views[id].PerformClick();

        private static TViewModel Tab<TViewModel>(TabType tab) where TViewModel : class
        {
            // The tab bar lives on MainView, so this waits for the main screen first.
            var main = Top<MainView>();
            ((BottomNavigationView)main.Views[Resource.Id.bottom_navigation]).SelectedItemId = (int)tab;
            // Selecting a tab casts the TabType value to a menu item id, which requires the two to
            // be equal. IsType then fails the test if the tab's view model is not of the expected
            // type, and otherwise returns it cast.
            return Assert.IsType<TViewModel>(main.GetViewModel(tab));
        }

        /// <summary>Picks the entry of the list picker on screen whose label starts so.</summary>
        private static void Pick(string label)
        {
            // The list picker opened by the last command must already be on top. Its view model
            // supplies both the values and the command a row tap would run.
            var picker = (ListPickerViewModel)Top<ListPickerView>().ViewModel;
            // The first label that starts with the given text wins, so Pick("10") takes the first
            // label beginning with "10", even when a later label matches more closely. First
            // throws when no label matches, which fails the test.
            picker.ItemSelectedCommand.Execute(picker.AvailableValues.First(value => value.Label.StartsWith(label)));
        }

        /// <summary>A row of the list as the list makes it: from its own item template, bound to the item.</summary>
        private static Xamarin.Forms.View Row(Xamarin.Forms.CollectionView list, object item)
        {
            // SelectDataTemplate resolves a DataTemplateSelector to the template for this item, or
            // keeps a plain template. CreateContent then builds a fresh view, not the one the list
            // may be showing.
            var row = (Xamarin.Forms.View)Xamarin.Forms.Internals.DataTemplateExtensions.SelectDataTemplate(list.ItemTemplate, item, list).CreateContent();
            // The item is set as the binding context, so the row's bindings and tap commands see
            // the same item the list would give it.
            row.BindingContext = item;
            // Setting the parent to the list lets the row resolve resources and ancestor-relative
            // bindings through the list and its page, as a row inside the list would.
            row.Parent = list;
            return row;
        }

        /// <summary>Taps the row that the list's own item template makes for the item.</summary>
        private static void TapRow(Xamarin.Forms.CollectionView list, object item)
            => RenroFen.Forms.Helpers.TapHelper.Execute(PageControlTests.Find<Xamarin.Forms.Element>(Row(list, item), element => RenroFen.Forms.Helpers.TapHelper.GetCommand(element) != null));

        /// <summary>Data download, terms, notifications: the first start's screens, passed by their buttons.</summary>
        private void PassTheFirstScreens()
        {
            // Each test starts from an empty app folder, so this start shows the first start's
            // screens.
            Start();
            // The sign-in button of the first screen starts the data package and catalogue
            // download. The activity that follows is the launch screen.
            Tap(Top<InitializationView>(), Resource.Id.sign_in_btn);
            var launch = Top<InitializationAppLaunchView>();
            // The first check box is ticked before yes is tapped, as the terms step asks.
            Tap(launch, Resource.Id.first_check_box);
            Tap(launch, Resource.Id.yes_button);
            // The launch activity stays on top while its steps change. The wait keeps the no tap
            // from landing on an earlier step.
            Until(() => launch.ViewModel.InitializationStep == InitializationStep.PushNotifications);
            Tap(launch, Resource.Id.no_button);
            // Declining notifications ends the first start on the main screen. Waiting for it here
            // lets the callers go straight to the tabs.
            Top<MainView>();
        }

        /// <summary>
        /// The first screens are passed once, then the app is started again on the same folder. The
        /// second start must remember the first and offer the sign-in carousel instead of the
        /// download.
        /// </summary>
        [Fact]
        public void TheFirstScreensArePassedByTheirButtonsAndTheNextStartOffersSignInOrSkip()
        {
            PassTheFirstScreens();

            // A second start on the same app folder, with a new container. Only what was saved to
            // disk carries over.
            Start();
            Tap(Top<InitializationLoginCarouselView>(), Resource.Id.sign_skip_btn);
            Top<MainView>();
        }

        /// <summary>
        /// Three preferences are changed through their pickers, then the app is restarted. The
        /// values resolved from the new container can only come from what the app saved.
        /// </summary>
        [Fact]
        public void RegionLanguageAndSynchronisationPickedInListsAreKeptAfterARestart()
        {
            PassTheFirstScreens();
            Tab<ProjectsTabViewModel>(TabType.Projects).GoToSettingsCommand.Execute(null);
            var settings = (ProjectSettingsViewModel)Top<ProjectSettingsView>().ViewModel;
            // Single throws unless exactly one settings row carries the synchronisation label.
            // That pins which row's command is run.
            settings.Items.OfType<GenericKeyValueCommandItemViewModel>().Single(item => item.KeyLabel == AppResources.OptionScreenLabelSynchronisation).Command.Execute(null);
            Pick("Option screen synchronisation manual");
            // Back from the settings screen leaves the main screen on top for the Home tab.
            Top<ProjectSettingsView>().OnBackPressed();
            Tab<HomeTabViewModel>(TabType.Home).GoToMyAccountCommand.Execute(null);
            var account = (MyAccountViewModel)Top<MyAccountView>().ViewModel;
            account.GoToLanguageCommand.Execute(null);
            // After the language is picked, the account screen must come back on top before the
            // country is changed.
            Pick("Español");
            Top<MyAccountView>();
            account.GoToCountryCommand.Execute(null);
            // The answer is queued before the pick, because picking a country asks for
            // confirmation as part of the pick itself. True accepts the change.
            DialogDriver.Answers.Enqueue(true);
            Pick("Nederland");
            // A new region asks for its data package again.
            Top<InitializationView>();

            Start();
            // This resolve comes after the restart, so the options come from the new container and
            // from disk.
            var options = Mvx.IoCProvider.Resolve<IOptionService>();
            Assert.Equal("NL", options.DataCultureInfo.DataPackageCulture);
            // Interpolation calls the culture's ToString, which gives its name, so "es-ES" is the
            // name of the culture the Spanish pick stored.
            Assert.Equal("es-ES", $"{options.ApplicationCultureInfo}");
            Assert.Equal(SynchronisationPreference.Manual, options.SynchronisationPreference);
        }

        /// <summary>
        /// A project name made only of spaces is refused and the page stays open. A valid name
        /// creates the project and shows its home in the Projects tab.
        /// </summary>
        [Fact]
        public void AProjectCreatedFromTheProjectsTabOpensInItsHomeAfterANameMistake()
        {
            PassTheFirstScreens();
            Tab<ProjectsTabViewModel>(TabType.Projects).CreateProjectCommand.Execute(null);
            var create = (CreateNewProjectViewModel)Top<CreateNewProjectView>().ViewModel;

            // Two spaces are enough to be refused, so the check covers blanks and not only the
            // empty string.
            create.ProjectName = "  ";
            create.ValidateNewProjectCommand.Execute(null);
            // The refusal is checked right after Execute, which means validation runs before the
            // command returns.
            Assert.False(create.IsProjectNameValid);
            create.ProjectName = "Kitchen";
            create.ValidateNewProjectCommand.Execute(null);

            var main = Top<MainView>();
            // The Projects tab changes its view model from the list to the new project's home some
            // time after validation, so the test waits for the type.
            Until(() => main.GetViewModel(TabType.Projects) is ProjectHomeViewModel);
            Assert.Equal("Kitchen", ((ProjectHomeViewModel)main.GetViewModel(TabType.Projects)).ProjectName);
            // GB is the first start's region, so a new project lands under Documents/GB/projects.
            // Exactly one folder there means one project was created, not two.
            Assert.Single(Directory.GetDirectories(Path.Combine(_appFolder, "Documents", "GB", "projects")));
        }

        [Fact]
        public void TheProjectsEditionShowsTheMessagesOfABlankNameAndAWrongClientEmail()
        {
            // The project comes from AProjectIn, so it is the GB project named "House".
            AProjectIn(null).GoToProjectInfoCommand.Execute(null);
            ((ProjectInfoViewModel)Top<ProjectInfoView>().ViewModel).GoToProjectEditPageCommand.Execute(null);
            Top<EditProjectInfoView>();
            // PageControlTests.Shown returns the Forms page the activity hosts. Its controls are
            // searched below by their field descriptions.
            var edit = PageControlTests.Shown<EditProjectInfoPage>();
            // The test waits until the page has loaded the project's name, "House" as AProjectIn
            // gave it, before typing into the fields.
            Until(() => edit.ViewModel.ProjectName == "House");
            // A field is the entry whose Description equals the resource label, so each lookup
            // follows the label shown to the user.
            RenroFen.Forms.CustomControls.GenericEntryView Field(string description) => PageControlTests.Find<RenroFen.Forms.CustomControls.GenericEntryView>(edit, field => field.Description == description);
            Field(AppResources.EditProjectInfoScreenLabelProjectName).Text = "";
            Field(AppResources.EditProjectInfoScreenLabelClientEmail).Text = "volt.example";
            PageControlTests.Tap(edit, () => edit.ViewModel.ValidateCommand);

            // The project name's message is checked by its literal English text, and it must also
            // be visible inside the project name field.
            Until(() => PageControlTests.Find<Xamarin.Forms.Label>(Field(AppResources.EditProjectInfoScreenLabelProjectName), label => label.Text == "The name must hold 1 to 60 characters." && label.IsVisible) != null);
            // The e-mail message comes from the resources. It is only checked once the name's
            // message is shown, after the same validation.
            Assert.NotNull(PageControlTests.Find<Xamarin.Forms.Label>(Field(AppResources.EditProjectInfoScreenLabelClientEmail), label => label.Text == AppResources.ProjectPropertiesInfoModificationEmailError && label.IsVisible));

            // An address whose top-level domain is longer than four letters is valid and saved.
            Field(AppResources.EditProjectInfoScreenLabelProjectName).Text = "House";
            // A seven-letter top-level domain, "company", must pass the e-mail check.
            Field(AppResources.EditProjectInfoScreenLabelClientEmail).Text = "ann@volt.company";
            PageControlTests.Tap(edit, () => edit.ViewModel.ValidateCommand);
            // Success is checked in the saved project.json under GB, which shows the edit reached
            // the file and not only the view model.
            Until(() => ProjectFile("GB").Contains("ann@volt.company"));
        }

        [Fact]
        public void UntickingTheLastLabelStripKindInTheDocumentsTurnsTheOtherBackOnInTheSavedProjectToo()
        {
            // The GB project's documents screen lists its properties as rows of sub-properties.
            // The label strip kinds are among them.
            AProjectIn(null).GoToProjectToolDocumentsCommand.Execute(null);
            var documents = (ProjectDocumentsViewModel)Top<ProjectDocumentsView>().ViewModel;
            // Properties starts null and is filled later, so the null-conditional keeps the wait
            // from throwing before it loads.
            Until(() => documents.Properties?.Any() == true);
            // The rows are flattened into one array, so each strip kind is found whatever row it
            // sits in.
            var strips = documents.Properties.SelectMany(row => row).ToArray();
            var modular = strips.Single(strip => strip.SubPropertyType == SubPropertyType.AreModularStripsRequired);
            var enclosure = strips.Single(strip => strip.SubPropertyType == SubPropertyType.AreEnclosureStripsRequired);
            // The command toggles a strip, so only the unselected strips are tapped. Afterwards
            // both kinds are on, whatever the project started with.
            foreach (var strip in new[] { modular, enclosure }.Where(strip => !strip.IsSelected))
                documents.IsSubPropertyAvailableCommand.Execute(strip);
            // The project held by the state service is read once. Its flags are checked below
            // against the toggles.
            var project = Mvx.IoCProvider.Resolve<IProjectStateService>().Project;

            // Unticking enclosure leaves modular as the only kind on. Unticking modular then tries
            // to leave none, so enclosure is turned back on and modular stays off.
            documents.IsSubPropertyAvailableCommand.Execute(enclosure);
            documents.IsSubPropertyAvailableCommand.Execute(modular);
            Assert.True(enclosure.IsSelected && project.AreEnclosureStripsRequired);
            // Unticking enclosure, now the last kind on, turns modular back on. The project's
            // flags follow each time.
            documents.IsSubPropertyAvailableCommand.Execute(enclosure);
            Assert.True(modular.IsSelected && project.AreModularStripsRequired);
        }

        [Fact]
        public void TheCompanyInformationInTheProjectSettingsHeaderOpensItsPageAndIsSaved()
        {
            // Settings are opened from the Projects tab. Their header holds the company details
            // that are tapped below.
            PassTheFirstScreens();
            Tab<ProjectsTabViewModel>(TabType.Projects).GoToSettingsCommand.Execute(null);
            Top<ProjectSettingsView>();
            var settings = PageControlTests.Shown<ProjectSettingsPage>();
            // TapText taps the element that shows this text in the settings page.
            PageControlTests.TapText(settings, AppResources.ProjectSettingsMyCompanyDetails);

            Top<ProjectCompanyInformationView>();
            var company = PageControlTests.Shown<RenroFen.Forms.Pages.Settings.ProjectCompanyInformationPage>();
            RenroFen.Forms.CustomControls.GenericEntryView Field(string description) => PageControlTests.Find<RenroFen.Forms.CustomControls.GenericEntryView>(company, field => field.Description == description);
            // Before any save, the e-mail field shows no error.
            Assert.False(Field(AppResources.MyInformationScreenEmail).IsErrorMessageVisible);
            Field(AppResources.MyInformationScreenName).Text = "Volt & Co";
            Field(AppResources.MyInformationScreenEmail).Text = "not-an-email";
            // The name is valid and the e-mail is not, so the save must stop on the e-mail alone.
            PageControlTests.Tap(company, () => company.ViewModel.SaveCommand);
            // A refused e-mail shows its field's message, and nothing is saved.
            Until(() => Field(AppResources.MyInformationScreenEmail).IsErrorMessageVisible);
            Assert.Equal(AppResources.ProjectPropertiesInfoModificationEmailError, Field(AppResources.MyInformationScreenEmail).ErrorMessage);
            // Only the e-mail field shows an error. The valid name shows none.
            Assert.False(Field(AppResources.MyInformationScreenName).IsErrorMessageVisible);
            var options = Path.Combine(_appFolder, "Documents", "options.json");
            // The options file may not exist yet before any save. The empty string then stands for
            // an unsaved state.
            Assert.DoesNotContain("Volt & Co", File.Exists(options) ? File.ReadAllText(options) : "");
            Field(AppResources.MyInformationScreenEmail).Text = "info@volt.co";
            PageControlTests.Tap(company, () => company.ViewModel.SaveCommand);
            // After a valid e-mail, the company name must reach options.json. ReadAllText is only
            // reached once the file exists, because the earlier saves have already written
            // options.
            Until(() => File.ReadAllText(options).Contains("Volt & Co"));
            Assert.False(Field(AppResources.MyInformationScreenEmail).IsErrorMessageVisible);
        }

        [Fact]
        public void TheWiringAccessoriesWizardEndsOnTheRoomsOverviewListingTheFirstRoomsAppliances()
        {
            // With the default of one kitchen, the overview's list holds that kitchen's
            // appliances.
            var rooms = TheRoomsOverviewOfANewFlat();
            var list = (Xamarin.Forms.CollectionView)PageControlTests.Shown<InventoryRoomsOverviewPage>().FindByName("collectionView");
            // ItemsSource is read as a plain IEnumerable and may be null until it loads. A count
            // of 2 appliance rows is the sample kitchen's number.
            Until(() => (list.ItemsSource as System.Collections.IEnumerable)?.OfType<WiringAccessoriesApplianceItemViewModel>().Count() == 2);
            // Validating the overview ends the wizard and returns to the main screen.
            rooms.ValidateCommand.Execute(null);
            Top<MainView>();
        }

        [Fact]
        public void TheDetailsTabListsKitchensPlatesAndGangsAndOpensAPlatesOrientation()
        {
            // A single kitchen. The Details tab rows are read from its renderer.
            TheRoomsOverviewOfANewFlat();
            var rows = TheDetailsTabsRows();
            // Kitchen's light and three sockets, each a gang on its own plate; a socket has a second mechanism to choose.
            Until(() => rows().Count(row => row.DataContext is GangItemViewModel) == 4);
            // Last takes the last gang row laid out on screen, one of the sockets, and a tap on
            // its item view opens that gang's mechanism options.
            rows().Last(row => row.DataContext is GangItemViewModel).ItemView.PerformClick();
            Top<MechanismOptionsView>();
            var options = PageControlTests.Shown<MechanismOptionsPage>();
            // Items fills later, and the socket offers two mechanisms.
            Until(() => options.ViewModel.Items?.Count == 2);
            // The second option's row is built from the list's own template, and its "USB socket"
            // text is tapped to choose it.
            PageControlTests.TapText(Row((Xamarin.Forms.CollectionView)options.FindByName("collectionView"), options.ViewModel.Items[1]), "USB socket");
            PageControlTests.Tap(options, () => options.ViewModel.ValidateCommand);
            Top<InventoryRoomsOverviewView>();
            // The GangViewHolder pattern also checks the image path, so the wait ends only when
            // the gang's row shows the USB socket image.
            Until(() => rows().Any(row => row is GangViewHolder { ImageFilePath: "socket-usb.png" }));

            // The first plate row opens that plate's options, the orientation the test name refers
            // to.
            rows().First(row => row.DataContext is PlateItemViewModel).ItemView.PerformClick();
            Top<InventoryPlateOptionsView>();
        }

        [Fact]
        public void AGangDroppedOnTheOtherRoomTargetIsMovedToTheRoomPickedOnTheMovingScreen()
        {
            // One kitchen and one living room. Rooms[1] below is the living room, following the
            // wizard's room order.
            var overview = TheRoomsOverviewOfANewFlat(1, 1);
            var rows = TheDetailsTabsRows();
            Until(() => rows().Count(row => row.DataContext is GangItemViewModel) == 4);
            var details = overview.DetailsViewModel;
            // CanBeMovedToOtherRoom is true for the gang picked here, so the drag below is
            // allowed.
            var light = details.Items.OfType<GangItemViewModel>().First(gang => gang.CanBeMovedToOtherRoom);
            // A drag starts with the row index of the gang in the details list and the gang
            // itself, as a finger drag would report them.
            details.OnDragStartedCommand.Execute(new DragGangItemViewModel { DraggingRowIndex = details.Items.IndexOf(light), DraggingGangItemViewModel = light });
            // Dropping on the other-room target opens the moving screen for the dragged gang.
            details.OnDragToOtherRoomCommand.Execute(null);

            var moving = (InventoryGangMovingViewModel)Top<InventoryGangMovingView>().ViewModel;
            var livingRoom = overview.Rooms[1];
            // The plate count before the move, to compare with after.
            var plates = livingRoom.PlateFunctionItems.Count;
            // With two rooms, the next room after the kitchen is the living room. That is where
            // the gang is validated to.
            moving.NextRoomCommand.Execute(null);
            moving.ValidateCommand.Execute(null);
            Top<InventoryRoomsOverviewView>();
            // The kitchen's details go from 4 gang rows to 3.
            Until(() => rows().Count(row => row.DataContext is GangItemViewModel) == 3);
            // The living room gains exactly one plate, so the moved gang gets a plate of its own
            // there.
            Assert.Equal(plates + 1, livingRoom.PlateFunctionItems.Count);
        }

        [Fact]
        public void KitchensPlateColourIsChosenInTheCustomisationOpenedFromTheDetailsTabAndAppliedUpToTheProjectsProducts()
        {
            // One kitchen, one living room and two bedrooms give enough plates for the counts the
            // CSV and product list are checked against.
            var overview = TheRoomsOverviewOfANewFlat(1, 1, 2);
            var rows = TheDetailsTabsRows();
            // The customisation row is the first GenericImageDetailsItemViewModel row in the
            // Details tab.
            Until(() => rows().Any(row => row.DataContext is GenericImageDetailsItemViewModel));
            rows().First(row => row.DataContext is GenericImageDetailsItemViewModel).ItemView.PerformClick();
            var customisation = PageControlTests.Shown<InventoryCustomizationPage>();
            // The command appears later, so the test waits before running it.
            Until(() => customisation.ViewModel.GoToPlateMaterialModificationCommand != null);
            customisation.ViewModel.GoToPlateMaterialModificationCommand.Execute(null);

            var colours = PageControlTests.Shown<InventoryPlateMaterialModificationPage>();
            // The colour tiles are Grid elements whose tap parameter is a material model. Waiting
            // for "White" means the tiles have loaded.
            Until(() => PageControlTests.Find<Xamarin.Forms.Grid>(colours, tile => (RenroFen.Forms.Helpers.TapHelper.GetCommandParameter(tile) as WiringAccessoriesMaterialModel)?.Name == "White") != null);
            var anthracite = PageControlTests.Find<Xamarin.Forms.Grid>(colours, tile => (RenroFen.Forms.Helpers.TapHelper.GetCommandParameter(tile) as WiringAccessoriesMaterialModel)?.Name == "Anthracite");
            // The tile's own tap command is run with its own parameter, as a tap on the anthracite
            // tile would.
            RenroFen.Forms.Helpers.TapHelper.GetCommand(anthracite).Execute(RenroFen.Forms.Helpers.TapHelper.GetCommandParameter(anthracite));
            PageControlTests.Tap(colours, () => colours.ViewModel.ValidatePlateMaterialCommand);
            // Validation is tapped on the customisation page shown again after the colour page.
            // The command is read from the customisation view model found earlier.
            PageControlTests.Tap(PageControlTests.Shown<InventoryCustomizationPage>(), () => customisation.ViewModel.ValidateWiringAccessoryProductCommand);
            Top<InventoryRoomsOverviewView>();
            // The kitchen's four plates turn anthracite. row?. skips positions that aren't laid
            // out, which give null holders.
            Until(() => rows().Count(row => (row?.DataContext as PlateItemViewModel)?.Color == "Anthracite") == 4);

            // The flat's 16 plates, Kitchen's 4 anthracite, and a switch for each of its 5 lights: in the rooms overview's CSV and the project's products.
            var expected = new[] { "12 WP101", "4 WP102", "5 WS101" }.ToHashSet();
            // The export shares the CSV through an outside intent, so the count before the export
            // is kept. A later increase means the export finished.
            var opened = ActivityThread.OutsideIntents.Count;
            PageControlTests.Tap(PageControlTests.Shown<InventoryRoomsOverviewPage>(), () => overview.CSVExportCommand);
            Until(() => ActivityThread.OutsideIntents.Count > opened);
            // Single requires exactly one CSV anywhere in the app folder, so this test exports
            // only once.
            var csv = File.ReadAllLines(Directory.GetFiles(_appFolder, "*.csv", SearchOption.AllDirectories).Single());
            // Each CSV line's first two semicolon fields are joined by a space, so "12;WP101;…"
            // becomes "12 WP101". Assert.Subset requires every expected pair to be among the
            // lines, and other lines may exist.
            Assert.Subset(csv.Select(line => string.Join(" ", line.Split(';').Take(2))).ToHashSet(), expected);
            overview.ValidateCommand.Execute(null);
            ((ProjectHomeViewModel)Top<MainView>().GetViewModel(TabType.Projects)).GoToProductListCommand.Execute(null);
            var products = (ProjectProductListViewModel)Top<ProjectProductListView>().ViewModel;
            Until(() => products.Products?.OfType<ProjectProductItemViewModel>().Any() == true);
            // The product list must hold the same quantity and reference pairs as the CSV. Its
            // other products are allowed.
            Assert.Subset(products.Products.OfType<ProjectProductItemViewModel>().Select(product => $"{product.Quantity} {product.Reference}").ToHashSet(), expected);
        }

        [Fact]
        public void TheListOfRoomsOpenedFromTheRoomsOverviewHasARowForEachRoom()
        {
            // With one kitchen and one living room, the rooms list should show two room rows.
            TheRoomsOverviewOfANewFlat(1, 1).ListOfRoomCommand.Execute(null);
            Top<InventoryRoomsListView>();
            var page = PageControlTests.Shown<InventoryRoomsListPage>();
            // Last picks the newest fragment that shows this page, whose view holds the renderers.
            var shown = (Android.Views.ViewGroup)PageControlTests.PageFragments().Last(fragment => fragment.Page == page).View;
            // The list renderer is the single RoomsListRenderer child, and its first child is the
            // RecyclerView.
            var rooms = (AndroidX.RecyclerView.Widget.RecyclerView)Enumerable.Range(0, shown.ChildCount).Select(shown.GetChildAt).OfType<RoomsListRenderer>().Single().Control.GetChildAt(0);
            // Unbound positions give null holders and fail the type test, so only room rows laid
            // out on screen count.
            Until(() => Enumerable.Range(0, rooms.GetAdapter().ItemCount).Count(i => rooms.FindViewHolderForAdapterPosition(i) is RoomOrderViewHolder) == 2);
        }

        [Fact]
        public void ARoomWhoseLevelIsNoneOfTheProjectsIsKeptWhenARoomIsAddedOnALevelAndWhenTheListOfRoomsIsValidated()
        {
            // The overview's two rooms are Kitchen, then Living room, in rooms[0] and rooms[1].
            var overview = TheRoomsOverviewOfANewFlat(1, 1);
            var project = Mvx.IoCProvider.Resolve<IProjectStateService>().Project;
            var rooms = Mvx.IoCProvider.Resolve<IProjectRoomService>().GetRooms(project).ToList();
            // The project has the ground floor, given to Kitchen only; Living room has no level.
            Mvx.IoCProvider.Resolve<IProjectStructureTreeService>().GetProjectBuildingUnitNode(project).BuildingLevelIds = new System.Collections.Generic.List<int> { 1 };
            rooms[0].IdBuildingLevel = 1;
            // A bedroom added on the ground floor keeps Living room as well.
            overview.NewRoomCommand.Execute(null);
            var locations = (GroupedListPickerViewModel)Top<GroupedListPickerView>().ViewModel;
            // The grouped picker's groups are flattened, and the exact label "Bedroom" is chosen.
            locations.ItemSelectedCommand.Execute(locations.AvailableValues.SelectMany(group => group).First(value => value.Label == "Bedroom"));
            Pick("Ground floor");
            // Three rooms, and the saved project holds the new Bedroom.
            Until(() => overview.Rooms.Count == 3 && ProjectFile("GB").Contains("Bedroom"));
            // Living room's name is still saved after the addition, though its level is none of
            // the project's.
            Assert.Contains(rooms[1].Name, ProjectFile("GB"));
            overview.ListOfRoomCommand.Execute(null);
            var list = (InventoryRoomsListViewModel)Top<InventoryRoomsListView>().ViewModel;
            // The list of rooms shows all three, Living room included.
            Assert.Equal(3, list.Items.OfType<RoomOrderItemViewModel>().Count());
            list.ValidateCommand.Execute(null);

            Top<InventoryRoomsOverviewView>();
            // After validating the list, the overview still has three rooms, and Living room is
            // still in the file.
            Until(() => overview.Rooms.Count == 3 && ProjectFile("GB").Contains(rooms[1].Name));
        }

        /// <summary>The rooms overview's Details tab: the rows its list makes for the room's items.</summary>
        private static Func<MvvmCross.DroidX.RecyclerView.MvxRecyclerViewHolder[]> TheDetailsTabsRows()
        {
            // The caller must already have the rooms overview page on screen.
            var page = PageControlTests.Shown<InventoryRoomsOverviewPage>();
            PageControlTests.TapText(page, AppResources.RoomsOverviewDetails);
            // The renderer that the shown page's fragment made for the visible Details view.
            var shown = (Android.Views.ViewGroup)PageControlTests.PageFragments().Last(fragment => fragment.Page == page).View;
            // Several details renderers can be children. Single with IsVisible picks the one for
            // the tab just tapped, and fails if there are none or several.
            var details = Enumerable.Range(0, shown.ChildCount).Select(shown.GetChildAt).OfType<RoomsOverviewDetailsRenderer>().Single(renderer => renderer.Element.IsVisible);
            var rows = (AndroidX.RecyclerView.Widget.RecyclerView)details.Control.GetChildAt(0);
            // A function is returned, so each call reads the holders anew as the list rebinds.
            // FindViewHolderForAdapterPosition gives null for positions not laid out, so the array
            // can hold nulls.
            return () => Enumerable.Range(0, rows.GetAdapter().ItemCount)
                .Select(i => (MvvmCross.DroidX.RecyclerView.MvxRecyclerViewHolder)rows.FindViewHolderForAdapterPosition(i)).ToArray();
        }

        [Fact]
        public void APhotoFromTheCameraAndOneFromTheGalleryAreAddedToARoomAndOneIsDeleted()
        {
            // The overview of a single kitchen, whose photos view model receives the added
            // pictures.
            var photos = TheRoomsOverviewOfANewFlat().PhotosViewModel;
            var page = PageControlTests.Shown<InventoryRoomsOverviewPage>();
            // Tapping the Photos tab shows the pictures view, and its add buttons are looked up
            // below.
            PageControlTests.TapText(page, AppResources.RoomsOverviewPhotos);
            foreach (var (file, format, source) in new[] { ("camera.jpg", SkiaSharp.SKEncodedImageFormat.Jpeg, AppResources.ProjectPicturesTakePhoto), ("gallery.png", SkiaSharp.SKEncodedImageFormat.Png, AppResources.ProjectPicturesLoadDevice) })
            {
                // NextPhotoPath is set under the app folder, and a real image is written there
                // before each pick. Each pass is one source: the camera as JPEG, then the gallery
                // as PNG.
                Xamarin.Essentials.MediaPicker.NextPhotoPath = Path.Combine(_appFolder, file);
                // An 800 × 600 blank bitmap is encoded at quality 90, so the file holds a valid
                // image of the given format.
                using (var bitmap = new SkiaSharp.SKBitmap(800, 600))
                using (var stream = File.Create(Xamarin.Essentials.MediaPicker.NextPhotoPath))
                    bitmap.Encode(stream, format, 90);
                var count = photos.InventoryPicturesList.Count;
                // The add button of the pictures view's empty state, then the one beside its list.
                var add = PageControlTests.Find<Xamarin.Forms.View>(page, view => RenroFen.Forms.Helpers.TapHelper.GetCommand(view) == photos.AddPictureCommand && ((Xamarin.Forms.View)view.Parent).IsVisible);
                RenroFen.Forms.Helpers.TapHelper.GetCommand(add).Execute(null);
                PageControlTests.TapText(PageControlTests.Shown<InventoryAddPicturePage>(), source);
                // Each pass adds exactly one picture.
                Until(() => photos.InventoryPicturesList.Count == count + 1);
            }
            var list = (Xamarin.Forms.CollectionView)PageControlTests.Find<RenroFen.Forms.CustomControls.InventoryPicturesView>(page, view => view.IsVisible).FindByName("collectionView");
            // Both pictures' image files exist on disk.
            Assert.Equal(2, list.ItemsSource.Cast<InventoryPictureItemViewModel>().Count(picture => File.Exists(picture.ImagePath)));

            // The template here is used directly, with no selector. The row only serves to reach
            // its long-tap effect.
            var row = (Xamarin.Forms.View)list.ItemTemplate.CreateContent();
            row.BindingContext = photos.InventoryPicturesList[0];
            // A long tap on the first picture selects it and shows the selection header.
            RenroFen.Forms.Effects.LongTapEffect.GetLongTapCommand(row).Execute(RenroFen.Forms.Effects.LongTapEffect.GetLongTapCommandParameter(row));
            // The delete asks for confirmation, so true is queued before it.
            DialogDriver.Answers.Enqueue(true);
            PageControlTests.Find<RenroFen.Forms.CustomControls.PictureSelectionModeHeaderView>(page, header => header.IsVisible).DeleteCommand.Execute(null);
            // The list shows one picture after the delete.
            Until(() => list.ItemsSource.Cast<object>().Count() == 1);

            // A selection closed by the header's back arrow is not brought back when the tab is shown again.
            row.BindingContext = photos.InventoryPicturesList[0];
            RenroFen.Forms.Effects.LongTapEffect.GetLongTapCommand(row).Execute(RenroFen.Forms.Effects.LongTapEffect.GetLongTapCommandParameter(row));
            PageControlTests.Find<RenroFen.Forms.CustomControls.PictureSelectionModeHeaderView>(page, header => header.IsVisible).BackCommand.Execute(null);
            // The current list object is kept, so the wait below can tell when the tab has given a
            // new one.
            var shown = photos.InventoryPicturesList;
            PageControlTests.TapText(page, AppResources.RoomsOverviewPhotos);
            // The wait ends when the Photos tab, tapped again, replaces the list.
            Until(() => photos.InventoryPicturesList != shown);
            // Single also checks that only one picture remains. It must not be selected again.
            Assert.False(((InventoryPictureItemViewModel)photos.InventoryPicturesList.Single()).IsSelected);
        }

        /// <summary>A new project's wiring accessories wizard (the GB sample's), ended with the rooms given (one Kitchen unless told): its rooms overview.</summary>
        private InventoryRoomsOverviewViewModel TheRoomsOverviewOfANewFlat(int kitchens = 1, int livingRooms = 0, int bedrooms = 0)
        {
            // A new GB project named "House", whose home opens the wiring accessories inventory.
            var project = AProjectIn(null);
            // The inventory command is set later than the boards command AProjectIn waits for.
            Until(() => project.GoToInventoryCommand != null);
            project.GoToInventoryCommand.Execute(null);
            var comfort = (InventoryComfortLevelViewModel)Top<InventoryComfortLevelView>().ViewModel;
            Until(() => comfort.ComfortLevels?.Any() == true);
            // The first comfort level starts the wizard.
            comfort.SelectComfortLevelCommand.Execute(comfort.ComfortLevels[0]);
            var wizard = (WizardViewModel)Top<WizardView>().ViewModel;
            wizard.GoNextCommand.Execute(null);
            // The room items appear after the first step.
            Until(() => wizard.Items.OfType<RoomItemViewModel>().Any());
            var rooms = wizard.Items.OfType<RoomItemViewModel>().ToArray();
            (rooms[0].Quantity, rooms[1].Quantity, rooms[2].Quantity) = (kitchens, livingRooms, bedrooms);
            wizard.GoNextCommand.Execute(null);
            wizard.GoNextCommand.Execute(null);
            // The last step is only reachable once CanTerminate becomes true. Terminating then
            // opens the rooms overview.
            Until(() => wizard.CanTerminate);
            wizard.TerminateCommand.Execute(null);
            return (InventoryRoomsOverviewViewModel)Top<InventoryRoomsOverviewView>().ViewModel;
        }

        /// <summary>The first screens, then the Dutch data (a market whose manual boards are railed boards) and a new project.</summary>
        private ProjectHomeViewModel ADutchProject() => AProjectIn("Nederland");

        /// <summary>The first screens, then the data of the country picked (none: the first start's, GB) and a new project.</summary>
        private ProjectHomeViewModel AProjectIn(string country)
        {
            // Every project helper starts from the first screens, so it needs a fresh app folder.
            PassTheFirstScreens();
            if (country != null)
            {
                // A country other than the first start's is changed from the account screen.
                Tab<HomeTabViewModel>(TabType.Home).GoToMyAccountCommand.Execute(null);
                ((MyAccountViewModel)Top<MyAccountView>().ViewModel).GoToCountryCommand.Execute(null);
                // The change asks for confirmation before the pick, and true accepts it.
                DialogDriver.Answers.Enqueue(true);
                Pick(country);
                // A new country brings back the initialization screen, where its data is
                // downloaded.
                var download = Top<InitializationView>();
                // The test waits for the download step before tapping the same sign-in button that
                // starts it.
                Until(() => download.ViewModel.InitializationStep == InitializationStep.DownloadDataPackageAndCatalog);
                Tap(download, Resource.Id.sign_in_btn);
            }
            Tab<HomeTabViewModel>(TabType.Home).CreateNewProjectCommand.Execute(null);
            var create = (CreateNewProjectViewModel)Top<CreateNewProjectView>().ViewModel;
            // Every project made here is named "House", which the edition test waits for.
            create.ProjectName = "House";
            create.ValidateNewProjectCommand.Execute(null);
            var main = Top<MainView>();
            // The as cast gives null while the Projects tab still shows another view model. The
            // wait ends on the project home once its boards command is set.
            Until(() => (main.GetViewModel(TabType.Projects) as ProjectHomeViewModel)?.GoToBoardsSummaryCommand != null);
            return (ProjectHomeViewModel)main.GetViewModel(TabType.Projects);
        }

        /// <summary>A manual board of the project, given the first product of the products guide's first group.</summary>
        private static DistributionBoardMainViewModel AManualBoardWithTheGuidesFirstProduct(ProjectHomeViewModel project)
        {
            // With the GB data, manual mode leads to the consumer unit questions first, as the GB
            // board test shows. This helper is used with the Dutch and Polish data.
            project.GoToBoardsSummaryCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).ManualCommand.Execute(null);
            var board = (DistributionBoardMainViewModel)Top<DistributionBoardMainView>().ViewModel;
            board.GoToProductGuideCommand.Execute(null);
            var guide = (ProductsGuideViewModel)Top<ProductsGuideView>().ViewModel;
            // The first group is selected before its first item, as a tap on the group and then on
            // the item would.
            guide.SelectGroupCommand.Execute(guide.ProductGuideGroupsAndItems[0]);
            guide.SelectItemCommand.Execute(((ProductGuideGroupViewModel)guide.ProductGuideGroupsAndItems[0])[0]);
            // Choosing an item returns to the board, and the product is then added to it.
            Top<DistributionBoardMainView>();
            return board;
        }

        [Fact]
        public void TheLocationOfABoardsProductIsEditedFromItsPropertiesAfterATooLongName()
        {
            // A Dutch board with the guide's first product.
            var board = AManualBoardWithTheGuidesFirstProduct(ADutchProject());
            Until(() => board.Rails[0].RailProductsGroups.Any(group => group.Product != null));
            // The first rail group with a product is the one whose location is edited.
            var product = board.Rails[0].RailProductsGroups.First(group => group.Product != null);
            board.OnProductSelectedCommand.Execute(product);
            // The properties view shows the product asynchronously, so the test waits for it.
            Until(() => board.ProductPropertiesViewModel.CurrentRailProductGroupModel == product);
            board.ProductPropertiesViewModel.ChangeLocationCommand.Execute(null);
            var edit = (EditLocationViewModel)Top<EditLocationView>().ViewModel;

            // A 51-character location is refused.
            edit.SelectedLocation = new string('x', 51);
            edit.ValidateCommand.Execute(null);
            Assert.False(edit.IsLocationValid);
            // The typed text is cleared before two entries are picked from the list.
            edit.SelectedLocation = "";
            edit.LocationSelectedCommand.Execute(edit.LocationList[0]);
            edit.LocationSelectedCommand.Execute(edit.LocationList[1]);
            edit.ValidateCommand.Execute(null);

            Top<DistributionBoardMainView>();
            // The first two list entries are joined by a space into the product's location.
            Until(() => board.ProductPropertiesViewModel.Location == "Keuken Woonkamer");
            // The saved NL project holds the same location text, as serialised in JSON.
            Until(() => File.ReadAllText(Directory.GetFiles(Path.Combine(_appFolder, "Documents", "NL", "projects"), "project.json", SearchOption.AllDirectories).Single()).Contains("\"Location\":\"Keuken Woonkamer\""));
        }

        [Fact]
        public void TheBoardsTreeListsItsNodesAndATapSelectsOne()
        {
            // A Polish manual board with the guide's first product.
            var board = AManualBoardWithTheGuidesFirstProduct(AProjectIn("Polsk"));
            // Two rail groups have a product reference: the board's main switch and the guide's
            // product.
            Until(() => board.Rails[0].RailProductsGroups.Count(group => group.Product?.Reference != null) == 2);
            // The addition ends by showing the new product's properties: its node is in the tree by then.
            Until(() => board.IsProductPropertiesVisible);
            board.SelectTreeTabCommand.Execute(null);

            // The main switch under the power supply, the product from the guide under the distribution.
            var page = PageControlTests.Shown<RenroFen.Forms.Pages.Projects.DistributionBoard.DistributionBoardMainPage>();
            // The tree view is the first ElectricalTreeView on the page, and its CollectionView
            // holds the nodes.
            var tree = (Xamarin.Forms.CollectionView)PageControlTests.Find<RenroFen.Forms.CustomControls.ElectricalTreeView>(page, view => true).FindByName("collectionView");
            Until(() => (tree.ItemsSource as System.Collections.IEnumerable)?.OfType<TreeNodeModel>().Count() == 2);
            // The last node is the guide's product. Its row is built from the tree's own template
            // and tapped.
            var node = board.ElectricalTreeViewModel.Items.OfType<TreeNodeModel>().Last();
            TapRow(tree, node);
            // The tap makes the node the tree's selected item and marks the node as selected.
            Assert.Same(node, board.ElectricalTreeViewModel.SelectedItem);
            Assert.True(node.IsSelected);
        }

        [Fact]
        public void TheSolutionPickedInTheVisionConfiguratorBecomesTheNewBoard()
        {
            // In the Dutch data, the board is made by the configurator instead of by hand.
            ADutchProject().GoToBoardsSummaryCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).VisionConfiguratorCommand.Execute(null);
            var vision = (VisionConfiguratorViewModel)Top<VisionConfiguratorView>().ViewModel;
            // The configurator's first step is the enclosure type, with two types in the sample.
            var types = (VisionEnclosureTypeViewModel)vision.CurrentStep;
            Until(() => types.EnclosureList?.Count == 2);
            types.SelectEnclosureCommand.Execute(types.EnclosureList[0]);
            // The solutions step shows two solutions once it loads.
            vision.SolutionsCommand.Execute(null);
            var solutions = (VisionSolutionsViewModel)vision.CurrentStep;
            Until(() => solutions.SolutionList?.Count == 2);
            solutions.SelectSolutionCommand.Execute(solutions.SolutionList[1]);
            // Picking a solution moves to that solution's own step, from which it is chosen.
            Until(() => vision.CurrentStep is VisionSolutionViewModel);
            vision.SelectSolutionCommand.Execute(null);

            // The second solution of the sample is a two-row cabinet.
            var board = (DistributionBoardMainViewModel)Top<DistributionBoardMainView>().ViewModel;
            // The board has two rails, as the solution's cabinet has.
            Until(() => board.Rails?.Count == 2);
            // The saved NL project holds product 41, the solution chosen.
            Until(() => File.ReadAllText(Directory.GetFiles(Path.Combine(_appFolder, "Documents", "NL", "projects"), "project.json", SearchOption.AllDirectories).Single()).Contains("\"IdProduct\":41"));
        }

        /// <summary>
        /// Single fails unless exactly one project.json exists under the region's projects, at any
        /// depth. Every test that calls this creates a single project.
        /// </summary>
        private string ProjectFile(string region) => File.ReadAllText(Directory.GetFiles(Path.Combine(_appFolder, "Documents", region, "projects"), "project.json", SearchOption.AllDirectories).Single());

        [Fact]
        public void TheManualModeOfAGbBoardGoesThroughTheConsumerUnitQuestionsToTheBoardWithTheUnitsDevicesOnItsRail()
        {
            // The GB project's manual board mode goes through the consumer unit questions.
            AProjectIn(null).GoToBoardsSummaryCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).ManualCommand.Execute(null);
            var unit = (ConsumerUnitViewModel)Top<ConsumerUnitView>().ViewModel;
            Until(() => unit.CurrentStep is ConsumerUnitPage1ViewModel);
            // The first page's defaults are kept, and Next moves to the second.
            unit.NextCommand.Execute(null);
            Until(() => unit.CurrentStep is ConsumerUnitPage2ViewModel);
            // The sample's two units are both 250 high: the height slider, once drawn, holds 250 and both stay.
            var height = ((ConsumerUnitPage2ViewModel)unit.CurrentStep).HeightData;
            var slider = PageControlTests.Find<RenroFen.Forms.CustomControls.GenericSliderView>(PageControlTests.Shown<ConsumerUnitPage>(), view => view.Data == height);
            // The slider is laid out at 328 × 60 and its canvas at the slider's bounds, as drawing
            // on screen would do. Only then is the height checked to still hold 250.
            slider.Layout(new Xamarin.Forms.Rectangle(0, 0, 328, 60));
            PageControlTests.Find<SkiaSharp.Views.Forms.SKCanvasView>(slider, canvas => true).Layout(slider.Bounds);
            // The value and the label are compared as one tuple, so a failure shows both.
            Assert.Equal((250, string.Format(AppResources.ConsumerUnitSolutionsPlural, 2)), (height.SelectedValue, unit.SolutionsLabel));
            // The chosen solution becomes the board.
            unit.SelectSolutionCommand.Execute(null);

            // The sample's first unit, CU110: its main switch leftmost, its RCCB rightmost, then 4 free modules.
            var board = (DistributionBoardMainViewModel)Top<DistributionBoardMainView>().ViewModel;
            // The saved GB project holds product 31, the first unit.
            Until(() => ProjectFile("GB").Contains("\"IdProduct\":31"));
            // RailReferences gives the unit's devices in rail order, with no empty modules.
            Until(() => RailReferences(board) == "SB240 MB132 MB120 MB116 MB116 CD240");

            // An MCB of the guide's circuit breakers goes right of the RCCB, at the rail's end.
            board.GoToProductGuideCommand.Execute(null);
            var guide = (ProductsGuideViewModel)Top<ProductsGuideView>().ViewModel;
            // The guide's first group holds the circuit breakers, and its first item is added.
            var breakers = guide.ProductGuideGroupsAndItems[0];
            guide.SelectGroupCommand.Execute(breakers);
            guide.SelectItemCommand.Execute(breakers[0]);
            Top<DistributionBoardMainView>();
            // The new breaker goes at the rail's end, after the RCCB.
            Until(() => RailReferences(board) == "SB240 MB132 MB120 MB116 MB116 CD240 MB116");
            // The new breaker's saved position is 192.5.
            Until(() => ProjectFile("GB").Contains("\"RailPosition\":192.5"));
            // No alert was recorded during the addition, so it went without an error message.
            Assert.DoesNotContain(DialogDriver.Records, dialog => dialog.Kind == DialogKind.Alert);

            // A long tap on the unit's breaker left of its RCCB, then Move right: the breaker is
            // past the RCCB, at its end, and the saved positions are those of the rail.
            var rail = board.Rails[0].RailProductsGroups;
            var rccb = rail.Single(group => group.Reference == "CD240");
            // The breaker is the group just before the RCCB.
            var breaker = rail[rail.IndexOf(rccb) - 1];
            // A long tap on the breaker opens the move screen for that breaker.
            board.ItemLongTapCommand.Execute(breaker);
            var move = (MoveProductViewModel)Top<MoveProductView>().ViewModel;
            // The move right command can only be run once the move screen is ready.
            Until(() => move.MoveRightCommand.CanExecute(null));
            move.MoveRightCommand.Execute(null);
            // One move right puts the breaker just after the RCCB.
            Until(() => rail.IndexOf(breaker) == rail.IndexOf(rccb) + 1);
            // The breaker's position is the RCCB's position plus its width.
            Assert.Equal(rccb.RailPosition + rccb.Width, breaker.RailPosition);
            // The positions are formatted "0.##", so 192.5 gives "192.5" and 200 gives "200". The
            // saved values are formatted the same way.
            var positions = string.Join(" ", rail.Select(group => group.RailPosition.ToString("0.##")));
            // The file is read again while the app may be writing it.
            string SavedPositions()
            {
                // The JSONPath takes the first rail product's position from every group of every
                // rail, in file order. Each value is formatted as above.
                try { return string.Join(" ", Newtonsoft.Json.Linq.JObject.Parse(ProjectFile("GB")).SelectTokens("$..RailProductsGroups[*].RailProducts[0].RailPosition").Select(position => ((decimal)position).ToString("0.##"))); }
                catch (Newtonsoft.Json.JsonReaderException) { return null; }
            }
            // A partly written file fails to parse and gives null, which doesn't match, so Until
            // reads the file again until the saved positions equal those on the rail.
            Until(() => SavedPositions() == positions);
            // The move screen is closed and the board comes back on top.
            move.CloseCommand.Execute(null);
            Top<DistributionBoardMainView>();
        }

        /// <summary>The references of the board's products, rail by rail.</summary>
        private static string RailReferences(DistributionBoardMainViewModel board) => board.Rails == null ? null
            : string.Join(" | ", board.Rails.Select(rail => string.Join(" ", rail.RailProductsGroups.Where(group => group.Product?.Reference != null).Select(group => group.Reference))));

        [Fact]
        public void ThreePhaseAndAFlatTappedInThePolishBoardWizardReachTheBoardWhoseRcdComputingGivesAFourPoleRccb()
        {
            // The Polish data, whose board wizard asks for the network and the building.
            AProjectIn("Polsk").GoToBoardsSummaryCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).BoardWizardCommand.Execute(null);
            var wizard = (WizardViewModel)Top<WizardView>().ViewModel;
            var list = (Xamarin.Forms.CollectionView)PageControlTests.Shown<WizardPage>().FindByName("collectionView");
            // The first step shows the two network types.
            Until(() => wizard.Items?.OfType<NetworkTypeItemViewModel>().Count() == 2);
            // The wizard's rows are tapped through their own templates, as taps on the list would.
            TapRow(list, wizard.Items.OfType<NetworkTypeItemViewModel>().Single(item => item.NetworkType == NetworkType.ThreePhaseWithNeutral));
            TapRow(list, wizard.Items.OfType<GenericKeyValueCommandItemViewModel>().Single(item => item.KeyLabel == AppResources.BoardWizardConnections));
            // "10" picks the first connection whose label starts with 10.
            Pick("10");
            // The wizard comes back on top before the next step.
            Top<WizardView>();
            wizard.GoNextCommand.Execute(null);
            // The building step shows construction site types.
            Until(() => wizard.Items.OfType<ConstructionSiteTypeItemViewModel>().Any());
            TapRow(list, wizard.Items.OfType<ConstructionSiteTypeItemViewModel>().Single(item => item.ConstructionSiteType == ConstructionSiteType.Flat));
            wizard.TerminateCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).RcdComputingCommand.Execute(null);
            var computing = (ApplianceComputationViewModel)Top<ApplianceComputationView>().ViewModel;
            Until(() => computing.GroupedAppliances?.Any() == true);
            // The first appliance's quantity is 2.
            computing.GroupedAppliances.SelectMany(group => group).OfType<ApplianceComputingItemViewModel>().First().Quantity = 2;
            computing.ValidateCommand.Execute(null);

            // The sample's three-phase power source is the second, its 10 mm² cable of five wires the
            // fourth; the flat is the building's. The sample's only surge protection device is
            // single-phase, so the wizard adds none.
            var board = (DistributionBoardMainViewModel)Top<DistributionBoardMainView>().ViewModel;
            // The saved PL project holds the power source, cable and building type. Each is
            // checked by its JSON id.
            Until(() => ProjectFile("PL").Contains("\"IdPowerSource\":2") && ProjectFile("PL").Contains("\"IdCable\":4") && ProjectFile("PL").Contains("\"ConstructionSiteType\":2"));
            // The board has three rails: main switch, RCCB and breakers.
            Until(() => RailReferences(board) == "SB463 | CE440 | MB116 MB116 MB120");
        }

        [Fact]
        public void AThreePhaseNetworkRefusedForWantOfRoomOnTheRailLeavesTheBoardItsSinglePhaseCable()
        {
            // A Polish board whose rail holds its main switch, SB263, and the guide's SB240.
            var board = AManualBoardWithTheGuidesFirstProduct(AProjectIn("Polsk"));
            // Four copies more of the guide's 2-module switch, then the board's own main switch deleted: 2 of 12 modules stay free.
            for (var added = " SB240 SB240"; added.Length <= 30; added += " SB240")
            {
                // The duplicate command can only be run once the board is ready, so each round
                // waits for it first.
                Until(() => board.DuplicateProductCommand.CanExecute(null));
                board.DuplicateProductCommand.Execute(null);
                // Each round waits for its duplicate to be on the rail before the next.
                Until(() => RailReferences(board) == "SB263" + added);
            }
            // The board's own main switch is selected, so its properties can delete it.
            var main = board.Rails[0].RailProductsGroups.First(group => group.Reference == "SB263");
            Until(() => board.OnProductSelectedCommand.CanExecute(main));
            board.OnProductSelectedCommand.Execute(main);
            Until(() => board.ProductPropertiesViewModel.CurrentRailProductGroupModel == main);
            // The delete asks for confirmation, and true accepts it.
            DialogDriver.Answers.Enqueue(true);
            board.ProductPropertiesViewModel.DeleteProductCommand.Execute(null);
            // Only the five SB240 stay on the rail.
            Until(() => RailReferences(board) == "SB240 SB240 SB240 SB240 SB240");
            // A catalogue whose default device option is the breaker: the board's device follows a new network type.
            foreach (var option in Mvx.IoCProvider.Resolve<IMainIncomingDeviceOptionRepository>().GetAllAsync().Result)
                option.IsDefault = option.Name == "Breaker";
            board.SelectTreeTabCommand.Execute(null);
            // The tree's power source command is set later than the tree tab.
            Until(() => board.ElectricalTreeViewModel?.GoToPowerSourceScreenCommand != null);
            board.ElectricalTreeViewModel.GoToPowerSourceScreenCommand.Execute(null);
            var power = (PowerSourceViewModel)Top<PowerSourceView>().ViewModel;

            // Three phases need the 4-module main switch; the new rail it asks for is declined.
            power.ChangePowerSystemCommand.Execute(null);
            // Three phases ask for a new rail, and the message is recorded by DialogDriver.
            Pick(AppResources.GlobalThreePhaseWithNeutral);
            Until(() => DialogDriver.Records.Any(dialog => dialog.Message == AppResources.DistributionBoardScreenMessageForNewRail));
            // Back from the picker leaves the power source screen on top.
            Top<ListPickerView>().OnBackPressed();
            Top<PowerSourceView>();
            power.ChangeConnectionsCommand.Execute(null);
            // SingleOrDefault gives null when no cable is selected. The label is kept to compare
            // after the screens are closed.
            var cable = ((ListPickerViewModel)Top<ListPickerView>().ViewModel).AvailableValues.SingleOrDefault(value => value.IsSelected)?.Label;
            Top<ListPickerView>().OnBackPressed();
            Top<PowerSourceView>().OnBackPressed();
            Top<DistributionBoardMainView>();
            // The cable stays the single-phase one.
            Assert.Equal("16 mm²", cable);
        }

        [Fact]
        public void AGermanMeterBoardIsMadeFromItsConfiguratorProjectCodeAfterAWrongCode()
        {
            // The German data asks which board is made, and the meter board is picked.
            AProjectIn("Deutschland").GoToBoardsSummaryCommand.Execute(null);
            ((GermanBoardSelectionViewModel)Top<GermanBoardSelectionView>().ViewModel).GoToMeterBoardCommand.Execute(null);
            var create = (MeterBoardCreateViewModel)Top<MeterBoardCreateView>().ViewModel;
            // "abc" is refused as a project code.
            create.ProjectCode = "abc";
            create.SearchZPlanProjectCommand.Execute(null);
            // The refusal is checked right after Execute, which means it comes before the command
            // returns.
            Assert.False(create.IsProjectCodeValid);
            create.ProjectCode = "ABCD23XY9Z";
            // A valid code fetches its project and makes the board.
            create.SearchZPlanProjectCommand.Execute(null);

            var summary = (BoardsSummaryViewModel)Top<BoardsSummaryView>().ViewModel;
            // SingleOrDefault waits until the summary has exactly one board and it is a meter
            // board.
            Until(() => summary.Boards.SingleOrDefault() is MeterBoardItemViewModel);
            // The saved DE project holds product 53.
            Until(() => ProjectFile("DE").Contains("\"IdProduct\":53"));
        }

        [Fact]
        public void AGermanBoardsComplianceReportAsksForASecondResidualCurrentDeviceUntilItHasOne()
        {
            // The German board path goes through the board selection, then the creation mode.
            AProjectIn("Deutschland").GoToBoardsSummaryCommand.Execute(null);
            ((GermanBoardSelectionViewModel)Top<GermanBoardSelectionView>().ViewModel).GoToBoardsSummaryCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).ManualCommand.Execute(null);
            // Each call adds the first item of the guide's second group and waits until the board
            // has count CD240 devices. It then goes back and returns the compliance report's
            // recommended message for the single board.
            string ReportWithAnotherRcd(int count)
            {
                var board = (DistributionBoardMainViewModel)Top<DistributionBoardMainView>().ViewModel;
                board.GoToProductGuideCommand.Execute(null);
                var guide = (ProductsGuideViewModel)Top<ProductsGuideView>().ViewModel;
                // The cast fails unless the guide's second entry is a group.
                var rcds = (ProductGuideGroupViewModel)guide.ProductGuideGroupsAndItems[1];
                guide.SelectGroupCommand.Execute(rcds);
                guide.SelectItemCommand.Execute(rcds[0]);
                Top<DistributionBoardMainView>();
                Until(() => board.Rails.SelectMany(rail => rail.RailProductsGroups).Count(group => group.Reference == "CD240") == count);
                // Back from the board leaves the summary on top, and its report is opened for the
                // single board.
                Top<DistributionBoardMainView>().OnBackPressed();
                var summary = (BoardsSummaryViewModel)Top<BoardsSummaryView>().ViewModel;
                summary.GoToComplianceReportCommand.Execute(summary.Boards.Single());
                var report = Top<ComplianceReportingView>();
                // The message is turned into text so a line can be searched in it.
                var recommended = ((ComplianceReportingViewModel)report.ViewModel).ComplianceReportingRecommandedMessage.ToString();
                // Back from the report leaves the summary on top for the next call.
                report.OnBackPressed();
                return recommended;
            }
            // The expected line is the report's resource formatted with 2 and the standard's name,
            // as the report formats it.
            var rcdLine = string.Format(AppResources.ComplianceReportScreenUnprotectedCircuit, 2, "VDE");

            // With one CD240, the report asks for a second.
            Assert.Contains(rcdLine, ReportWithAnotherRcd(1));
            var boards = (BoardsSummaryViewModel)Top<BoardsSummaryView>().ViewModel;
            // The board is opened again, so the second call adds a second CD240 to the same board.
            boards.ViewAndEditBoardCommand.Execute(boards.Boards.Single());
            // With two CD240, the line is gone.
            Assert.DoesNotContain(rcdLine, ReportWithAnotherRcd(2));
            Top<BoardsSummaryView>();
        }

        [Fact]
        public void ABoardIsNotRenamedToTheNameOfTheProjectsOtherBoard()
        {
            // Two manual Dutch boards are made, each left straight after creation.
            ADutchProject().GoToBoardsSummaryCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).ManualCommand.Execute(null);
            Top<DistributionBoardMainView>().OnBackPressed();
            var summary = (BoardsSummaryViewModel)Top<BoardsSummaryView>().ViewModel;
            summary.AddBoardCommand.Execute(null);
            ((BoardCreationModeViewModel)Top<BoardCreationModeView>().ViewModel).ManualCommand.Execute(null);
            Top<DistributionBoardMainView>().OnBackPressed();
            // The test waits until the summary has the two boards.
            Until(() => ((BoardsSummaryViewModel)Top<BoardsSummaryView>().ViewModel).Boards.Count == 2);
            summary = (BoardsSummaryViewModel)Top<BoardsSummaryView>().ViewModel;
            var boards = summary.Boards;

            // The three-dot menu of the second board, then rename.
            summary.ThreeDotsMenuCommand.Execute(boards[1]);
            summary.RenameBoardCommand.Execute(null);
            // The rename dialog is the last one shown.
            var dialog = ActivityThread.Dialogs.Last();
            // The second board is given the first one's name, and OK is tapped.
            dialog.ContentView.FindViewById<Android.Widget.EditText>(Resource.Id.popupInput_Et_Input).Text = boards[0].Name;
            dialog.ContentView.FindViewById<Android.Widget.Button>(Resource.Id.popupInput_Bt_Ok).PerformClick();

            // The subtitle shows the existing-name message.
            Until(() => dialog.ContentView.FindViewById<Android.Widget.TextView>(Resource.Id.popupInput_Tv_SubTitle).Text == AppResources.DistributionBoardRenameDontUseExistingName);
            // The dialog stays open.
            Assert.True(dialog.IsShowing);
            // The names still differ.
            Assert.NotEqual(boards[0].Name, boards[1].Name);
        }

        [Fact]
        public void AProductsDataSheetIsDownloadedByATapOnItsRowAndOpenedByTheNext()
        {
            // The catalogue is browsed on the GB data.
            PassTheFirstScreens();
            var catalog = Tab<CatalogTabViewModel>(TabType.Catalog);
            Until(() => catalog.Categories?.Any() == true);
            // The first category, then its first category, leads to the products of the breakers.
            catalog.GoToCategoryPageCommand.Execute(catalog.Categories[0]);
            var distribution = PageControlTests.Shown<CategoryPage>().ViewModel;
            Until(() => distribution.Categories?.Any() == true);
            distribution.GoToCategoryPageCommand.Execute(distribution.Categories[0]);
            var breakers = PageControlTests.Shown<ProductsPage>().ViewModel;
            Until(() => breakers.Products?.Any() == true);
            // The product page is opened by MB116's id.
            breakers.GoToProductPageCommand.Execute(breakers.Products.Single(product => product.Reference == "MB116").Id);
            // The documents are opened from the product page's text.
            PageControlTests.TapText(PageControlTests.Shown<ValvovanProductPage>(), AppResources.ValvovanProductScreenDocuments);
            var documents = PageControlTests.Shown<ProductDocumentsPage>();
            // The product has two documents.
            Until(() => documents.ViewModel.DocumentsList.Count == 2);
            Assert.Equal(new[] { "Data sheet", "Instructions" }, documents.ViewModel.DocumentsList.Select(document => document.Name));
            var sheet = documents.ViewModel.DocumentsList[0];
            // The row is built from the list's template for the data sheet.
            var row = Row(PageControlTests.Find<Xamarin.Forms.CollectionView>(documents, list => true), sheet);

            // A tap on the status label downloads the document to Downloads/GB, as the file checks
            // below.
            PageControlTests.TapText(row, sheet.StatusLabel);
            Until(() => sheet.DownloadStatus == DownloadStatus.Downloaded && File.Exists(Path.Combine(_appFolder, "Documents", "Downloads", "GB", "mb1xx-datasheet.pdf")));
            // A tap on the name opens the downloaded document.
            PageControlTests.TapText(row, "Data sheet");

            var viewer = (PdfViewerViewModel)Top<PdfViewerView>().ViewModel;
            // The viewer shows the data sheet's title once its file path is set.
            Until(() => viewer.Title == "Data sheet" && viewer.PdfFilePath != null);
        }

        /// <summary>The catalogue tab's search for a reference, validated: the page of the product found.</summary>
        private static ValvovanProductPage Searched(string reference)
        {
            // The search is validated, and the page shown is the product found.
            Search(reference);
            return PageControlTests.Shown<ValvovanProductPage>();
        }

        /// <summary>The catalogue tab's search for a text, validated once it has results.</summary>
        private static void Search(string text)
        {
            var catalog = Tab<CatalogTabViewModel>(TabType.Catalog);
            // The search command is set later than the tab.
            Until(() => catalog.GoToSearchProductPageCommand != null);
            // The option repository's IsFtsPopulated must be true before the search is opened.
            Until(() => Mvx.IoCProvider.Resolve<IOptionRepository>().IsFtsPopulated);
            catalog.GoToSearchProductPageCommand.Execute(null);
            // The search page's view model gets the text.
            var search = PageControlTests.Shown<ProductSearchPage>().ViewModel;
            search.SearchText = text;
            // The results fill later, and they are validated only once there are some.
            Until(() => search.SearchResults?.Any() == true);
            search.ValidateSearchCommand.Execute(null);
        }

        [Fact]
        public void AnObsoleteProductFoundBySearchSaysSoAndOpensItsReplacementFromItsAccessories()
        {
            // The GB data. MB016 is obsolete.
            PassTheFirstScreens();
            var obsolete = Searched("MB016");
            // The obsolete product has one accessory.
            Until(() => obsolete.ViewModel.Accessories?.Count == 1);
            // The obsolete label is visible.
            Assert.NotNull(PageControlTests.Find<Xamarin.Forms.Label>(obsolete, label => label.Text == AppResources.ValvovanProductObsolete3R && label.IsVisible));
            // The accessories list is the CollectionView whose source is the accessories.
            var accessories = PageControlTests.Find<Xamarin.Forms.CollectionView>(obsolete, list => list.ItemsSource == obsolete.ViewModel.Accessories);
            // A tap on MB116 in the accessory row opens its page.
            PageControlTests.TapText(Row(accessories, obsolete.ViewModel.Accessories[0]), "MB116");
            Until(() => PageControlTests.Shown<ValvovanProductPage>().ViewModel.ProductReference == "MB116");
        }

        [Fact]
        public void ADeepCataloguesSearchWordsListTheirProductsAndAnObsoleteProductShowsItsReplacementWhichOpensAndItsLinkWhichOpens()
        {
            // The Dutch data and a new project, as the catalogue's search runs on it.
            ADutchProject();
            // The deep catalogue's search words list their products.
            Search("zekering");
            // The search with the word opens the products page.
            var found = PageControlTests.Shown<ProductsPage>().ViewModel;
            Until(() => found.Products?.Any(product => product.Reference == "MB116") == true);
            // Back past the products and the search to the catalogue tab.
            Top<MainView>().OnBackPressed();
            Top<MainView>().OnBackPressed();
            // The search for MB016 then opens its page.
            var obsolete = Searched("MB016");
            // The label with the link is found by its formatted text.
            Until(() => PageControlTests.Find<Xamarin.Forms.Label>(obsolete, label => label.FormattedText?.ToString().Contains("productondersteuning") == true) != null);
            var link = PageControlTests.Find<Xamarin.Forms.Label>(obsolete, label => label.FormattedText?.ToString().Contains("productondersteuning") == true);
            // The link's own tap command is run with its parameter.
            RenroFen.Forms.Helpers.TapHelper.GetCommand(link).Execute(RenroFen.Forms.Helpers.TapHelper.GetCommandParameter(link));
            // The link opens on the server's product-support page.
            Assert.Equal(_server.App.Urls.Single() + "/files/pages/product-support.html", ((WebViewViewModel)Top<WebViewView>().ViewModel).Url);
            Top<WebViewView>().OnBackPressed();

            // Back on the product page, a tap on MB116 opens its page.
            PageControlTests.TapText(PageControlTests.Shown<ValvovanProductPage>(), "MB116");
            Until(() => PageControlTests.Shown<ValvovanProductPage>().ViewModel.ProductReference == "MB116");
        }

        [Fact]
        public void TheShoppingListsManuallyAddedProductsCostTheirPricesLessThoseShownOnDemand()
        {
            // The Dutch data and a new project.
            ADutchProject();
            // A priced breaker, then the phased-out one whose price the Dutch market shows on demand,
            // then one that a later catalogue no longer holds.
            foreach (var (reference, id) in new[] { ("MB116", 101), ("MB016", 120), ("MB120", 102) })
            {
                Searched(reference).ViewModel.AddToProjectCommand.Execute(null);
                var projects = (CatalogProjectsListViewModel)Top<CatalogProjectsListView>().ViewModel;
                Until(() => projects.ProjectsList?.Any() == true);
                projects.AddToProjectCommand.Execute(projects.ProjectsList[0]);
                Until(() => ProjectFile("NL").Contains($"\"IdProduct\":{id}"));
                // Two backs take the screens back to the catalogue tab for the next search.
                Top<MainView>().OnBackPressed();
                Top<MainView>().OnBackPressed();
            }
            // A catalogue that still sells the phased-out status (the product is no longer obsolete, and so selected)
            // and no longer holds MB120.
            using (var catalogue = new SQLite.SQLiteConnection(Path.Combine(_appFolder, "Documents", "Valvovan", "NL", "valvovan-data.db")))
            {
                // Every status rule's SearchOnly is set to the same value.
                catalogue.Execute("UPDATE StatusRules SET SearchOnly = ?", "7A");
                // MB120's product, 102, is deleted.
                catalogue.Execute("DELETE FROM Products WHERE Id = ?", 102);
            }
            // The project's shopping list is opened from its home.
            Tab<ProjectHomeViewModel>(TabType.Projects).GoToShoppingListCommand.Execute(null);

            var list = (ProjectShoppingListViewModel)Top<ProjectShoppingListView>().ViewModel;
            // The manually added products' item is shown.
            Until(() => list.Items?.OfType<ProjectShoppingListMainItemViewModel>().Any(item => item.ProductType == ShoppingListProductType.ManuallyAdded) == true);
            var added = list.Items.OfType<ProjectShoppingListMainItemViewModel>().Single(item => item.ProductType == ShoppingListProductType.ManuallyAdded);
            // Two of the three are selected.
            Assert.Equal(2, added.Products.Count(product => product.IsSelected));
            // The selected products cost 12.50.
            Assert.Equal(12.50m, added.SelectedProductsPrice);

            // Its page lists all three: all selected there, back, and the list exported.
            added.SelectedCommand.Execute(added);
            // The item's products page lists all three, the deleted MB120 included.
            var products = (ShoppingListProductsViewModel)Top<ShoppingListProductsView>().ViewModel;
            Until(() => products.Products?.Count == 3);
            // SelectionCommand is run twice before the page is closed.
            products.SelectionCommand.Execute(null);
            products.SelectionCommand.Execute(null);
            products.CloseCommand.Execute(null);
            Top<ProjectShoppingListView>();
            // The list is exported with prices.
            list.ExportCsvWithPricesCommand.Execute(null);
            // The CSV holds MB016.
            Until(() => Directory.GetFiles(_appFolder, "*.csv", SearchOption.AllDirectories).SingleOrDefault() is string csv && File.ReadAllText(csv).Contains("MB016"));
        }

        [Fact]
        public void TappingAGreyedOrderPartnerInTheShoppingListLeavesNoLoadingOnScreen()
        {
            // The GB project's shopping list.
            AProjectIn(null).GoToShoppingListCommand.Execute(null);
            var list = (ProjectShoppingListViewModel)Top<ProjectShoppingListView>().ViewModel;
            Until(() => list.Items != null);
            // Shown minus hidden progress dialogs gives the loading indicators still on screen.
            int Showing() => DialogDriver.Records.Count(dialog => dialog.Kind == DialogKind.ProgressShown) - DialogDriver.Records.Count(dialog => dialog.Kind == DialogKind.ProgressHidden);
            // The list's own loading has ended.
            Until(() => Showing() == 0);

            // A partner without an address, as some markets list them.
            list.GoToExternalPartnerCommand.Execute(new ExternalPartnerItemViewModel { PartnerType = ExternalPartnerType.Ahlsell, IsAvailable = false });
            // No loading stays on screen right after the command.
            Assert.Equal(0, Showing());
        }

        [Fact]
        public void AnApplianceSaidWithAModuleSizeInAMarketWithoutABoardAddsOneOfItsOwnProducts()
        {
            // The GB data. The catalogue is changed before the restart.
            PassTheFirstScreens();
            // Every product's board feature is turned off, so the market has no board.
            using (var catalog = new SQLite.SQLiteConnection(Path.Combine(_appFolder, "Documents", "GB", "ProductCatalog.db")))
                catalog.Execute("UPDATE ClientProduct SET HasDistributionBoardFeature = 0");
            // The restart reads the changed catalogue.
            Start();
            Tap(Top<InitializationLoginCarouselView>(), Resource.Id.sign_skip_btn);
            Top<MainView>();
            AddProduct added = null;
            // The messenger holds the subscription strongly, so it isn't collected during the
            // test. Disposing the token at the end unsubscribes it.
            using var token = Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Subscribe<RenroFen.Messages.DistributionBoardAddProductMessage>(message => added = message.ProductToAdd, MvvmCross.Plugin.Messenger.MvxReference.Strong);
            // The voice control screen is opened through navigation. The task it returns is not
            // awaited, and the test waits for the screen instead.
            _ = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<VoiceControlViewModel, RenroFen.Results.EmptyResult>();
            Top<VoiceControlView>();

            // Lighting's breaker has no 12 module variant: the breaker itself, not the 12 module enclosure.
            Until(() => Android.Speech.SpeechRecognizer.Speak("lighting 12"));
            // The message carries the product to add.
            Until(() => added != null);
            // Product 12 is the breaker itself.
            Assert.Equal(12, added.ProductId);
        }

        [Fact]
        public void TheHelpTabsProductSupportLinkOpensInTheWebView()
        {
            // The first screens, then the Help tab.
            PassTheFirstScreens();
            // The products command opens the support page.
            Tab<HelpTabViewModel>(TabType.Help).GoToProductsCommand.Execute(null);

            // The web view shows the server's product-support page.
            Assert.Equal(_server.App.Urls.Single() + "/files/pages/product-support.html", ((WebViewViewModel)Top<WebViewView>().ViewModel).Url);
        }
    }
}
