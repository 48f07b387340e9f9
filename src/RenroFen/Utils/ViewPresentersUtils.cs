/*
 * Lists the view model types that are shown as modal navigations.
 */
using System;
using System.Collections.Generic;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Account;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.VisionConfigurator;
using RenroFen.ViewModels.Projects.WiringAccessories;
using RenroFen.ViewModels.Showroom;

namespace RenroFen.Utils
{
    public static class ViewPresentersUtils
    {
        /// <summary>
        /// Each read builds a fresh list, so a caller that adds or removes entries changes only its
        /// own copy. To make a view model modal it must be added here. Membership is checked by
        /// exact Type, so derived types are not included automatically.
        /// </summary>
        public static IList<Type> ModalNavigationViewModels =>
            new List<Type>
            {
                typeof(TabletMyAccountViewModel),
                typeof(MyAccountViewModel),
                typeof(WizardViewModel),
                typeof(AddProductToProjectViewModel),
                typeof(CreateNewAlbumViewModel),
                typeof(AddAlbumPictureViewModel),
                typeof(AddPictureViewModel),
                typeof(CatalogProjectsListViewModel),
                typeof(ValvovanProjectProductViewModel),
                typeof(LoginOpenIdLoadingViewModel),
                typeof(WebViewViewModel),
                typeof(ApplianceComputationViewModel),
                typeof(ProductsGuideSearchViewModel),
                typeof(ComplianceReportingViewModel),
                typeof(GroupedListPickerViewModel),
                typeof(InventoryGangMovingViewModel),
                typeof(VisionConfiguratorViewModel),
                typeof(InventoryRoomsListViewModel),
                typeof(VoiceControlViewModel),
                typeof(ProjectConflictListViewModel),
                typeof(HelpFlowConfigurationInitializationViewModel),
                typeof(InterRailProductMovingViewModel),
                typeof(CatalogUpdateDownloadViewModel),
                typeof(ShoppingListProductsViewModel),
                typeof(ProjectSettingsViewModel)
            };
    }
}
