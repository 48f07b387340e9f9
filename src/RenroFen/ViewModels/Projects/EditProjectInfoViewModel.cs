/*
 * Lets the user edit the current project's name and address and its client's contact details, then
 * saves them. Initialize and ViewAppearing copy values from the project held by the project state
 * service into bindable string properties, and every one of those setters also puts the field's
 * validity flag back to true. Running ValidateCommand trims every field, reads the project again,
 * checks each field for length and allowed characters, and records a per-field error message and
 * flag plus the overall IsValid. Only when every check passes are the values written back to the
 * project and its client, the project saved through the project service, and the view closed.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Results;
using RenroFen.Services;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Returns no data to its caller; the close after a successful save is the one completion this
    /// class triggers itself.
    /// </summary>
    public class EditProjectInfoViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Bounds used by ValidateInput. Only the project name has a minimum, so it is the single
        /// field that cannot be left empty: "" has length 0, which is below 1. Every other field
        /// may be empty, because its length check only tests the maximum and the character checks
        /// accept empty input.
        /// </summary>
        const int ConstantProjectNameMinLength = 1;
        const int ConstantProjectNameMaxLength = 60;
        /// <summary>
        /// Shared by four fields: the first and second street address lines of both the project and
        /// the client.
        /// </summary>
        const int ConstantStreetAddressMaxLength = 256;
        const int ConstantPostalCodeMaxLength = 15;
        /// <summary>
        /// Shared by the project city and the client city.
        /// </summary>
        const int ConstantCityMaxLength = 50;
        /// <summary>
        /// Applies only to the project country; the client has no country field on this form.
        /// </summary>
        const int ConstantCountryMaxLength = 50;
        const int ConstantClientNameMaxLength = 256;
        /// <summary>
        /// Applies to both the client phone and the client mobile phone.
        /// </summary>
        const int ConstantPhoneMaxLength = 50;
        const int ConstantEmailMaxLength = 50;

        readonly IProjectService _projectService;
        /// <summary>
        /// Source of the project being edited. The project is read from it again in Initialize, in
        /// ViewAppearing and before each validation, so the values are written to whichever project
        /// it holds at that moment.
        /// </summary>
        readonly IProjectStateService _projectStateService;

        #region Variables
        #region Private
        /// <summary>
        /// Accepts text whose first character is none of backslash, dot, slash, colon, asterisk,
        /// question mark, angle brackets or pipe, and whose later characters avoid the same set
        /// except the dot. For example, "12 Main St." passes, while ".Garden" fails on its first
        /// character and "Flat 2/3" fails on the slash. RegularFieldValidation returns before using
        /// it when the input is empty, so empty input never reaches this pattern.
        /// </summary>
        private Regex _reguarFiledValidation = new Regex(@"^[^\\\./:\*\?\<>\|]{1}[^\\/:\*\?\<>\|]*$");
        private Regex _emailFieldValidation = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$");

        /// <summary>
        /// Backing fields for the editable values. After SanitiseEntries each one holds a non-null
        /// string, which ValidateInput depends on because it reads Length on every field.
        /// </summary>
        private string _clientEmail;
        private string _clientMobilePhone;
        private string _clientPhone;
        private string _clientCity;
        private string _clientPostalCode;
        private string _clientAddressSecondPart;
        private string _clientAddress;
        private string _clientName;
        private string _projectCountry;
        private string _projectCity;
        private string _projectPostalCode;
        private string _projectAddressSecondPart;
        private string _projectAddress;
        private string _projectName;

        /// <summary>
        /// Written only by ValidateInput when a check fails. Nothing in this class clears them, so
        /// a message stays stored after its matching flag goes back to true.
        /// </summary>
        private string _clientEmailErrorMessage;
        private string _clientMobilePhoneErrorMessage;
        private string _clientPhoneErrorMessage;
        private string _clientCityErrorMessage;
        private string _clientPostalCodeErrorMessage;
        private string _clientAddressSecondPartErrorMessage;
        private string _clientAddressErrorMessage;
        private string _clientNameErrorMessage;
        private string _projectCountryErrorMessage;
        private string _projectCityErrorMessage;
        private string _projectPostalCodeErrorMessage;
        private string _projectAddressSecondPartErrorMessage;
        private string _projectAddressErrorMessage;
        private string _projectNameErrorMessage;

        /// <summary>
        /// These start true, so no field shows as invalid before the first validation. Each value
        /// setter sets its flag back to true, and ValidateInput only ever sets flags to false.
        /// </summary>
        private bool _isClientEmailValid = true;
        private bool _isClientMobilePhoneValid = true;
        private bool _isClientPhoneValid = true;
        private bool _isClientCityValid = true;
        private bool _isClientPostalCodeValid = true;
        private bool _isClientAddressSecondPartValid = true;
        private bool _isClientAddressValid = true;
        private bool _isClientNameValid = true;
        private bool _isProjectCountryValid = true;
        private bool _isProjectCityValid = true;
        private bool _isProjectPostalCodeValid = true;
        private bool _isProjectAddressSecondPartValid = true;
        private bool _isProjectAddressValid = true;
        private bool _isProjectNameValid = true;
        /// <summary>
        /// Overall result of the last validation run. ValidateInput can only lower it to false, so
        /// OnValidateCommandAsync sets it to true before each run.
        /// </summary>
        private bool _isValid = true;

        private ICommand _validateCommand;

        /// <summary>
        /// Project name as it was at Initialize. It is captured only while the project's usage
        /// figure says the name was never modified, and it stays null otherwise. On save it is
        /// compared with the new name to detect the first rename.
        /// </summary>
        string _initialProjectName;
        #endregion

        #region Model
        /// <summary>
        /// Project and client being edited. They are replaced from the state service before each
        /// use instead of being kept from Initialize.
        /// </summary>
        private IProject _project;
        private IClient _client;
        #endregion
        #endregion

        #region Constructor
        public EditProjectInfoViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IProjectService projectService, IProjectStateService projectStateService, IUserDialogs userDialogs, IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
        }
        #endregion

        #region Properties
        public string ClientEmail
        {
            get { return _clientEmail; }
            // The flag is cleared before the value is stored, so any assignment hides this field's
            // error state, even one that leaves the value unchanged. Every editable property below
            // follows the same pattern. SanitiseEntries relies on it to reset all flags before
            // ValidateInput runs, and ViewAppearing relies on it when it refills the form.
            set
            {
                IsClientEmailValid = true;
                SetProperty(ref _clientEmail, value);
            }
        }

        public bool IsClientEmailValid
        {
            get { return _isClientEmailValid; }
            set { SetProperty(ref _isClientEmailValid, value); }
        }

        public string ClientEmailErrorMessage
        {
            get { return _clientEmailErrorMessage; }
            set { SetProperty(ref _clientEmailErrorMessage, value); }
        }

        public string ClientMobilePhone
        {
            get { return _clientMobilePhone; }
            set
            {
                IsClientMobilePhoneValid = true;
                SetProperty(ref _clientMobilePhone, value);
            }
        }
        public bool IsClientMobilePhoneValid
        {
            get { return _isClientMobilePhoneValid; }
            set { SetProperty(ref _isClientMobilePhoneValid, value); }
        }
        public string ClientMobilePhoneErrorMessage
        {
            get { return _clientMobilePhoneErrorMessage; }
            set { SetProperty(ref _clientMobilePhoneErrorMessage, value); }
        }

        public string ClientPhone
        {
            get { return _clientPhone; }
            set
            {
                IsClientPhoneValid = true;
                SetProperty(ref _clientPhone, value);
            }
        }

        public bool IsClientPhoneValid
        {
            get { return _isClientPhoneValid; }
            set { SetProperty(ref _isClientPhoneValid, value); }
        }

        public string ClientPhoneErrorMessage
        {
            get { return _clientPhoneErrorMessage; }
            set { SetProperty(ref _clientPhoneErrorMessage, value); }
        }

        public string ClientCity
        {
            get { return _clientCity; }
            set
            {
                IsClientCityValid = true;
                SetProperty(ref _clientCity, value);
            }
        }
        public bool IsClientCityValid
        {
            get { return _isClientCityValid; }
            set { SetProperty(ref _isClientCityValid, value); }
        }
        public string ClientCityErrorMessage
        {
            get { return _clientCityErrorMessage; }
            set { SetProperty(ref _clientCityErrorMessage, value); }
        }

        public string ClientPostalCode
        {
            get { return _clientPostalCode; }
            set
            {
                IsClientPostalCodeValid = true;
                SetProperty(ref _clientPostalCode, value);
            }
        }
        public bool IsClientPostalCodeValid
        {
            get { return _isClientPostalCodeValid; }
            set { SetProperty(ref _isClientPostalCodeValid, value); }
        }
        public string ClientPostalCodeErrorMessage
        {
            get { return _clientPostalCodeErrorMessage; }
            set { SetProperty(ref _clientPostalCodeErrorMessage, value); }
        }

        public string ClientAddressSecondPart
        {
            get { return _clientAddressSecondPart; }
            set
            {
                IsClientAddressSecondPartValid = true;
                SetProperty(ref _clientAddressSecondPart, value);
            }
        }
        public bool IsClientAddressSecondPartValid
        {
            get { return _isClientAddressSecondPartValid; }
            set { SetProperty(ref _isClientAddressSecondPartValid, value); }
        }

        public string ClientAddressSecondPartErrorMessage
        {
            get { return _clientAddressSecondPartErrorMessage; }
            set { SetProperty(ref _clientAddressSecondPartErrorMessage, value); }
        }

        public string ClientAddress
        {
            get { return _clientAddress; }
            set
            {
                IsClientAddressValid = true;
                SetProperty(ref _clientAddress, value);
            }
        }
        public bool IsClientAddressValid
        {
            get { return _isClientAddressValid; }
            set { SetProperty(ref _isClientAddressValid, value); }
        }
        public string ClientAddressErrorMessage
        {
            get { return _clientAddressErrorMessage; }
            set { SetProperty(ref _clientAddressErrorMessage, value); }
        }

        public string ClientName
        {
            get { return _clientName; }
            set
            {
                IsClientNameValid = true;
                SetProperty(ref _clientName, value);
            }
        }
        public bool IsClientNameValid
        {
            get { return _isClientNameValid; }
            set { SetProperty(ref _isClientNameValid, value); }
        }
        public string ClientNameErrorMessage
        {
            get { return _clientNameErrorMessage; }
            set { SetProperty(ref _clientNameErrorMessage, value); }
        }

        public string ProjectCountry
        {
            get { return _projectCountry; }
            set
            {
                IsProjectCountryValid = true;
                SetProperty(ref _projectCountry, value);
            }
        }
        public bool IsProjectCountryValid
        {
            get { return _isProjectCountryValid; }
            set { SetProperty(ref _isProjectCountryValid, value); }
        }
        public string ProjectCountryErrorMessage
        {
            get { return _projectCountryErrorMessage; }
            set { SetProperty(ref _projectCountryErrorMessage, value); }
        }

        public string ProjectCity
        {
            get { return _projectCity; }
            set
            {
                IsProjectCityValid = true;
                SetProperty(ref _projectCity, value);
            }
        }
        public bool IsProjectCityValid
        {
            get { return _isProjectCityValid; }
            set { SetProperty(ref _isProjectCityValid, value); }
        }
        public string ProjectCityErrorMessage
        {
            get { return _projectCityErrorMessage; }
            set { SetProperty(ref _projectCityErrorMessage, value); }
        }

        public string ProjectPostalCode
        {
            get { return _projectPostalCode; }
            set
            {
                IsProjectPostalCodeValid = true;
                SetProperty(ref _projectPostalCode, value);
            }
        }
        public bool IsProjectPostalCodeValid
        {
            get { return _isProjectPostalCodeValid; }
            set { SetProperty(ref _isProjectPostalCodeValid, value); }
        }
        public string ProjectPostalCodeErrorMessage
        {
            get { return _projectPostalCodeErrorMessage; }
            set { SetProperty(ref _projectPostalCodeErrorMessage, value); }
        }

        public string ProjectAddressSecondPart
        {
            get { return _projectAddressSecondPart; }
            set
            {
                IsProjectAddressSecondPartValid = true;
                SetProperty(ref _projectAddressSecondPart, value);
            }
        }
        public bool IsProjectAddressSecondPartValid
        {
            get { return _isProjectAddressSecondPartValid; }
            set { SetProperty(ref _isProjectAddressSecondPartValid, value); }
        }
        public string ProjectAddressSecondPartErrorMessage
        {
            get { return _projectAddressSecondPartErrorMessage; }
            set { SetProperty(ref _projectAddressSecondPartErrorMessage, value); }
        }

        public string ProjectAddress
        {
            get { return _projectAddress; }
            set
            {
                IsProjectAddressValid = true;
                SetProperty(ref _projectAddress, value);
            }
        }
        public bool IsProjectAddressValid
        {
            get { return _isProjectAddressValid; }
            set { SetProperty(ref _isProjectAddressValid, value); }
        }
        public string ProjectAddressErrorMessage
        {
            get { return _projectAddressErrorMessage; }
            set { SetProperty(ref _projectAddressErrorMessage, value); }
        }

        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                IsProjectNameValid = true;
                SetProperty(ref _projectName, value);
            }
        }
        public bool IsProjectNameValid
        {
            get { return _isProjectNameValid; }
            set { SetProperty(ref _isProjectNameValid, value); }
        }
        public string ProjectNameErrorMessage
        {
            get { return _projectNameErrorMessage; }
            set { SetProperty(ref _projectNameErrorMessage, value); }
        }
        /// <summary>
        /// False after a validation run in which any field failed. When it stays true,
        /// OnValidateCommandAsync goes on to write back, save and close.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }

        /// <summary>
        /// Starts the trim, validate and save sequence in OnValidateCommandAsync. The command is
        /// created in SetupCommands and its availability follows the base CanExecute.
        /// </summary>
        public ICommand ValidateCommand
        {
            get { return _validateCommand; }
            set { SetProperty(ref _validateCommand, value); }
        }
        #endregion

        #region Override
        /// <summary>
        /// Captures the project and its client and, when the name has never been changed before,
        /// remembers that name so a later save can tell whether this edit renamed the project. The
        /// form fields themselves are filled in ViewAppearing, not here.
        /// </summary>
        public override Task Initialize()
        {
            _project = _projectStateService.Project;
            _client = _project.Client;
            // Once the usage figure marks the name as modified, _initialProjectName stays null. It
            // is not needed then, because the comparison on save is skipped.
            if (!_project.UsageFigure.IsProjectNameModified)
            {
                _initialProjectName = _project.Name;
            }

            return base.Initialize();
        }

        /// <summary>
        /// Each time the view appears, the fields are refilled from the project held by the state
        /// service. This replaces any text that was not saved and, through the setters, resets
        /// every validity flag. The method returns at once if this view model has already been
        /// closed.
        /// </summary>
        public override void ViewAppearing()
        {
            if (IsClosed)
                return;

            base.ViewAppearing();

            // Read again instead of reusing the instance from Initialize, so the form shows the
            // project the service holds now.
            _project = _projectStateService.Project;
            _client = _project.Client;

            //initialisation
            ProjectName = _project.Name;
            ClientName = _client.Name;
            ProjectAddress = _project.StreetAddress;
            ProjectAddressSecondPart = _project.StreetAddressSecondPart;
            ProjectPostalCode = _project.PostalCode;
            ProjectCity = _project.City;
            ProjectCountry = _project.Country;
            ClientName = _client.Name;
            ClientAddress = _client.StreetAddress;
            ClientAddressSecondPart = _client.StreetAddressSecondPart;
            ClientCity = _client.City;
            ClientEmail = _client.Email;
            ClientPostalCode = _client.PostalCode;
            ClientMobilePhone = _client.MobilePhone;
            ClientPhone = _client.Phone;

        }

        protected override void SetupCommands()
        {
            ValidateCommand = new MvxAsyncCommand(OnValidateCommandAsync, CanExecute);
            base.SetupCommands();
        }
        #endregion

        /// <summary>
        /// Nothing is written or saved when any check fails: the view stays open with the failing
        /// fields' flags set to false and their messages filled in.
        /// </summary>
        private async Task OnValidateCommandAsync()
        {
            // Must come first, because ValidateInput only ever sets IsValid to false and never
            // back to true.
            IsValid = true;

            // Must run before ValidateInput for two reasons. It turns null fields into empty
            // strings, so the Length reads cannot fail. It also assigns every property, which
            // resets each field's flag to true, so each field's character check is not skipped
            // because of a flag left from an earlier run.
            SanitiseEntries();

            //project
            _project = _projectStateService.Project;
            _client = _project.Client;

            ValidateInput();

            if (IsValid)
            {
                // Marks the name as modified only the first time it really differs from the name
                // seen at Initialize. The comparison uses the trimmed value, so an entry of "
                // Kitchen " against an initial "Kitchen" leaves the flag false, while "Bathroom"
                // sets it. Nothing here sets it back to false.
                if (_project.UsageFigure.IsProjectNameModified == false && ProjectName != _initialProjectName)
                {
                    _project.UsageFigure.IsProjectNameModified = true;
                }

                //project
                _project.Name = ProjectName;
                _project.StreetAddress = ProjectAddress;
                _project.StreetAddressSecondPart = ProjectAddressSecondPart;
                _project.PostalCode = ProjectPostalCode;
                _project.City = ProjectCity;
                _project.Country = ProjectCountry;

                //client
                _client.Name = ClientName;
                _client.StreetAddress = ClientAddress;
                _client.StreetAddressSecondPart = ClientAddressSecondPart;
                _client.City = ClientCity;
                _client.Email = ClientEmail;
                _client.PostalCode = ClientPostalCode;
                _client.MobilePhone = ClientMobilePhone;
                _client.Phone = ClientPhone;

                // The save comes before the close. If SaveProjectAsync throws, the close is not
                // reached, yet the project and client objects already hold the new values.
                await _projectService.SaveProjectAsync(_project);
                await NavigationService.Close(this);
            }
        }
        /// <summary>
        /// Every field is checked even after an earlier one fails, so all invalid fields are
        /// flagged in one run. Each field gets at most one message: its length test runs first, and
        /// its character test runs only while its flag is still true. For example, a 70-character
        /// project name gets the range message with 1 and 60 and skips the character test. This
        /// relies on every flag starting at true, which SanitiseEntries ensures.
        /// </summary>
        private void ValidateInput()
        {
            //Project name validation
            if (ProjectName.Length < ConstantProjectNameMinLength || ProjectName.Length > ConstantProjectNameMaxLength)
            {
                // Only the project name uses the two-argument range message, with the minimum and
                // the maximum. The other fields use a one-argument length message with just their
                // maximum.
                ProjectNameErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationProjectNameError, ConstantProjectNameMinLength.ToString(), ConstantProjectNameMaxLength.ToString());
                IsProjectNameValid = false;
                IsValid = false;
            }

            // An empty name never gets here with its flag still true, because the minimum length
            // check has already failed it.
            if (IsProjectNameValid && !RegularFieldValidation(ProjectName))
            {
                ProjectNameErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsProjectNameValid = false;
                IsValid = false;
            }

            //ProjectAddress validation
            if (ProjectAddress.Length > ConstantStreetAddressMaxLength)
            {
                ProjectAddressErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
                IsProjectAddressValid = false;
                IsValid = false;
            }
            if (IsProjectAddressValid && !RegularFieldValidation(ProjectAddress))
            {
                ProjectAddressErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsProjectAddressValid = false;
                IsValid = false;
            }
            //ProjectEntrance validation
            if (ProjectAddressSecondPart.Length > ConstantStreetAddressMaxLength)
            {
                ProjectAddressSecondPartErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
                IsProjectAddressSecondPartValid = false;
                IsValid = false;
            }
            if (IsProjectAddressSecondPartValid && !RegularFieldValidation(ProjectAddressSecondPart))
            {
                ProjectAddressSecondPartErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsProjectAddressSecondPartValid = false;
                IsValid = false;
            }
            //ProjectPostalCode validation
            if (ProjectPostalCode.Length > ConstantPostalCodeMaxLength)
            {
                ProjectPostalCodeErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPostalCodeMaxLength.ToString());
                IsProjectPostalCodeValid = false;
                IsValid = false;
            }
            if (IsProjectPostalCodeValid && !RegularFieldValidation(ProjectPostalCode))
            {
                ProjectPostalCodeErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsProjectPostalCodeValid = false;
                IsValid = false;
            }
            //ProjectCity validation
            if (ProjectCity.Length > ConstantCityMaxLength)
            {
                ProjectCityErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantCityMaxLength.ToString());
                IsProjectCityValid = false;
                IsValid = false;
            }
            if (IsProjectCityValid && !RegularFieldValidation(ProjectCity))
            {
                ProjectCityErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsProjectCityValid = false;
                IsValid = false;
            }

            //ClientName validation
            if (ClientName.Length > ConstantClientNameMaxLength)
            {
                ClientNameErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantClientNameMaxLength.ToString());
                IsClientNameValid = false;
                IsValid = false;
            }
            if (IsClientNameValid && !RegularFieldValidation(ClientName))
            {
                ClientNameErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientNameValid = false;
                IsValid = false;
            }
            //ClientAddress validation
            if (ClientAddress.Length > ConstantStreetAddressMaxLength)
            {
                ClientAddressErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
                IsClientAddressValid = false;
                IsValid = false;
            }
            if (IsClientAddressValid && !RegularFieldValidation(ClientAddress))
            {
                ClientAddressErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientAddressValid = false;
                IsValid = false;
            }
            //ClientAddressSecondPart validation
            if (ClientAddressSecondPart.Length > ConstantStreetAddressMaxLength)
            {
                ClientAddressSecondPartErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantStreetAddressMaxLength.ToString());
                IsClientAddressSecondPartValid = false;
                IsValid = false;
            }
            if (IsClientAddressSecondPartValid && !RegularFieldValidation(ClientAddressSecondPart))
            {
                ClientAddressSecondPartErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientAddressSecondPartValid = false;
                IsValid = false;
            }
            //ClientPostalCode validation
            if (ClientPostalCode.Length > ConstantPostalCodeMaxLength)
            {
                ClientPostalCodeErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPostalCodeMaxLength.ToString());
                IsClientPostalCodeValid = false;
                IsValid = false;
            }
            if (IsClientPostalCodeValid && !RegularFieldValidation(ClientPostalCode))
            {
                ClientPostalCodeErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientPostalCodeValid = false;
                IsValid = false;
            }
            //ClientCity validation
            if (ClientCity.Length > ConstantCityMaxLength)
            {
                ClientCityErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantCityMaxLength.ToString());
                IsClientCityValid = false;
                IsValid = false;
            }
            if (IsClientCityValid && !RegularFieldValidation(ClientCity))
            {
                ClientCityErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientCityValid = false;
                IsValid = false;
            }
            //ClientPhone validation
            if (ClientPhone.Length > ConstantPhoneMaxLength)
            {
                ClientPhoneErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPhoneMaxLength.ToString());
                IsClientPhoneValid = false;
                IsValid = false;
            }
            if (IsClientPhoneValid && !RegularFieldValidation(ClientPhone))
            {
                ClientPhoneErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientPhoneValid = false;
                IsValid = false;
            }
            //ClientMobilePhone validation
            if (ClientMobilePhone.Length > ConstantPhoneMaxLength)
            {
                ClientMobilePhoneErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantPhoneMaxLength.ToString());
                IsClientMobilePhoneValid = false;
                IsValid = false;
            }
            if (IsClientMobilePhoneValid && !RegularFieldValidation(ClientMobilePhone))
            {
                ClientMobilePhoneErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsClientMobilePhoneValid = false;
                IsValid = false;
            }
            //ClientEmail validation
            if (ClientEmail.Length > ConstantEmailMaxLength)
            {
                ClientEmailErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantEmailMaxLength.ToString());
                IsClientEmailValid = false;
                IsValid = false;
            }
            // The email field uses its own pattern and message in place of the general character
            // rule, so the general rule's limits on characters such as a leading dot are not
            // applied to it.
            if (IsClientEmailValid && !EmailFieldValidation(ClientEmail))
            {
                ClientEmailErrorMessage = AppResources.ProjectPropertiesInfoModificationEmailError;
                IsClientEmailValid = false;
                IsValid = false;
            }

            //ProjectCountry validation
            if (ProjectCountry.Length > ConstantCountryMaxLength)
            {
                ProjectCountryErrorMessage = string.Format(AppResources.ProjectPropertiesInfoModificationLengthError, ConstantCountryMaxLength.ToString());
                IsProjectCountryValid = false;
                IsValid = false;
            }
            if (IsProjectCountryValid && !RegularFieldValidation(ProjectCountry))
            {
                ProjectCountryErrorMessage = AppResources.ProjectPropertiesInfoModificationSpecialCharError;
                IsProjectCountryValid = false;
                IsValid = false;
            }
        }
        
        /// <summary>
        /// A null or empty email counts as valid, so the client email is optional. Only non-empty
        /// text must match the email pattern.
        /// </summary>
        private bool EmailFieldValidation(string value)
        {
            if (string.IsNullOrEmpty(value)) return true;

            return _emailFieldValidation.IsMatch(value);
        }
        /// <summary>
        /// Empty input passes this check, so the character rule never rejects a blank field. A
        /// blank project name is caught only by its minimum length.
        /// </summary>
        private bool RegularFieldValidation(string value)
        {
            if (string.IsNullOrEmpty(value)) return true;

            return _reguarFiledValidation.IsMatch(value);
        }

        /// <summary>
        /// Each trimmed value is assigned through its property rather than its field. This raises
        /// change notifications, so the view shows the trimmed text, and it resets every validity
        /// flag before ValidateInput runs.
        /// </summary>
        void SanitiseEntries()
        {
            ProjectName = SanitiseEntry(ProjectName);
            ProjectAddress = SanitiseEntry(ProjectAddress);
            ProjectAddressSecondPart = SanitiseEntry(ProjectAddressSecondPart);
            ProjectPostalCode = SanitiseEntry(ProjectPostalCode);
            ProjectCity = SanitiseEntry(ProjectCity);
            ProjectCountry = SanitiseEntry(ProjectCountry);
            ClientName = SanitiseEntry(ClientName);
            ClientAddress = SanitiseEntry(ClientAddress);
            ClientAddressSecondPart = SanitiseEntry(ClientAddressSecondPart);
            ClientCity = SanitiseEntry(ClientCity);
            ClientEmail = SanitiseEntry(ClientEmail);
            ClientPostalCode = SanitiseEntry(ClientPostalCode);
            ClientMobilePhone = SanitiseEntry(ClientMobilePhone);
            ClientPhone = SanitiseEntry(ClientPhone);
        }

        /// <summary>
        /// Null becomes an empty string, and any other string loses its leading and trailing
        /// whitespace. For example, "  75001 " becomes "75001", and "   " becomes "", so a project
        /// name made only of spaces then fails the minimum length of 1.
        /// </summary>
        string SanitiseEntry(string entry)
            => string.IsNullOrEmpty(entry) ? string.Empty : entry.Trim();
    }
}
