/*
 * Wraps a fixed array of carousel slides, giving its length as TotalItems and get-only indexed
 * access. The array is kept rather than copied, and an index out of range throws
 * IndexOutOfRangeException.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RenroFen.Droid.Extensions;
using RenroFen.Droid.Views.Initialization;

namespace RenroFen.Droid.Views.Login
{
    public class LoginCarouselItems
    {
        readonly LoginCarouselItem [] _items;

        public LoginCarouselItems(LoginCarouselItem [] items)
        {
            _items = items;
        }

        public int TotalItems
        { 
            get { return _items.Length; } 
        }

        public LoginCarouselItem this[int i]
        {
            get
            {
                return _items[i];
            }
        }
    }
}
