/*
 * First step of the configuration help flow: Prepare stores the URL from the navigation parameter.
 * GoToFlowConfigurationHowToCommand then navigates to the how-to page with that URL and a
 * reference to this view model. Passing itself as ViewModelToClose lets the how-to page close this
 * page together with its own when the user finishes or leaves for support.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Help
{
    public class HelpFlowConfigurationInitializationViewModel : BaseNavigationViewModel<HelpFlowConfigurationParameter, EmptyResult>
    {
        private ICommand _goToFlowConfigurationHowToCommand;
        private string _url;

        public HelpFlowConfigurationInitializationViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs,
            IAnalyticsService analyticsService) 
        : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }
        
        public ICommand GoToFlowConfigurationHowToCommand
        {
            get => _goToFlowConfigurationHowToCommand;
            set => SetProperty(ref _goToFlowConfigurationHowToCommand, value);
        }

        public override void Prepare(HelpFlowConfigurationParameter parameter)
        {
            // Kept only to be forwarded to the next page; nothing else here reads it.
            _url = parameter.Url;
        }

        protected override void SetupCommands()
        {
            GoToFlowConfigurationHowToCommand = new MvxAsyncCommand(OnGoToFlowConfigurationHowToAsync, CanExecute);
            
            base.SetupCommands();
        }
        
        private async Task OnGoToFlowConfigurationHowToAsync()
        {
            await NavigationService.Navigate<HelpFlowConfigurationHowToViewModel, HelpFlowConfigurationParameter, EmptyResult>(
                new HelpFlowConfigurationParameter
                {
                    Url = _url,
                    ViewModelToClose = this,
                });
        }
    }
}
