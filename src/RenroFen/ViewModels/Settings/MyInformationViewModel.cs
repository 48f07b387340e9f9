/*
 * Lets the user edit the company contact details and logo shown in account settings, then stores
 * them through the option service. The constructor reads the stored contact and logo path, and
 * Initialize copies the contact fields into bindable properties. SaveCommand resets the flags,
 * trims the fields and validates them; only if every field passes does it run SaveInfos and close
 * the screen. Picking a logo converts the chosen photo into temporary JPEG files in the
 * application support folder, and SaveInfos later moves those onto the permanent Logo and
 * LogoThumbnail files or removes them. The logo path and its thumbnail path live in two fields
 * that must change together, thumbnail first.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using RenroFen.Results;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Services;
using Message.Portable.Resources;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Settings
{
	/// <summary>
	/// Closes with no result value; on-screen edits stay in the bindable string properties until a
	/// successful save writes them back into Company.
	/// </summary>
	public class MyInformationViewModel : BaseNavigationViewModelResult<EmptyResult>
	{
		#region Constants

		/// <summary>
		/// Image sizes passed to the image service: 512 is given as both the minimum width and
		/// height when checking a picked photo, 1024 bounds the converted logo, and 256 bounds the
		/// thumbnail made from that converted logo.
		/// </summary>
		private const int ConstantMinImageSize = 512;
		private const int ConstantMaxImageSize = 1024;
		private const int ConstantMaxImageThumbnailSize = 256;
		/// <summary>
		/// The two Temp names hold a freshly picked logo until it is saved; SaveInfos then moves
		/// them onto the two final names in the same application support folder.
		/// </summary>
		private const string ConstantLogoTempFileName = "TempLogo.jpg";
		private const string ConstantLogoThumbnailTempFileName = "TempLogoThumbnail.jpg";
		private const string ConstantLogoFileName = "Logo.jpg";
		private const string ConstantLogoThumbnailFileName = "LogoThumbnail.jpg";
		/// <summary>
		/// Quality used by both JPEG conversions, the full logo and its thumbnail.
		/// </summary>
		private const int ConstantJpegCompressionQuality = 90;
		/// <summary>
		/// Every text field shares a 35-character limit; the second street address line reuses
		/// ConstantStreetAddressMaxLength.
		/// </summary>
		private const int ConstantNameMaxLength = 35;
		private const int ConstantStreetAddressMaxLength = 35;
		private const int ConstantPostalCodeMaxLength = 35;
		private const int ConstantCityMaxLength = 35;
		private const int ConstantPhoneMaxLength = 35;
		private const int ConstantMobilePhoneMaxLength = 35;
		private const int ConstantEmailMaxLength = 35;
		private const int ConstantWebsiteMaxLength = 35;

		#endregion Constants

		/// <summary>
		/// The data folder supplies the application support folder where both the temporary and the
		/// final logo files live.
		/// </summary>
		readonly IDataFolderPath _dataFolderPath;
		IImageFileService _imageFileService;
		IOptionService _optionsService;
		IMediaPickerService _mediaPickerService;

		#region Constructors
		public MyInformationViewModel(IMvxLogProvider logProvider,
		                              IOptionService optionService,
		                              IImageFileService imageFileService,
		                              IDataFolderPath dataFolderPath,
		                              IMvxNavigationService navigationService,
																	IUserDialogs userDialogs,
																	IAnalyticsService analyticsService,
																	IMediaPickerService mediaPickerService)
			: base(logProvider,
			       navigationService,
						 userDialogs,
						 analyticsService)
		{
			_optionsService = optionService;
			_imageFileService = imageFileService;
			_mediaPickerService = mediaPickerService;
			_dataFolderPath = dataFolderPath;

			// A missing stored contact is replaced with an empty Contact, so Initialize and
			// SaveInfos can read and write Company without null checks; on save this new object is
			// written back to the option service.
			Company = _optionsService.AccountInformationCompany ?? new Contact();

			// The thumbnail path is not stored separately; it is rebuilt next to the stored logo.
			// Example: a stored path ending in support/Logo.jpg gives support/LogoThumbnail.jpg.
			// When no logo is stored, the thumbnail path stays null.
			AccountLogoPath = _optionsService.AccountLogoPath;
			if (!string.IsNullOrEmpty(AccountLogoPath))
			{
				_logoThumbnailPath = Path.Combine(Path.GetDirectoryName(AccountLogoPath), ConstantLogoThumbnailFileName);
			}
		}
		#endregion

		#region Commands, commands' parameters & commands' possibilities
		/// <summary>
		/// Command properties are assigned in SetupCommands; the setters raise change notification
		/// so bindings pick up the instances created there.
		/// </summary>
		private ICommand _pickLogoCommand;
		public ICommand PickLogoCommand
		{
			get => _pickLogoCommand;
			set
			{
				SetProperty(ref _pickLogoCommand, value, nameof(PickLogoCommand));
			}
		}

		private ICommand _modifyLogoCommand;
		public ICommand ModifyLogoCommand
		{
			get => _modifyLogoCommand;
			set
			{
				SetProperty(ref _modifyLogoCommand, value, nameof(ModifyLogoCommand));
			}
		}

		private ICommand _deleteLogoCommand;
		public ICommand DeleteLogoCommand
		{
			get => _deleteLogoCommand;
			set
			{
				SetProperty(ref _deleteLogoCommand, value, nameof(DeleteLogoCommand));
			}
		}

		private ICommand _saveCommand;
		public ICommand SaveCommand
		{
			get => _saveCommand;
			set
			{
				SetProperty(ref _saveCommand, value, nameof(SaveCommand));
			}
		}
		#endregion

		#region Data binding and fields
		/// <summary>
		/// The contact being edited. It is read only in Initialize and written only in SaveInfos,
		/// so on-screen edits never reach it unless validation passes.
		/// </summary>
		public IContact Company { get; set; }

		/// <summary>
		/// Working copy of Company.Name bound to the view; the other Company* strings below follow
		/// the same pattern. After SanitizesEntries they are never null, which ValidateInput relies
		/// on.
		/// </summary>
		private string _companyName;
		public string CompanyName
		{
			get => _companyName;
			set
			{
				SetProperty(ref _companyName, value, nameof(CompanyName));
			}
		}

		private string _companyStreetAddress;
		public string CompanyStreetAddress
		{
			get => _companyStreetAddress;
			set
			{
				SetProperty(ref _companyStreetAddress, value, nameof(CompanyStreetAddress));
			}
		}

		private string _companyStreetAddressSecondPart;
		public string CompanyStreetAddressSecondPart
		{
			get => _companyStreetAddressSecondPart;
			set
			{
				SetProperty(ref _companyStreetAddressSecondPart, value, nameof(CompanyStreetAddressSecondPart));
			}
		}

		private string _companyCity;
		public string CompanyCity
		{
			get => _companyCity;
			set
			{
				SetProperty(ref _companyCity, value, nameof(CompanyCity));
			}
		}

		private string _companyPostalCode;
		public string CompanyPostalCode
		{
			get => _companyPostalCode;
			set
			{
				SetProperty(ref _companyPostalCode, value, nameof(CompanyPostalCode));
			}
		}

		private string _companyPhone;
		public string CompanyPhone
		{
			get => _companyPhone;
			set
			{
				SetProperty(ref _companyPhone, value, nameof(CompanyPhone));
			}
		}

		private string _companyMobilePhone;
		public string CompanyMobilePhone
		{
			get => _companyMobilePhone;
			set
			{
				SetProperty(ref _companyMobilePhone, value, nameof(CompanyMobilePhone));
			}
		}

		private string _companyEmail;
		public string CompanyEmail
		{
			get => _companyEmail;
			set
			{
				SetProperty(ref _companyEmail, value, nameof(CompanyEmail));
			}
		}

		private string _companyWebsite;
		public string CompanyWebsite
		{
			get => _companyWebsite;
			set
			{
				SetProperty(ref _companyWebsite, value, nameof(CompanyWebsite));
			}
		}

		/// <summary>
		/// Per-field validity flags: CleanErrorList sets all of them to true, and ValidateInput
		/// sets only the failing ones to false.
		/// </summary>
		private bool _isCompanyNameValid;
		public bool IsCompanyNameValid
		{
			get => _isCompanyNameValid;
			set
			{
				SetProperty(ref _isCompanyNameValid, value, nameof(IsCompanyNameValid));
			}
		}

		private bool _isCompanyStreetAddressValid;
		public bool IsCompanyStreetAddressValid
		{
			get => _isCompanyStreetAddressValid;
			set
			{
				SetProperty(ref _isCompanyStreetAddressValid, value, nameof(IsCompanyStreetAddressValid));
			}
		}

		private bool _isCompanyStreetAddressSecondPartValid;
		public bool IsCompanyStreetAddressSecondPartValid
		{
			get => _isCompanyStreetAddressSecondPartValid;
			set
			{
				SetProperty(ref _isCompanyStreetAddressSecondPartValid, value, nameof(IsCompanyStreetAddressSecondPartValid));
			}
		}

		private bool _isCompanyCityValid;
		public bool IsCompanyCityValid
		{
			get => _isCompanyCityValid;
			set
			{
				SetProperty(ref _isCompanyCityValid, value, nameof(IsCompanyCityValid));
			}
		}

		private bool _isCompanyPostalCodeValid;
		public bool IsCompanyPostalCodeValid
		{
			get => _isCompanyPostalCodeValid;
			set
			{
				SetProperty(ref _isCompanyPostalCodeValid, value, nameof(IsCompanyPostalCodeValid));
			}
		}

		private bool _isCompanyPhoneValid;
		public bool IsCompanyPhoneValid
		{
			get => _isCompanyPhoneValid;
			set
			{
				SetProperty(ref _isCompanyPhoneValid, value, nameof(IsCompanyPhoneValid));
			}
		}

		private bool _isCompanyMobilePhoneValid;
		public bool IsCompanyMobilePhoneValid
		{
			get => _isCompanyMobilePhoneValid;
			set
			{
				SetProperty(ref _isCompanyMobilePhoneValid, value, nameof(IsCompanyMobilePhoneValid));
			}
		}

		private bool _isCompanyEmailValid;
		public bool IsCompanyEmailValid
		{
			get => _isCompanyEmailValid;
			set
			{
				SetProperty(ref _isCompanyEmailValid, value, nameof(IsCompanyEmailValid));
			}
		}

		private bool _isCompanyWebsiteValid;
		public bool IsCompanyWebsiteValid
		{
			get => _isCompanyWebsiteValid;
			set
			{
				SetProperty(ref _isCompanyWebsiteValid, value, nameof(IsCompanyWebsiteValid));
			}
		}

		/// <summary>
		/// Error texts for the fields. ValidateInput writes them only on failure and CleanErrorList
		/// leaves them alone, so the flags, not these strings, tell whether a field currently has
		/// an error.
		/// </summary>
		private string _companyNameErrorMessage;
		public string CompanyNameErrorMessage
		{
			get => _companyNameErrorMessage;
			set
			{
				SetProperty(ref _companyNameErrorMessage, value, nameof(CompanyNameErrorMessage));
			}
		}

		private string _companyStreetAddressErrorMessage;
		public string CompanyStreetAddressErrorMessage
		{
			get => _companyStreetAddressErrorMessage;
			set
			{
				SetProperty(ref _companyStreetAddressErrorMessage, value, nameof(CompanyStreetAddressErrorMessage));
			}
		}

		private string _companyStreetAddressSecondPartErrorMessage;
		public string CompanyStreetAddressSecondPartErrorMessage
		{
			get => _companyStreetAddressSecondPartErrorMessage;
			set
			{
				SetProperty(ref _companyStreetAddressSecondPartErrorMessage, value, nameof(CompanyStreetAddressSecondPartErrorMessage));
			}
		}

		private string _companyCityErrorMessage;
		public string CompanyCityErrorMessage
		{
			get => _companyCityErrorMessage;
			set
			{
				SetProperty(ref _companyCityErrorMessage, value, nameof(CompanyCityErrorMessage));
			}
		}

		private string _companyPostalCodeErrorMessage;
		public string CompanyPostalCodeErrorMessage
		{
			get => _companyPostalCodeErrorMessage;
			set
			{
				SetProperty(ref _companyPostalCodeErrorMessage, value, nameof(CompanyPostalCodeErrorMessage));
			}
		}

		private string _companyPhoneErrorMessage;
		public string CompanyPhoneErrorMessage
		{
			get => _companyPhoneErrorMessage;
			set
			{
				SetProperty(ref _companyPhoneErrorMessage, value, nameof(CompanyPhoneErrorMessage));
			}
		}

		private string _companyMobilePhoneErrorMessage;
		public string CompanyMobilePhoneErrorMessage
		{
			get => _companyMobilePhoneErrorMessage;
			set
			{
				SetProperty(ref _companyMobilePhoneErrorMessage, value, nameof(CompanyMobilePhoneErrorMessage));
			}
		}

		private string _companyEmailErrorMessage;
		public string CompanyEmailErrorMessage
		{
			get => _companyEmailErrorMessage;
			set
			{
				SetProperty(ref _companyEmailErrorMessage, value, nameof(CompanyEmailErrorMessage));
			}
		}

		private string _companyWebsiteErrorMessage;
		public string CompanyWebsiteErrorMessage
		{
			get => _companyWebsiteErrorMessage;
			set
			{
				SetProperty(ref _companyWebsiteErrorMessage, value, nameof(CompanyWebsiteErrorMessage));
			}
		}

		/// <summary>
		/// _logoThumbnailPath raises no notification of its own; the AccountLogoPath setter
		/// announces AccountLogoThumbnailPath. Code must therefore assign _logoThumbnailPath before
		/// AccountLogoPath, or the view reads the old thumbnail.
		/// </summary>
		private string _logoThumbnailPath;
		private string _logoPath;
		/// <summary>
		/// Setting the logo path also notifies AccountLogoThumbnailPath and IsLogoSet, because both
		/// are computed from the backing fields. A null path means no logo, which SaveInfos turns
		/// into deleting the final logo files.
		/// </summary>
		public string AccountLogoPath
		{
			get => _logoPath;
			set
			{
				SetProperty(ref _logoPath, value, nameof(AccountLogoPath));
				RaisePropertyChanged(nameof(AccountLogoPath));
				RaisePropertyChanged(nameof(AccountLogoThumbnailPath));
				RaisePropertyChanged(nameof(IsLogoSet));
			}
		}

		public string AccountLogoThumbnailPath => _logoThumbnailPath;

		/// <summary>
		/// True for any non-empty path, whether it points at the temporary logo file or the final
		/// one.
		/// </summary>
		public Boolean IsLogoSet => !string.IsNullOrEmpty(_logoPath);

		/// <summary>
		/// Accepts a string whose first character is none of backslash, dot, slash, colon,
		/// asterisk, question mark, less-than, greater-than or pipe, and whose later characters are
		/// none of those except the dot. Example: "Acme Inc." passes, while ".Acme" and "Acme/Co"
		/// fail.
		/// </summary>
		private Regex _reguarFiledValidation = new Regex(@"^[^\\\./:\*\?\<>\|]{1}[^\\/:\*\?\<>\|]*$");
		private Regex _emailFieldValidation = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$");

		#endregion
		#region Init
		/// <summary>
		/// Copies each stored contact field into its bindable property, then resets the validity
		/// flags so the screen opens with no field marked invalid.
		/// </summary>
		public override Task Initialize()
		{
			CompanyName = Company.Name;
			CompanyStreetAddress = Company.StreetAddress;
			CompanyStreetAddressSecondPart = Company.StreetAddressSecondPart;
			CompanyCity = Company.City;
			CompanyPostalCode = Company.PostalCode;
			CompanyPhone = Company.Phone;
			CompanyMobilePhone = Company.MobilePhone;
			CompanyEmail = Company.Email;
			CompanyWebsite = Company.Website;
			CleanErrorList();
			return base.Initialize();
		}

		/// <summary>
		/// All four commands share the base class's CanExecute. Save runs OnValidateAsync rather
		/// than SaveInfos, so nothing is stored without validation.
		/// </summary>
		protected override void SetupCommands()
		{
			PickLogoCommand = new MvxAsyncCommand(OnPickLogoAsync, CanExecute);
			ModifyLogoCommand = new MvxAsyncCommand(OnModifyLogoAsync, CanExecute);
			DeleteLogoCommand = new MvxAsyncCommand(OnDeleteLogoAsync, CanExecute);
			SaveCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
			base.SetupCommands();
		}
		#endregion
		#region SaveAction
		/// <summary>
		/// Writes the working fields into Company, hands Company and the current logo path to the
		/// option service, then reconciles the logo files before saving. With T as the temp logo
		/// and L as Logo.jpg: if the path equals L, the files are untouched; if it equals T, the
		/// old L files are deleted, the temp files moved onto L and the stored path changed to L;
		/// if it is null, the old L files are deleted and leftover temp files removed.
		/// </summary>
		private void SaveInfos()
		{
			Company.Name = CompanyName;
			Company.StreetAddress = CompanyStreetAddress;
			Company.StreetAddressSecondPart = CompanyStreetAddressSecondPart;
			Company.City = CompanyCity;
			Company.PostalCode = CompanyPostalCode;
			Company.Phone = CompanyPhone;
			Company.MobilePhone = CompanyMobilePhone;
			Company.Email = CompanyEmail;
			Company.Website = CompanyWebsite;

			_optionsService.AccountInformationCompany = Company;
			_optionsService.AccountLogoPath = AccountLogoPath;

			// Built with the same Path.Combine over ApplicationSupportFolderPath that
			// OnPickLogoAsync uses, so a freshly picked logo path compares equal to tempLogoPath
			// as a string.
			var tempLogoPath = Path.Combine(
				_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoTempFileName);
			var tempLogoThumbnailPath = Path.Combine(
				_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoThumbnailTempFileName);
			var logoPath = Path.Combine(
				_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoFileName);
			var logoThumbnailPath = Path.Combine(
				_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoThumbnailFileName);
			if (AccountLogoPath != logoPath)
			{
				// Final files are removed first because File.Move throws when the destination
				// already exists.
				if (File.Exists(logoThumbnailPath)) File.Delete(logoThumbnailPath);
				if (File.Exists(logoPath)) File.Delete(logoPath);

				if (AccountLogoPath == tempLogoPath)
				{
					File.Move(tempLogoPath, logoPath);
					File.Move(tempLogoThumbnailPath, logoThumbnailPath);
					// Replaces the temporary path assigned to the option service above, so the
					// stored path names the moved file rather than the temp name.
					_optionsService.AccountLogoPath = logoPath;
				}
				// Clears temp files from a pick that was later replaced by a delete; after a move,
				// these checks find nothing.
				if (File.Exists(tempLogoPath)) File.Delete(tempLogoPath);
				if (File.Exists(tempLogoThumbnailPath)) File.Delete(tempLogoThumbnailPath);
			}

			// Persists the contact and the logo path set above.
			_optionsService.Save();
		}

		/// <summary>
		/// Runs before ValidateInput so that the length and pattern checks see trimmed text and
		/// never a null string.
		/// </summary>
		private void SanitizesEntries()
		{
			CompanyName = SanitizeEntry(CompanyName);
			CompanyStreetAddress = SanitizeEntry(CompanyStreetAddress);
			CompanyStreetAddressSecondPart = SanitizeEntry(CompanyStreetAddressSecondPart);
			CompanyCity = SanitizeEntry(CompanyCity);
			CompanyPostalCode = SanitizeEntry(CompanyPostalCode);
			CompanyPhone = SanitizeEntry(CompanyPhone);
			CompanyMobilePhone = SanitizeEntry(CompanyMobilePhone);
			CompanyEmail = SanitizeEntry(CompanyEmail);
			CompanyWebsite = SanitizeEntry(CompanyWebsite);
		}

		/// <summary>
		/// Null or empty becomes empty, and anything else is trimmed at both ends. Example: "  Acme
		/// " becomes "Acme"; a value of only spaces becomes empty and then passes validation as a
		/// blank field.
		/// </summary>
		private string SanitizeEntry(string entry)
		{
			if(string.IsNullOrEmpty(entry))
			{
				return string.Empty;
			}
			return entry.Trim();
		}

		/// <summary>
		/// Flags are reset first so that a field fixed since the last attempt is no longer shown as
		/// invalid. On any failure, the screen stays open with the failing flags and messages set,
		/// and nothing is saved.
		/// </summary>
		private async Task OnValidateAsync()
		{
			CleanErrorList();
			SanitizesEntries();
			var validInput = ValidateInput();
			if (validInput)
			{
				SaveInfos();
				await NavigationService.Close(this);
			}
		}
		#endregion SaveAction

		#region Controls
		/// <summary>
		/// Checks every field without returning early, so all errors appear at once. For each field
		/// the length test runs first, and the character test runs only if the length is fine, so a
		/// field shows one message. Example: a 36-character name gets the length message formatted
		/// with "35"; "Acme/Tools" gets the special-character message.
		/// </summary>
		private bool ValidateInput()
		{
			var isValid = true;

			if (CompanyName.Length > ConstantNameMaxLength)
			{
				CompanyNameErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantNameMaxLength.ToString());
				IsCompanyNameValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyName))
			{
				CompanyNameErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyNameValid = false;
				isValid = false;
			}

			if (CompanyStreetAddress.Length > ConstantStreetAddressMaxLength)
			{
				CompanyStreetAddressErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
				IsCompanyStreetAddressValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyStreetAddress))
			{
				CompanyStreetAddressErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyStreetAddressValid = false;
				isValid = false;
			}

			if (CompanyStreetAddressSecondPart.Length > ConstantStreetAddressMaxLength)
			{
				CompanyStreetAddressSecondPartErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
				IsCompanyStreetAddressSecondPartValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyStreetAddressSecondPart))
			{
				CompanyStreetAddressSecondPartErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyStreetAddressSecondPartValid = false;
				isValid = false;
			}

			if (CompanyPostalCode.Length > ConstantPostalCodeMaxLength)
			{
				CompanyPostalCodeErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPostalCodeMaxLength.ToString());
				IsCompanyPostalCodeValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyPostalCode))
			{
				CompanyPostalCodeErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyPostalCodeValid = false;
				isValid = false;
			}

			if (CompanyCity.Length > ConstantCityMaxLength)
			{
				CompanyCityErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantCityMaxLength.ToString());
				IsCompanyCityValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyCity))
			{
				CompanyCityErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyCityValid = false;
				isValid = false;
			}

			if (CompanyPhone.Length > ConstantPhoneMaxLength)
			{
				CompanyPhoneErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPhoneMaxLength.ToString());
				IsCompanyPhoneValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyPhone))
			{
				CompanyPhoneErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyPhoneValid = false;
				isValid = false;
			}

			if (CompanyMobilePhone.Length > ConstantMobilePhoneMaxLength)
			{
				CompanyMobilePhoneErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantMobilePhoneMaxLength.ToString());
				IsCompanyMobilePhoneValid = false;
				isValid = false;
			}
			else if (!RegularFieldValidation(CompanyMobilePhone))
			{
				CompanyMobilePhoneErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyMobilePhoneValid = false;
				isValid = false;
			}

			// Website is checked only for length, so slashes and colons, which the regular check
			// would reject, are accepted here.
			if (CompanyWebsite.Length > ConstantWebsiteMaxLength)
			{
				CompanyWebsiteErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantWebsiteMaxLength.ToString());
				IsCompanyWebsiteValid = false;
				isValid = false;
			}

			// Email uses its own pattern instead of the regular check; an empty email passes.
			if (CompanyEmail.Length > ConstantEmailMaxLength)
			{
				CompanyEmailErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantEmailMaxLength.ToString());
				IsCompanyEmailValid = false;
				isValid = false;
			}else if(!EmailFieldValidation(CompanyEmail))
			{
				CompanyEmailErrorMessage = AppResources.ProjectPropertiesInfoModificationEmailError;
				IsCompanyEmailValid = false;
				isValid = false;
			}

			return isValid;
		}

		/// <summary>
		/// Only the validity flags are reset; the error-message properties keep their text.
		/// </summary>
		private void CleanErrorList()
		{
			IsCompanyNameValid = true;
			IsCompanyStreetAddressValid = true;
			IsCompanyStreetAddressSecondPartValid = true;
			IsCompanyCityValid = true;
			IsCompanyPostalCodeValid = true;
			IsCompanyPhoneValid = true;
			IsCompanyMobilePhoneValid = true;
			IsCompanyEmailValid = true;
			IsCompanyWebsiteValid = true;
		}
		#endregion

		#region Logo-Actions

		/// <summary>
		/// If permission is denied, the method stops after the permission dialog; a null pick
		/// leaves the logo state unchanged.
		/// </summary>
		private async Task OnPickLogoAsync()
		{

			var permisionGranted = await RequestPermissionForPhotosAsync();
			if (!permisionGranted)
			{
				return;
			}

			var file = await _mediaPickerService.PickPhotoAsync();

			if (file != null)
			{
				// A rejected photo triggers an alert and the picked file is deleted before
				// returning, so no temp file is written and the current logo stays.
				var validImage = await _imageFileService.CheckImageMinimumSizeAsync(file.FullPath, ConstantMinImageSize, ConstantMinImageSize);
				if (!validImage)
				{
					await UserDialogs.AlertAsync(AppResources.AccountInformationsModifyLogoTooSmall);
					File.Delete(file.FullPath);
					return;
				}

				var tempFolderPath = _dataFolderPath.ApplicationSupportFolderPath;
				// CreateDirectory does nothing when the folder already exists; the Exists check
				// guards the rest.
				Directory.CreateDirectory(tempFolderPath);
				if (Directory.Exists(tempFolderPath))
				{
					var fileLogoPath = Path.Combine(tempFolderPath, ConstantLogoTempFileName);
					// Removes an earlier unsaved pick so the conversion writes a fresh temp logo.
					if (File.Exists(fileLogoPath)) File.Delete(fileLogoPath);
					if (_imageFileService.ConvertImage(
							file.FullPath,
							ConstantMaxImageSize, ConstantMaxImageSize,
							fileLogoPath, ConstantJpegCompressionQuality))
					{
						var fileThumbnailPath = Path.Combine(tempFolderPath, ConstantLogoThumbnailTempFileName);
						// The thumbnail is made from the 1024-bounded logo rather than the picked
						// file, which is deleted below.
						_imageFileService.ConvertImage(
							fileLogoPath,
							ConstantMaxImageThumbnailSize, ConstantMaxImageThumbnailSize,
							fileThumbnailPath, ConstantJpegCompressionQuality);
						// Thumbnail field first, then the logo path, whose setter raises the
						// thumbnail notification.
						_logoThumbnailPath = fileThumbnailPath;
						AccountLogoPath = fileLogoPath;
					}
					else
					{
						// A failed conversion clears the logo entirely, so a later save deletes
						// the final logo files just as a delete would.
						_logoThumbnailPath = null;
						AccountLogoPath = null;
					}
				}
				// The picked file is deleted whether or not the conversion succeeded.
				File.Delete(file.FullPath);
			}
		}
		/// <summary>
		/// Photos permission is checked first, and its failure ends the check. Storage-write
		/// permission is also required, but only on Android. Each denial shows a dialog offering to
		/// open the app settings.
		/// </summary>
		private async Task<bool> RequestPermissionForPhotosAsync()
		{
			bool hasPermissions = true;
			if(! await CheckHasPhotosPermissionAsync())
			{
				await DisplayPhotosPermissionErrorAsync();
				hasPermissions = false;
			}
			if ( hasPermissions && Device.RuntimePlatform == Device.Android)
			{
				if (!await CheckHasStoragePermissionAsync())
				{
					await DisplayStoragePermissionErrorAsync();
					hasPermissions = false;
				}
			}
			return hasPermissions;
		}

		/// <summary>
		/// Prompts only when permission is not already granted; any status other than Granted after
		/// the request counts as refused.
		/// </summary>
		private async Task<bool> CheckHasStoragePermissionAsync()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

			if (status != PermissionStatus.Granted)
			{
				status = await Permissions.RequestAsync<Permissions.StorageWrite>();
			}
			return (status == PermissionStatus.Granted);
		}

		private async Task DisplayStoragePermissionErrorAsync()
		{
			// ConfirmAsync returns true for the first button, labelled with the Settings text, and
			// that opens the app's system settings page; the OK button just closes the dialog.
			var settingsGo = await UserDialogs.ConfirmAsync(
										AppResources.ShowroomLoadFromGalleryPopUpSettingsText,
										AppResources.ShowroomLoadFromGalleryPopUpSettingsTitle,
										AppResources.GlobalSettings,
										AppResources.GlobalOK);
			if (settingsGo)
			{
				AppInfo.ShowSettingsUI();
			}
		}

		private async Task<bool> CheckHasPhotosPermissionAsync()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.Photos>();

			if (status != PermissionStatus.Granted)
			{
				status = await Permissions.RequestAsync<Permissions.Photos>();
			}
			return (status == PermissionStatus.Granted);
		}

		/// <summary>
		/// Shows the same dialog text as the storage-permission error.
		/// </summary>
		private async Task DisplayPhotosPermissionErrorAsync()
		{
			var settingsGo = await UserDialogs.ConfirmAsync(
										AppResources.ShowroomLoadFromGalleryPopUpSettingsText,
										AppResources.ShowroomLoadFromGalleryPopUpSettingsTitle,
										AppResources.GlobalSettings,
										AppResources.GlobalOK);
			if (settingsGo)
			{
				AppInfo.ShowSettingsUI();
			}
		}

		/// <summary>
		/// Acts only when a logo is already set; otherwise Modify does nothing. A new pick replaces
		/// the temp files, while a rejected pick keeps the current logo.
		/// </summary>
		private async Task OnModifyLogoAsync()
		{
			if (string.IsNullOrEmpty(AccountLogoPath))
			{
				return;
			}
			await OnPickLogoAsync();
		}

		/// <summary>
		/// Clears the paths in memory after confirmation. The files stay on disk until SaveInfos
		/// deletes the final logo files, because the path no longer equals Logo.jpg; leaving
		/// without saving keeps the stored logo.
		/// </summary>
		private async Task OnDeleteLogoAsync()
		{
			if (string.IsNullOrEmpty(AccountLogoPath))
			{
				return;
			}
			var deleteConfirmation = await UserDialogs.ConfirmAsync(
										AppResources.MyInformationScreenDeleteLogoMessage,
										null,
										AppResources.GlobalDelete,
										AppResources.GlobalCancel);
			if (deleteConfirmation)
			{
				_logoThumbnailPath = null;
				AccountLogoPath = null;
			}
		}
		#endregion

		#region validationToolbox

		/// <summary>
		/// An empty email passes, so the field may be left blank; SanitizesEntries has already
		/// turned null into empty.
		/// </summary>
		private bool EmailFieldValidation(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}
			return _emailFieldValidation.IsMatch(value);
		}

		/// <summary>
		/// Empty values pass, so optional fields may be left blank; every non-empty value must
		/// match the character pattern.
		/// </summary>
		private bool RegularFieldValidation(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}
			return _reguarFiledValidation.IsMatch(value);
		}
		#endregion
	}
}
