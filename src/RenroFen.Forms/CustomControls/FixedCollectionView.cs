/*
 * Derives from CollectionView and adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class FixedCollectionView : CollectionView
    {
        public FixedCollectionView()
        {

        }
    }
}
