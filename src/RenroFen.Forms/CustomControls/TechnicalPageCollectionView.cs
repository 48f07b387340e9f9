/*
 * Subclasses CollectionView without adding any members or behaviour to the base control.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class TechnicalPageCollectionView : CollectionView
    {
        public TechnicalPageCollectionView()
        {
        }
    }
}
