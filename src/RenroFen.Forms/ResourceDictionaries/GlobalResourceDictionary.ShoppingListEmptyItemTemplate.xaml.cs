/*
 * Builds in code the row view for an empty shopping-list item: a grid whose middle row holds a
 * hand-drawn checkbox outline and a title bound to the item's Title, with a thin separator in the
 * bottom row. The checkbox is a nested 3x3 grid with 1-unit border tracks around a 24-unit cell.
 * GetColorResource resolves every color, first from this dictionary and then from the
 * application's resources.
 */
using RenroFen.ViewModels.Items.ProjectShoppingList;
using Xamarin.Forms;

namespace RenroFen.Forms.ResourceDictionaries {
	public partial class GlobalResourceDictionary {

		private object LoadProjectShoppingListEmptyItemTemplate() {
			var root = new Grid { RowSpacing = 0d, ColumnSpacing = 0d };
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// This is the only star row, so it takes all leftover height and its 60 weight has no
			// effect. The two Auto rows size to their content.
			root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60d, GridUnitType.Star) });
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var checkBox = new Grid {
				RowSpacing = 0d,
				ColumnSpacing = 0d,
				Margin = new Thickness(16d, 0d),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetRow(checkBox, 1);
			Grid.SetColumn(checkBox, 0);
			// The outline grid is 1 + 24 + 1 = 26 units each way. The top and bottom borders span
			// all three columns and the side borders span all three rows, so the four lines meet
			// at the corners.
			checkBox.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d) });
			checkBox.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24d) });
			checkBox.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d) });
			checkBox.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d) });
			checkBox.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24d) });
			checkBox.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d) });

			var topBorder = new BoxView { HeightRequest = 1d };
			Grid.SetColumn(topBorder, 0);
			Grid.SetRow(topBorder, 0);
			Grid.SetColumnSpan(topBorder, 3);
			topBorder.Color = GetColorResource("MediumGreyColor");
			checkBox.Children.Add(topBorder);

			var leftBorder = new BoxView { HeightRequest = 1d };
			Grid.SetRow(leftBorder, 0);
			Grid.SetRowSpan(leftBorder, 3);
			Grid.SetColumn(leftBorder, 0);
			leftBorder.Color = GetColorResource("MediumGreyColor");
			checkBox.Children.Add(leftBorder);

			var bottomBorder = new BoxView { HeightRequest = 1d };
			Grid.SetColumn(bottomBorder, 0);
			Grid.SetRow(bottomBorder, 2);
			Grid.SetColumnSpan(bottomBorder, 3);
			bottomBorder.Color = GetColorResource("MediumGreyColor");
			checkBox.Children.Add(bottomBorder);

			var rightBorder = new BoxView { HeightRequest = 1d };
			Grid.SetRow(rightBorder, 0);
			Grid.SetRowSpan(rightBorder, 3);
			Grid.SetColumn(rightBorder, 2);
			rightBorder.Color = GetColorResource("MediumGreyColor");
			checkBox.Children.Add(rightBorder);

			// This white box sits in the 24x24 center cell, inside the grey border tracks.
			var inner = new BoxView { WidthRequest = 18d, HeightRequest = 14d, BackgroundColor = Color.White };
			Grid.SetRow(inner, 1);
			Grid.SetColumn(inner, 1);
			checkBox.Children.Add(inner);

			root.Children.Add(checkBox);

			var title = new Label {
				Margin = new Thickness(0d, 13d, 16d, 13d),
				FontSize = 16d
			};
			Grid.SetRow(title, 1);
			Grid.SetColumn(title, 1);
			// The path is resolved against each row's BindingContext, and nameof keeps it in step
			// with the view model property.
			title.SetBinding(Label.TextProperty, nameof(ProjectShoppingListEmptyItemViewModel.Title));
			title.TextColor = GetColorResource("DarkGreyColor");
			// Titles longer than two lines are cut at the end with an ellipsis.
			title.MaxLines = 2;
			title.LineBreakMode = LineBreakMode.TailTruncation;
			title.VerticalOptions = LayoutOptions.CenterAndExpand;
			root.Children.Add(title);

			var separator = new BoxView {
				TranslationY = 0d,
				HeightRequest = 1d,
				Margin = new Thickness(16d, 0d)
			};
			Grid.SetRow(separator, 2);
			// The separator spans all three columns but is inset 16 units on each side by its
			// margin.
			Grid.SetColumnSpan(separator, 3);
			Grid.SetColumn(separator, 0);
			separator.Color = GetColorResource("SmokeGreyColor");
			root.Children.Add(separator);

			return root;
		}

		/// <summary>
		/// Looks up the key in this dictionary, falling back to Application.Current.Resources. The
		/// cast throws if the stored value is not a Color.
		/// </summary>
		private Color GetColorResource(string key) {
			if (TryGetValue(key, out var value))
				return (Color)value;
			return (Color)Application.Current.Resources[key];
		}
	}
}
