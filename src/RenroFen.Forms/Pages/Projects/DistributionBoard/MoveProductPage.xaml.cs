/*
 * Keeps a horizontal strip of product groups scrolled so that the group chosen by the view model
 * is visible, and keeps a placeholder strip level with that scrolling. When the binding context
 * changes, a bindable property is bound to the view model's interaction of the same name, and its
 * change handler sets the CLR property, which moves the event subscription to the new interaction.
 * Each request marks the view model as busy while it finds the group's view and scrolls to it if
 * needed.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CollectionView = Xamarin.Forms.CollectionView;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MoveProductPage : BasePage<MoveProductViewModel>
	{
		#region '' Fields and Properties
		
		private IMvxInteraction<RailProductGroupModel> _productSelectedInteraction;
		/// <summary>
		/// Only the first request waits 100 ms before reading item bounds; later requests skip the
		/// delay.
		/// </summary>
		private bool _isFirstSelection = true;
		
		public IMvxInteraction<RailProductGroupModel> ProductSelectedInteraction
		{
			get => _productSelectedInteraction;
			// Unsubscribing from the old interaction before subscribing to the new one stops
			// events from a replaced interaction reaching this page and avoids subscribing twice.
			set
			{
				if (_productSelectedInteraction != null)
				{
					_productSelectedInteraction.Requested -= ProductSelectedInteraction_Requested;
				}

				_productSelectedInteraction = value;

				if (_productSelectedInteraction != null)
				{
					_productSelectedInteraction.Requested += ProductSelectedInteraction_Requested;
				}
			}
		}

		public static readonly BindableProperty ProductSelectedInteractionProperty = BindableProperty.Create(
			nameof(ProductSelectedInteraction),
			typeof(IMvxInteraction<RailProductGroupModel>),
			typeof(MoveProductPage),
			propertyChanged: OnProductSelectedInteractionChanged);

		#endregion

		#region '' Initialization
		
		public MoveProductPage()
		{
			InitializeComponent();
			BindableLayout.SetItemTemplate(productsStackLayout, CreateProductGroupTemplate());
			BindableLayout.SetItemTemplate(placeholderStackLayout, PlaceholderModuleTemplate);
		}

		#endregion

		#region '' Overrides

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The path is resolved against the new binding context, so the property follows the
			// view model's ProductSelectedInteraction.
			Binding productSelectedInteractionBinding = new Binding(nameof(ProductSelectedInteraction));
			SetBinding(ProductSelectedInteractionProperty, productSelectedInteractionBinding);
		}
		
		#endregion

		#region '' BindableProperty Change Handlers

		private static void OnProductSelectedInteractionChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((bindable as MoveProductPage)).ProductSelectedInteraction = (IMvxInteraction<RailProductGroupModel>) newValue;
		}
		
		#endregion

		#region '' Interaction Event Handlers

		private async void ProductSelectedInteraction_Requested(object sender, MvxValueEventArgs<RailProductGroupModel> eventArgs)
		{
			ViewModel.IsProductSelectedInteractionInProgress = true;

			// Matches by BindingContext reference; when no child matches, nothing scrolls but the
			// flag is still cleared.
			View viewForItem = productsStackLayout.Children.FirstOrDefault(view => view.BindingContext == eventArgs.Value);

			if (viewForItem != null)
			{
				if (_isFirstSelection)
				{
					await Task.Delay(100).ConfigureAwait(true);
					_isFirstSelection = false;
				}

				// Scrolls only when the view lies partly outside the visible window: with ScrollX
				// 200 and Width 300 the window is 200–500, so a view at X 450 with width 100 ends
				// at 550 and is scrolled into view.
				if (viewForItem.Bounds.X < productsScrollView.ScrollX || viewForItem.Bounds.X + viewForItem.Width > productsScrollView.Width + productsScrollView.ScrollX)
				{
					await productsScrollView.ScrollToAsync(viewForItem, ScrollToPosition.MakeVisible, true).ConfigureAwait(true);
				}
			}

			ViewModel.IsProductSelectedInteractionInProgress = false;
		}

		// This is used to scroll both the header with attributes names, and the scrollView with the attributes values at the same time
		private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
		{
			// Copies the horizontal offset to the placeholder strip without animation and keeps
			// its vertical offset at 0; the returned task is not awaited.
			placeholderScrollView.ScrollToAsync(e.HorizontalOffset, 0, false);
		}
		
		// This is used to scroll both the header with attributes names, and the scrollView with the attributes values at the same time
		private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
		{
			placeholderScrollView.ScrollToAsync(e.ScrollX, 0, false);
		}

		#endregion
	}
}
