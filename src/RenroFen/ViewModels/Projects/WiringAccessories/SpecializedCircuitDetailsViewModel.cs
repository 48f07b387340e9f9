/*
 * Shows an appliance name and a list of amperage radios, lets the user pick one amperage, and
 * closes the screen returning both values. Prepare copies the navigation parameter into fields and
 * builds Items once, in a fixed order: an appliance section with a text item, then an amperage
 * section. The amperage radios come from the calibers of the product families linked to the
 * appliance found by id, filtered by the connection preference option. The radio matching the
 * passed amperage starts selected, or else the default caliber if it is listed.
 * SelectionChangedCommand makes the tapped radio the only selected one. ValidateCommand reads the
 * text item and the selected radio's tag, shows an alert when the appliance is blank, and
 * otherwise closes the screen with a result.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class SpecializedCircuitDetailsViewModel : BaseNavigationViewModel<SpecializedCircuitDetailsParameter, SpecializedCircuitDetailsResult>
    {
        // const
        private readonly int _defaultCaliber = 16;

        // dependency injection
        private readonly IProductRepository _productRepository;
        private readonly IOptionService _optionService;
        private readonly IApplianceRepository _applianceRepository;

        // data
        private ICommand _validateCommand;
        private ICommand _selectionChangedCommand;
        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        private string _appliance;
        private int _amperage;
        private int? _idAppliance;

        public SpecializedCircuitDetailsViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IApplianceRepository applianceRepository,
            IProductRepository productRepository,
            IOptionService optionService,
            IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _applianceRepository = applianceRepository;
            _productRepository = productRepository;
            _optionService = optionService;
        }

        public int Id { get; set; }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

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

        /// <summary>
        /// The fields must be set before LoadItems, because AddAppliance and AddAmperages read
        /// them.
        /// </summary>
        public override void Prepare(SpecializedCircuitDetailsParameter parameter)
        {
            _appliance = parameter.Appliance;
            _amperage = parameter.Amperage;
            _idAppliance = parameter.IdAppliance;

            LoadItems();
        }

        public override void ViewAppeared()
        {
            // Skips the screen-view analytics event when the view model has already been closed.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();

            AnalyticsService.TrackEvent(AnalyticsService.ScreenNames.SpecializedCircuitDetails);
        }

        protected override void SetupCommands()
        {
            SelectionChangedCommand = new MvxCommand<MvxNotifyPropertyChanged>(OnSelectionChanged);
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);

            base.SetupCommands();
        }

        private void OnSelectionChanged(MvxNotifyPropertyChanged item)
        {
            // Ignores taps on items that are not radios and on a radio that is already selected,
            // so tapping the current amperage never deselects it.
            if (!(item is GenericRadioItemViewModel genericRadioItemViewModel)
                || genericRadioItemViewModel.IsSelected)
            {
                return;
            }

            // Clears every radio before selecting the tapped one, which gives single-choice
            // behaviour.
            Items.OfType<GenericRadioItemViewModel>().ForEach(amperageItemViewModel =>
            {
                amperageItemViewModel.IsSelected = false;
            });
            genericRadioItemViewModel.IsSelected = true;
        }

        private void LoadItems()
        {
            // Assigning a new collection raises a property change, so the bound list is rebuilt.
            // The appliance items are added first, and OnValidateAsync relies on the first text
            // item holding the appliance name.
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();

            AddAppliance();
            AddAmperages();
        }

        private void AddAppliance()
        {
            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.SpecializedCircuitDetailsScreenAppliance
            });
            Items.Add(new GenericTextItemViewModel
            {
                Text = _appliance
            });
        }

        private void AddAmperages()
        {
            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.SpecializedCircuitDetailsScreenAmperage
            });

            // Without an id, or when the repository finds no appliance, only the amperage header
            // is shown, and validation falls back to the passed amperage.
            if (!_idAppliance.HasValue)
            {
                return;
            }

            var appliance = _applianceRepository.FindById(_idAppliance.Value);

            if (appliance == null)
            {
                return;
            }

            var productFamilies = appliance.Products.Select(product => product.ProductFamily).Distinct().ToList();

            // The flag passed to the repository is true only when the connection preference is
            // QuickConnect.
            var calibers = _productRepository.GetProductFamilyCalibers(productFamilies,
                _optionService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect);

            foreach (var caliber in calibers)
            {
                // For example, a caliber of 20 becomes a radio labelled "20 A" with tag 20.
                var caliberInt = (int)caliber;
                Items.Add(new GenericRadioItemViewModel<int>
                {
                    Label = caliberInt + " A",
                    Tag = caliberInt,
                    IsSelected = caliberInt == _amperage
                });
            }

            // If the passed amperage matched a listed caliber, that radio stays selected.
            // Otherwise the default caliber is selected: a passed value of 25 with calibers 10, 16
            // and 20 selects 16, and if 16 is not listed, nothing is selected.
            var item = Items.OfType<GenericRadioItemViewModel<int>>()
                .FirstOrDefault(genericRadioItemViewModel => genericRadioItemViewModel.IsSelected);

            if (item != null)
            {
                return;
            }

            item = Items.OfType<GenericRadioItemViewModel<int>>().FirstOrDefault(genericRadioItemViewModel =>
                genericRadioItemViewModel.Tag == _defaultCaliber);

            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        private async Task OnValidateAsync()
        {
            var appliance = Items.OfType<GenericTextItemViewModel>().FirstOrDefault().Text;
            // Takes the tag of the selected radio, or the amperage passed in when no radio is
            // selected, for example when no amperage radios were built.
            var amperage = Items.OfType<GenericRadioItemViewModel<int>>()
                .FirstOrDefault(genericRadioItemViewModel => genericRadioItemViewModel.IsSelected)?.Tag ?? _amperage;

            // A blank appliance keeps the screen open after the alert.
            if (string.IsNullOrWhiteSpace(appliance))
            {
                await UserDialogs.AlertAsync(AppResources.SpecializedCircuitDetailsScreenInvalidAppliance);
                return;
            }

            var result = new SpecializedCircuitDetailsResult
            {
                Appliance = appliance,
                Amperage = amperage
            };

            // Closing hands the result back to the caller waiting on this navigation. The returned
            // flag is discarded.
            _ = await NavigationService.Close(this, result);
        }
    }
}
