/*
 * Registers the bindings that keep the distribution board page's view model in step with taps and
 * events from its tabs, panels, menus and messages. Each entry is built by BindTo on ViewModel
 * with three parts: a selector naming the property it owns, a When condition made from one or more
 * HaveOccurred checks, and a Then action that writes that property, usually from the matching
 * member of the second lambda argument. All entries are collected in Binds. Several properties,
 * such as HasDistributionBoardTool, are written by more than one entry, so their value depends on
 * which of those events occurred.
 */
using RenroFen.Components;
using RenroFen.Components.PropertyChangedListener;
using RenroFen.Enum;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.ElectricalTree;
using RenroFen.ViewModels.Projects.Overview;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistributionBoardMainPage : BaseRailedBoardMainPage<DistributionBoardMainViewModel>
    {
        /// <summary>
        /// Overrides the setup hook of BaseRailedBoardMainPage and only appends to Binds.
        /// </summary>
        protected override void SetupPageBinds()
        {
            // Tapping the tree tab writes a fixed true rather than a value from e, so this entry
            // switches the tab on but never off.
            Binds.Add(
                this.BindTo(ViewModel, vm => vm.IsTreeTabSelected)
                    .When(Sl.TreeTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.IsTreeTabSelected = true)
            );

            // Anonymous-type selectors such as new { vm.ElectricalTreeViewModel } name the one
            // property an entry owns. Here the whole tree model is replaced when the tree panel's
            // command header is tapped.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.ElectricalTreeViewModel })
                    .When(() => ElectricalTreePanel.CommandHeaderTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.ElectricalTreeViewModel = e.ElectricalTreeViewModel));

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.IsOverviewTabSelected })
                    .When(Sl.OverviewTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.IsOverviewTabSelected = e.IsOverviewTabSelected));

            // Uses the same assembly-or-ratings condition as the ProductPropertiesViewModel entry
            // below, so a tap on either tab refreshes both the enclosure details and the product
            // properties.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.EnclosureDetails })
                    .When(() => Sl.AssemblyTabTapped.HaveOccurred() || Sl.RatingsTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.EnclosureDetails = e.EnclosureDetails));

            // The ratings tab forces the tool flag off. Later entries copy it back from e after
            // the save actions, and force it on after the cancel-save and save messages.
            Binds.Add(
                this.BindTo(ViewModel, vm => vm.HasDistributionBoardTool)
                    .When(Sl.RatingsTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.HasDistributionBoardTool = false));

            Binds.Add(
                this.BindTo(
                    ViewModel,
                    vm => new {vm.GoToEnclosureCommand})
                    .When(() => MeterBoardOverviewPanel.GoToEnclosure.HaveOccurred())
                    .Then((vm, e, _) => vm.GoToEnclosureCommand = e.GoToEnclosureCommand));


            // Writes through vm.DistributionOverviewViewModel, so that member must be non-null
            // when FieldsChanged fires, or the assignment throws NullReferenceException. The next
            // entry reacts to the same event by replacing the whole DistributionOverviewViewModel.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.DistributionOverviewViewModel.FieldSelectorViewModel })
                    .When(() => DistributionOverviewPanel.FieldsChanged.HaveOccurred())
                    .Then((vm, e, _) => vm.DistributionOverviewViewModel.FieldSelectorViewModel = e.FieldSelectorViewModel)
                );

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.DistributionOverviewViewModel })
                    .When(() => DistributionOverviewPanel.FieldsChanged.HaveOccurred())
                    .Then((vm, e, _) => vm.DistributionOverviewViewModel = e.DistributionOverviewViewModel)
                );

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.ProductPropertiesViewModel })
                    .When(() => Sl.AssemblyTabTapped.HaveOccurred() || Sl.RatingsTabTapped.HaveOccurred())
                    .Then((vm, e, _) =>
                    {
                        // Compares the names before the next line overwrites the old model. The
                        // null-conditional chain turns a missing model or Properties into null, so
                        // null against null counts as unchanged. Example: old name "A" and new "B"
                        // gives true, while "A" and "A" gives false even when the instance is new.
                        bool shouldRefresh = vm.ProductPropertiesViewModel?.Properties?.Name != e.ProductPropertiesViewModel?.Properties?.Name;
                        vm.ProductPropertiesViewModel = e.ProductPropertiesViewModel;

                        if (shouldRefresh)
                        {
                            // Sets the panel's BindingContext by hand only when the name changed.
                            // A new instance with the same name leaves the panel on its previous
                            // context.
                            ProductPropertiesPanel.BindingContext = vm.ProductPropertiesViewModel;
                        }
                    })
                );

            // The three-dots menu state follows Sl.GoToEnclosure, taking the open flag from e
            // rather than forcing it closed.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.IsThreeDotsMenuOpen })
                    .When(() => Sl.GoToEnclosure.HaveOccurred())
                    .Then((vm, e, _) =>
                    {
                        vm.IsThreeDotsMenuOpen = e.IsThreeDotsMenuOpen;
                    })
                );


            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.IsBoardTabSelected })
                    .When(() => MeterBoardConfigurationPanel.BoardTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.IsBoardTabSelected = e.IsBoardTabSelected));


            Binds.Add(
                this.BindTo(
                    ViewModel,
                    vm => new {vm.MarkingRenumberCommand})
                    .When(() => MeterBoardConfigurationPanel.RenumberCommand.HaveOccurred())
                    .Then((vm, e, _) => vm.MarkingRenumberCommand = e.MarkingRenumberCommand));

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.IsVisionCabinetProduct })
                    .When(Enclosures.VisionOptionSelected.HaveOccurred())
                    .Then((vm, e, _) => vm.IsVisionCabinetProduct = e.IsVisionCabinetProduct));

            Binds.Add(
                this.BindTo(
                    ViewModel,
                    vm => new { vm.RemoveBusbarBlankCommand })
                    .When(() => MeterBoardConfigurationPanel.RemoveBusbarBlankCommandChanged.HaveOccurred())
                    .Then((vm, e, _) => vm.RemoveBusbarBlankCommand = e.RemoveBusbarBlankCommand));

            // Picking the consumer-unit option clears HasBusbarBlank here and also copies
            // IsConsumerUnitProduct in the next entry, because both entries react to the same
            // event.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.HasBusbarBlank })
                    .When(Enclosures.ConsumerUnitOptionSelected.HaveOccurred())
                    .Then((vm, e, _) => vm.HasBusbarBlank = false));

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.IsConsumerUnitProduct })
                    .When(Enclosures.ConsumerUnitOptionSelected.HaveOccurred())
                    .Then((vm, e, _) => vm.IsConsumerUnitProduct = e.IsConsumerUnitProduct));

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.HasDistributionBoardTool })
                    .When(Sl.RatingsTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.HasDistributionBoardTool = false));

            // Both choices in the download error report, creating a new configuration or retrying
            // the restore of the original, supply the same recreation command from e.
            Binds.Add(
                this.BindTo(
                    ViewModel,
                    vm => new { vm.DistributionBoardRecreationCommand })
                    .When(() => DownloadErrorReportPanel.CreateNewConfiguration.HaveOccurred()
                                || DownloadErrorReportPanel.TryAgainRestoringTheOriginal.HaveOccurred()
                    )
                    .Then((vm, e, _) => vm.DistributionBoardRecreationCommand = e.DistributionBoardRecreationCommand)
            );


            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.IsMeterBoardConfigurationCreated })
                    .When(Sl.RatingsTabTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.IsMeterBoardConfigurationCreated = e.IsMeterBoardConfigurationCreated));

            // Erase can start from either the enclosure or the meter information panel, and both
            // yield one EraseEverythingCommand.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.EraseEverythingCommand })
                    .When(() => EnclosureInformationPanel.ErasePage.HaveOccurred() || MeterInformationPanel.ErasePage.HaveOccurred())
                    .Then((vm, e, _) => vm.EraseEverythingCommand = e.EraseEverythingCommand));

            // Copies the tool flag from e after any of the three save-panel actions or the
            // file-creation panel's save, unlike the fixed values set by the other entries for
            // this flag.
            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.HasDistributionBoardTool })
                    .When(() => SaveProgressPanel.SaveAsTapped.HaveOccurred()
                                || SaveProgressPanel.SaveTapped.HaveOccurred()
                                || SaveProgressPanel.ExportToAdvancedTapped.HaveOccurred()
                                || MeterBoardFileCreationPanel.SaveTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.HasDistributionBoardTool = e.HasDistributionBoardTool));


            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.GoToLabelPrintingOptionsCommand })
                    .When(() => MeterBoardConfigurationPanel.LabelPrintingCommandChanged.HaveOccurred())
                    .Then((vm, e, _) => vm.GoToLabelPrintingOptionsCommand = e.GoToLabelPrintingOptionsCommand));

            // Cancelling a save turns the tool flag back on with a fixed true, independent of e.
            Binds.Add(this.BindTo(ViewModel, vm => new { vm.HasDistributionBoardTool })
                .When(Message.CancelSaveTapped.HaveOccurred())
                .Then((vm, e, _) => vm.HasDistributionBoardTool = true));

            Binds.Add(
                this.BindTo(ViewModel, vm => new { vm.PrintLabelsCommand })
                    .When(Sl.PrintLabelTapped.HaveOccurred())
                    .Then((vm, e, _) => vm.PrintLabelsCommand = e.PrintLabelsCommand));

            // Message.SaveTapped also forces the flag on, whereas the SaveProgressPanel.SaveTapped
            // case above copies it from e.
            Binds.Add(this.BindTo(ViewModel, vm => new { vm.HasDistributionBoardTool })
                .When(Message.SaveTapped.HaveOccurred())
                .Then((vm, e, _) => vm.HasDistributionBoardTool = true));

        }
    }
}
