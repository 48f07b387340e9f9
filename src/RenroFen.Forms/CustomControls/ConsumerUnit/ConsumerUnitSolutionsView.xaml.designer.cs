#pragma warning disable 1591

namespace RenroFen.Forms.CustomControls.ConsumerUnit {
    
    
    /// <summary>
    /// ConsumerUnitSolutionsView
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitSolutionsView : global::Xamarin.Forms.ContentView {
        
        public static readonly global::Xamarin.Forms.BindableProperty ResetScrollPositionProperty = global::Xamarin.Forms.BindableProperty.Create("ResetScrollPosition", typeof(object), typeof(global::RenroFen.Forms.CustomControls.ConsumerUnit.ConsumerUnitSolutionsView), null, propertyChanged: OnResetScrollPositionPropertyChanged);
    }
}

#pragma warning restore 1591
