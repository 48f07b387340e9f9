/*
 * Drives a step-by-step overlay tutorial for creating a distribution board, hosted by a parent
 * view model. The overlay closes when IsCreateTutorialShown is cleared on the parent, on Skip or
 * after the last page. Each view appearance and each Next advance _currentPage by one. Pages 1 to
 * 4 map to four visibility flags whose setters swap the title, description, button and skip texts.
 * LastPage sets how many pages are shown and whether the add-rail row is visible. ParentViewModel
 * must be set before Skip or the final Next, which dereference it.
 */
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Services;
using Xamarin.Forms;
using static Message.Portable.Resources.AppResources;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class CreateDistributionBoardTutorialViewModel : BaseNavigationViewModel
    {
        #region Fields

        /// <summary>
        /// Set only through the write-only ParentViewModel property and used solely to hide the
        /// tutorial.
        /// </summary>
        private DistributionBoardMainViewModel _parentViewModel;

        private ICommand _nextCommand;
        private ICommand _skipCommand;

        private bool _isFirstPageVisible;
        private bool _isSecondPageVisible;
        private bool _isThirdPageVisible;
        private bool _isFourthPageVisible;

        private string _descriptionText;
        private string _nextButtonText;
        private string _titleText;
        private string _skipText;

        /// <summary>
        /// Starts at 0 so the first appearance moves to page 1.
        /// </summary>
        private int _currentPage;
        private int _lastPage;

        private GridLength _addRailRowHeight;
        #endregion

        #region Constructors

        public CreateDistributionBoardTutorialViewModel(IMvxLogProvider logProvider,
            IUserDialogs userDialogs, IMvxNavigationService navigationService, IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }

        #endregion

        #region Properties

        public ICommand SkipCommand
        {
            get => _skipCommand;
            set => SetProperty(ref _skipCommand, value);
        }

        public ICommand NextCommand
        {
            get => _nextCommand;
            set => SetProperty(ref _nextCommand, value);
        }

        public DistributionBoardMainViewModel ParentViewModel
        {
            set => SetProperty(ref _parentViewModel, value);
        }

        public bool IsFirstPageVisible
        {
            get => _isFirstPageVisible;
            set
            {
                SetProperty(ref _isFirstPageVisible, value);
                if (value)
                {
                    // Only the first page sets all four texts; later pages overwrite title and
                    // description and keep the Next and Skip texts until a final page replaces
                    // them.
                    NextButtonText = GlobalNext;
                    TitleText = BoardCreateTutorialFirstStepTitle;
                    DescriptionText = BoardCreateTutorialFirstStepDescription;
                    SkipText = GlobalSkip;
                }
            }
        }

        public bool IsSecondPageVisible
        {
            get => _isSecondPageVisible;
            set 
            {
                SetProperty(ref _isSecondPageVisible, value);
                if (value)
                {
                    TitleText = BoardCreateTutorialSecondStepTitle;
                    DescriptionText = BoardCreateTutorialSecondStepDescription;
                }
            }
        }

        public bool IsThirdPageVisible
        {
            get => _isThirdPageVisible;
            set
            {
                SetProperty(ref _isThirdPageVisible, value);
                if (value)
                {
                    TitleText = BoardCreateTutorialThirdStepTitle;
                    DescriptionText = BoardCreateTutorialThirdStepDescription;

                    // The third page is final only when LastPage is 3, in which case the button
                    // reads as a completion and the skip text is emptied.
                    if (_currentPage == LastPage)
                    {
                        NextButtonText = TutorialGotIt;
                        SkipText = string.Empty;
                    }
                }
            }
        }

        public bool IsFourthPageVisible
        {
            get => _isFourthPageVisible;
            set
            {
                SetProperty(ref _isFourthPageVisible, value);
                if (value)
                {
                    TitleText = BoardCreateTutorialFourthStepTitle;
                    DescriptionText = BoardCreateTutorialFourthStepDescription;
                    // The fourth page always acts as the final page.
                    NextButtonText = TutorialGotIt;
                    SkipText = string.Empty;
                }
            }
        }

        public string NextButtonText
        {
            get => _nextButtonText;
            set => SetProperty(ref _nextButtonText, value);
        }

        public string TitleText
        {
            get => _titleText;
            set => SetProperty(ref _titleText, value);
        }

        public string DescriptionText
        {
            get => _descriptionText;
            set => SetProperty(ref _descriptionText, value);
        }

        public string SkipText
        {
            get => _skipText;
            set => SetProperty(ref _skipText, value);
        }

        public int LastPage
        {
            get => _lastPage;
            set
            {
                SetProperty(ref _lastPage, value);
                // With 3 pages the add-rail row collapses to 0 height; any other value gives it a
                // fixed 60 units.
                AddRailRowHeight = LastPage == 3 ?
                    new GridLength(0, GridUnitType.Absolute) : new GridLength(60, GridUnitType.Absolute);
            }
        }

        public GridLength AddRailRowHeight
        {
            get => _addRailRowHeight;
            set => SetProperty(ref _addRailRowHeight, value);
        }

        #endregion

        #region Methods

        public override void ViewAppeared()
        {
            // Skips the base handling once the view model is closed.
            if (IsClosed)
                return;

            base.ViewAppeared();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Every appearance advances a page, so the view reappearing also moves the tutorial
            // forward.
            SetCurrentPage();
        }

        protected override void SetupCommands()
        {
            base.SetupCommands();
            NextCommand = new MvxCommand(OnNextCommand);
            SkipCommand = new MvxCommand(OnSkipCommand);
        }

        private void OnSkipCommand()
        {
            // Hides the tutorial immediately without changing _currentPage.
            _parentViewModel.IsCreateTutorialShown = false;
        }

        private void OnNextCommand()
        {
            SetCurrentPage();
        }

        private void SetCurrentPage()
        {
            // Increments before checking, so starting from 0 the first call shows page 1.
            _currentPage += 1;

            // For example with LastPage 3: appearing shows page 1, Next shows 2, Next shows 3 with
            // final texts, and the next Next gives 4, which exceeds 3 and hides the tutorial.
            if (_currentPage > LastPage)
            {
                _parentViewModel.IsCreateTutorialShown = false;
            }
            else
            {
                // All four flags are set on each call so exactly one is true for pages 1 to 4;
                // setting a flag to false leaves the texts unchanged, so only the page set to true
                // updates them.
                IsFirstPageVisible = _currentPage == 1;
                IsSecondPageVisible = _currentPage == 2;
                IsThirdPageVisible = _currentPage == 3;
                IsFourthPageVisible = _currentPage == 4;
            }
        }
        #endregion
    }
}
