/*
 * Subclasses the Xamarin.Forms CollectionView with an empty constructor, adding no behavior of its
 * own.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class CustomCollectionView : CollectionView
    {
        public CustomCollectionView()
        {
        }
    }
}
