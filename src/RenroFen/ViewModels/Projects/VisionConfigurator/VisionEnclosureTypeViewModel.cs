/*
 * First step of the wizard. It lists enclosure types with the number of incoming products that
 * belong to each type, and it records the type the user picks. Picking an item that has products
 * stores its id and runs the NextCommand set by the host. The stored id narrows CreateFilter only
 * while the step is hidden, so the host sees the choice once it hides this step, while the step
 * itself is shown with the full list. LoadDataAsync clears the previous choice first, so returning
 * here forgets it. NextCommand must be assigned before any selection, because it is run without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.ViewModels.Items;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    public class VisionEnclosureTypeViewModel : StepBaseViewModel
    {
        #region Variables

        private readonly IVisionCabinetTypeRepository _visionCabinetTypeRepository;
        private readonly ILocalImageService _localImageService;
        private ICommand _selectEnclosureCommand;
        private ICommand _nextCommand;

        private ObservableCollection<VisionCabinetTypeItemViewModel> _enclosureList;
        /// <summary>
        /// Null means no type has been chosen yet, or the choice was cleared.
        /// </summary>
        private int? _enclosureModelId;
        #endregion

        #region Constructors

        public VisionEnclosureTypeViewModel(IVisionCabinetTypeRepository visionCabinetTypeRepository,ILocalImageService localImageService)
        {
            _visionCabinetTypeRepository = visionCabinetTypeRepository;
            _localImageService = localImageService;
        }

        #endregion

        #region Properties


        public ObservableCollection<VisionCabinetTypeItemViewModel> EnclosureList
        {
            get => _enclosureList;
            set => SetProperty(ref _enclosureList, value);
        }

        public ICommand SelectEnclosureCommand
        {
            get => _selectEnclosureCommand;
            set => SetProperty(ref _selectEnclosureCommand, value);
        }

        public ICommand NextCommand
        {
            get => _nextCommand;
            set => SetProperty(ref _nextCommand, value);
        }

        #endregion

        #region Methods
        public override void Initialize()
        {
            SelectEnclosureCommand = new MvxCommand<VisionCabinetTypeItemViewModel>(OnSelectEnclosureCommand);

            Title = AppResources.VisionConfigurationEnclosureTypeTitle;
            // Both buttons are hidden because the step advances by choosing an item.
            HasBack = false;
            HasNext = false;
        }

        public override async Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            ClearData();

            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            // Types are sorted by Order. Each SolutionsCount counts the filtered products with
            // that type id; for example, with five products of which three have type 2, the item
            // for type 2 shows 3. A blank image file name gives a null image.
            IEnumerable<VisionCabinetTypeItemViewModel> visionEnclosureTypes = (await _visionCabinetTypeRepository.GetAllAsync()).OrderBy(item => item.Order)
                .Select(item => new VisionCabinetTypeItemViewModel
                {
                    Id = item.Id,
                    ImageSource = string.IsNullOrWhiteSpace(item.ImageFileName) ? null : _localImageService.GetFileName(item.ImageFileName, _localImageService.VisionCabinetType),
                    Label = item.Label,
                    SolutionsCount = FilteredSolutions.Count(solution => solution.IdVisionCabinetType == item.Id)
                });
            
            // The query is deferred and runs when the collection is built here, after the base
            // call has set FilteredSolutions.
            EnclosureList = new ObservableCollection<VisionCabinetTypeItemViewModel>(visionEnclosureTypes);
        }

        public override void ClearData()
        {
            _enclosureModelId = null;
        }

        public override Func<IVisionCabinetProduct, bool> CreateFilter()
        {
            // While the step is on screen it does not narrow the list, so its own counts cover all
            // incoming products.
            if (IsVisible)
                return base.CreateFilter();

            if (!_enclosureModelId.HasValue)
                return base.CreateFilter();

            return solution => solution.IdVisionCabinetType == _enclosureModelId.Value;
        }

        private void OnSelectEnclosureCommand(VisionCabinetTypeItemViewModel enclosureItemViewModel)
        {
            // Types with zero products cannot be chosen, which keeps the wizard from reaching an
            // empty result this way.
            if (enclosureItemViewModel.SolutionsCount == 0)
                return;

            _enclosureModelId = enclosureItemViewModel.Id;
            NextCommand.Execute(null);
        }
        #endregion
    }
}
