/*
 * Shows the view model's image URLs side by side in a grid, one column per image, then sizes each
 * column by its image's original pixel width once all have loaded. Appearing seeds a URL-to-width
 * map with zeros and adds a cached image per URL. Each load success records a width, and when no
 * zero remains the columns are rebuilt and the indicator hidden.
 */
using FFImageLoading.Forms;

using RenroFen.ViewModels;

using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ZoomImagePage : BasePage<ZoomImageViewModel>
	{
		#region Client Interface
		public ZoomImagePage()
		{
			InitializeComponent();
		}
		#endregion Client Interface

		#region Event Handlers
		protected override void OnAppearing()
		{
			base.OnAppearing();
			var count = 0;
			// Duplicate URLs share one entry, so one load sets the width for every column showing
			// that URL.
			_images = new Dictionary<string, int>();
			foreach (var image in ViewModel.ImageSources)
			{
				if (!_images.ContainsKey(image))
				{
					_images.Add(image, 0);
				}
			}

			foreach (var imageSource in ViewModel.ImageSources)
			{
				var image = new CachedImage { BackgroundColor = Color.White };
				image.Success += Image_Success;
				image.VerticalOptions = LayoutOptions.Fill;
				image.HorizontalOptions = LayoutOptions.Fill;
				Container.Children.Add(image);
				Grid.SetColumn(image, count);
				image.Source = ImageSource.FromUri(new Uri(imageSource));
				count++;
			}
		}
		#endregion Event Handlers

		#region Methods
		void Image_Success(object sender, CachedImageEvents.SuccessEventArgs e)
		{
			var image = sender as CachedImage;
			if (image != null)
			{
				image.Success -= Image_Success;
				_images[e.ImageInformation.Path] = e.ImageInformation.OriginalWidth;
			}
			// Zero means not yet loaded, so columns are set only after the last image succeeds.
			if (_images.Values.Any(width => width == 0))
			{
				return;
			}
			SetColumns();
		}

		void SetColumns()
		{
			var columns = new ColumnDefinitionCollection();
			foreach (var width in ViewModel.ImageSources.Select(source => _images[source]))
			{
				// Star sizing keeps columns proportional: widths 800 and 400 give two-thirds and
				// one-third of the grid.
				columns.Add(new ColumnDefinition{ Width = new GridLength(width, GridUnitType.Star) });
			}
			Container.ColumnDefinitions = columns;
			ForceLayout();
			Container.ForceLayout();
			Indicator.IsVisible = false;
		}
		#endregion Methods

		#region Instance Variables
		Dictionary<string, int> _images;
		#endregion Instance Variables
	}
}
