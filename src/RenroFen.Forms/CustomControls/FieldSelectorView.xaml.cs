/*
 * Code-behind for a Xamarin.Forms content view whose layout lives in its XAML partial and is
 * compiled ahead of time through the XamlCompilation attribute.
 */
using MvvmCross.Binding.Extensions;
using RenroFen.Forms.Converters;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FieldSelectorView : ContentView
    {
        public FieldSelectorView()
        {
            // Builds the elements declared in the XAML, so any code using named elements must come
            // after this call.
            InitializeComponent();
        }
    }
}
