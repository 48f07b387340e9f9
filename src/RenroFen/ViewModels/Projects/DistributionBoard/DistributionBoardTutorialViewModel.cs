namespace RenroFen.ViewModels.Projects.DistributionBoard
{
	using System.Windows.Input;
	using Acr.UserDialogs;
	using Message.Portable.Resources;
	using MvvmCross.Commands;
	using MvvmCross.Logging;
	using MvvmCross.Navigation;
	using RenroFen.Services;

	/// <summary>
	///     Class modeling a <see cref="DistributionBoardTutorialViewModel"/>.
	///     Implements the <see cref="BaseNavigationViewModel"/>
	/// </summary>
	/// <seealso cref="BaseNavigationViewModel" />
	public class DistributionBoardTutorialViewModel : BaseNavigationViewModel
	{
		#region Fields

		/// <summary>
		/// Only settable; it must be assigned before Next or Skip runs, because both handlers write
		/// through it to close the tutorial.
		/// </summary>
		private DistributionBoardMainViewModel _parentViewModel;

		private RenroFen.Models.RailProductGroupModel _firstRailProductGroupModel;
		private ICommand _nextCommand;
		private ICommand _skipCommand;
		private bool _isFirstPageVisible;
		private string _nextButtonText;

		#endregion Fields

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="DistributionBoardTutorialViewModel"/> class.
		/// </summary>
		/// <param name="logProvider">The instance implementing <see cref="IMvxLogProvider"/> interface.</param>
		/// <param name="userDialogs">The instance implementing <see cref="IUserDialogs"/> interface.</param>
		/// <param name="analyticsService">The instance implementing <see cref="IAnalyticsService"/> interface.</param>
		/// <param name="navigationService">The instance implementing <see cref="IMvxNavigationService"/> interface.</param>
		public DistributionBoardTutorialViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IMvxNavigationService navigationService, IAnalyticsService analyticsService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{ }

		#endregion Constructors

		#region Properties

		/// <summary>
		///     Gets or sets the DistributionBoardTutorial skip Command.
		/// </summary>
		public ICommand SkipCommand
		{
			get
			{
				return _skipCommand;
			}

			set
			{
				SetProperty(ref _skipCommand, value);
			}
		}

		/// <summary>
		///     Gets or sets the DistributionBoardTutorial next Command.
		/// </summary>
		public ICommand NextCommand
		{
			get
			{
				return _nextCommand;
			}

			set
			{
				SetProperty(ref _nextCommand, value);
			}
		}

		/// <summary>
		///     Gets or sets the current instance of <see cref="RenroFen.Models.RailProductGroupModel"/>.
		/// </summary>
		public RenroFen.Models.RailProductGroupModel FirstRailProductGroupModel
		{
			get
			{
				return _firstRailProductGroupModel;
			}

			set
			{
				SetProperty(ref _firstRailProductGroupModel, value);
			}
		}

		/// <summary>
		///     Sets the parent <see cref="DistributionBoardMainViewModel"/>.
		/// </summary>
		public DistributionBoardMainViewModel ParentViewModel
		{
			set
			{
				SetProperty(ref _parentViewModel, value);
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether the first page is visible.
		/// </summary>
		public bool IsFirstPageVisible
		{
			get
			{
				return _isFirstPageVisible;
			}

			set
			{
				SetProperty(ref _isFirstPageVisible, value);
			}
		}

		/// <summary>
		///     Gets or sets the text in the next button
		/// </summary>
		public string NextButtonText
		{
			get
			{
				return _nextButtonText;
			}

			set
			{
				SetProperty(ref _nextButtonText, value);
			}
		}

		#endregion Properties

		#region Methods

		/// <inheritdoc/>
		public override void ViewAppeared()
		{
			// A closed view model ignores late appearance events.
			if (IsClosed)
			{
				return;
			}

			base.ViewAppeared();
		}

		/// <inheritdoc/>
		public override void ViewAppearing()
		{
			base.ViewAppearing();

			// The tutorial restarts at the first step each time the view appears, even if the user
			// had already moved on.
			this.IsFirstPageVisible = true;
			this.NextButtonText = AppResources.GlobalNext;
		}

		/// <inheritdoc/>
		protected override void SetupCommands()
		{
			base.SetupCommands();

			this.NextCommand = new MvxCommand(this.OnNextCommand);
			this.SkipCommand = new MvxCommand(this.OnSkipCommand);
		}

		private void OnSkipCommand()
		{
			this._parentViewModel.IsModifyTutorialShown = false;
		}

		/// <summary>
		/// Two-step flow: the first press moves from the splash page to the second page and
		/// relabels the button; the second press closes the tutorial like Skip does.
		/// </summary>
		private void OnNextCommand()
		{
			if (this.IsFirstPageVisible)
			{
				// first step --> hide splash
				this.IsFirstPageVisible = false;
				this.NextButtonText = AppResources.BoardTutorialSecondStepButtonText;
				return;
			}

			// Clearing this flag on the parent is the only way this tutorial closes.
			this._parentViewModel.IsModifyTutorialShown = false;
		}

		#endregion Methods
	}
}
