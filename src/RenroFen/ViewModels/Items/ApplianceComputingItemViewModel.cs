/*
 * Wraps one IAppliance for a row where a quantity is edited. Label, order, caliber and pictogram
 * path are read through from the appliance on each access. Quantity, its bounds and a location
 * string are stored alongside. Setting Appliance re-raises every pass-through property, and
 * setting Quantity re-raises IsQuantitySet. The quantity-changed command is assigned from outside.
 */
using System.Windows.Input;
using DataLayer.Portable.Catalog;
using JetBrains.Annotations;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using RenroFen.Services;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Used for the appliance wing computing list, so that generic appliances can show a specific label and caliber
    /// </summary>
    public class ApplianceComputingItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Seeds _maximum, so MaximumQuantity starts at 99 until it is overwritten.
        /// </summary>
        private const int ConstantMaximumQuantity = 99;
        /// <summary>
        /// IsQuantitySet compares against this constant, not MinimumQuantity, so a quantity of 0
        /// counts as unset even when MinimumQuantity is raised.
        /// </summary>
        private const int ConstantMinimumQuantity = 0;

        private IAppliance _appliance;
        private int _quantity;
        private int _minimum;
        private int _maximum = ConstantMaximumQuantity;
        private string _location;
        private ICommand _quantityChangedCommand;

        public ApplianceComputingItemViewModel()
        {
            // Starts Location as an empty string rather than null.
            _location = string.Empty;
        }

        public IAppliance Appliance
        {
            get => _appliance;
            set
            {
                // The four getters below depend on _appliance, so they are notified after it
                // changes.
                SetProperty(ref _appliance, value);
                RaisePropertyChanged(() => Label);
                RaisePropertyChanged(() => Order);
                RaisePropertyChanged(() => Caliber);
                RaisePropertyChanged(() => IconFilePath);
            }
        }

        /// <summary>
        /// Reads _appliance on every access and throws NullReferenceException if Appliance was
        /// never set.
        /// </summary>
        public string Label => _appliance.Label;

        public int Order => _appliance.Order;

        public string Caliber => _appliance.CustomText;

        public string IconFilePath => _appliance.PictogramFilePath;

        public int Quantity
        {
            get => _quantity;
            set
            {
                SetProperty(ref _quantity, value);
                RaisePropertyChanged(() => IsQuantitySet);
            }
        }

        public int MinimumQuantity
        {
            get => _minimum;
            set => SetProperty(ref _minimum, value);
        }

        public int MaximumQuantity
        {
            get => _maximum;
            set => SetProperty(ref _maximum, value);
        }

        /// <summary>
        /// For example, Quantity 3 gives true and Quantity 0 gives false.
        /// </summary>
        public bool IsQuantitySet => Quantity != ConstantMinimumQuantity;

        /// <summary>
        /// ForcedCaliber and ForcedApplianceLabel raise no notification and are not read anywhere
        /// in this class.
        /// </summary>
        public double ForcedCaliber { get; set; }

        public string ForcedApplianceLabel { get; set; }

        public string Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public ICommand QuantityChangedCommand
        {
            get => _quantityChangedCommand;
            set => SetProperty(ref _quantityChangedCommand, value);
        }
    }
}
