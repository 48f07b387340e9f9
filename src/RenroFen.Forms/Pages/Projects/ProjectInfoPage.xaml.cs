/*
 * Code-behind for a project info page that turns taps on the phone, mobile phone and email entries
 * into the device dialer or email composer, reading each target from the bound view model. Each
 * handler catches FeatureNotSupportedException, which Xamarin.Essentials raises when the device
 * lacks the feature, and shows the same localized alert instead.
 */
namespace RenroFen.Forms.Pages.Projects
{
    using RenroFen.ViewModels.Projects;

    using Acr.UserDialogs;

    using Message.Portable.Resources;

    using System.Collections.Generic;

    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectInfoPage : BasePage<ProjectInfoViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInfoPage" /> class.
        /// </summary>
        public ProjectInfoPage()
        {
            this.InitializeComponent();
        }

        #region Events

        private void PhoneNumberGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Only FeatureNotSupportedException is caught, so any other exception from the
                // dialer leaves the handler.
                PhoneDialer.Open(this.ViewModel.Phone);
            }
            catch (FeatureNotSupportedException)
            {
                UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
            }
        }

        private void MobilePhoneNumberGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                PhoneDialer.Open(this.ViewModel.MobilePhone);
            }
            catch (FeatureNotSupportedException)
            {
                UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
            }
        }

        private async void EmailGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Capacity 1 matches the single recipient, the project's email address.
                List<string> recipients = new List<string>(1);
                recipients.Add(this.ViewModel.Email);
                // The handler is async void, so the caller cannot observe exceptions other than
                // the one caught here.
                await Email.ComposeAsync(new EmailMessage { To = recipients }).ConfigureAwait(false);
            }
            catch (FeatureNotSupportedException)
            {
                UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
            }
        }

        #endregion
    }
}
