/*
 * A popup panel for a selected product's properties, which slides in or out with a matching image
 * of the product. When the popup handler receives true, it binds the image's width and SVG to the
 * view model's current rail product group and shows the view. It clears the view model's IsClosing
 * flag and then runs the opening animations together. When it receives false, it clears the image,
 * sets IsClosing, runs the closing animations and hides the view only after they finish. A
 * separate handler positions the image horizontally from SelectedProductXPosition.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.Forms.Converters;
using System.Threading.Tasks;
using RenroFen.ViewModels;
using RenroFen.Models;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductPropertiesView : ContentView
    {
        /// <summary>
        /// Shared duration in milliseconds for every opening and closing animation below.
        /// </summary>
        private const int ConstantPopupAppearingDelay = 500;
        private const double ConstantPopupVisibleBackgroundOpacity = 0.8;
        private const double ConstantAnimationScaleDown = 0.909;
        private const double ConstantAnimationScaleUp = 1.1;

        public ProductPropertiesView()
        {
            this.InitializeComponent();

            // Starts hidden, so nothing is shown until the popup handler receives true.
            IsVisible = false;
        }

        #region IsPopupVisible

        /// <summary>
        /// async void, so callers cannot await the animations. Without a BindingContext it returns
        /// without changing visibility or animating.
        /// </summary>
        private static async void HandleIsPopupVisiblePropertyChanging(BindableObject bindable, object oldValue, object newValue)
        {
            // View can be not binded
            if (bindable.BindingContext == null)
                return;
            
            if (bindable is ContentView && newValue is bool && (bool)newValue)
            {
                var thisView = (ProductPropertiesView)bindable;

                // The path resolves against the view model, so the image width follows
                // NumberModule through the converter.
                Binding imageWidthRequestBinding = new Binding() { Path = $"{nameof(ProductPropertiesViewModel.CurrentRailProductGroupModel)}.{nameof(RailProductGroupModel.NumberModule)}", Converter = new NumberModuleToSvgSizeConverter() };
                thisView._vignetteImage.SetBinding(WidthRequestProperty, imageWidthRequestBinding);
                
                Binding imageSourceBinding = new Binding() { Path = $"{nameof(ProductPropertiesViewModel.CurrentRailProductGroupModel)}.{nameof(RailProductGroupModel.SvgContent)}", Converter = null};
                thisView._vignetteImage.SetBinding(SvgImageView.SvgContentProperty, imageSourceBinding);
                
                // Made visible before animating so the slide-in can be seen.
                thisView.IsVisible = true;
                (bindable.BindingContext as ProductPropertiesViewModel).IsClosing = false;
           
                // The backdrop may be absent; in that case only the grid and the image animate.
                if (thisView._backOpacityView != null)
                {
                    // Translating to (0, 0) returns the grid to its laid-out position while the
                    // backdrop fades to 0.8 and the image scales to 1.1, all in parallel.
                    await Task.WhenAll(thisView._propertiesGrid.TranslateTo(0, 0, ConstantPopupAppearingDelay),
                                                  thisView._backOpacityView.FadeTo(ConstantPopupVisibleBackgroundOpacity, ConstantPopupAppearingDelay),
                                                  thisView._vignetteImage.ScaleTo(ConstantAnimationScaleUp, ConstantPopupAppearingDelay));
                }
                else
                {
                    await Task.WhenAll(thisView._propertiesGrid.TranslateTo(0, 0, ConstantPopupAppearingDelay),
                                                 thisView._vignetteImage.ScaleTo(ConstantAnimationScaleUp, ConstantPopupAppearingDelay));

                }
                


            }
            else if (bindable is ContentView && newValue is bool && !(bool)newValue)
            {
                var thisView = (ProductPropertiesView)bindable;

                // Zero width and null SVG leave the image empty while the panel closes.
                thisView._vignetteImage.WidthRequest = 0;
                thisView._vignetteImage.SvgContent = null;

                (bindable.BindingContext as ProductPropertiesViewModel).IsClosing = true;


                
                if (thisView._backOpacityView != null)
                {
                    // Translating by the grid's own Height moves it down and out of its area.
                    await Task.WhenAll(thisView._propertiesGrid.TranslateTo(0, thisView._propertiesGrid.Height, ConstantPopupAppearingDelay),
                                                  thisView._vignetteImage.ScaleTo(ConstantAnimationScaleDown, ConstantPopupAppearingDelay),
                                                  thisView._backOpacityView.FadeTo(0, ConstantPopupAppearingDelay));
                }
                else
                {
                    await Task.WhenAll(thisView._propertiesGrid.TranslateTo(0, thisView._propertiesGrid.Height, ConstantPopupAppearingDelay),
                                                  thisView._vignetteImage.ScaleTo(ConstantAnimationScaleDown, ConstantPopupAppearingDelay));
                }




                // Runs only after the awaited animations complete, so the closing motion stays
                // visible.
                thisView.IsVisible = false;
            }
        }

        #endregion IsPopupVisible

        #region SelectedProductXPosition

        #endregion SelectedProductXPosition

        /// <summary>
        /// Called when SelectedProductXPosition property changes.
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void OnPositionXChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ProductPropertiesView)bindable;
            var viewModel = control?.BindingContext as ProductPropertiesViewModel;
            if (control == null || control._vignetteImage == null || viewModel == null) return;

            // Thickness is a struct, so a copy is edited and then reassigned to the image.
            var margin = control._vignetteImage.Margin;
            // For example, a meter board project with SelectedProductXPosition 120 gives Left 120
            // and Top 184 (134 + 50); other projects get Top 134.
            margin.Top = 134 + (viewModel.IsMeterBoardProject ? 50 : 0);
            margin.Left = control.SelectedProductXPosition;
            control._vignetteImage.Margin = margin;
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Tapping requests that the popup close by setting IsPopupVisible to false.
            IsPopupVisible = false;
        }
    }
}
