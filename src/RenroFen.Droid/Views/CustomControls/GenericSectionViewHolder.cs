/*
 * Declares a Java-registered row holder for section entries. It inherits the base holder's click
 * command and binding context unchanged and adds no bindings or members of its own.
 */
using System;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.ViewModels.Items;
using Math = System.Math;

namespace RenroFen.Droid.Views.CustomControls
{
    [Register("RenroFen.Droid.Views.CustomControls.GenericSectionViewHolder")]
    public class GenericSectionViewHolder : BaseRecyclerViewHolder
    {
        public GenericSectionViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
        }
    }
}
