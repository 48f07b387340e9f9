/*
 * Lets the user pick quantities of appliances and turns the modules they occupy into a filter on
 * consumer unit products. The first load sets a module budget from the largest outgoing-way count,
 * scaled down by a fixed reserve, and builds one flat appliance list plus a grouped list for
 * display. Every quantity change recalculates each appliance's maximum quantity from that budget.
 * When the step is not visible, the filter keeps only products whose outgoing-way count covers the
 * occupied modules plus the reserve.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using RenroFen.Models;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    public class ConsumerUnitSelectAppliancesViewModel : StepBaseViewModel
    {
        #region Constants

        /// <summary>
        /// Percentage of modules kept free, so 20 leaves 80 percent of the outgoing ways usable, a
        /// factor of 0.8.
        /// </summary>
        private const double ConstantReserve = 20.0;

        #endregion

        #region Fields

        private readonly IApplianceRepository _applianceRepository;

        private readonly IApplianceGroupRepository _applianceGroupRepository;

        private readonly IUserDialogs _userDialogs;

        private ICommand _quantityChangedCommand;

        /// <summary>
        /// Module budget, computed once on the first load and shared by the per-appliance maximums
        /// and the quantity-change recalculation.
        /// </summary>
        private int _maximumNumberOfModules;

        private GenericLabelItemViewModel _applianceGroupHeader;

        private ObservableCollection<GenericProductsGroupModel> _groupedAppliances;

        /// <summary>
        /// Flat list of every appliance item across all groups; occupancy is summed over this list,
        /// not over GroupedAppliances.
        /// </summary>
        private List<ApplianceComputingItemViewModel> _appliances;

        #endregion

        #region Constructors

        public ConsumerUnitSelectAppliancesViewModel(IApplianceRepository applianceRepository, IUserDialogs userDialogs, IApplianceGroupRepository applianceGroupRepository)
        {
            _applianceRepository = applianceRepository;
            _userDialogs = userDialogs;
            _applianceGroupRepository = applianceGroupRepository;
        }

        #endregion

        #region Properties

        public ICommand QuantityChangedCommand
        {
            get => _quantityChangedCommand;
            set => SetProperty(ref _quantityChangedCommand, value);
        }

        public ObservableCollection<GenericProductsGroupModel> GroupedAppliances
        {
            get => _groupedAppliances;
            set => SetProperty(ref _groupedAppliances, value);
        }

        public List<ApplianceComputingItemViewModel> Appliances
        {
            get => _appliances;
            set => SetProperty(ref _appliances, value);
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            Title = Message.Portable.Resources.AppResources.ConsumerUnitSelectAppliancesTitle;
            HasBack = false;
            HasSolutions = false;
            HasSearch = false;
        }

        public override async Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            var gropedAppliances = new ObservableCollection<GenericProductsGroupModel>();
            var applianceGroups = await _applianceGroupRepository.GetAllAsync();
            // The lists are built only once, so later loads keep the quantities already entered.
            if(GroupedAppliances == null)
            {
                Appliances = new List<ApplianceComputingItemViewModel>();
                // The command must exist before GenerateApplianceList runs, because each item
                // takes this command when it is created.
                QuantityChangedCommand = new MvxAsyncCommand<(bool IsMaximumReach, bool IsUpdate)>(OnQuantityChangedCommandAsync);

                // Example: with a largest outgoing-way count of 24, the budget is (int)(24 * 0.8)
                // = (int)19.2 = 19 modules.
                var maximumreserve = (await Mvx.IoCProvider.Resolve<IConsumerUnitProductRepository>().GetAllAsync().ConfigureAwait(false)).Select(item => item.OutgoingWayCount).Max();
                _maximumNumberOfModules = (int)(maximumreserve * GetMaximumOccupiedPercent());

                if (applianceGroups.Any())
                {
                    applianceGroups = applianceGroups.OrderBy(ag => ag.Order);

                    foreach (var group in applianceGroups)
                    {
                        var applications = _applianceGroupRepository.GetAppliances(group.Id);
                        var computeAppliances = GenerateApplianceList(applications);

                        Appliances.AddRange(computeAppliances);

                        _applianceGroupHeader = new GenericLabelItemViewModel
                        {
                            Text = group.Label
                        };

                        // Each group adds two sections: a header holding only the group label,
                        // then the group's appliances.
                        gropedAppliances.Add(new GenericProductsGroupModel("applianceGroupHeader", new ObservableCollection<MvxNotifyPropertyChanged> { _applianceGroupHeader }));
                        gropedAppliances.Add(new GenericProductsGroupModel(Message.Portable.Resources.AppResources.ApplianceComputingScreenTitle, new ObservableCollection<MvxNotifyPropertyChanged>(computeAppliances)));
                    }

                    GroupedAppliances = gropedAppliances;
                }
                else
                {
                    // Without any appliance groups, every appliance goes into a single
                    // untitled-by-group section.
                    var appliances = await _applianceRepository.GetAllAsync();
                    var computeAppliances = GenerateApplianceList(appliances);

                    Appliances.AddRange(computeAppliances);

                    gropedAppliances.Add(new GenericProductsGroupModel(Message.Portable.Resources.AppResources.ApplianceComputingScreenTitle, new ObservableCollection<MvxNotifyPropertyChanged>(computeAppliances)));

                    GroupedAppliances = gropedAppliances;
                }
            }
        }

        public override Func<IConsumerUnitProduct, bool> CreateFilter()
        {
            if (IsVisible)
            {
                return base.CreateFilter();
            }

            return Filter();
        }

        private List<ApplianceComputingItemViewModel> GenerateApplianceList(IEnumerable<IAppliance> appliances)
        {
            var computeAppliances = new List<ApplianceComputingItemViewModel>();
            // Keeps only appliances that have at least one active three-phase product and at least
            // one combined product; a null product list is dropped.
            foreach (var appliance in appliances.Where(ap => ap.Products?.Any(p => p.ElectricalBehavior == ProductElectricalBehaviorType.ActiveThreePhase) == true && ap.Products?.Any(p => p.ElectricalBehavior == ProductElectricalBehaviorType.Combined) == true).OrderBy(ap => ap.Order).ToList())
            {
                // Example: with a budget of 19 and an appliance needing 2 modules, integer
                // division gives a maximum of 9.
                var computeAppliance = new ApplianceComputingItemViewModel
                {
                    Appliance = appliance,
                    MaximumQuantity = _maximumNumberOfModules / GetNumberModule(appliance),
                    QuantityChangedCommand = QuantityChangedCommand
                };

                computeAppliances.Add(computeAppliance);
            }

            return computeAppliances;
        }

        private async Task OnQuantityChangedCommandAsync((bool IsMaximumReach, bool IsUpdate) parameter)
        {
            var occupiedModules = GetOccupiedModules();
            foreach (var appliance in Appliances)
            {
                // Adds back the appliance's own modules so its current quantity does not count
                // against itself. Example: budget 19, 10 occupied, this item at quantity 2 with 3
                // modules gives 19 - 10 + 6 = 15, so a maximum of 5.
                var maximumModules = _maximumNumberOfModules - occupiedModules + (appliance.Quantity * GetNumberModule(appliance.Appliance));

                appliance.MaximumQuantity = maximumModules / GetNumberModule(appliance.Appliance);
            }

            // The maximums are refreshed before the alert, whatever the flag says.
            if (parameter.IsMaximumReach)
            {
                await _userDialogs.AlertAsync(Message.Portable.Resources.AppResources.ConsumerUnitSelectAppliancesMaximumReach);
            }
        }

        private Func<IConsumerUnitProduct, bool> Filter()
        {
            // Grossing up by the usable share restores the reserve. Example: 10 occupied modules /
            // 0.8 = 12.5, rounded up to 13 outgoing ways needed; with nothing selected the
            // threshold is 0.
            var occupiedModules = (int)Math.Ceiling(GetOccupiedModules() / GetMaximumOccupiedPercent());

            return solution => solution.OutgoingWayCount >= occupiedModules;
        }

        /// <summary>
        /// Sum of quantity times module width over all appliances; 0 before the list exists.
        /// </summary>
        private int GetOccupiedModules() => Appliances?.Sum(item => item.Quantity * GetNumberModule(item.Appliance)) ?? 0;

        /// <summary>
        /// An appliance's width is the largest module count among its products.
        /// </summary>
        private int GetNumberModule(IAppliance appliance) => appliance.Products.Select(p => (int)p.NumberModule).Max();

        private double GetMaximumOccupiedPercent() => (100.0 - ConstantReserve) / 100;

        #endregion
    }
}
