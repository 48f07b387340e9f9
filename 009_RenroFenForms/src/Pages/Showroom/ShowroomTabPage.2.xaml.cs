using Xamarin.Forms;
using MvvmCross.ViewModels;
using MvvmCross;
using RenroFen.Forms.Library;

using RenroFen.ViewModels.Showroom;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Library.Helpers;
using RenroFen.Forms.Library.Messengers;

namespace RenroFen.Forms.Pages.Showroom
{
    public partial class ShowroomTabPage
    {
        #region Properties
        /// <summary>
        /// These are plain auto-properties, so assigning them from code stores only the field and
        /// never runs the change callbacks below; only bindings or SetValue on the bindable
        /// properties do.
        /// </summary>
        public IMvxInteraction Interaction { get; set; }
        public IMvxInteraction ExpandHeaderInteraction { get; set; }


        public double FooterHeight { get; set; }

        #endregion

        /// <summary>
        /// Binding is one-way, so the view model supplies the value and the page only reacts in
        /// OnFooterHeightChanged.
        /// </summary>
        public static readonly BindableProperty FooterHeightProperty =
            BindableProperty.Create(
                "FooterHeight", typeof(double), typeof(ShowroomTabPage), null,
                BindingMode.OneWay, null, OnFooterHeightChanged
        );
        /// <summary>
        /// Changes arrive through OnInteractionChanged whenever the bound interaction is replaced.
        /// </summary>
        public static readonly BindableProperty InteractionProperty =
            BindableProperty.Create(
                "Interaction", typeof(IMvxInteraction), typeof(ShowroomTabPage), null,
                BindingMode.OneWay, null, OnInteractionChanged
        );
        public static readonly BindableProperty ExpandHeaderInteractionProperty =
            BindableProperty.Create(
                "ExpandHeaderInteraction", typeof(IMvxInteraction), typeof(ShowroomTabPage), null,
                BindingMode.OneWay, null, OnExpandHeaderInteractionChanged
        );
    }
}
