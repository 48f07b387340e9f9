/*
 * Connects native click and long-click events, on the control or on the container when there is no
 * control, to the click and long-tap commands set on the element through the Forms-side
 * LongTapEffect. Each handler reads its command and parameter at the moment of the tap, so later
 * changes to them apply without reattaching. The _attached flag keeps the handlers from being
 * added twice or removed when they were never added.
 */
using System;
using Android.Views;
using RenroFen.Forms.Effects;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportEffect(typeof(RenroFen.Droid.Effects.LongTapEffect), "LongTapEffect")]

namespace RenroFen.Droid.Effects
{
    public class LongTapEffect : PlatformEffect
    {
        private bool _attached = false;

        protected override void OnAttached()
        {
            if (!_attached)
            {
                if (Control != null)
                {
                    // Setting the view clickable and long-clickable lets Android raise these
                    // events on views that would not otherwise take taps.
                    Control.Clickable = true;
                    Control.Click += Container_Click;

                    Control.LongClickable = true;
                    Control.LongClick += Control_LongClick;
                }
                else
                {
                    Container.Clickable = true;
                    Container.Click += Container_Click;

                    Container.LongClickable = true;
                    Container.LongClick += Control_LongClick;
                }

                _attached = true;
            }
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                if (Control != null)
                {
                    Control.Click -= Container_Click;

                    Control.LongClickable = true;
                    Control.LongClick -= Control_LongClick;
                }
                else
                {
                    Container.Clickable = true;
                    Container.Click -= Container_Click;

                    Container.LongClickable = true;
                    Container.LongClick -= Control_LongClick;
                }

                _attached = false;
            }
        }

        private void Control_LongClick(object sender, View.LongClickEventArgs e)
        {
            // Null when no long-tap command is set, in which case the long tap does nothing.
            var command = Forms.Effects.LongTapEffect.GetLongTapCommand(Element);
            command?.Execute(Forms.Effects.LongTapEffect.GetLongTapCommandParameter(Element));
        }

        private void Container_Click(object sender, EventArgs e)
        {
            // Handling plain clicks as well lets an ordinary tap run its own command on a view
            // that also takes long taps.
            var command = Forms.Effects.LongTapEffect.GetClickCommand(Element);
            command?.Execute(Forms.Effects.LongTapEffect.GetClickCommandParameter(Element));
        }
    }
}
