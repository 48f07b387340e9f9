/*
 * RecyclerView scroll listener that runs the given action each time scrolling comes to rest.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace RenroFen.Droid.Views.Helpers
{
    public class ScrollListenerHelper : RecyclerView.OnScrollListener
    {
        readonly Action _action;

        public ScrollListenerHelper(Action action)
        {
            _action = action;
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            // Dragging and settling states are ignored, so the action runs once per completed
            // scroll.
            if (newState == RecyclerView.ScrollStateIdle)
                _action();
        }
    }
}
