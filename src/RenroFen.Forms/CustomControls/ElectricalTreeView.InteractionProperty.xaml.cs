/*
 * Exposes an MvvmCross integer interaction on the tree view as a bindable property, so a view
 * model can push it in through a one-way binding.
 */
using MvvmCross.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectricalTreeView : ContentView
    {
        public IMvxInteraction<int> Interaction { get; set; }
        /// <summary>
        /// Unset, it is null; a changed value calls OnInteractionChanged with the view and its old
        /// and new values.
        /// </summary>
        public static readonly BindableProperty InteractionProperty = BindableProperty.Create(
            propertyName: "Interaction",
            returnType: typeof(IMvxInteraction<int>),
            declaringType: typeof(ElectricalTreeView),
            defaultValue: default(IMvxInteraction<int>),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnInteractionChanged
        );
    }
}
