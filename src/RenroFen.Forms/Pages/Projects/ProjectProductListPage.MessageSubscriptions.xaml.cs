/*
 * Wires the product-list page to its view model: when a non-null binding context arrives, it
 * subscribes once to the delete-feeding and barcode messages. Then, while the shared menu service
 * still reports a first load and the view model is showing editing, it opens the category editor
 * for the selected tab's category. After that it clears the menu service's first-load flag. Each
 * appearance resets the empty-body view's visual state, and two helpers build translation bindings
 * and look up resources.
 */
using System;
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.Core;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Forms.Bases;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.Resources;
using RenroFen.Message.Message;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Categories;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Stores;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
    {
        /// <summary>
        /// Set on the first non-null binding context so that later context changes do not subscribe
        /// the handlers a second time.
        /// </summary>
        private bool viewModelRegistered;

        public ProjectProductListPage()
        {
            this.Appearing += ProjectProductListPage_Appearing;
            InitializeComponent();
            BindButtonsStyle(mainGrid);
            this.errorView.SetStandardStyle();
        }

        private void ProjectProductListPage_Appearing(object sender, EventArgs e)
        {
            // Runs on every appearance, moving emptyBodyView to the state named by HasData(false).
            VisualStateManager.GoToState(emptyBodyView, HasData(false));
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context skips subscribing and leaves FirstLoad untouched.
            if (this.BindingContext != null)
            {
                if (!viewModelRegistered)
                {
                    viewModelRegistered = true;

                    SubscribeMessages();
                }
                if (Mvx.IoCProvider.Resolve<IMenuService>().FirstLoad && this.ViewModel.IsShowingEditing)
                {
                    await Mvx.IoCProvider.Resolve<IMenuService>().MostrarEditarCategoria(this.ViewModel.Projects.Store.SelectedProductListTab.Category);
                }
                // Cleared after every non-null binding, so a later binding opens the editor only
                // if FirstLoad is set true again elsewhere.
                Mvx.IoCProvider.Resolve<IMenuService>().FirstLoad = false;

            }
        }

        private void SubscribeMessages()
        {
            List<MvxSubscriptionToken> projectProductListSubscription = new List<MvxSubscriptionToken>();

            // A strong reference makes the messenger keep the handler alive rather than dropping
            // it once the page is otherwise unreferenced.
            var deleteMessageToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<DeleteProjectFeedingMessage>(DeleteProjectFeedingMessage, MvxReference.Strong);
            projectProductListSubscription.Add(deleteMessageToken);

            var barcodeMessageToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<BarCodeMessage>(BarCodeMessage, MvxReference.Strong);
            projectProductListSubscription.Add(barcodeMessageToken);
        }

        private void DeleteProjectFeedingMessage(DeleteProjectFeedingMessage message)
        {
        }

        private void BarCodeMessage(BarCodeMessage message)
        {
        }

        private static BindingBase Translate(string key)
        {
            // ProvideValue is called through the interface with no service provider.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private object FindResource(string key)
        {
            // The page's own dictionary takes precedence; only a missing key falls back to the
            // application-wide resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
