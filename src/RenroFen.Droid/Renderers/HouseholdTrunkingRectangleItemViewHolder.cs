/*
 * RecyclerView holder for one cell of the trunking grid. It looks up the cell's label and gray
 * field view, then binds IsRuleInfringed to the item view model's IsRuleInfringed through
 * MvvmCross. Each value pushed into IsRuleInfringed recolours the gray field. Initialize runs
 * before SetBindings so the views are already found when the binding delivers its first value.
 */
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls;

namespace RenroFen.Droid.Renderers
{
    public class HouseholdTrunkingRectangleItemViewHolder : MvxRecyclerViewHolder
    {
        private TextView _label;
        private bool _isRuleInfringed;
        private View _grayView;
        private readonly TrunkingGridView _trunkingGridView;

        public HouseholdTrunkingRectangleItemViewHolder(View itemView, IMvxAndroidBindingContext context, TrunkingGridView trunkingGridView) : base(itemView, context)
        {
            _trunkingGridView = trunkingGridView;
            Initialize();
            SetBindings();
        }

        public bool IsRuleInfringed
        {
            get => _isRuleInfringed;
            // Recolouring happens only here, so a label text change without a new IsRuleInfringed
            // value keeps the previous colour.
            set
            {
                _isRuleInfringed = value;
                AdjustVisualState(value);
            }
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<HouseholdTrunkingRectangleItemViewHolder, ViewModels.Items.HouseholdTrunkingLayoutItemViewModel>();
            set.Bind(this).For(v => v.IsRuleInfringed).To(vm => vm.IsRuleInfringed);
            set.Apply();
        }

        private void Initialize()
        {
            _label = ItemView.FindViewById<TextView>(Resource.Id.trunkingRectangleLayoutLabel);
            _grayView = ItemView.FindViewById<View>(Resource.Id.trunkingRectangleLayoutGrayFieldView);
        }

        private void AdjustVisualState(bool isInfringement)
        {
            // Without the label the colour rule cannot be evaluated, so the field keeps its
            // current background.
            if (_label == null) return;
            // An empty label gives gray whatever the flag says. Otherwise an infringement gives
            // red and anything else gives yellow; for example, text "A" with the flag false gives
            // yellow.
            var backgroundColorResource = string.IsNullOrEmpty(_label.Text)
                ? Resource.Color.gray
                : isInfringement ? Resource.Color.red : Resource.Color.yellow;

            _grayView.SetBackgroundResource(backgroundColorResource);
        }
    }
}
