/*
 * Subclasses the Xamarin.Forms ScrollView with an empty constructor, adding no behavior of its
 * own.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class CustomScrollView : ScrollView
    {
        public CustomScrollView() {
            
        }
    }
}
