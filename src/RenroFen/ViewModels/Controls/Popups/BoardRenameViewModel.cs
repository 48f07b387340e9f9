/*
 * Lets the user rename one distribution board of a project, rejecting names outside 1 to 50
 * characters or already used by another board. SetData must run before saving, because it supplies
 * the project and board item that SetNewNameAsync reads. OnSaveAsync treats a null or empty result
 * from SetNewNameAsync as success and otherwise puts the returned message into SubTitle.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
 using DataLayer.Portable.Installation;
using MvvmCross.Navigation;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class BoardRenameViewModel : InputPromptPopupBaseViewModel
    {
        private const int ConstantBoardNameMinLength = 1;
        private const int ConstantBoardNameMaxLength = 50;

        private readonly IProjectService _projectService;
        private readonly IProjectBoardService _projectBoardService;
        private IProject _project;
        private BaseBoardItemViewModel _boardItemViewModel;

        public BoardRenameViewModel(IMvxNavigationService navigationService, IProjectService projectService, IProjectBoardService projectBoardService) : base(navigationService)
        {
            _projectService = projectService;
            _projectBoardService = projectBoardService;

            // SubTitle starts as the hint against reusing names and is later replaced by whatever
            // validation message OnSaveAsync receives.
            SubTitle = AppResources.DistributionBoardRenameDontUseExistingName;
            CancelButtonText = AppResources.GlobalCancel;
            OkButtonText = AppResources.GlobalOK;

            _projectService = projectService;
        }

        /// <summary>
        /// Aliases the base Input, so setting it pre-fills the text field with the board's current
        /// name.
        /// </summary>
        public string CurrentName
        {
            get => Input;
            set => Input = value;
        }

        public void SetData(IProject project, BaseBoardItemViewModel boardItemViewModel)
        {
            _project = project;
            _boardItemViewModel = boardItemViewModel;
            Title = AppResources.DistributionBoardRenameTitle + " " + _boardItemViewModel.Name;

            CurrentName = _boardItemViewModel.Name;
        }

        public override async Task<bool> OnSaveAsync(string input)
        {
            var validationResult = await SetNewNameAsync(input);
            if (string.IsNullOrEmpty(validationResult))
                return true;

            SubTitle = validationResult;
            return false;
        }

        /// <summary>
        /// Returns an error message or null; the name is changed and the project saved only once
        /// both checks pass, so a rejected name leaves the board untouched.
        /// </summary>
        private async Task<string> SetNewNameAsync(string newName)
        {
            if (newName.Length < ConstantBoardNameMinLength || newName.Length > ConstantBoardNameMaxLength)
            {
                return string.Format(AppResources.
                   DistributionBoardRenameError, ConstantBoardNameMinLength.ToString(), ConstantBoardNameMaxLength.ToString());
            }

            // Exact, case-sensitive match against the project's other boards.
            if (_projectBoardService.GetBoards(_project).Any(node => node != _boardItemViewModel.DistributionBoardNode && node.DistributionBoard.Name == newName))
            {
                return AppResources.DistributionBoardRenameDontUseExistingName;
            }

            // The board's own node is excluded from the duplicate check above, so saving the
            // unchanged name passes and simply saves the project again.
            _boardItemViewModel.Name = newName;
            await _projectService.SaveProjectAsync(_project);

            return null;
        }
    }
}
