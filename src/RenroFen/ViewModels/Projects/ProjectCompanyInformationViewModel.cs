/*
 * Edits the company contact details and logo held by the option service, and writes them back only
 * when every field passes validation. Initialize copies the stored contact into the bound text
 * properties, and Save trims them, validates them, persists them and closes the screen. Picking a
 * logo checks permissions, then converts the photo into temporary logo and thumbnail files; on
 * save these are moved over the final files or, if the logo was removed, the final files are
 * deleted. The logo path and the thumbnail path move together, and the logo path's setter also
 * announces changes to the thumbnail path and IsLogoSet.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Messages;
using RenroFen.Results;
using RenroFen.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects
{
	public class ProjectCompanyInformationViewModel : BaseNavigationViewModelResult<EmptyResult>
	{
		#region Constants.

		/// <summary>
		/// A picked photo must be at least this many pixels in both width and height, or it is
		/// rejected before conversion.
		/// </summary>
		const int ConstantMinImageSize = 512;
		const int ConstantMaxImageSize = 1024;
		const int ConstantMaxImageThumbnailSize = 256;

		/// <summary>
		/// The temporary names hold a newly picked logo until the next save; the final names hold
		/// the saved logo. All four live in the application support folder.
		/// </summary>
		const string ConstantLogoTempFileName = "TempLogo.jpg";
		const string ConstantLogoThumbnailTempFileName = "TempLogoThumbnail.jpg";
		const string ConstantLogoFileName = "Logo.jpg";
		const string ConstantLogoThumbnailFileName = "LogoThumbnail.jpg";

		const int ConstantJpegCompressionQuality = 90;

		/// <summary>
		/// Used only by the zipcode check command, which truncates typed input; the save-time limit
		/// for the same field is the 35 of ConstantPostalCodeMaxLength.
		/// </summary>
		const int ConstantZipcodeMaxLength = 15;

		const int ConstantNameMaxLength = 35;
		const int ConstantStreetAddressMaxLength = 35;
		const int ConstantPostalCodeMaxLength = 35;
		const int ConstantCityMaxLength = 35;
		const int ConstantPhoneMaxLength = 35;
		const int ConstantMobilePhoneMaxLength = 35;
		const int ConstantEmailMaxLength = 35;

		#endregion

		readonly IDataFolderPath _dataFolderPath;
		IImageFileService _imageFileService;
		IOptionService _optionsService;
		IMediaPickerService _mediaPickerService;
		/// <summary>
		/// Holds the temporary logo path after a pick, the stored path after the view appears, or
		/// null after a delete or a failed conversion.
		/// </summary>
		string _logoPath;
		string _logoThumbnailPath;

		#region Commands.

		ICommand _pickLogoCommand;
		ICommand _modifyLogoCommand;
		ICommand _deleteLogoCommand;
		ICommand _saveCommand;
		ICommand _zipcodeCheckCommand;

		#endregion

		#region Bindings.

		string _companyName;
		string _companyStreetAddress;
		string _companyStreetAddressSecondPart;
		string _companyCity;
		string _companyPostalCode;
		string _companyPhone;
		string _companyMobilePhone;
		string _companyEmail;

		#endregion

		#region Error manager.

		/// <summary>
		/// Rejects an empty-string match only by the caller's early return; the first character may
		/// not be a backslash, dot, slash, colon, asterisk, question mark, angle bracket or pipe,
		/// and the later characters follow the same rule except that dots are allowed, so "A.B Ltd"
		/// passes and ".Acme" fails.
		/// </summary>
		Regex _reguarFiledValidation = new Regex(@"^[^\\\./:\*\?\<>\|]{1}[^\\/:\*\?\<>\|]*$");
        Regex _emailFieldValidation = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$");

        bool _isCompanyNameValid;
		bool _isCompanyStreetAddressValid;
		bool _isCompanyStreetAddressSecondPartValid;
		bool _isCompanyCityValid;
		bool _isCompanyPostalCodeValid;
		bool _isCompanyPhoneValid;
		bool _isCompanyMobilePhoneValid;
		bool _isCompanyEmailValid;

		string _companyNameErrorMessage;
		string _companyStreetAddressErrorMessage;
		string _companyStreetAddressSecondPartErrorMessage;
		string _companyCityErrorMessage;
		string _companyPostalCodeErrorMessage;
		string _companyPhoneErrorMessage;
		string _companyMobilePhoneErrorMessage;
		string _companyEmailErrorMessage;

		#endregion

		public ProjectCompanyInformationViewModel(IMvxLogProvider logProvider, IOptionService optionService, IImageFileService imageFileService, IDataFolderPath dataFolderPath, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IMediaPickerService mediaPickerService) : base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_optionsService = optionService;
			_imageFileService = imageFileService;
			_mediaPickerService = mediaPickerService;

			_dataFolderPath = dataFolderPath;

			// A new empty contact stands in when none is stored, so Initialize and SaveInfos can
			// read and write its fields without null checks.
			Company = _optionsService.AccountInformationCompany ?? new DataLayer.Storage.Installation.Contact();
		}

		#region Commands.

		public ICommand ZipcodeCheckCommand
		{
			get => _zipcodeCheckCommand;
			set => SetProperty(ref _zipcodeCheckCommand, value);
		}

		public ICommand PickLogoCommand
		{
			get => _pickLogoCommand;
			set => SetProperty(ref _pickLogoCommand, value);
		}

		public ICommand ModifyLogoCommand
		{
			get => _modifyLogoCommand;
			set => SetProperty(ref _modifyLogoCommand, value);
		}

		public ICommand DeleteLogoCommand
		{
			get => _deleteLogoCommand;
			set => SetProperty(ref _deleteLogoCommand, value);
		}

		public ICommand SaveCommand
		{
			get => _saveCommand;
			set => SetProperty(ref _saveCommand, value);
		}

		#endregion

		#region Bindings.

		public IContact Company { get; set; }

		public string CompanyName
		{
			get => _companyName;
			set => SetProperty(ref _companyName, value);
		}

		public string CompanyStreetAddress
		{
			get => _companyStreetAddress;
			set => SetProperty(ref _companyStreetAddress, value);
		}

		public string CompanyStreetAddressSecondPart
		{
			get => _companyStreetAddressSecondPart;
			set => SetProperty(ref _companyStreetAddressSecondPart, value);
		}

		public string CompanyCity
		{
			get => _companyCity;
			set => SetProperty(ref _companyCity, value);
		}

		public string CompanyPostalCode
		{
			get => _companyPostalCode;
			set => SetProperty(ref _companyPostalCode, value);
		}

		public string CompanyPhone
		{
			get => _companyPhone;
			set => SetProperty(ref _companyPhone, value);
		}

		public string CompanyMobilePhone
		{
			get => _companyMobilePhone;
			set => SetProperty(ref _companyMobilePhone, value);
		}

		public string CompanyEmail
		{
			get => _companyEmail;
			set => SetProperty(ref _companyEmail, value);
		}

		#endregion

		#region Error Manager.

		public bool IsCompanyNameValid
		{
			get => _isCompanyNameValid;
			set => SetProperty(ref _isCompanyNameValid, value);
		}

		public bool IsCompanyStreetAddressValid
		{
			get => _isCompanyStreetAddressValid;
			set => SetProperty(ref _isCompanyStreetAddressValid, value);
		}

		public bool IsCompanyStreetAddressSecondPartValid
		{
			get => _isCompanyStreetAddressSecondPartValid;
			set => SetProperty(ref _isCompanyStreetAddressSecondPartValid, value);
		}

		public bool IsCompanyCityValid
		{
			get => _isCompanyCityValid;
			set => SetProperty(ref _isCompanyCityValid, value);
		}

		public bool IsCompanyPostalCodeValid
		{
			get => _isCompanyPostalCodeValid;
			set => SetProperty(ref _isCompanyPostalCodeValid, value);
		}

		public bool IsCompanyPhoneValid
		{
			get => _isCompanyPhoneValid;
			set => SetProperty(ref _isCompanyPhoneValid, value);
		}

		public bool IsCompanyMobilePhoneValid
		{
			get => _isCompanyMobilePhoneValid;
			set => SetProperty(ref _isCompanyMobilePhoneValid, value);
		}

		public bool IsCompanyEmailValid
		{
			get => _isCompanyEmailValid;
			set => SetProperty(ref _isCompanyEmailValid, value);
		}

		public string CompanyNameErrorMessage
		{
			get => _companyNameErrorMessage;
			set => SetProperty(ref _companyNameErrorMessage, value);
		}

		public string CompanyStreetAddressErrorMessage
		{
			get => _companyStreetAddressErrorMessage;
			set => SetProperty(ref _companyStreetAddressErrorMessage, value);
		}

		public string CompanyStreetAddressSecondPartErrorMessage
		{
			get => _companyStreetAddressSecondPartErrorMessage;
			set => SetProperty(ref _companyStreetAddressSecondPartErrorMessage, value);
		}

		public string CompanyCityErrorMessage
		{
			get => _companyCityErrorMessage;
			set => SetProperty(ref _companyCityErrorMessage, value);
		}

		public string CompanyPostalCodeErrorMessage
		{
			get => _companyPostalCodeErrorMessage;
			set => SetProperty(ref _companyPostalCodeErrorMessage, value);
		}

		public string CompanyPhoneErrorMessage
		{
			get => _companyPhoneErrorMessage;
			set => SetProperty(ref _companyPhoneErrorMessage, value);
		}

		public string CompanyMobilePhoneErrorMessage
		{
			get => _companyMobilePhoneErrorMessage;
			set => SetProperty(ref _companyMobilePhoneErrorMessage, value);
		}

		public string CompanyEmailErrorMessage
		{
			get => _companyEmailErrorMessage;
			set => SetProperty(ref _companyEmailErrorMessage, value);
		}

		#endregion

		#region Logo.

		/// <summary>
		/// The setter raises changes for the thumbnail path and IsLogoSet as well, so callers must
		/// assign _logoThumbnailPath before this property for the view to pick up both new values
		/// at once.
		/// </summary>
		public string AccountLogoPath
		{
			set
			{
				SetProperty(ref _logoPath, value);
				RaisePropertyChanged(nameof(AccountLogoPath));
				RaisePropertyChanged(nameof(AccountLogoThumbnailPath));
				RaisePropertyChanged(nameof(IsLogoSet));
			}

			get => _logoPath;
		}

		public string AccountLogoThumbnailPath
		{
			get => _logoThumbnailPath;
		}

		public bool IsLogoSet
		{
			get => !String.IsNullOrEmpty(_logoPath);
		}

		#endregion

		public override void ViewAppearing()
		{
			base.ViewAppearing();

			// The path is reloaded from the option service each time the view appears, so the
			// shown logo is whatever was last persisted.
			AccountLogoPath = _optionsService.AccountLogoPath;

			if (!String.IsNullOrEmpty(AccountLogoPath))
			{
				// The thumbnail is taken to sit beside the logo under the final thumbnail name;
				// for a stored Logo.jpg this gives LogoThumbnail.jpg in the same folder.
				_logoThumbnailPath = Path.Combine(Path.GetDirectoryName(AccountLogoPath), ConstantLogoThumbnailFileName);
				RaisePropertyChanged(nameof(AccountLogoThumbnailPath));
			}
		}

		public override System.Threading.Tasks.Task Initialize()
		{
			CompanyName = Company.Name;
			CompanyStreetAddress = Company.StreetAddress;
			CompanyStreetAddressSecondPart = Company.StreetAddressSecondPart;
			CompanyCity = Company.City;
			CompanyPostalCode = Company.PostalCode;
			CompanyPhone = Company.Phone;
			CompanyMobilePhone = Company.MobilePhone;
			CompanyEmail = Company.Email;

			// Every field starts marked valid so no error state shows before the first save
			// attempt.
			CleanErrorList();

			return base.Initialize();
		}

		protected override void SetupCommands()
		{
			// Each command is gated by the base CanExecute; only the zipcode check runs
			// synchronously.
			PickLogoCommand = new MvxAsyncCommand(OnPickLogoAsync, CanExecute);
			ModifyLogoCommand = new MvxAsyncCommand(OnModifyLogoAsync, CanExecute);
			DeleteLogoCommand = new MvxAsyncCommand(OnDeleteLogoAsync, CanExecute);
			SaveCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);

			ZipcodeCheckCommand = new MvxCommand(OnZipcodeCheck, CanExecute);

			base.SetupCommands();
		}

		#region Methods.

		void SaveInfos()
		{
			Company.Name = CompanyName;
			Company.StreetAddress = CompanyStreetAddress;
			Company.StreetAddressSecondPart = CompanyStreetAddressSecondPart;
			Company.City = CompanyCity;
			Company.PostalCode = CompanyPostalCode;
			Company.Phone = CompanyPhone;
			Company.MobilePhone = CompanyMobilePhone;
			Company.Email = CompanyEmail;

			// The option service first receives the current logo path, which may be temporary or
			// null; the branch below swaps a temporary path for the final one before Save persists
			// it.
			_optionsService.AccountInformationCompany = Company;
			_optionsService.AccountLogoPath = AccountLogoPath;

			var tempLogoFilePath = Path.Combine(_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoTempFileName);
			var tempLogoThumbnailFilePath = Path.Combine(_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoThumbnailTempFileName);
			var logoFilePath = Path.Combine(_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoFileName);
			var logoThumbnailFilePath = Path.Combine(_dataFolderPath.ApplicationSupportFolderPath, ConstantLogoThumbnailFileName);

			// Skipped when the logo is unchanged since the last save. Otherwise the logo was
			// either newly picked (temporary path) or deleted (null), and in both cases the old
			// final files are removed first, because File.Move throws when the destination already
			// exists.
			if (AccountLogoPath != logoFilePath)
			{
				if (File.Exists(logoThumbnailFilePath))
				{
					File.Delete(logoThumbnailFilePath);
				}

				if (File.Exists(logoFilePath))
				{
					File.Delete(logoFilePath);
				}

				// Only a freshly picked logo is promoted; for a deleted logo nothing is moved and
				// the stored path stays null.
				if (AccountLogoPath == tempLogoFilePath)
				{
					File.Move(tempLogoFilePath, logoFilePath);
					File.Move(tempLogoThumbnailFilePath, logoThumbnailFilePath);

					_optionsService.AccountLogoPath = logoFilePath;
				}


				// Leftover temporary files are removed in both cases, so the folder ends up
				// holding at most the final pair.
				if (File.Exists(tempLogoFilePath))
				{
					File.Delete(tempLogoFilePath);
				}

				if (File.Exists(tempLogoThumbnailFilePath))
				{
					File.Delete(tempLogoThumbnailFilePath);
				}
			}

			// Must come last so the final logo path set above is part of what is saved.
			_optionsService.Save();
		}

		void SanitizesEntries()
		{
			CompanyName = SanitizeEntry(CompanyName);

			CompanyStreetAddress = SanitizeEntry(CompanyStreetAddress);
			CompanyStreetAddressSecondPart = SanitizeEntry(CompanyStreetAddressSecondPart);
			CompanyCity = SanitizeEntry(CompanyCity);
			CompanyPostalCode = SanitizeEntry(CompanyPostalCode);

			CompanyPhone = SanitizeEntry(CompanyPhone);
			CompanyMobilePhone = SanitizeEntry(CompanyMobilePhone);
			CompanyEmail = SanitizeEntry(CompanyEmail);
		}


		/// <summary>
		/// Turns null or empty into String.Empty and trims other values, for example "  Acme  "
		/// becomes "Acme"; ValidateInput relies on this because it reads Length on every field
		/// without null checks.
		/// </summary>
		string SanitizeEntry(string entry)
		{
			if (String.IsNullOrEmpty(entry))
			{
				return String.Empty;
			}
			else
			{

				return entry.Trim();
			}
		}

		#endregion

		#region Error Manager.

		/// <summary>
		/// The order matters: errors are reset, entries are trimmed, and only then validated, so a
		/// name of 35 characters plus trailing spaces passes. The screen is saved and closed only
		/// when every field is valid; otherwise it stays open showing the flagged fields.
		/// </summary>
		async System.Threading.Tasks.Task OnValidateAsync()
		{
			CleanErrorList();
			SanitizesEntries();

			if (ValidateInput())
			{
				SaveInfos();
				await NavigationService.Close(this);
			}
		}

		/// <summary>
		/// Every field is checked even after one fails, so all errors appear together. The length
		/// test runs first and the character test only if the length is fine; for example a
		/// 36-character city gets the length message formatted with 35 rather than a character
		/// error.
		/// </summary>
		bool ValidateInput()
		{
			var inputIsValid = true;

			if (CompanyName.Length > ConstantNameMaxLength)
			{
				CompanyNameErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantNameMaxLength.ToString());
				IsCompanyNameValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyName))
			{
				CompanyNameErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyNameValid = false;
				inputIsValid = false;
			}

			if (CompanyStreetAddress.Length > ConstantStreetAddressMaxLength)
			{
				CompanyStreetAddressErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
				IsCompanyStreetAddressValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyStreetAddress))
			{
				CompanyStreetAddressErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyStreetAddressValid = false;
				inputIsValid = false;
			}

			if (CompanyStreetAddressSecondPart.Length > ConstantStreetAddressMaxLength)
			{
				CompanyStreetAddressSecondPartErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
				IsCompanyStreetAddressSecondPartValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyStreetAddressSecondPart))
			{
				CompanyStreetAddressSecondPartErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyStreetAddressSecondPartValid = false;
				inputIsValid = false;
			}

			if (CompanyPostalCode.Length > ConstantPostalCodeMaxLength)
			{
				CompanyPostalCodeErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPostalCodeMaxLength.ToString());
				IsCompanyPostalCodeValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyPostalCode))
			{
				CompanyPostalCodeErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyPostalCodeValid = false;
				inputIsValid = false;
			}

			if (CompanyCity.Length > ConstantCityMaxLength)
			{
				CompanyCityErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantCityMaxLength.ToString());
				IsCompanyCityValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyCity))
			{
				CompanyCityErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyCityValid = false;
				inputIsValid = false;
			}

			if (CompanyPhone.Length > ConstantPhoneMaxLength)
			{
				CompanyPhoneErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPhoneMaxLength.ToString());
				IsCompanyPhoneValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyPhone))
			{
				CompanyPhoneErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyPhoneValid = false;
				inputIsValid = false;
			}

			if (CompanyMobilePhone.Length > ConstantMobilePhoneMaxLength)
			{
				CompanyMobilePhoneErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantMobilePhoneMaxLength.ToString());
				IsCompanyMobilePhoneValid = false;
				inputIsValid = false;
			}
			else if (!RegularFieldValidation(CompanyMobilePhone))
			{
				CompanyMobilePhoneErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
				IsCompanyMobilePhoneValid = false;
				inputIsValid = false;
			}

			// Email uses its own pattern and message instead of the general character check.
			if (CompanyEmail.Length > ConstantEmailMaxLength)
			{
				CompanyEmailErrorMessage = String.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantEmailMaxLength.ToString());
				IsCompanyEmailValid = false;
				inputIsValid = false;
			}
			else if (!EmailFieldValidation(CompanyEmail))
			{
				CompanyEmailErrorMessage = AppResources.ProjectPropertiesInfoModificationEmailError;
				IsCompanyEmailValid = false;
				inputIsValid = false;
			}

			return inputIsValid;
		}

		/// <summary>
		/// Only the validity flags are reset; the error message strings keep their previous text.
		/// </summary>
		void CleanErrorList()
		{
			IsCompanyNameValid = true;
			IsCompanyStreetAddressValid = true;
			IsCompanyStreetAddressSecondPartValid = true;

			IsCompanyCityValid = true;
			IsCompanyPostalCodeValid = true;

			IsCompanyPhoneValid = true;
			IsCompanyMobilePhoneValid = true;
			IsCompanyEmailValid = true;
		}

		void OnZipcodeCheck()
		{
			// Whitespace-only or short input is left untouched; a 20-character code is cut to its
			// first 15 characters.
			if (!String.IsNullOrWhiteSpace(CompanyPostalCode) && CompanyPostalCode.Length > ConstantZipcodeMaxLength)
			{
				CompanyPostalCode = CompanyPostalCode.Substring(0, ConstantZipcodeMaxLength);
			}
		}

		#endregion

		#region GDPR

		async System.Threading.Tasks.Task OnPickLogoAsync()
		{
			// Nothing is picked unless the photo permission, and on Android also the storage
			// permission, is granted.
			var hasPermissions = await RequestPermissionForPhotosAsync();
			if (!hasPermissions)
			{
				return;
			}

			var file = await _mediaPickerService.PickPhotoAsync();

			if (file != null)
			{
				// Too small means under 512 pixels in either dimension; the user is told and the
				// picked file is deleted before returning.
				var logoIsBigEnough = await _imageFileService.CheckImageMinimumSizeAsync(file.FullPath, ConstantMinImageSize, ConstantMinImageSize);

				if (!logoIsBigEnough)
				{
					await UserDialogs.AlertAsync(AppResources.AccountInformationsModifyLogoTooSmall);
					File.Delete(file.FullPath);
					return;
				}

				var applicationSupportDirectory = _dataFolderPath.ApplicationSupportFolderPath;

				// CreateDirectory does nothing if the folder already exists; the Exists check then
				// guards conversion against a folder that still could not be made.
				Directory.CreateDirectory(applicationSupportDirectory);

				if (Directory.Exists(applicationSupportDirectory))
				{
					var tempLogoFilePath = Path.Combine(applicationSupportDirectory, ConstantLogoTempFileName);

					if (File.Exists(tempLogoFilePath))
					{
						File.Delete(tempLogoFilePath);
					}

					// The photo is converted to the temporary logo JPEG with 1024 as both size
					// limits and quality 90; any earlier temporary logo is deleted first so the
					// output starts from a clean path.
					var conversionSucceeded = _imageFileService.ConvertImage(file.FullPath, ConstantMaxImageSize, ConstantMaxImageSize, tempLogoFilePath, ConstantJpegCompressionQuality);

					if (conversionSucceeded)
					{
						var tempLogoThumbnailFilePath = Path.Combine(applicationSupportDirectory, ConstantLogoThumbnailTempFileName);

						// The thumbnail is made from the converted logo rather than the original
						// photo, with 256 as both limits. Its path is assigned before
						// AccountLogoPath so the setter's change notification sees the new
						// thumbnail.
						_imageFileService.ConvertImage(tempLogoFilePath, ConstantMaxImageThumbnailSize, ConstantMaxImageThumbnailSize, tempLogoThumbnailFilePath, ConstantJpegCompressionQuality);

						_logoThumbnailPath = tempLogoThumbnailFilePath;

						AccountLogoPath = tempLogoFilePath;
					}
					else
					{
						// A failed conversion clears the logo in memory, which makes IsLogoSet
						// false and leads SaveInfos to delete the stored files on the next save.
						_logoThumbnailPath = null;

						AccountLogoPath = null;
					}
				}

				// The picked file is deleted once it has been handled, whether conversion
				// succeeded or not.
				File.Delete(file.FullPath);
			}
		}

		/// <summary>
		/// Photos permission is asked first; storage permission is asked only on Android and only
		/// when photos permission was granted, so at most one error dialog appears.
		/// </summary>
		async System.Threading.Tasks.Task<bool> RequestPermissionForPhotosAsync()
		{
			bool hasPermissions = true;
			if (!await CheckHasPhotosPermissionAsync())
			{
				await DisplayPhotosPermissionErrorAsync();				
				hasPermissions = false;
			}


			if (hasPermissions && Device.RuntimePlatform == Device.Android)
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
		/// Requests the permission only when the current status is not granted, and reports true
		/// only for a granted result.
		/// </summary>
		async System.Threading.Tasks.Task<bool> CheckHasStoragePermissionAsync()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
			if (status != PermissionStatus.Granted)
			{
				status = await Permissions.RequestAsync<Permissions.StorageWrite>();
			}
			return status == PermissionStatus.Granted;
		}

		async System.Threading.Tasks.Task DisplayStoragePermissionErrorAsync()
		{
			// The confirm button is labelled with the settings text, so a true result means the
			// user chose to open the app's settings page.
			var goSettings = await UserDialogs.ConfirmAsync(AppResources.ShowroomLoadFromGalleryPopUpSettingsText, AppResources.ShowroomLoadFromGalleryPopUpSettingsTitle, AppResources.GlobalSettings, AppResources.GlobalOK);

			if (goSettings)
			{
				AppInfo.ShowSettingsUI();
			}
		}

		async System.Threading.Tasks.Task<bool> CheckHasPhotosPermissionAsync()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.Photos>();
			if (status != PermissionStatus.Granted)
			{
				status = await Permissions.RequestAsync<Permissions.Photos>();
			}
			return status == PermissionStatus.Granted;
		}

		async System.Threading.Tasks.Task DisplayPhotosPermissionErrorAsync()
		{
			var goSettings = await UserDialogs.ConfirmAsync(AppResources.ShowroomLoadFromGalleryPopUpSettingsText, AppResources.ShowroomLoadFromGalleryPopUpSettingsTitle, AppResources.GlobalSettings, AppResources.GlobalOK);

			if (goSettings)
			{
				AppInfo.ShowSettingsUI();
			}
		}	

		/// <summary>
		/// Does nothing when no logo is set; otherwise it runs the same pick flow, which replaces
		/// the current logo only if the new photo is accepted and converted.
		/// </summary>
		async System.Threading.Tasks.Task OnModifyLogoAsync()
		{
			if (String.IsNullOrEmpty(AccountLogoPath))
			{
				return;
			}

			await OnPickLogoAsync();
		}

		/// <summary>
		/// Clears only the in-memory paths after confirmation; the logo files themselves are
		/// removed by SaveInfos on the next save, and cancelling leaves everything as it was.
		/// </summary>
		async System.Threading.Tasks.Task OnDeleteLogoAsync()
		{
			if (String.IsNullOrEmpty(AccountLogoPath))
			{
				return;
			}

			var confirmation = await UserDialogs.ConfirmAsync(AppResources.MyInformationScreenDeleteLogoMessage, null, AppResources.GlobalDelete, AppResources.GlobalCancel);

			if (confirmation)
			{
				_logoThumbnailPath = null;

				AccountLogoPath = null;
			}
		}

		/// <summary>
		/// Empty input counts as valid, which makes the email optional; by save time SanitizeEntry
		/// has already turned null into an empty string.
		/// </summary>
		bool EmailFieldValidation(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return true;
			}

			return _emailFieldValidation.IsMatch(value);
		}

		/// <summary>
		/// Empty input is accepted here because the pattern requires at least one character, so
		/// every field validated this way is optional.
		/// </summary>
		bool RegularFieldValidation(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return true;
			}

			return _reguarFiledValidation.IsMatch(value);
		}
		#endregion
	}
}
