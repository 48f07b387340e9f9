/*
 * When IsSelected is set, animates a view into a selected look by widening its horizontal margin
 * and scaling it to 1.1; otherwise scales it back to 1 and shrinks the margin to zero.
 */
using System;
using RenroFen.Models;
using Xamarin.Forms;

namespace RenroFen.Forms.Triggers
{
    public class SelectedProductTrigger : Xamarin.Forms.TriggerAction<Xamarin.Forms.View>
    {
        public bool IsSelected { get; set; }

        protected override async void Invoke(Xamarin.Forms.View sender)
        {
            if (IsSelected)
            {

                var model = (sender.BindingContext as RailProductGroupModel);
                // The margin grows with the module count: with NumberModule 4 the width is 3 × 4 +
                // 5 = 17, so the margin animates from 0 to 17 on both sides.
                decimal width = 3 * model.NumberModule +5;
                Animation animation = new Animation(callback: v => sender.Margin = new Thickness(v, 0), start: 0, end: (double)width);
                animation.Commit(sender, "ThicknessAnimation", length: 150, rate: 16);


               await sender.ScaleTo(1.1, 150);

            }
            else { 
            sender.ScaleTo(1, 150);
                // Starting from the current left margin lets the shrink begin wherever the earlier
                // widening stopped.
                Animation animation = new Animation(callback: v => sender.Margin = new Thickness(v, 0), start: sender.Margin.Left, end: 0);
                animation.Commit(sender, "ThicknessAnimation2", length: 150, rate: 16);
            }

        }
    }
}
