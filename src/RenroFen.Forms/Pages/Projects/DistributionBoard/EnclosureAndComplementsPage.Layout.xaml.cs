/*
 * Builds the page in code: a close toolbar item and a scrolling stack of tappable labels, each
 * bound by path to a view-model description, change command and, where given, a visibility flag.
 */
using RenroFen.Forms.Converters;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class EnclosureAndComplementsPage : BasePage<EnclosureAndComplementsViewModel>
    {
        private void InitializeComponent()
        {
            var closeItem = new ToolbarItem();
            closeItem.SetBinding(MenuItem.CommandProperty, nameof(EnclosureAndComplementsViewModel.CloseCommand));
            ToolbarItems.Add(closeItem);

            var layout = new StackLayout();

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.EnclosureDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeEnclosureCommand),
                null));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.SubEnclosureFamilyRangeDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeSubEnclosureFamilyRangeCommand),
                nameof(EnclosureAndComplementsViewModel.IsSubEnclosureFamilyRangeVisible)));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.ColumnsDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeColumnsCommand),
                nameof(EnclosureAndComplementsViewModel.IsMultiColumnEnclosure)));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.RowsDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeRowsCommand),
                null));

            var modulesRow = CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.ModulesDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeModulesCommand),
                null);
            modulesRow.SetBinding(VisualElement.IsEnabledProperty, nameof(EnclosureAndComplementsViewModel.CanNumberModulesBeChanged));
            layout.Children.Add(modulesRow);

            var totalModulesLabel = new Label();
            totalModulesLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(EnclosureAndComplementsViewModel.IsMultiColumnEnclosure));
            totalModulesLabel.SetBinding(Label.TextProperty, nameof(EnclosureAndComplementsViewModel.TotalNumberModulesDescription));
            layout.Children.Add(totalModulesLabel);

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.DoorDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeDoorCommand),
                null));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.LockDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeLockCommand),
                nameof(EnclosureAndComplementsViewModel.IsLockVisible)));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.CommunicationDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeCommunicationCommand),
                nameof(EnclosureAndComplementsViewModel.IsCommunicationAvailable)));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.TrunkingDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeTrunkingCommand),
                nameof(EnclosureAndComplementsViewModel.IsTrunkingAvailable)));

            layout.Children.Add(CreateOptionRow(
                nameof(EnclosureAndComplementsViewModel.ControlPanelDescription),
                nameof(EnclosureAndComplementsViewModel.ChangeControlPanelCommand),
                nameof(EnclosureAndComplementsViewModel.IsControlPanelVisible)));

            Content = new ScrollView { Content = layout };
        }

        private static View CreateOptionRow(string descriptionPath, string commandPath, string isVisiblePath)
        {
            var description = new Label();
            description.SetBinding(Label.TextProperty, descriptionPath);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            description.GestureRecognizers.Add(tap);

            // A null path leaves IsVisible at its default, so the enclosure, rows, modules and
            // door rows stay shown.
            if (isVisiblePath != null)
            {
                description.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            }

            return description;
        }
    }
}
