/*
 * Hosts a bottom navigation bar over five tab containers (TabFragment), each holding its own stack
 * of Xamarin.Forms pages turned into support fragments. OnCreate finds the containers, hides them
 * all, pushes each tab's root page and then binds TabTypes, which builds the menu, and
 * InitialSelectedTabType, which selects an item. The selected menu item id, cast to TabType,
 * decides which container ShowInTab, CloseInTab and OnBackPressed act on. Calls that arrive while
 * the activity is paused are stored and replayed in OnResume. CurrentViewModel follows the top
 * view model of the selected tab and gets ViewDisappearing and ViewAppearing around tab changes.
 */
using System.Collections.ObjectModel;
using RenroFen.Attributes;
using AndroidX.Fragment.App;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using RenroFen.Extensions;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.ViewModels.Home;
using Xamarin.Forms;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Showroom;
using RenroFen.ViewModels.Help;
using RenroFen.Messages;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.CurrentActivity;
using RenroFen.ViewModels;
using RenroFen.Forms.Pages.Home;
using RenroFen.Forms.Pages.Catalog;
using RenroFen.Forms.Pages.Projects;
using RenroFen.Forms.Pages.Showroom;
using RenroFen.Forms.Pages.Help;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class MainView : BaseView
    {
        /// <summary>
        /// Menu item ids are TabType values cast to int (see the TabTypes setter), so
        /// SelectedItemId converts straight back to the active TabType.
        /// </summary>
        private BottomNavigationView _navigation;

        /// <summary>
        /// Found in the layout in OnCreate; each container keeps its own back stack, so switching
        /// tabs keeps each tab's pages.
        /// </summary>
        private TabFragment _homeFragment;
        private TabFragment _catalogFragment;
        private TabFragment _projectsFragment;
        private TabFragment _showroomFragment;
        private TabFragment _helpFragment;

        /// <summary>
        /// Root pages of the tabs, built in OnCreate; the catalog page is only built when
        /// IsReadyPlusMarket is true at that point.
        /// </summary>
        private HomeTabPage _homeTabPage;
        private CatalogTabPage _catalogTabPage;
        private ProjectsTabPage _projectsTabPage;
        private ShowroomTabPage _showroomTabPage;
        private HelpTabPage _helpTabPage;

        private ObservableCollection<TabType> _tabTypes;

        private TabType _initialSelectedTabType;

        /// <summary>
        /// Set in OnPause and cleared in OnResume; while true, navigation calls store their request
        /// instead of committing fragment transactions.
        /// </summary>
        private bool _isPaused;

        /// <summary>
        /// Pending ShowInTab request; only one is kept, so a second call while paused replaces the
        /// first.
        /// </summary>
        private ContentPage _pageToShow;
        private IMvxViewModel _viewModelToShow;

        /// <summary>
        /// Pending tab switch, with TabType.Undefined meaning none; the close flag below works the
        /// same way, so several CloseInTab calls while paused become a single pop.
        /// </summary>
        private TabType _tabTypeToChangedTo;
        private bool _shouldCloseTab;

        private IMvxMessenger _messenger;

        /// <summary>
        /// Re-read from the selected tab's container after every push, pop or tab change, so it
        /// names that tab's top view model.
        /// </summary>
        public IMvxViewModel CurrentViewModel { get; private set; }

        /// <summary>
        /// Bound one-way in OnCreate; each Show*Tab method runs it with the tab type it shows.
        /// </summary>
        public IMvxCommand<TabType> TrackSelectTabCommand { get; set; }

        public ObservableCollection<TabType> TabTypes
        {
            get => _tabTypes;
            // Adds one menu item per tab type, with id (int)tab, title from ToText and icon from
            // GetTabIcon; it needs _navigation, which exists only once OnCreate has found it.
            // Items are only added here, never removed, and a null value changes nothing.
            set
            {
                _tabTypes = value;
                if (_tabTypes != null)
                {
                    foreach (var tab in _tabTypes)
                    {
                        _navigation.Menu.Add(0, (int)tab, 0, tab.ToText()).SetIcon(GetTabIcon(tab));
                    }
                }
            }
        }

        public override Android.Content.Res.Resources Resources
        {
            // Sets FontScale to 1 and returns the resources of a context built from that
            // configuration, so text sizes ignore the system font-size setting; a new context is
            // created on every read.
            get
            {
                var configuration = base.Resources.Configuration;
                configuration ??= new Android.Content.Res.Configuration();
                configuration.FontScale = 1;
                var context = CreateConfigurationContext(configuration);
                return context.Resources;
            }
        }

        public TabType InitialSelectedTabType
        {
            get => _initialSelectedTabType;
            // Undefined is ignored; any other value selects that menu item and takes the tab's
            // current view model. OnResume also checks this value before it resets the tab titles.
            set
            {
                _initialSelectedTabType = value;

                if (_initialSelectedTabType != TabType.Undefined)
                {
                    _navigation.SelectedItemId = (int)_initialSelectedTabType;
                    CurrentViewModel = GetViewModel(_initialSelectedTabType);
                }
            }
        }

        /// <summary>
        /// Bound before the tab pages are built in OnCreate, so its value decides whether the
        /// catalog root page exists.
        /// </summary>
        public bool IsReadyPlusMarket { get; set; }

        /// <summary>
        /// Pushes a page onto the selected tab's stack. Before the push, the current view model is
        /// told it is disappearing; after it, CurrentViewModel is read back from the container
        /// rather than taken from the viewModel argument.
        /// </summary>
        public void ShowInTab(ContentPage page, IMvxViewModel viewModel = null)
        {
            // Stores the request; OnResume calls this method again once the activity is active.
            if (_isPaused)
            {
                _pageToShow = page;
                _viewModelToShow = viewModel;

                return;
            }

            // An id that is not one of the five tabs matches no case below, so nothing is pushed.
            var tabType = (TabType)_navigation.SelectedItemId;
            CurrentViewModel?.ViewDisappearing();

            var fragment = page.CreateSupportFragment(this);
            switch (tabType)
            {
                case TabType.Home:
                    _homeFragment.Navigate(fragment, viewModel);
                    break;
                case TabType.Catalog:
                    _catalogFragment.Navigate(fragment, viewModel);
                    break;
                case TabType.Projects:
                    _projectsFragment.Navigate(fragment, viewModel);
                    break;
                case TabType.Showroom:
                    _showroomFragment.Navigate(fragment, viewModel);
                    break;
                case TabType.Help:
                    _helpFragment.Navigate(fragment, viewModel);
                    break;
            }

            CurrentViewModel = GetViewModel(tabType);
        }

        /// <summary>
        /// Removes the top page of the selected tab's stack, then reads that tab's new top view
        /// model.
        /// </summary>
        public void CloseInTab()
        {
            if (_isPaused)
            {
                _shouldCloseTab = true;
                return;
            }

            var tabType = (TabType)_navigation.SelectedItemId;
            switch (tabType)
            {
                case TabType.Home:
                    _homeFragment.PopBackStack();
                    break;
                case TabType.Catalog:
                    _catalogFragment.PopBackStack();
                    break;
                case TabType.Projects:
                    _projectsFragment.PopBackStack();
                    break;
                case TabType.Showroom:
                    _showroomFragment.PopBackStack();
                    break;
                case TabType.Help:
                    _helpFragment.PopBackStack();
                    break;
            }

            CurrentViewModel = GetViewModel(tabType);
        }

        /// <summary>
        /// Selecting a different item goes through OnNavigation_NavigationItemSelected, which shows
        /// the container; choosing the tab that is already selected does nothing.
        /// </summary>
        public void SwitchTab(TabType tabType)
        {
            if (_isPaused)
            {
                _tabTypeToChangedTo = tabType;

                return;
            }

            if (_navigation.SelectedItemId != (int)tabType)
            {
                _navigation.SelectedItemId = (int)tabType;
            }
        }

        /// <summary>
        /// The selected tab's container handles the back press first. If it reports false, the task
        /// moves to the background instead of the activity finishing, so every tab stack stays in
        /// memory.
        /// </summary>
        public override void OnBackPressed()
        {
            var tabType = (TabType)_navigation.SelectedItemId;

            var openedPages = false;
            switch (tabType)
            {
                case TabType.Home:
                    openedPages = _homeFragment.OnBackPressed();
                    break;
                case TabType.Catalog:
                    openedPages = _catalogFragment.OnBackPressed();
                    break;
                case TabType.Projects:
                    openedPages = _projectsFragment.OnBackPressed();
                    break;
                case TabType.Showroom:
                    openedPages = _showroomFragment.OnBackPressed();
                    break;
                case TabType.Help:
                    openedPages = _helpFragment.OnBackPressed();
                    break;
            }

            if (!openedPages)
            {
                MoveTaskToBack(true);
            }
        }

        /// <summary>
        /// Asks the tab's container for its last view model; Undefined or any other value not
        /// listed returns null.
        /// </summary>
        public IMvxViewModel GetViewModel(TabType tabType)
        {
            switch (tabType)
            {
                case TabType.Home:
                    return _homeFragment.GetLastViewModel();
                case TabType.Catalog:
                    return _catalogFragment.GetLastViewModel();
                case TabType.Projects:
                    return _projectsFragment.GetLastViewModel();
                case TabType.Showroom:
                    return _showroomFragment.GetLastViewModel();
                case TabType.Help:
                    return _helpFragment.GetLastViewModel();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Public hooks that pass lifecycle events to whichever view model is on top of the
        /// selected tab.
        /// </summary>
        public void RaiseTabViewAppearing()
        {
            CurrentViewModel?.ViewAppearing();
        }

        public void RaiseTabViewDisappearing()
        {
            CurrentViewModel?.ViewDisappearing();
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The bottom bar and the tab containers below are looked up in the main_view layout
            // that OnViewModelSet sets as the content view.
            base.OnCreate(bundle);

            // Applied at once, before the tab pages are created, so the IsReadyPlusMarket check
            // below sees the view model's value.
            var binding = this.CreateBinding(this).For(v => v.IsReadyPlusMarket).To<MainViewModel>(vm => vm.IsReadyPlusMarket);
            binding.Apply();

            CrossCurrentActivity.Current.Activity = this;

            SupportActionBar.Hide();

            CrossCurrentActivity.Current.Activity = this;
            _navigation = FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);

            // Kept for OnResume, which publishes the foreground message for the catalog tab.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            _homeFragment = (TabFragment)SupportFragmentManager.FindFragmentById(Resource.Id.tabHome);
            _catalogFragment = (TabFragment)SupportFragmentManager.FindFragmentById(Resource.Id.tabCatalog);
            _projectsFragment = (TabFragment)SupportFragmentManager.FindFragmentById(Resource.Id.tabProjects);
            _showroomFragment = (TabFragment)SupportFragmentManager.FindFragmentById(Resource.Id.tabShowroom);
            _helpFragment = (TabFragment)SupportFragmentManager.FindFragmentById(Resource.Id.tabHelp);

            // All containers start hidden; one becomes visible only when a menu item is selected.
            SupportFragmentManager.BeginTransaction()
                .Hide(_homeFragment)
                .Hide(_catalogFragment)
                .Hide(_projectsFragment)
                .Hide(_showroomFragment)
                .Hide(_helpFragment)
                .Commit();

            // Each tab follows the same steps: create the page, build its view model through the
            // IoC container, attach it, convert the page to a support fragment and push it as the
            // root of that tab's stack.
            _homeTabPage = new HomeTabPage();
            var homeTabVm = Mvx.IoCProvider.IoCConstruct<HomeTabViewModel>();
            _homeTabPage.ViewModel = homeTabVm;
            var homeFragment = _homeTabPage.CreateSupportFragment(this);
            _homeFragment.Navigate(homeFragment, homeTabVm);

            // Without this flag the catalog page and its view model are not created.
            if (IsReadyPlusMarket)
            {
                _catalogTabPage = new CatalogTabPage();
                var catalogTabVm = Mvx.IoCProvider.IoCConstruct<CatalogTabViewModel>();
                _catalogTabPage.ViewModel = catalogTabVm;
                var catalogFragment = _catalogTabPage.CreateSupportFragment(this);
                _catalogFragment.Navigate(catalogFragment, catalogTabVm);
            }

            _projectsTabPage = new ProjectsTabPage();
            var projectsTabVm = Mvx.IoCProvider.IoCConstruct<ProjectsTabViewModel>();
            _projectsTabPage.ViewModel = projectsTabVm;
            var projectsFragment = _projectsTabPage.CreateSupportFragment(this);
            _projectsFragment.Navigate(projectsFragment, projectsTabVm);

            _showroomTabPage = new ShowroomTabPage();
            var showroomTabVm = Mvx.IoCProvider.IoCConstruct<ShowroomTabViewModel>();
            _showroomTabPage.ViewModel = showroomTabVm;
            var showroomFragment = _showroomTabPage.CreateSupportFragment(this);
            _showroomFragment.Navigate(showroomFragment, showroomTabVm);

            _helpTabPage = new HelpTabPage();
            var helpTabVm = Mvx.IoCProvider.IoCConstruct<HelpTabViewModel>();
            _helpTabPage.ViewModel = helpTabVm;
            var helpFragment = _helpTabPage.CreateSupportFragment(this);
            _helpFragment.Navigate(helpFragment, helpTabVm);

            // The handler is attached before the bindings are applied, so the selection made
            // through InitialSelectedTabType runs through it and shows the matching container.
            _navigation.NavigationItemSelected += OnNavigation_NavigationItemSelected;

            var bindingSet = this.CreateBindingSet<MainView, MainViewModel>();

            bindingSet.Bind(this).For(v => v.TrackSelectTabCommand).To(vm => vm.TrackSelectTabCommandAsync).OneWay();
            bindingSet.Bind(this).For(v => v.TabTypes).To(vm => vm.TabTypes).OneWay();
            bindingSet.Bind(this).For(v => v.InitialSelectedTabType).To(vm => vm.InitialSelectedTabType).OneWay();

            bindingSet.Apply();
        }

        protected override void OnPause()
        {
            // Set before base.OnPause so that navigation calls made during the pause are stored.
            _isPaused = true;

            base.OnPause();
        }

        protected override void OnResume()
        {
            // Cleared before the stored requests are replayed, so the calls below run instead of
            // storing the requests again.
            _isPaused = false;

            base.OnResume();

            // Stored requests run in this order: switch, close, then show. A page queued while
            // paused therefore lands in the tab chosen while paused, for example Projects rather
            // than the tab that was visible before.
            if (_tabTypeToChangedTo != TabType.Undefined)
            {
                SwitchTab(_tabTypeToChangedTo);
                _tabTypeToChangedTo = TabType.Undefined;
            }

            if (_shouldCloseTab)
            {
                CloseInTab();
                _shouldCloseTab = false;
            }

            if (_pageToShow != null)
            {
                ShowInTab(_pageToShow, _viewModelToShow);
                _pageToShow = null;
                _viewModelToShow = null;
            }

            // Checked after the replays above, so it sees the view model of whichever tab and page
            // ended up on top.
            if (CurrentViewModel is ShowroomTabViewModel showroomViewModel)
            {
                showroomViewModel.TryToRemoveDownloadedPdf();
            }

            if (CurrentViewModel is CatalogTabViewModel)
            {
                _messenger.Publish(new AppEnteredForegroundMessage(this, TabType.Catalog));
            }

            // Resets each menu title from TabType.ToText; FindItem returns null for an id with no
            // menu item, which the null check skips.
            if (_initialSelectedTabType != TabType.Undefined)
            {
                foreach (var tabType in _tabTypes)
                {
                    var menuItem = _navigation.Menu.FindItem((int)tabType);
                    menuItem?.SetTitle(tabType.ToText());
                }
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Sets the layout holding the bottom bar and the five tab containers that OnCreate
            // looks up.
            SetContentView(Resource.Layout.main_view);
        }

        protected override void OnDestroy()
        {
            // _navigation is null if OnCreate did not reach the point where it is found.
            if (_navigation != null)
            {
                _navigation.NavigationItemSelected -= OnNavigation_NavigationItemSelected;
            }
            base.OnDestroy();
        }

        private void OnNavigation_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            // The old tab's view model is told it is disappearing before the containers change;
            // afterwards the new tab's top view model is stored and told it is appearing.
            CurrentViewModel?.ViewDisappearing();

            var itemId = (TabType)e.Item.ItemId;
            switch (itemId)
            {
                case TabType.Home:
                    ShowHomeTab();
                    break;
                case TabType.Catalog:
                    ShowCatalogTab();
                    break;
                case TabType.Projects:
                    ShowProjectsTab();
                    break;
                case TabType.Showroom:
                    ShowShowroomTab();
                    break;
                case TabType.Help:
                    ShowHelpTab();
                    break;
            }

            CurrentViewModel = GetViewModel((TabType)e.Item.ItemId);
            CurrentViewModel?.ViewAppearing();
        }

        /// <summary>
        /// Maps a tab to its selector drawable; any value not listed, such as Undefined, gets the
        /// home icon.
        /// </summary>
        private int GetTabIcon(TabType tabType)
        {
            switch (tabType)
            {
                case TabType.Home:
                    return Resource.Drawable.selector_tab_home;
                case TabType.Catalog:
                    return Resource.Drawable.selector_tab_catalog;
                case TabType.Projects:
                    return Resource.Drawable.selector_tab_folder;
                case TabType.Showroom:
                    return Resource.Drawable.selector_tab_showroom;
                case TabType.Help:
                    return Resource.Drawable.selector_tab_help;
            }

            return Resource.Drawable.selector_tab_home;
        }

        /// <summary>
        /// Shows the help container and hides the other four in one transaction, then reports the
        /// selection through TrackSelectTabCommand. While paused it only stores Help as the pending
        /// switch for OnResume. The next four methods follow the same pattern for their own tabs.
        /// </summary>
        private void ShowHelpTab()
        {
            if (_isPaused)
            {
                _tabTypeToChangedTo = TabType.Help;

                return;
            }

            SupportFragmentManager.BeginTransaction().Hide(_catalogFragment)
                        .Hide(_projectsFragment)
                        .Hide(_showroomFragment)
                        .Hide(_homeFragment)
                        .Show(_helpFragment)
                        .Commit();

            TrackSelectTabCommand?.Execute(TabType.Help);
        }

        /// <summary>
        /// Same pattern with Showroom as the visible container.
        /// </summary>
        private void ShowShowroomTab()
        {
            if (_isPaused)
            {
                _tabTypeToChangedTo = TabType.Showroom;

                return;
            }

            SupportFragmentManager.BeginTransaction().Hide(_catalogFragment)
                        .Hide(_projectsFragment)
                        .Hide(_homeFragment)
                        .Hide(_helpFragment)
                        .Show(_showroomFragment)
                        .Commit();

            TrackSelectTabCommand?.Execute(TabType.Showroom);
        }

        /// <summary>
        /// Same pattern with Projects as the visible container.
        /// </summary>
        private void ShowProjectsTab()
        {
            if (_isPaused)
            {
                _tabTypeToChangedTo = TabType.Projects;

                return;
            }

            SupportFragmentManager.BeginTransaction().Hide(_catalogFragment)
                        .Hide(_homeFragment)
                        .Hide(_showroomFragment)
                        .Hide(_helpFragment)
                        .Show(_projectsFragment)
                        .Commit();

            TrackSelectTabCommand?.Execute(TabType.Projects);
        }

        /// <summary>
        /// Same pattern with Catalog as the visible container.
        /// </summary>
        private void ShowCatalogTab()
        {
            if (_isPaused)
            {
                _tabTypeToChangedTo = TabType.Catalog;

                return;
            }

            SupportFragmentManager.BeginTransaction().Hide(_homeFragment)
                        .Hide(_projectsFragment)
                        .Hide(_showroomFragment)
                        .Hide(_helpFragment)
                        .Show(_catalogFragment)
                        .Commit();

            TrackSelectTabCommand?.Execute(TabType.Catalog);
        }

        /// <summary>
        /// Same pattern with Home as the visible container.
        /// </summary>
        private void ShowHomeTab()
        {
            if (_isPaused)
            {
                _tabTypeToChangedTo = TabType.Home;
                
                return;
            }

            SupportFragmentManager.BeginTransaction()
                        .Hide(_catalogFragment)
                        .Hide(_projectsFragment)
                        .Hide(_showroomFragment)
                        .Hide(_helpFragment)
                        .Show(_homeFragment)
                        .Commit();

            TrackSelectTabCommand?.Execute(TabType.Home);
        }
    }
}
