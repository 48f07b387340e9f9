using Xamarin.Forms;

namespace RenroFen.Forms.Helpers
{
    /// <summary>
    /// Places a view on the page, as the share popups need to point at their icon.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// The view's bounds in page coordinates: its position plus that of every parent.
        /// </summary>
        public static Rectangle GetAbsoluteBounds(VisualElement view)
        {
            var x = view.X;
            var y = view.Y;
            for (var parent = view.Parent as VisualElement; parent != null; parent = parent.Parent as VisualElement)
            {
                x += parent.X;
                y += parent.Y;
            }

            return new Rectangle(x, y, view.Width, view.Height);
        }

        public static System.Drawing.Rectangle ToSystemRectangle(Rectangle rectangle)
        {
            return new System.Drawing.Rectangle((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height);
        }
    }
}
