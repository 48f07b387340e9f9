/*
 * Shows three groups of compliance messages received as a parameter: norm, recommended and info.
 * Each group is joined with blank lines and turned into formatted text whose links run
 * OpenLinkCommand. Every message setter also raises change for its matching visibility flag, and
 * section titles show only when at least two groups have content. Opening a link navigates to the
 * in-app web view.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class ComplianceReportingViewModel : BaseNavigationViewModel<ComplianceReportingParameter, EmptyResult>
    {
        #region Fields

        private FormattedString _complianceReportingNormMessage;
        private FormattedString _complianceReportingRecommandedMessage;
        private FormattedString _complianceReportingInfoMessage;

        #endregion

        #region Constructors

        public ComplianceReportingViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IUserDialogs userDialogs, IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }

        #endregion

        #region Properties

        public FormattedString ComplianceReportingNormMessage
        {
            get => _complianceReportingNormMessage;
            set
            {
                SetProperty(ref _complianceReportingNormMessage, value);
                // The visibility flag is computed from the message, so it is raised here for the
                // view to re-read it.
                RaisePropertyChanged(() => IsComplianceReportingNormVisible);
            }
        }

        public FormattedString ComplianceReportingRecommandedMessage
        {
            get => _complianceReportingRecommandedMessage;
            set
            {
                SetProperty(ref _complianceReportingRecommandedMessage, value);
                RaisePropertyChanged(() => IsComplianceReportingRecommandedVisible);
            }
        }

        public FormattedString ComplianceReportingInfoMessage
        {
            get => _complianceReportingInfoMessage;
            set
            {
                SetProperty(ref _complianceReportingInfoMessage, value);
                RaisePropertyChanged(() => IsComplianceReportingInfoVisible);
            }
        }

        /// <summary>
        /// Visible only when the formatted string exists and has at least one span; a null string
        /// or null or empty Spans gives false.
        /// </summary>
        public bool IsComplianceReportingNormVisible => ComplianceReportingNormMessage?.Spans?.Any() == true;

        public bool IsComplianceReportingRecommandedVisible => ComplianceReportingRecommandedMessage?.Spans?.Any() == true;

        public bool IsComplianceReportingInfoVisible => ComplianceReportingInfoMessage?.Spans?.Any() == true;

        /// <summary>
        /// For example norm and info visible gives true, while info alone gives false, so a single
        /// section is shown without titles.
        /// </summary>
        public bool AreComplianceReportingTitlesVisible =>
            AreAtLeastTwoValuesTrue(IsComplianceReportingNormVisible, IsComplianceReportingRecommandedVisible, IsComplianceReportingInfoVisible);

        /// <summary>
        /// Each read creates a new command instance, so the three formatted strings built in
        /// Prepare each hold their own command.
        /// </summary>
        public ICommand OpenLinkCommand => new MvxAsyncCommand<string>(OnOpenLinkAsync, CanExecute);

        #endregion

        #region Methods

        public override void Prepare(ComplianceReportingParameter passedObject)
        {
            // Two line breaks put a blank line between messages, so ["A", "B"] becomes "A", a
            // blank line, then "B".
            var separator = System.Environment.NewLine + System.Environment.NewLine;
            ComplianceReportingNormMessage = string.Join(separator, passedObject.ComplianceReportingNormMessages)
                .GetFormattedString(OpenLinkCommand);
            ComplianceReportingRecommandedMessage = string.Join(separator, passedObject.ComplianceReportingRecommendedMessages)
                .GetFormattedString(OpenLinkCommand);
            ComplianceReportingInfoMessage = string.Join(separator, passedObject.ComplianceReportingInfoMessages)
                .GetFormattedString(OpenLinkCommand);
        }

        /// <summary>
        /// True when two or all three inputs are true; &amp;&amp; binds tighter than ||, so each
        /// pair is evaluated together.
        /// </summary>
        private bool AreAtLeastTwoValuesTrue(bool a, bool b, bool c) => a && b || b && c || a && c;

        private async Task OnOpenLinkAsync(string url)
        {
            // The web view opens with a close button on the left and no bottom menu.
            var webBrowserUrlParameter = new Parameters.WebBrowserUrlParameter
            {
                Url = url,
                IsLeftCloseVisible = true,
                IsBottomMenuVisible = false
            };
            await NavigationService.Navigate<WebViewViewModel, Parameters.WebBrowserUrlParameter, EmptyResult>(
                webBrowserUrlParameter);
        }

        #endregion
    }
}
