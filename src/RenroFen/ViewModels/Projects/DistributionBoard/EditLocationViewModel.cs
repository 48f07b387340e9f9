/*
 * Lets the user edit the location text of a rail product group and returns it as a ChangeLocation
 * result when the screen closes. Prepare takes the model from the navigation parameter service by
 * Guid and seeds SelectedLocation from its Location or from one of its outgoing locations.
 * Initialize then loads every repository location into LocationList. Picking a location appends
 * its label to SelectedLocation, and validating checks the length before closing with the text.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DataLayer.Portable.Catalog;
using RenroFen.Parameters;
using RenroFen.ViewModels.Items;
using System.Threading.Tasks;
using Acr.UserDialogs;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class EditLocationViewModel : BaseNavigationViewModel<RailProductGroupModelParameter, ChangeLocation>
    {
        /// <summary>
        /// Upper bound used by OnValidateAsync: a text of exactly 50 characters passes and 51
        /// fails.
        /// </summary>
        private const int ConstantLocationMaxLength = 50;
        private const string ConstantSpaceBetweenLocations = " ";

        private readonly ILocationRepository _locationRepository;
        private readonly INavigationParameterService _navigationParameterService;

        private MvxObservableCollection<ILocation> _locationList;
        private Models.RailProductGroupModel _currentRailProductGroupModel;
        private ICommand _validateCommand;
        private ICommand _locationSelectedCommand;
        private string _selectedLocation;
        private string _errorMessage;
        /// <summary>
        /// Starts true so that no error shows before the first validation.
        /// </summary>
        private bool _isLocationValid = true;

        public EditLocationViewModel(ILocationRepository locationRepository,
            INavigationParameterService navigationParameterService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            // Starts empty so that the Length read in OnValidateAsync and the appends in
            // OnLocationSelected work even when Prepare finds no model or no location.
            SelectedLocation = string.Empty;
            _locationRepository = locationRepository;
            _navigationParameterService = navigationParameterService;
        }

        public string SelectedLocation
        {
            get => _selectedLocation;
            set => SetProperty(ref _selectedLocation, value);
        }

        public MvxObservableCollection<ILocation> LocationList
        {
            get => _locationList;
            set => SetProperty(ref _locationList, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        public ICommand LocationSelectedCommand
        {
            get => _locationSelectedCommand;
            set => SetProperty(ref _locationSelectedCommand, value);
        }
        
        public bool IsLocationValid
        {
            get => _isLocationValid;
            set => SetProperty(ref _isLocationValid, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public override void Prepare(RailProductGroupModelParameter parameter)
        {
            // The model is not carried in the navigation parameter itself; the parameter only
            // holds the Guid used to fetch it here.
            _currentRailProductGroupModel = _navigationParameterService.GetAndRemoveParameter<Models.RailProductGroupModel>(parameter.Id);

            if (_currentRailProductGroupModel == null)
            {
                Logger.AddLog(nameof(EditLocationViewModel), "Could not find the corespondent RailProductGroupModel based on the provided GUID.", true);
                // With no model, SelectedLocation stays empty and the screen still opens with an
                // empty location.
                return;
            }

            // A group-wide Location takes precedence; the outgoing list is read only when that
            // Location is null or empty.
            if (!string.IsNullOrEmpty(_currentRailProductGroupModel.Location))
            {
                SelectedLocation = _currentRailProductGroupModel.Location;
            }
            else if (_currentRailProductGroupModel.OutgoingLocations != null)
            {
                // With 3 outgoing locations, index 2 is read, while index 3 is only logged and
                // SelectedLocation stays empty.
                if (parameter.OutgoingIndex < _currentRailProductGroupModel.OutgoingLocations.Count)
                {
                    SelectedLocation = _currentRailProductGroupModel.OutgoingLocations[parameter.OutgoingIndex];
                }
                else
                {
                    Logger.AddLog(nameof(EditLocationViewModel), "Index out of range, this situation should never be reached.", false);
                }
            }
        }

        public override async Task Initialize()
        {
            // Base initialization finishes before the repository is queried.
            await base.Initialize(); 
            var locationList = await _locationRepository.GetAllAsync();
            LocationList = new MvxObservableCollection<ILocation>(locationList);
        }

        protected override void SetupCommands()
        {
            // Both commands use the same CanExecute predicate from the base class.
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
            LocationSelectedCommand = new MvxCommand<ILocation>(OnLocationSelected, CanExecute);
            base.SetupCommands();
        }

        void OnLocationSelected(ILocation location)
        {
            // The first pick assigns the label directly and later picks add a space first, so
            // picking "A" and then "B" gives "A B".
            if (string.IsNullOrEmpty(SelectedLocation))
            {
                SelectedLocation += location.Label;
            }
            else
            {
                SelectedLocation += $" {location.Label}";
            }
        }

        private async Task OnValidateAsync()
        {
            // The length is checked only on validate, so appended labels may exceed the limit
            // until then.
            if (SelectedLocation.Length > ConstantLocationMaxLength)
            {
                IsLocationValid = false;

                // The limit is inserted into the localized message, and the screen stays open.
                ErrorMessage = string.Format(AppResources.LocationModificationLabelTooLong, ConstantLocationMaxLength.ToString());
                return;
            }

            IsLocationValid = true;
            // The text is handed back as the result to whoever awaited the navigation to this
            // screen.
            await NavigationService.Close(this, new ChangeLocation
            {
                Location = SelectedLocation,
            });
        }
    }
}
