/*
 * Handles per-board edits and actions on the boards summary page, and builds the template that
 * renders each distribution board. The text-changed handlers write entry text straight into the
 * view model's DistributionBoards list, using the entry's binding context as the index into that
 * list. The button handlers read the clicked item's view model from the button's binding context
 * and pass it to the page view model through ExecuteCommand. Other handlers switch between grid
 * and table display, keep the scroll offset across a drag reorder, and open the non-compliance
 * audit page with the boards that fail compliance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RenroFen.ApplicationInfrastructure.Notifications.Enums;
using RenroFen.ApplicationInfrastructure.Notifications.Messengers.Interfaces;
using RenroFen.ApplicationInfrastructure.Notifications.Messengers.Messages;
using RenroFen.BusinessLogic.Dal.Enums;
using RenroFen.Common.Extensions;
using RenroFen.Constants;
using RenroFen.Forms.Mappings;
using RenroFen.Localization;
using RenroFen.Managers.Interfaces;
using RenroFen.ViewModels.Events.Enums;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.DistributionBoard.Summary;
using RenroFen.ViewModels.Projects.DistributionBoard.Wizard;
using RenroFen.ViewModels.Projects.Underpinning;
using RenroFen.ViewModels.Settings;
using RenroFen.ViewModels.Settings.DataLayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BoardsSummaryPage : BasePage<BoardsSummaryViewModel>
	{
		void OnEquipmentRangeReferenceTextBoxTextChanged(object sender, System.EventArgs e)
		{
			// The binding context is unboxed as an int and used as a position in
			// DistributionBoards, so it must be a boxed int that indexes an existing board; the
			// other text handlers below rely on the same rule.
			var entry = (Entry)sender;
			this.ViewModel.DistributionBoards[(int)entry.BindingContext].EnclosureFamilyRangeName = entry.Text;
		}

		void OnBoardNameTextBoxTextChanged(object sender, System.EventArgs e)
		{
			var entry = (Entry)sender;
			this.ViewModel.DistributionBoards[(int)entry.BindingContext].Name = entry.Text;
		}

		/// <summary>
		/// The `as` cast yields null when the button's context is not a BaseBoardItemViewModel, and
		/// that null is still passed on to the view model.
		/// </summary>
		void OnFullyConfigurableButtonClicked(object sender, EventArgs e) => this.ExecuteCommand(() => this.ViewModel.OnFullyConfigurableButtnClick(((Button)sender).BindingContext as BaseBoardItemViewModel));

		/// <summary>
		/// The null-conditional skips the call entirely when the page has no view model.
		/// </summary>
		void OnOtherLayoutOrConsumerUnitClicked(object sender, EventArgs e) => this.ExecuteCommand(() => this.ViewModel?.OnOtherLayoutOrConsumerUnitClickCommand(((Button)sender).BindingContext as DistributionBoardItemViewModel));

		/// <summary>
		/// The view model is taken from BindingContext with a direct cast, so this handler requires
		/// the context to be a BoardsSummaryViewModel.
		/// </summary>
		void GridViewOnItemDragged(object sender, EventArgs e)
		{
			// Reorder underlying ItemsSource and persist.
			// HACK: Setting the ItemsSource will mess with the display so we need to savethe scroll position and then restore it
			var scrollPos = this.DistributionBoardsScrollView.ScrollY;
			((BoardsSummaryViewModel)this.BindingContext).UpdateForReordering();
			this.DistributionBoardsScrollView.ScrollToSavedPosition(scrollPos, false);
		}

		/// <summary>
		/// Its parameterless signature does not match an event handler delegate. It stops early
		/// when there is no view model or when no board fails compliance.
		/// </summary>
		void OnComplianceClicked()
		{
			var viewModel = (BoardsSummaryViewModel)this.BindingContext;
			if (viewModel == null)
			{
				return;
			}

			var failedBoards = viewModel.GetFailedComplianceBoards();
			if (!failedBoards.Any())
			{
				return;
			}

			// The setup callback hands the already computed failed boards to the audit page's view
			// model and returns a completed task because it does no asynchronous work.
			this.NavigateTo<NonComplianceAuditPage>((x) =>
			{
				x.ViewModel.FailedBoards = failedBoards;

				return Task.CompletedTask;
			});
		}

		void OnConsumerUnitReferenceTextBoxTextChanged(object sender, System.EventArgs e)
		{
			var entry = (Entry)sender;
			this.ViewModel.DistributionBoards[(int)entry.BindingContext].ConsumerUnitReference = entry.Text;
		}

		void OnButtonClicked(object sender, System.EventArgs e) => this.ExecuteCommand(() => this.ViewModel.CompleteProduct(((Button)sender).BindingContext as DistributionBoardItemViewModel));

		void OnTableViewClicked(object sender, System.EventArgs e)
		{
			if (this.ViewModel == null)
			{
				return;
			}

			// This first flip is the only lasting change; on Android the lines below flip the
			// value twice more.
			this.ViewModel.ShowAsGrid = !this.ViewModel.ShowAsGrid;

			// On Android only, the value is flipped back at once and flipped again after the
			// delay, so the net result matches the other platforms: one toggle.
			if (DeviceInfo.Platform == PlatformType.Android)
			{
				// HACK: For some reason, cells in Grid don't autosize in Android like they seem to in the iOS.
				//       So switch to the table view briefly after changing in order to autosize, then back to the Grid.
				//       The delay is necessary to trigger the correct layout changes.
				this.ViewModel.ShowAsGrid = !this.ViewModel.ShowAsGrid;
				// The continuation is scheduled on the current synchronization context so the
				// final property change and its layout run on the UI thread. Starting from true,
				// the sequence is false, true, then false after the delay.
				Task.Delay(1).ContinueWith(task => this.ViewModel.ShowAsGrid = !this.ViewModel.ShowAsGrid, TaskScheduler.FromCurrentSynchronizationContext());
			}
		}

		void OnNumberOfMultimediaColumnsTextBoxTextChanged(object sender, System.EventArgs e)
		{
			var entry = (Entry)sender;
			this.ViewModel.DistributionBoards[(int)entry.BindingContext].NumberOfMultimediaColumnsText = entry.Text;
		}

		void OnNumberOfProductsTextBoxTextChanged(object sender, System.EventArgs e)
		{
			var entry = (Entry)sender;
			// Empty or unparseable text stores 1. A parsed value is stored as is, including zero
			// or a negative number.
			this.ViewModel.DistributionBoards[(int)entry.BindingContext].NumberOfProducts = int.TryParse(entry.Text, out var result) ? result : 1;

			// TryParse leaves result at 0 on failure, so any non-empty text that is not a positive
			// integer, such as "abc", "0" or "-2", is replaced by "1". Setting Text raises
			// TextChanged again, which then stores 1. Empty text is left empty so the user can
			// keep typing.
			if (!string.IsNullOrEmpty(entry.Text) && result <= 0)
			{
				entry.Text = "1";
			}
		}

		/// <summary>
		/// Each item is a vertical StackLayout of sixteen controls bound by property name to a
		/// DistributionBoardItemViewModel. Editable fields use TwoWay bindings so that user input
		/// flows back to the item.
		/// </summary>
		DataTemplate CreateDistributionBoardItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var boardNameTextBox = new Entry();
				boardNameTextBox.SetBinding(Entry.TextProperty, nameof(DistributionBoardItemViewModel.Name), BindingMode.TwoWay);

				var equipmentRangeReferenceTextBox = new Entry();
				equipmentRangeReferenceTextBox.SetBinding(Entry.TextProperty, nameof(DistributionBoardItemViewModel.EnclosureFamilyRangeName), BindingMode.TwoWay);

				var numberOfRailsLabel = new Label();
				// Several controls share a visibility flag. IsConsumerUnitProject shows the rails
				// label, the consumer unit reference entry and the products label, while
				// IsVisionProduct shows the two vision labels and the other layout button.
				numberOfRailsLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsConsumerUnitProject));
				numberOfRailsLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.NumberOfRailsOnTheBoard));

				var numberOfRowsAndColumnsLabel = new Label();
				numberOfRowsAndColumnsLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.NumberOfRowsAndColumnsText));
				numberOfRowsAndColumnsLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsMultiColumnEnclosureProduct));

				var numberOfProductsTextBox = new Entry { Keyboard = Keyboard.Numeric };
				// The Text binding converts between the entry's string and the int
				// NumberOfProducts. For consumer unit projects, consumerUnitProductsLabel shows
				// the same property read-only.
				numberOfProductsTextBox.SetBinding(Entry.TextProperty, nameof(DistributionBoardItemViewModel.NumberOfProducts), BindingMode.TwoWay);
				numberOfProductsTextBox.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsFullyConfigurableDistributionBoard));

				var consumerUnitReferenceTextBox = new Entry();
				consumerUnitReferenceTextBox.SetBinding(Entry.TextProperty, nameof(DistributionBoardItemViewModel.ConsumerUnitReference), BindingMode.TwoWay);
				consumerUnitReferenceTextBox.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsConsumerUnitProject));

				var consumerUnitProductsLabel = new Label();
				consumerUnitProductsLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsConsumerUnitProject));
				consumerUnitProductsLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.NumberOfProducts));

				var communicationBoxCheckBox = new CheckBox();
				communicationBoxCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(DistributionBoardItemViewModel.HasCommunicationBox), BindingMode.TwoWay);

				var numberOfMultimediaColumnsTextBox = new Entry { Keyboard = Keyboard.Numeric };
				numberOfMultimediaColumnsTextBox.SetBinding(Entry.TextProperty, nameof(DistributionBoardItemViewModel.NumberOfMultimediaColumnsText), BindingMode.TwoWay);
				numberOfMultimediaColumnsTextBox.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsHybridMultiColumnEnclosureProduct));

				var visionProductReferenceLabel = new Label();
				visionProductReferenceLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.VisionProductReference));
				visionProductReferenceLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsVisionProduct));

				var visionProductAccessoriesLabel = new Label();
				visionProductAccessoriesLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.NumberOfVisionProductAccessories));
				visionProductAccessoriesLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsVisionProduct));

				var complianceLabel = new Label();
				complianceLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsComplianceVisible));
				complianceLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.ComplianceMessage));

				var validationStateLabel = new Label();
				validationStateLabel.SetBinding(Label.TextProperty, nameof(DistributionBoardItemViewModel.ValidationState));

				var completeButton = new Button();
				completeButton.SetBinding(Button.TextProperty, nameof(DistributionBoardItemViewModel.CompleteOrModifyButtonText));
				// The buttons get no explicit binding context, so they inherit the item's context,
				// which their handlers then read from sender.
				completeButton.Clicked += this.OnButtonClicked;

				var otherLayoutOrConsumerUnitButton = new Button();
				otherLayoutOrConsumerUnitButton.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsVisionProduct));
				otherLayoutOrConsumerUnitButton.Clicked += this.OnOtherLayoutOrConsumerUnitClicked;

				var fullyConfigurableButton = new Button();
				fullyConfigurableButton.SetBinding(VisualElement.IsVisibleProperty, nameof(DistributionBoardItemViewModel.IsFullyConfigurableDistributionBoard));
				fullyConfigurableButton.Clicked += this.OnFullyConfigurableButtonClicked;

				// Child order sets the on-screen order from top to bottom; visibility bindings
				// hide entries without removing them from this list.
				return new StackLayout
				{
					Children =
					{
						boardNameTextBox,
						equipmentRangeReferenceTextBox,
						numberOfRailsLabel,
						numberOfRowsAndColumnsLabel,
						numberOfProductsTextBox,
						consumerUnitReferenceTextBox,
						consumerUnitProductsLabel,
						communicationBoxCheckBox,
						numberOfMultimediaColumnsTextBox,
						visionProductReferenceLabel,
						visionProductAccessoriesLabel,
						complianceLabel,
						validationStateLabel,
						completeButton,
						otherLayoutOrConsumerUnitButton,
						fullyConfigurableButton,
					},
				};
			});
		}
	}
}
