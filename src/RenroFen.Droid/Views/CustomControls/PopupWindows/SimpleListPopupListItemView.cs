/*
 * A row view for the simple popup list. It treats its inflated content as a TextView, binds the
 * text to ItemText, and binds IsEnabled one way, which recolours the text.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Extensions;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows
{
    public class SimpleListPopupListItemView : MvxListItemView
    {
        private TextView _itemTextView;
        private bool _isEnabled;

        public SimpleListPopupListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId) : base(context, layoutInflaterHolder, dataContext, parent, templateId)
        {
            // Rows start out enabled until the binding pushes the item's value.
            _isEnabled = true;

            // The row template's root must be a TextView, or this field is null.
            _itemTextView = Content as TextView;

            var set = this.CreateBindingSet<SimpleListPopupListItemView, SimpleListPopupItem>();

            set.Bind(_itemTextView).To(vm => vm.ItemText);

            // The binding is OneWay, so the view only receives the item's value and never writes
            // back.
            set.Bind(this).For(v => v.IsEnabled).To(vm => vm.IsEnabled).OneWay();

            set.Apply();
        }


        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;

                // The text colour follows the enabled state on every assignment.
                _itemTextView.SetTextColorForState(_isEnabled);
            }
        }
    }
}
