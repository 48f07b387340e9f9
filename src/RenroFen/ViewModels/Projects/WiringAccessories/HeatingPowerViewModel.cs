/*
 * Lets the user pick one heating power from a fixed list and hands it back to the caller. Prepare
 * stores the incoming level and title, and Initialize turns the level into a header row plus one
 * row per level. OnSelectionChanged leaves only the tapped level row selected. OnValidateAsync
 * closes the screen with the chosen level in a HeatingPowerResult.
 */
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class HeatingPowerViewModel : BaseNavigationViewModel<HeatingPowerParameter, HeatingPowerResult>
    {
        #region Fields

        /// <summary>
        /// The list is mixed: the section header is a GenericSectionItemViewModel and each level is
        /// a PowerLevelItemViewModel row, which is why the selection code filters with OfType.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        private ICommand _validateCommand;
        private ICommand _selectionChangedCommand;

        /// <summary>
        /// Levels offered, in display order; AddHeatingPower turns each one into a row.
        /// </summary>
        readonly int[] _powerLevelList = { 500, 750, 1000, 1500, 2000, 3000 };
        /// <summary>
        /// Holds the level received in Prepare. It decides which row starts marked, and
        /// OnValidateAsync returns it when no row is selected.
        /// </summary>
        private int _selectedPowerLevel;

        #endregion

        #region Constructors

        public HeatingPowerViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }
        #endregion


        #region Properties

        public string Title { get; private set; }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        #endregion

        #region Command Properties

        public ICommand SelectionChangedCommand
        {
            get => _selectionChangedCommand;
            set => SetProperty(ref _selectionChangedCommand, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so _selectedPowerLevel is already set when
        /// the rows are built.
        /// </summary>
        public override void Prepare(HeatingPowerParameter parameter)
        {
            _selectedPowerLevel = parameter.PowerLevel;
            Title = parameter.Title;
        }


        public override async Task Initialize()
        {
            await base.Initialize();

            Items = new ObservableCollection<MvxNotifyPropertyChanged>();
            // If the passed level is not in _powerLevelList, for example 1200, no row starts
            // selected, and validating without a tap returns 1200 unchanged.
            AddHeatingPower(_selectedPowerLevel);
        }


        /// <summary>
        /// ValidateCommand uses the base CanExecute as its guard, while the selection command has
        /// none.
        /// </summary>
        protected override void SetupCommands()
        {
            SelectionChangedCommand = new MvxCommand<MvxNotifyPropertyChanged>(OnSelectionChanged);
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);

            base.SetupCommands();
        }


        private void OnSelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            var selectedRadioItem = selectedItem as PowerLevelItemViewModel;
            // A tap on the header row fails the cast and is ignored. A tap on the row that is
            // already selected is also ignored, so that row stays selected.
            if (selectedRadioItem != null && !selectedRadioItem.IsSelected)
            {
                //deselect all
                Items.OfType<PowerLevelItemViewModel>().ForEach((PowerLevelItemViewModel powerLevelItemViewModel) => { powerLevelItemViewModel.IsSelected = false; });

                //select selected item
                selectedRadioItem.IsSelected = true;
            }
        }

        /// <summary>
        /// The level is read from the rows' IsSelected flags when the command runs, not from a
        /// field updated on each tap.
        /// </summary>
        private async Task OnValidateAsync()
        {
            // OfType skips the header row. The first row marked selected supplies the level; with none
            // selected, the level passed in is kept.
            int selectedPowerLevel = Items.OfType<PowerLevelItemViewModel>().FirstOrDefault((genericRadioItemViewModel => genericRadioItemViewModel.IsSelected))?.PowerLevel ?? _selectedPowerLevel;

            HeatingPowerResult result = new HeatingPowerResult();
            result.PowerLevel = selectedPowerLevel;


            // Closing with the result hands the HeatingPowerResult to whatever awaited the
            // navigation to this screen.
            await this.NavigationService.Close(this, result);
        }

        /// <summary>
        /// For example, with 1000 passed in, the rows become the header, then 500, 750, 1000
        /// (selected), 1500, 2000 and 3000.
        /// </summary>
        private void AddHeatingPower(int selectedPowerLevel)
        {
            Items.Add(new GenericSectionItemViewModel() { Title = AppResources.HeatingPowerSection });

            foreach (int heatingPower in _powerLevelList)
            {
                Items.Add(new PowerLevelItemViewModel()
                {
                    PowerLevel = heatingPower,
                    IsSelected = (selectedPowerLevel == heatingPower)
                });
            }
        }
        #endregion
    }
}
