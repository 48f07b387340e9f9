namespace RenroFen.ViewModels.Projects.DistributionBoard
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using Acr.UserDialogs;
	using DataLayer.Portable.Catalog;
	using Message.Portable.Resources;
	using MvvmCross.Commands;
	using MvvmCross.Logging;
	using MvvmCross.Navigation;
	using MvvmCross.ViewModels;
	using RenroFen.Models;
	using RenroFen.Parameters;
	using RenroFen.Services;
	using RenroFen.ViewModels.Items;

	/// <summary>
	///     Class modeling an <see cref="EditApplianceViewModel"/>.
	///     Implements the <see cref="BaseNavigationViewModel"/>
	/// </summary>
	/// <seealso cref="BaseNavigationViewModel" />
	public class EditApplianceViewModel
		: BaseNavigationViewModel<RailProductGroupModelParameter, ChangeAppliance>
	{
		#region Constants

		/// <summary>
		/// Upper limit, in characters, for the custom label. It is checked only on Validate, not
		/// while typing.
		/// </summary>
		private const int ConstantApplianceMaxLength = 50;

		#endregion Constants

		#region Fields

		private readonly INavigationParameterService _navigationParameterService;

		private readonly IApplianceRepository _applianceRepository;
		private readonly IApplianceGroupRepository _applianceGroupRepository;
		private readonly ICurrentProjectService _currentProjectService;

		private string _customApplianceText;
		private bool _isCustomApplianceTextValid = true;
		private string _appliancePictogramFilePath;
		private string _customApplianceErrorMessage;

		private IAppliance _selectedAppliance;

		private ICommand _validateCommand;
		private ICommand _selectApplianceCommand;

		private RailProductGroupModel _currentRailProductGroupModel;
		private GenericLabelItemViewModel _applianceGroupHeader;

		private MvxObservableCollection<GenericProductsGroupModel> _availableAppliances;

		#endregion Fields

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="EditApplianceViewModel"/> class.
		/// </summary>
		/// <param name="logProvider">The instance implementing <see cref="IMvxLogProvider"/> interface.</param>
		/// <param name="navigationService">The instance implementing <see cref="IMvxNavigationService"/> interface.</param>
		/// <param name="analyticsService">The instance implementing <see cref="IAnalyticsService"/> interface.</param>
		/// <param name="applianceRepository">The instance implementing <see cref="IApplianceRepository"/> interface.</param>
		/// <param name="userDialogs">The instance implementing <see cref="IUserDialogs"/> interface.</param>
		/// <param name="currentProjectService">The instance implementing <see cref="ICurrentProjectService"/> interface.</param>
		/// <param name="navigationParameterService">The instance implementing <see cref="INavigationParameterService"/> interface.</param>
		/// <param name="applianceGroupRepository">The instance implementing <see cref="IApplianceGroupRepository"/> interface.</param>
		public EditApplianceViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IApplianceRepository applianceRepository,
												ICurrentProjectService currentProjectService, IAnalyticsService analyticsService, INavigationParameterService navigationParameterService,
												IApplianceGroupRepository applianceGroupRepository)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
			this._currentProjectService = currentProjectService;
			this._applianceRepository = applianceRepository;
			this._applianceGroupRepository = applianceGroupRepository;
			this._navigationParameterService = navigationParameterService;

			this._customApplianceText = string.Empty;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		///     Gets or sets the CustomApplianceText.
		/// </summary>
		/// <value>The Custom Appliance Text.</value>
		public string CustomApplianceText
		{
			get
			{
				return this._customApplianceText;
			}

			set
			{
				// Any edit clears an earlier "too long" error, so the user can retry. Validity is
				// set again only on the next Validate.
				this.IsCustomApplianceTextValid = true;

				this.SetProperty(ref this._customApplianceText, value);
			}
		}

		/// <summary>
		///     Gets or sets the appliance pictogram file path.
		/// </summary>
		/// <value>The appliance pictogram file path.</value>
		public string AppliancePictogramFilePath
		{
			get
			{
				return this._appliancePictogramFilePath;
			}

			set
			{
				this.SetProperty(ref this._appliancePictogramFilePath, value);
			}
		}

		/// <summary>
		///     Gets or sets a boolean value indicating whether or not the custom appliance text is valid.
		/// </summary>
		/// <value>A boolean value indicating whether or not the custom appliance text is valid.</value>
		public bool IsCustomApplianceTextValid
		{
			get
			{
				return this._isCustomApplianceTextValid;
			}

			set
			{
				this.SetProperty(ref this._isCustomApplianceTextValid, value);
			}
		}

		/// <summary>
		///     Gets or sets the error message to display below the custom appliance text entry.
		/// </summary>
		/// <value>The error message to display below the custom appliance text entry.</value>
		public string CustomApplianceErrorMessage
		{
			get
			{
				return this._customApplianceErrorMessage;
			}

			set
			{
				this.SetProperty(ref this._customApplianceErrorMessage, value);
			}
		}

		/// <summary>
		///     Gets or sets the available appliances.
		/// </summary>
		/// <value>The available appliances.</value>
		public MvxObservableCollection<GenericProductsGroupModel> AvailableAppliances
		{
			get
			{
				return this._availableAppliances;
			}

			set
			{
				this.SetProperty(ref this._availableAppliances, value);
			}
		}

		/// <summary>
		///     Gets or sets the select appliance command.
		/// </summary>
		/// <value>The select appliance command.</value>
		public ICommand SelectApplianceCommand
		{
			get
			{
				return this._selectApplianceCommand;
			}

			set
			{
				this.SetProperty(ref this._selectApplianceCommand, value);
			}
		}

		/// <summary>
		///     Gets or sets the validate command.
		/// </summary>
		/// <value>The validate command.</value>
		public ICommand ValidateCommand
		{
			get
			{
				return this._validateCommand;
			}

			set
			{
				this.SetProperty(ref this._validateCommand, value);
			}
		}

		#endregion Properties

		#region Methods

		/// <inheritdoc/>
		public override async Task Initialize()
		{
			await this.GetAppliancesAsync();

			await base.Initialize();
		}

		/// <inheritdoc/>
		public override void Prepare(RailProductGroupModelParameter parameter)
		{
			// The parameter is removed as it is read, so only the first Prepare for a given id
			// gets the model. On null, the fields keep their defaults: empty text and no
			// selection.
			this._currentRailProductGroupModel = _navigationParameterService.GetAndRemoveParameter<RailProductGroupModel>(parameter.Id);

			if (_currentRailProductGroupModel == null)
			{
				Logger.AddLog(nameof(EditApplianceViewModel), "CurrentRailProductGroupModel was not found after navigation.", isForced: true);

				return;
			}

			// Sources are tried in this order: a direct Appliance (with ApplianceText overriding
			// its label), then the outgoing appliance at OutgoingIndex, then bare ApplianceText.
			if (this._currentRailProductGroupModel.Appliance != null)
			{
				// AppliancemodificationMode 1
				this.CustomApplianceText = this._currentRailProductGroupModel.ApplianceText ?? this._currentRailProductGroupModel.Appliance.Label;
				this.AppliancePictogramFilePath = this._currentRailProductGroupModel.Appliance.PictogramFilePath;
				this._selectedAppliance = this._currentRailProductGroupModel.Appliance;
			}
			else if (this._currentRailProductGroupModel.OutgoingAppliances != null)
			{
				// AppliancemodificationMode 0
				var currentOutgoingAppliance = this._currentRailProductGroupModel.OutgoingAppliances[parameter.OutgoingIndex];

				if (currentOutgoingAppliance != null)
				{
					this.CustomApplianceText = currentOutgoingAppliance.ApplianceText ?? string.Empty;
					// The lookup may find nothing. The pictogram then becomes null, and the result
					// later carries id 0.
					this._selectedAppliance = _applianceRepository.FindById(currentOutgoingAppliance.IdAppliance);
					this.AppliancePictogramFilePath = this._selectedAppliance?.PictogramFilePath;
				}
			}
			else if (!string.IsNullOrEmpty(this._currentRailProductGroupModel.ApplianceText))
			{
				// AppliancemodificationMode 2
				this.CustomApplianceText = this._currentRailProductGroupModel.ApplianceText;
			}
		}

		/// <inheritdoc/>
		public override void ViewAppeared()
		{
			if (IsClosed)
			{
				return;
			}

			base.ViewAppeared();

			AnalyticsService.TrackEvent("ProductProperties_ApplianceChange");
		}

		/// <inheritdoc/>
		protected override void SetupCommands()
		{
			// Commands are assigned before the base setup runs.
			this.ValidateCommand = new MvxAsyncCommand(this.OnValidateCommandAsync, this.CanExecute);
			this.SelectApplianceCommand = new MvxCommand<ApplianceProductItemViewModel>(this.OnSelectApplianceCommand, this.CanExecute);

			base.SetupCommands();
		}

		private async Task GetAppliancesAsync()
		{
			// With the communication box in use, only appliances allowed in that mode are listed.
			var applianceMode = this._currentProjectService.IsCommunicationBoxUsed ?
				ApplianceMode.BrarorenBoxOnly :
				ApplianceMode.Free;

			var applianceProductGroups = new MvxObservableCollection<GenericProductsGroupModel>();
			var applianceViewModels = new List<ApplianceProductItemViewModel>();

			var applianceGroups = await this._applianceGroupRepository.GetAllAsync();

			// When groups exist, the list is grouped; otherwise all appliances for the mode go
			// into one flat section.
			if (applianceGroups.Any())
			{
				// Groups are shown in ascending Order.
				applianceGroups = applianceGroups.OrderBy(ag => ag.Order);

				foreach (var applianceGroup in applianceGroups)
				{
					var appliances = this._applianceGroupRepository.GetAppliancesBasedOnApplianceMode(
						this._applianceGroupRepository.GetAppliances(applianceGroup.Id),
						applianceMode);
					// Each group adds two entries: a header section holding its label, then a
					// section with its appliances. For example, three groups give six sections.
					applianceViewModels = GenerateApplianceList(appliances);

					// Create the appliance group header:
					this._applianceGroupHeader = new GenericLabelItemViewModel
					{
						Text = applianceGroup.Label
					};

					// Add group header:
					applianceProductGroups.Add(new GenericProductsGroupModel("applianceGroupHeader",
						new System.Collections.ObjectModel.ObservableCollection<MvxNotifyPropertyChanged>
						{
							this._applianceGroupHeader,
						}));

					// Add appliances of group header:
					applianceProductGroups.Add(new GenericProductsGroupModel(AppResources.ApplianceModificationScreenLabelAppliance,
						new System.Collections.ObjectModel.ObservableCollection<MvxNotifyPropertyChanged>(applianceViewModels)));
				}

				this.AvailableAppliances = applianceProductGroups;
			}
			else
			{
				var appliances = await this._applianceRepository.GetAllAsync(applianceMode);

				applianceViewModels = GenerateApplianceList(appliances);

				applianceProductGroups.Add(new GenericProductsGroupModel(AppResources.ApplianceModificationScreenLabelAppliance,
					new System.Collections.ObjectModel.ObservableCollection<MvxNotifyPropertyChanged>(applianceViewModels)));

				this.AvailableAppliances = applianceProductGroups;
			}
		}

		private void OnSelectApplianceCommand(ApplianceProductItemViewModel selectedAppliance)
		{
			// Picking from the list overwrites any typed label with the catalog label.
			this.CustomApplianceText = selectedAppliance.Appliance.Label;
			this.AppliancePictogramFilePath = selectedAppliance.Appliance.PictogramFilePath;
			this._selectedAppliance = selectedAppliance.Appliance;
		}

		private async Task OnValidateCommandAsync()
		{
			// Example: a 51-character label fails and shows the message formatted with 50. A
			// 50-character label passes.
			if (this.CustomApplianceText.Length > ConstantApplianceMaxLength)
			{
				this.CustomApplianceErrorMessage = string.Format(AppResources.ApplianceModificationLabelTooLong, ConstantApplianceMaxLength);
				this.IsCustomApplianceTextValid = false;
			}

			if (this.IsCustomApplianceTextValid)
			{
				// Id 0 is returned when no catalog appliance is selected, which means the label is
				// custom text only.
				int appliaceId = 0;

				if (this._selectedAppliance != null)
				{
					appliaceId = this._selectedAppliance.Id;

					if (this.CustomApplianceText == null)
					{
						this.CustomApplianceText = this._selectedAppliance.Label;
					}
				}

				// Closing returns the choice to the caller. Nothing is returned while the text is
				// invalid, so the screen stays open.
				await NavigationService.Close(this, new ChangeAppliance
				{
					ApplianceId = appliaceId,
					ApplianceText = this._customApplianceText
				});
			}
		}

		/// <summary>
		/// Wraps each appliance in an item view model, keeping the input order. An empty input
		/// gives an empty list.
		/// </summary>
		private List<ApplianceProductItemViewModel> GenerateApplianceList(IEnumerable<IAppliance> appliances)
		{
			var applianceViewModels = new List<ApplianceProductItemViewModel>();

			foreach (var appliance in appliances)
			{
				applianceViewModels.Add(new ApplianceProductItemViewModel { Appliance = appliance });
			}

			return applianceViewModels;
		}
		#endregion Methods
	}
}
