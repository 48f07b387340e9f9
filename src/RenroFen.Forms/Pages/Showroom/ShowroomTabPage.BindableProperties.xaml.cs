/*
 * Declares three bindable properties on the showroom tab page so that a footer height and two
 * MvvmCross interactions can be bound to it, each passing value changes to its own static changed
 * callback.
 */
using Xamarin.Forms;
using MvvmCross.ViewModels;
using MvvmCross;

using RenroFen.ViewModels.Showroom;
using RenroFen.Forms.CustomControls;

namespace RenroFen.Forms.Pages.Showroom
{
    public partial class ShowroomTabPage
    {
        /// <summary>
        /// The null after OneWay is the validation delegate, so any double is accepted, and
        /// OnFooterHeightChanged runs whenever the value changes.
        /// </summary>
        public static readonly BindableProperty FooterHeightProperty =
            BindableProperty.Create(
                "FooterHeight", typeof(double), typeof(ShowroomTabPage), null,
                BindingMode.OneWay, null, OnFooterHeightChanged
        );
        /// <summary>
        /// OneWay by default, so the bound interaction flows from source to page and is handed to
        /// OnInteractionChanged whenever it is replaced.
        /// </summary>
        public static readonly BindableProperty InteractionProperty =
            BindableProperty.Create(
                "Interaction", typeof(IMvxInteraction), typeof(ShowroomTabPage), null,
                BindingMode.OneWay, null, OnInteractionChanged
        );
        /// <summary>
        /// Kept apart from Interaction so header expansion requests get their own callback.
        /// </summary>
        public static readonly BindableProperty ExpandHeaderInteractionProperty =
            BindableProperty.Create(
                "ExpandHeaderInteraction", typeof(IMvxInteraction), typeof(ShowroomTabPage), null,
                BindingMode.OneWay, null, OnExpandHeaderInteractionChanged
        );
    }
}
