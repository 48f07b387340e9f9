using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// The checkboxes of CheckboxVerticalStackView side by side.
    /// </summary>
    public class CheckboxHorizontalStackView : CheckboxVerticalStackView
    {
        public CheckboxHorizontalStackView()
        {
            Orientation = StackOrientation.Horizontal;
        }
    }
}
