/*
 * Sets up a tree view control whose view model starts with an empty item collection and serves as
 * the binding context. When the view model raises its historic-list event, the two newest item
 * layouts in _panel get the shared tap recognizer on their tagged inner StackLayout, so taps reach
 * OnItemSelected.
 */
using System.Collections.ObjectModel;
using RenroFen.Domain.Models.Generic;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.ViewModels.ValvovanApp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ElectricalTreeView : ContentView
	{
		private readonly ElectricalTreeViewModel _viewModel;
		private readonly TapGestureRecognizer _tapRecognizer;

		public ElectricalTreeView()
		{
			InitializeComponent();

			_tapRecognizer = new TapGestureRecognizer();
			_tapRecognizer.Tapped += OnItemSelected;

			_viewModel = new ElectricalTreeViewModel(new ObservableCollection<TreeItemModel<ElectricalTreeItemViewModel>>());
			_viewModel.OnHistoricListAdded += OnHistoricListAddedByViewModel;
			BindingContext = _viewModel;
		}

		private void OnHistoricListAddedByViewModel()
		{
			// Starting at Count - 2 wires only the two newest items. With Count 5, i runs over 3
			// and 4; with Count 1, i starts at -1 and is skipped.
			for (int i = _viewModel.Items.Count - 2; i < _viewModel.Items.Count; i++) {
				if (i < 0)
					continue;

				// This relies on _panel.Children being in the same order as Items.
				StackLayout layoutWithTapRecognizer = FindDescendantLayoutWithTag((StackLayout)_panel.Children[i]);
				layoutWithTapRecognizer.GestureRecognizers.Add(_tapRecognizer);
			}
		}

		private static DataTemplate CreateTitleTemplate()
		{
			return new DataTemplate(() => {
				var titleLayout = new StackLayout {
					Padding = 16,
				};
				// The command comes from the BindingContext of the nearest CollectionView
				// ancestor, not from the title item.
				titleLayout.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ResetSelectedItemCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));

				var titleLabel = new Label {
					TextColor = (Color)Application.Current.Resources["DarkBlueColor"],
					VerticalOptions = LayoutOptions.Center,
					FontSize = 24,
					FontAttributes = FontAttributes.Bold,
				};
				titleLabel.SetBinding(Label.TextProperty, "Title");

				titleLayout.Children.Add(titleLabel);
				return titleLayout;
			});
		}

		/// <summary>
		/// Returns the first descendant StackLayout that has TapHelper's tag set, or null when
		/// there is none.
		/// </summary>
		private static StackLayout FindDescendantLayoutWithTag(StackLayout layout)
		{
			foreach (View child in layout.Descendants()) {
				if (child is StackLayout && child.IsSet(TapHelper.TagProperty))
					return (StackLayout)child;
			}

			return null;
		}
	}
}
