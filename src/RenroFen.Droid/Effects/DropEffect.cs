/*
 * Makes a native view act as a drop target for a Forms element: it listens to drag events on the
 * control, or on the container when there is no control, tracks whether the drag is inside the
 * view, and runs the element's drop command when the drag is released there. The in-bounds flag is
 * set on Entered, cleared on Exited, and cleared again whenever the command runs.
 */
using System;
using Android.Views;
using RenroFen.Forms.Effects;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportEffect(typeof(RenroFen.Droid.Effects.DropEffect), "DropEffect")]

namespace RenroFen.Droid.Effects
{
    public class DropEffect : PlatformEffect
    {
        /// <summary>
        /// True between an Entered and the next Exited, drop or end, while the dragged item is over
        /// this view.
        /// </summary>
        private bool _isDraggedViewInBounds;

        protected override void OnAttached()
        {
            (Control ?? Container).Drag += OnControlDrag;
        }

        protected override void OnDetached()
        {
            (Control ?? Container).Drag -= OnControlDrag;
        }

        private void OnControlDrag(object sender, View.DragEventArgs e)
        {
            DragEvent dragEvent = e.Event;
            switch (dragEvent.Action)
            {
                case DragAction.Ended:
                    // A drag that ended with a successful drop returns here without running the
                    // command.
                    if (dragEvent.Result)
                    {
                        e.Handled = true;
                        return;
                    }

                    // A drag that ended unsuccessfully while still flagged inside runs the command
                    // here, since no Drop case cleared the flag first.
                    if (_isDraggedViewInBounds)
                    {
                        _isDraggedViewInBounds = false;
                        Forms.Effects.DropEffect.GetCommand(Element)?.Execute(null);
                        e.Handled = true;
                    }

                    break;
                case DragAction.Entered:
                    if (!_isDraggedViewInBounds)
                        _isDraggedViewInBounds = true;

                    break;
                case DragAction.Exited:
                    _isDraggedViewInBounds = false;
                    break;
                case DragAction.Drop:
                    if (_isDraggedViewInBounds)
                    {
                        _isDraggedViewInBounds = false;
                        // GetCommand returns the command set on the element through the Forms
                        // effect; when none is set, nothing runs.
                        Forms.Effects.DropEffect.GetCommand(Element)?.Execute(null);
                    }

                    e.Handled = true;
                    break;
            }
        }
    }
}
