/*
 * Keeps developer settings in step while the page is visible: the logout starts when the OpenID
 * environment is about to change, and the chosen API endpoint is applied after the API environment
 * changes. Handlers are attached on appearing and detached on disappearing.
 */
using RenroFen.ViewModels.Settings;
using System;
using System.ComponentModel;
using PropertyChangingEventArgs = System.ComponentModel.PropertyChangingEventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeveloperSettingsPage : BasePage<DeveloperSettingsViewModel>
    {
        #region Constructor
        public DeveloperSettingsPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Base implementation
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Paired with the removals in OnDisappearing, so repeated navigation doesn't stack
            // duplicate handlers.
            ViewModel.PropertyChanging += ViewModel_PropertyChanging;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanging -= ViewModel_PropertyChanging;
        }
        #endregion

        #region Private void

        /// <summary>
        /// Runs before the new value is stored, so the logout starts under the old environment,
        /// though async void means the change doesn't wait for it.
        /// </summary>
        private async void ViewModel_PropertyChanging(object sender, PropertyChangingEventArgs propertyChangingEventArgs)
        {
            if (propertyChangingEventArgs.PropertyName == nameof(DeveloperSettingsViewModel.SelectedOpenIdEnvironment))
            {
                await ViewModel.LogoutAsync();
            }
        }

        /// <summary>
        /// Runs after the change, so the endpoint assignment sees the new selection.
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangingEventArgs)
        {
            if (propertyChangingEventArgs.PropertyName == nameof(DeveloperSettingsViewModel.SelectedEnvironment))
            {
                await ViewModel.AssignChoosenApiEndpointAsync();
            }
        }
        #endregion
    }
}
