/*
 * Wraps one IRailProductGroup as a bindable view model, pairing it with a RailProductModel for
 * each rail product and with a lazily built RailProductGroupTemplateModel that produces the
 * group's SVG. Most property setters write through to the underlying group, push the new value
 * into the template if one exists, and raise change notifications. Until LoadProductSvgAsync has
 * built the template, template updates are skipped and only the group is changed; the next build
 * reads the current values. The template reports rebuilds through OnUpdateCallback, which raises
 * the SvgContent notification, and Dispose releases the template.
 */
using AngleSharp.Xml.Dom;
using AngleSharp.Xml.Parser;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Models
{
    public class RailProductGroupModel : MvxNotifyPropertyChanged, IMarking, IDisposable
    {
        /// <summary>
        /// Pixel width that GetTranslation maps 17.5 rail units onto; GetTranslation is the only
        /// member here that uses it.
        /// </summary>
        public const int ConstantOneModuleSvgWidth = 60;
        private readonly ILabelingTemplateRepository _labelingTemplateRepository;
        private readonly IOptionService _optionService;
        private readonly ILocalImageService _localImageService;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        private readonly ISkiaTextMeasure _skiaTextMeasure;
        private readonly IVignetteRepository _vignetteRepository;
        private readonly IApplianceRepository _applianceRepository;

        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IEnclosureService _enclosureService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        /// <summary>
        /// Makes Dispose idempotent, so the template is released at most once.
        /// </summary>
        private bool _isDisposed;
        private bool _isDragging;
        /// <summary>
        /// Stays null until LoadProductSvgAsync builds it for a non-empty product, and becomes null
        /// again on a forced reload or on Dispose. Every setter calls it with ?. so edits made
        /// while it is null only reach RailProductGroup.
        /// </summary>
        private RailProductGroupTemplateModel _railProductGroupTemplateModel;
        private const string ConstantSvgFileExtension = ".svg";

        #region Static properties
        /// <summary>
        /// A single parser shared by every instance and handed to each template it builds.
        /// </summary>
        private static readonly XmlParser _parser;
        #endregion

        static RailProductGroupModel()
        {
            _parser = _parser ?? new XmlParser();
        }

        /// <summary>
        /// Wraps the group's rail products in the order the group lists them, so
        /// RailProducts.First() is the product that the single-product properties read and write.
        /// It then fills the group's Appliance from IdAppliance, waiting on the repository
        /// synchronously before the constructor returns.
        /// </summary>
        public RailProductGroupModel(
            IRailProductGroup railProductGroup,
            IVignetteRepository vignetteRepository,
            IModelFactory<RailProductModel, IRailProduct> railProductModelFactory,
            IApplianceRepository applianceRepository,
            ILabelingTemplateRepository labelingTemplateRepository,
            ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            IMarketFeatureService marketFeatureService,
            IOptionService optionService,
            ILocalImageService localImageService,
            IEnclosureService enclosureService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            ISkiaTextMeasure skiaTextMeasure
            )
        {
            _vignetteRepository = vignetteRepository;
            _labelingTemplateRepository = labelingTemplateRepository;
            _marketFeatureService = marketFeatureService;
            _optionService = optionService;
            _localImageService = localImageService;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _skiaTextMeasure = skiaTextMeasure;
            _applianceRepository = applianceRepository;
            _enclosureService = enclosureService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;

            RailProductGroup = railProductGroup;
            RailProducts = new List<RailProductModel>();

            foreach (var railProduct in railProductGroup.RailProducts)
            {
                RailProducts.Add(railProductModelFactory.CreateInstance(railProduct));
            }

            railProductGroup.Appliance = applianceRepository.FindByIdAsync(railProductGroup.IdAppliance).Result;
        }

        private readonly MvxInteraction _selectVignetteInteraction = new MvxInteraction();
        public MvxInteraction SelectVignetteInteraction => _selectVignetteInteraction;

        private DistributionRailModel _distributionRailModel;

        /// <summary>
        /// Uses SetProperty, so a notification is raised only when a different rail model is
        /// assigned.
        /// </summary>
        public DistributionRailModel DistributionRailModel
        {
            get => _distributionRailModel;
            set => SetProperty(ref _distributionRailModel, value);
        }

        /// <summary>
        /// The setter moves the whole group while keeping each product's offset. With the group at
        /// 3 and products at 3, 4 and 5, assigning 7 gives a difference of 4, so the products move
        /// to 7, 8 and 9. It expects at least one rail product.
        /// </summary>
        public decimal RailPosition
        {
            get => RailProductGroup.GetRailPosition();
            set
            {
                var difference = value - RailProductGroup.GetRailPosition();
                RailProducts.FirstOrDefault().RailPosition = value;
                foreach (var railProduct in RailProducts.Skip(1))
                {
                    railProduct.RailPosition += difference;
                }
                RaisePropertyChanged(() => RailPosition);
            }
        }

        /// <summary>
        /// Read straight from the group, with no notification of its own, so bindings refresh only
        /// when something else raises it.
        /// </summary>
        public decimal RailPositionInModule => RailProductGroup.GetRailPositionInModule();

        /// <summary>
        /// The first rail product decides the behaviour of the whole group.
        /// </summary>
        public ProductElectricalBehaviorType ElectricalBehavior => RailProducts.FirstOrDefault().ElectricalBehavior;

        public List<RailProductModel> RailProducts { get; private set; }

        /// <summary>
        /// Empty when there is no group or no rail products.
        /// </summary>
        public string Reference => RailProductGroup != null && RailProducts.FirstOrDefault() != null ? RailProducts.FirstOrDefault().Reference : string.Empty;

        public IAppliance Appliance
        {
            get
            {
                return RailProductGroup.Appliance;
            }

            set
            {
                RailProductGroup.Appliance = value;
                RaisePropertyChanged(() => Appliance);
            }
        }

        public IList<OutgoingApplianceData> OutgoingAppliances
        {
            get
            {
                return RailProductGroup.OutgoingAppliances;
            }

            set
            {
                RailProductGroup.OutgoingAppliances = value;
            }
        }

        /// <summary>
        /// Without a distribution board the sort and number are always joined, so an empty sort
        /// with number 3 gives "3". With a distribution board, a blank sort gives an empty marking,
        /// so a bare number is never shown. With sort "Q" and number 12, both cases give "Q12".
        /// </summary>
        public string Marking
        {
            get
            {
                if (!_marketFeatureService.HasDistributionBoard)
                {
                    return MarkingSort + MarkingNumber;
                }
                else if (!string.IsNullOrWhiteSpace(MarkingSort))
                {
                    return MarkingSort + MarkingNumber;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string MarkingSort
        {
            get
            {
                return RailProductGroup.MarkingSort;
            }

            // Passes the recomputed Marking to the template, because the label shows the combined
            // text rather than the sort alone.
            set
            {
                RailProductGroup.MarkingSort = value;
                _railProductGroupTemplateModel?.SetMarking(Marking);
                RaisePropertyChanged(() => MarkingSort);
                RaisePropertyChanged(() => Marking);
            }
        }

        public int MarkingNumber
        {
            get
            {
                return RailProductGroup.MarkingNumber;
            }

            set
            {
                RailProductGroup.MarkingNumber = value;
                _railProductGroupTemplateModel?.SetMarking(Marking);
                RaisePropertyChanged(() => MarkingNumber);
                RaisePropertyChanged(() => Marking);
            }
        }

        /// <summary>
        /// Pushes the group's current marking to the template and bindings without changing it, for
        /// cases where the marking changed on the group directly.
        /// </summary>
        public void UpdateMarking()
        {
            _railProductGroupTemplateModel?.SetMarking(Marking);
            RaisePropertyChanged(() => MarkingNumber);
            RaisePropertyChanged(() => Marking);
        }

        public decimal? Caliber
        {
            // Gives 0 rather than null when there are no rail products, but a real null from the
            // first product is passed through unchanged.
            get => RailProductGroup != null && RailProducts.FirstOrDefault() != null ? RailProducts.FirstOrDefault().Caliber : new decimal?(0);

            set
            {
                RailProducts.FirstOrDefault().Caliber = value;
                // Clearing the caliber clears the label text instead of showing a unit with no
                // value.
                _railProductGroupTemplateModel?.SetCaliber(value.HasValue ? CaliberWithUnit : string.Empty);
                RaisePropertyChanged(() => Caliber);
            }
        }

        public string CaliberWithUnit => RailProductGroup != null && RailProducts.FirstOrDefault() != null ? RailProducts.FirstOrDefault().CaliberWithUnit : string.Empty;

        public string ApplianceText
        {
            // A null or empty text on the group reads as an empty string.
            get => string.IsNullOrEmpty(RailProductGroup.ApplianceText) ? string.Empty : RailProductGroup.ApplianceText;

            set
            {
                // Null is rejected here, so the empty string is the only way to clear the text.
                if (value == null) throw new ArgumentNullException();

                RailProductGroup.ApplianceText = value;
                _railProductGroupTemplateModel?.SetApplianceText(value);
                RaisePropertyChanged(() => ApplianceText);
            }
        }

        public string Location
        {
            get => RailProductGroup.Location;

            set
            {
                // As with ApplianceText, null is rejected and an empty string clears the location.
                if (value == null) throw new ArgumentNullException();

                RailProductGroup.Location = value;
                _railProductGroupTemplateModel?.SetLocation(value);
                RaisePropertyChanged(() => Location);
            }
        }

        public IList<string> OutgoingLocations
        {
            get => RailProductGroup.OutgoingLocations;
            // Unlike the other setters, this one does not update the template;
            // UpdateOutgoingLocation does that for single entries.
            set
            {
                RailProductGroup.OutgoingLocations = value;
                RaisePropertyChanged(() => OutgoingLocations);
            }
        }

        public RibbonColor RibbonColor
        {
            get => RailProductGroup.RibbonColor;

            set
            {
                RailProductGroup.RibbonColor = value;
                _railProductGroupTemplateModel?.SetRibbonColor(value);
                RaisePropertyChanged(() => RibbonColor);
            }
        }

        public IRailProductGroup RailProductGroup { get; private set; }
        public bool IsPreequipped
        {
            get => RailProductGroup.IsPreequipped;
            set
            {
                RailProductGroup.IsPreequipped = value;
                RaisePropertyChanged(() => IsPreequipped);
            }
        }

        public ZPlanBehaviourType ZPlanBehaviourType
        {
            get => RailProductGroup.ZPlanBehaviourType;
            set
            {
                RailProductGroup.ZPlanBehaviourType = value;
                RaisePropertyChanged(() => ZPlanBehaviourType);
            }
        }

        /// <summary>
        /// Null until the template exists, which is what IsSvgContentReady checks.
        /// </summary>
        public string SvgContent => _railProductGroupTemplateModel?.SvgContent;

        public IXmlDocument SvgXmlDocument => _railProductGroupTemplateModel?.SvgXmlContent;

        /// <summary>
        /// Linear scaling: 17.5 maps to 60 and 35 maps to 120.
        /// </summary>
        public static float GetTranslation(decimal movingValue)
        {
            return (float)((movingValue * ConstantOneModuleSvgWidth) / 17.5M);
        }

        public bool IsDragging
        {
            get => _isDragging;
            // Raises a notification on every assignment, even when the value does not change,
            // unlike the SetProperty-based properties.
            set
            {
                _isDragging = value;
                RaisePropertyChanged(() => IsDragging);
            }
        }

        private bool? _isSelected;

        public bool? IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsSvgContentReady => SvgContent != null;

        /// <summary>
        /// Sums over every rail product, so a group of several products is as wide as all of them
        /// together.
        /// </summary>
        public decimal Width => RailProducts.Sum(railProduct => railProduct.Product.ModuleWidth);

        /// <summary>
        /// Also sums over all products; LoadProductSvgAsync passes this count to the template's
        /// constructor.
        /// </summary>
        public decimal NumberModule => RailProducts.Sum(railProduct => railProduct.Product.NumberModule);

        public int NumberPole => Product.NumberPole;

        public bool IsMiniatureCircuitBreaker => ElectricalBehavior == ProductElectricalBehaviorType.MiniatureCircuitBreaker;

        private RuleModel<string> _infringedRule;
        public RuleModel<string> InfringedRule
        {
            get => _infringedRule;
            set
            {
                // HasInfringedRules is derived from this value, so its notification is raised as
                // well, and the template is told so it can show or hide the rule.
                SetProperty(ref _infringedRule, value);
                RaisePropertyChanged(() => this.HasInfringedRules);
                _railProductGroupTemplateModel?.SetInfringedRule(InfringedRule);
            }
        }
        public bool HasInfringedRules => InfringedRule != null;

        public IProduct Product
        {
            get => RailProducts.FirstOrDefault().Product;
            set
            {
                // Only the first product is replaced; NumberModule is raised too because it sums
                // product module counts.
                RailProducts.FirstOrDefault().Product = value;
                RaisePropertyChanged(() => Product);
                RaisePropertyChanged(() => NumberModule);
            }
        }

        /// <summary>
        /// Needs a caliber value, a resolved appliance and a thermal-magnetic circuit breaker.
        /// </summary>
        public bool IsApplianceComputingCompatible => Caliber.HasValue && Appliance != null && RailProductGroup.IsThermalMagneticCircuitBreaker();

        /// <summary>
        /// async void, so callers cannot await it or see its exceptions. Stores the text and
        /// appliance id for one outgoing, updates the template's texts at once, and then rebuilds
        /// the whole icon list after asynchronous lookups. Nothing is done when both the appliance
        /// and the text are empty.
        /// </summary>
        public async void UpdateOutgoingAppliance(int index, IAppliance newAppliance, string applianceText)
        {
            int productOutgoingNodeCount = 0;
            if (newAppliance == null && string.IsNullOrEmpty(applianceText)) return;

            // We don't have OutgoingAppliance specifically set, therefore fallback on the number of outgoing nodes.
            if (OutgoingAppliances == null)
            {
                // Without a stored list, the valid index range comes from the product's outgoing
                // node count; with a stored list it comes from the list's length.
                productOutgoingNodeCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(Product.Id);
            }

            if ((OutgoingAppliances != null && (index >= OutgoingAppliances.Count))
                || (OutgoingAppliances == null && index >= productOutgoingNodeCount))
            {
                Logger.AddLog($"Something went wrong while updating the appliance for outgoing: index is out of range.", "", false);
                return;
            }

            // When no list is stored yet, it is created with one null slot per outgoing node and
            // assigned through the property, so it is stored on the group. With 3 nodes and index
            // 1, the list ends up as null, data, null.
            OutgoingAppliances = OutgoingAppliances ?? new List<OutgoingApplianceData>(new OutgoingApplianceData[productOutgoingNodeCount]);

            if (OutgoingAppliances[index] == null)
            {
                OutgoingAppliances[index] = new OutgoingApplianceData();
            }

            var outgoingAppliance = OutgoingAppliances[index];

            outgoingAppliance.ApplianceText = applianceText;
            // With no appliance the id becomes 0, and only the text is kept.
            outgoingAppliance.IdAppliance = newAppliance?.Id ?? default(int);

            _railProductGroupTemplateModel?.SetOutgoingApplianceTexts(OutgoingAppliances.Select(item => item?.ApplianceText).ToList());

            IList<string> outgoingApplianceStrings = null;

            if (OutgoingAppliances != null)
            {
                outgoingApplianceStrings = new List<string>();

                // One icon entry is produced for each slot, null when the slot is empty or no
                // appliance is found, so icon positions still match outgoing indexes.
                foreach (var item in OutgoingAppliances)
                {
                    string outgoingApplianceString = null;

                    if (item != null)
                    {
                        var appliance = await _applianceRepository.FindByIdAsync(item.IdAppliance);

                        if (appliance != null)
                        {
                            outgoingApplianceString = _localImageService.LoadFile(appliance.PictogramFileName, _localImageService.AppliancePictograph);
                        }
                    }

                    outgoingApplianceStrings.Add(outgoingApplianceString);
                }
            }

            // Icons are sent only after every lookup has finished, so the template receives the
            // full list at once.
            _railProductGroupTemplateModel?.SetOutgoingApplianceIcons(outgoingApplianceStrings);
        }

        /// <summary>
        /// Works like UpdateOutgoingAppliance, but for locations and without awaiting. A null
        /// location is ignored, while an empty string is stored.
        /// </summary>
        public void UpdateOutgoingLocation(int index, string newLocation)
        {
            int productOutgoingNodeCount = 0;
            if (newLocation == null) return;

            // We don't have OutgoingLocations specifically set, therefore fallback on the number of outgoing nodes.
            if (OutgoingLocations == null)
            {
                productOutgoingNodeCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(Product.Id);
            }
            if ((OutgoingLocations != null && (index >= OutgoingLocations.Count))
                || (OutgoingLocations == null && index >= productOutgoingNodeCount))
            {
                Logger.AddLog($"Something went wrong while updating the Location for outgoing: index is out of range.", "", false);
                return;
            }

            // A change notification is raised only when the list is created here. Replacing one
            // entry in an existing list raises none, so the template call below is what shows the
            // change.
            OutgoingLocations = OutgoingLocations ?? new List<string>(new string[productOutgoingNodeCount]);
            OutgoingLocations[index] = newLocation;

            _railProductGroupTemplateModel?.SetOutgoingLocations(OutgoingLocations);
        }

        public bool IsEmptyProduct()
        {
            return RailProductGroup.IsEmptyProduct();
        }

        /// <summary>
        /// Does nothing when a template already exists, unless forceReload drops it first, and
        /// leaves it null for an empty product. Otherwise it gathers icons, texts and the vignette
        /// name, builds the template, sends it every current value, and awaits its Rebuild.
        /// </summary>
        public async Task LoadProductSvgAsync(bool forceReload = false)
        {
            if (forceReload)
            {
                // The old template is disposed before the reference is cleared, so a reload does
                // not leave it undisposed.
                _railProductGroupTemplateModel?.Dispose();
                _railProductGroupTemplateModel = null;
            }
            if (_railProductGroupTemplateModel == null && !this.IsEmptyProduct())
            {
                string applianceIcon = null;
                if (Appliance != null)
                {
                    applianceIcon = _localImageService.LoadFile(Appliance.PictogramFileName, _localImageService.AppliancePictograph);
                }

                IList<string> outgoingApplianceStrings = null;
                IList<string> outgoingApplianceNamesStrings = null;

                // Names and icons are filled in the same loop, so index i in both lists refers to
                // the same outgoing, with nulls for empty slots.
                if (OutgoingAppliances != null)
                {
                    outgoingApplianceNamesStrings = new List<string>();
                    outgoingApplianceStrings = new List<string>();

                    foreach (var item in OutgoingAppliances)
                    {
                        string outgoingApplianceString = null;

                        if (item != null)
                        {
                            var appliance = await _applianceRepository.FindByIdAsync(item.IdAppliance);

                            if (appliance != null)
                            {
                                outgoingApplianceString = _localImageService.LoadFile(appliance.PictogramFileName, _localImageService.AppliancePictograph);
                            }
                        }

                        outgoingApplianceStrings.Add(outgoingApplianceString);
                        outgoingApplianceNamesStrings.Add(item?.ApplianceText);
                    }
                }

                // Empty when no vignette matches the group.
                string vignetteFileName = await GetVignetteFileNameAsync();
                _railProductGroupTemplateModel = new RailProductGroupTemplateModel(vignetteFileName, NumberModule, _parser, _projectStateService, _projectBoardNodeService, _labelingTemplateRepository, _marketFeatureService, _localImageService, _optionService, _enclosureService, _skiaTextMeasure);
                // The update callback is set first in the chain, so any rebuild from the later
                // calls reaches OnUpdateCallback.
                await _railProductGroupTemplateModel
                    .SetUpdateCallback(this.OnUpdateCallback)
                    .SetHasMultiOutgoing(Product.IsMultiOutgoing)
                    .SetCaliber(Caliber.HasValue ? CaliberWithUnit : string.Empty)
                    .SetApplianceText(ApplianceText)
                    .SetOutgoingApplianceTexts(outgoingApplianceNamesStrings)
                    .SetApplianceIconString(applianceIcon)
                    .SetOutgoingApplianceIcons(outgoingApplianceStrings)
                    .SetResidualCurrentBreakerType(RailProductGroup?.RailProducts?.FirstOrDefault()?.Product?.ResidualCurrentBreakerType)
                    .SetMarking(Marking)
                    .SetLocation(Location)
                    .SetOutgoingLocations(OutgoingLocations)
                    .SetRibbonColor(RibbonColor)
                    .SetInfringedRule(InfringedRule)
                    .Rebuild();
            }
        }

        /// <summary>
        /// A null or empty file name clears the icon instead of loading a file.
        /// </summary>
        public void SetApplianceIcon(string filename)
        {
            string applianceIconString = null;
            if (!string.IsNullOrEmpty(filename))
            {
                applianceIconString = _localImageService.LoadFile(filename, _localImageService.AppliancePictograph);
            }
            _railProductGroupTemplateModel?.SetApplianceIconString(applianceIconString);
        }

        /// <summary>
        /// Called by the template after it rebuilds, so bindings on SvgContent re-read the new
        /// markup.
        /// </summary>
        private void OnUpdateCallback()
        {
            RaisePropertyChanged(() => SvgContent);
        }

        /// <summary>
        /// A vignette named "X" gives "X.svg".
        /// </summary>
        private async Task<string> GetVignetteFileNameAsync()
        {
            var vignette = await _vignetteRepository.FindVignetteAsync(RailProductGroup);

            return vignette != null ? vignette.Name + ConstantSvgFileExtension : string.Empty;
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The first call disposes the template and sets the flag; later calls do nothing, whatever
        /// the disposing argument is.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (_railProductGroupTemplateModel != null)
                {
                    _railProductGroupTemplateModel.Dispose();
                    _railProductGroupTemplateModel = null;
                }
                _isDisposed = true;
            }
        }

        #endregion IDisposable Support
    }
}
