/*
 * Declares showing a tip dialog built from a title, subtitle, SVG path and button title.
 */
namespace RenroFen.Services
{
    public interface IImageTipDialogService
    {
        void ShowDialog(string title, string subtitle, string svgPath, string buttonTitle);
    }
}
