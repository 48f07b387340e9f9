/*
 * Shows one support contact's details: Prepare stores the id from the navigation parameter, and
 * Initialize loads that contact from the repository. Initialize then copies the contact's label,
 * phone number, email and WhatsApp number into bindable properties. Each setter goes through
 * SetProperty, so the view is notified as Initialize fills them in.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Attributes;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Help
{
    [TabType(TabType = TabType.Help)]
    public class HelpContactDetailViewModel : BaseNavigationViewModel<HelpContactDetailParameter, EmptyResult>
    {
        private readonly ISupportContactRepository _supportContactRepository;
        private readonly IExternalProgramService _externalProgramService;
        private ISupportContact _supportContact;
        private string _title;
        private string _email;
        private string _phoneNumber;
        private string _whatsAppNumber;

        /// <summary>
        /// Set in Prepare and read by Initialize; it stays 0 until Prepare has run, so Initialize
        /// relies on that order.
        /// </summary>
        private int _idContact;

        public HelpContactDetailViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs,
            IAnalyticsService analyticsService, ISupportContactRepository supportContactRepository, IExternalProgramService externalProgramService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _supportContactRepository = supportContactRepository;
            _externalProgramService = externalProgramService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public string WhatsAppNumber
        {
            get => _whatsAppNumber;
            set => SetProperty(ref _whatsAppNumber, value);
        }

        public override void Prepare(HelpContactDetailParameter helpContactDetailParameter)
        {
            _idContact = helpContactDetailParameter.Id;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Looks up the contact by the id captured in Prepare; the fields of the returned
            // contact feed the four bindable properties below.
            _supportContact = await _supportContactRepository.FindByIdAsync(_idContact);
            // The contact's Label becomes the page title.
            Title = _supportContact.Label;
            PhoneNumber = _supportContact.PhoneNumber;
            Email = _supportContact.Email;
            WhatsAppNumber = _supportContact.WhatsAppNumber;
        }
    }
}
