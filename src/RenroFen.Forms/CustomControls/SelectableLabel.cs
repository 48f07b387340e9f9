/*
 * A Label subclass with an empty constructor that keeps all base Label behaviour.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class SelectableLabel : Label
    {
        public SelectableLabel()
        {
        }
    }
}
