/*
 * Tracks the on-screen width of every laid-out child and uses those widths to report the
 * horizontal scroll offset of a linear layout manager. After each completed layout pass the width
 * map is rebuilt from the children attached at that moment. The offset is the width of every
 * earlier position found in the map plus how far the first attached child is shifted past the left
 * edge.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace RenroFen.Droid.Renderers.RailView
{
    public class RailLinearLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// Adapter position to child width in pixels, holding only the children attached at the
        /// last completed layout.
        /// </summary>
        private Dictionary<int, int> _childSizes = new Dictionary<int, int>();

        public RailLinearLayoutManager(Context context) : base(context)
        {
        }

        public RailLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
        }

        public RailLinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected RailLinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override int ComputeHorizontalScrollOffset(RecyclerView.State state)
        {
            if (ChildCount == 0)
            {
                return 0;
            }
            // Example: first attached child at position 3 with X of -40, and widths of 100
            // recorded for positions 0 to 2, gives 40 + 300 = 340. Positions absent from the map
            // add nothing.
            var firstChildView = GetChildAt(0);
            var firstChildPosition = GetPosition(firstChildView);
            var scrolledX = (int)-firstChildView.GetX();
            for (var i = 0; i < firstChildPosition; i++)
            {
                if (_childSizes.ContainsKey(i))
                {
                    scrolledX += _childSizes[i];
                }
            }
            return scrolledX;
        }

        public override void OnLayoutCompleted(RecyclerView.State state)
        {
            base.OnLayoutCompleted(state);
            // Cleared before refilling because Add throws on a position key that is already
            // present.
            _childSizes.Clear();
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                _childSizes.Add(GetPosition(child), child.Width);
            }
        }
    }
}
