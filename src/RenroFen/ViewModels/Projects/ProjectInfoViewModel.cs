/*
 * Shows the current project's name, client contact details and site address as bindable strings,
 * read live from the project state service on each get instead of being stored here. Because
 * nothing is cached, UpdateProjectDetails raises change notifications so bindings re-read the
 * values. This refresh runs when the view appears and again after the edit page closes. On
 * appearing, the project held by the state service is also passed to the project service to be
 * saved.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects
{
    public class ProjectInfoViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Holds the current project; every display property reads from it, so edits made elsewhere
        /// show here once notifications are raised.
        /// </summary>
        private readonly IProjectStateService _projectStateService;
        /// <summary>
        /// Used here only to save the state service's project when the view appears.
        /// </summary>
        private readonly IProjectService _projectService;
        private ICommand _goToProjectEditPageCommand;

        public ProjectInfoViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs,
             IAnalyticsService analyticsService, IProjectService projectService, IProjectStateService projectStateService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
        }

        /// <summary>
        /// True only when all seven client strings are null or empty. With no project loaded each
        /// of them is null, so this is true.
        /// </summary>
        public bool IsClientInfoMissing
        {
            get
            {
                return String.IsNullOrEmpty(ClientName) && String.IsNullOrEmpty(ClientAddress) && String.IsNullOrEmpty(ClientSecondaryAddress) && String.IsNullOrEmpty(ClientPostalCodeAndCity) &&
                String.IsNullOrEmpty(Email) && String.IsNullOrEmpty(Phone) && String.IsNullOrEmpty(MobilePhone);
            }
        }

        /// <summary>
        /// Site counterpart of IsClientInfoMissing, checking the four site strings.
        /// </summary>
        public bool IsSiteAddressInfoMissing
        {
            get
            {
                return String.IsNullOrEmpty(SiteAddress) && String.IsNullOrEmpty(SiteSecondaryAddress) && String.IsNullOrEmpty(SitePostalCodeAndCity) && String.IsNullOrEmpty(SiteCountry);
            }
        }

        public string ProjectName
        {
            get
            {
                return _projectStateService.Project?.Name;
            }
        }

        public string ClientName
        {
            get
            {
                // The ?. cuts off the whole chain, so a null project returns null without reading
                // Client.
                return _projectStateService.Project?.Client.Name;
            }
        }

        public string ClientAddress
        {
            get
            {
                return _projectStateService.Project?.Client.StreetAddress;
            }
        }

        public string ClientSecondaryAddress
        {
            get
            {
                return _projectStateService.Project?.Client.StreetAddressSecondPart;
            }
        }

        public string ClientPostalCodeAndCity
        {
            get
            {
                // Joins the two parts with one space only when both are present. For example,
                // "75001" and "Paris" give "75001 Paris", and an empty postal code returns the
                // city alone with no leading space. If both are empty, the city value is returned,
                // which may be null or "".
                var postalCode = _projectStateService.Project?.Client.PostalCode;
                var city = _projectStateService.Project?.Client.City;

                if (String.IsNullOrEmpty(postalCode))
                {
                    return city;
                }

                if (String.IsNullOrEmpty(city))
                {
                    return postalCode;
                }

                return String.Format("{0} {1}", postalCode, city);
            }
        }

        public string Email
        {
            get
            {
                return _projectStateService.Project?.Client.Email;
            }
        }

        public string Phone
        {
            get
            {
                return _projectStateService.Project?.Client.Phone;
            }
        }

        public string MobilePhone
        {
            get
            {
                return _projectStateService.Project?.Client.MobilePhone;
            }
        }

        public string SiteAddress
        {
            get
            {
                return _projectStateService.Project?.StreetAddress;
            }
        }

        public string SiteSecondaryAddress
        {
            get
            {
                return _projectStateService.Project?.StreetAddressSecondPart;
            }
        }

        public string SitePostalCodeAndCity
        {
            get
            {
                // Uses the same joining rules as ClientPostalCodeAndCity, but reads the project's
                // own address fields instead of its client's.
                var postalCode = _projectStateService.Project?.PostalCode;
                var city = _projectStateService.Project?.City;

                if (String.IsNullOrEmpty(postalCode))
                {
                    return city;
                }

                if (String.IsNullOrEmpty(city))
                {
                    return postalCode;
                }

                return String.Format("{0} {1}", postalCode, city);
            }
        }

        public string SiteCountry
        {
            get
            {
                return _projectStateService.Project?.Country;
            }
        }

        public ICommand GoToProjectEditPageCommand
        {
            get => _goToProjectEditPageCommand;
            // SetProperty raises a change notification, so a view bound before SetupCommands runs
            // still picks up the command.
            set => SetProperty(ref _goToProjectEditPageCommand, value);
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Notifications are raised before the save is awaited, so the display refreshes
            // without waiting for persistence.
            UpdateProjectDetails();
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        protected override void SetupCommands()
        {
            // CanExecute is passed as the command's can-execute predicate.
            GoToProjectEditPageCommand = new MvxAsyncCommand(GoToProjectEditPageAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task GoToProjectEditPageAsync()
        {
            // Navigate with a result type waits until the edit view model returns its EmptyResult,
            // so the refresh below sees the edited project.
            await NavigationService.Navigate<EditProjectInfoViewModel, EmptyResult>();
            UpdateProjectDetails();
        }

        /// <summary>
        /// Any new property computed from the state service must be raised here as well, or its
        /// binding keeps showing the old value. The two Is…Missing flags are raised along with the
        /// fields they depend on.
        /// </summary>
        private void UpdateProjectDetails()
        {
            RaisePropertyChanged(() => ProjectName);

            RaisePropertyChanged(() => ClientName);
            RaisePropertyChanged(() => ClientAddress);
            RaisePropertyChanged(() => ClientSecondaryAddress);
            RaisePropertyChanged(() => ClientPostalCodeAndCity);
            RaisePropertyChanged(() => Email);
            RaisePropertyChanged(() => Phone);
            RaisePropertyChanged(() => MobilePhone);
            RaisePropertyChanged(() => IsClientInfoMissing);

            RaisePropertyChanged(() => SiteAddress);
            RaisePropertyChanged(() => SiteSecondaryAddress);
            RaisePropertyChanged(() => SitePostalCodeAndCity);
            RaisePropertyChanged(() => SiteCountry);
            RaisePropertyChanged(() => IsSiteAddressInfoMissing);
        }
    }
}
