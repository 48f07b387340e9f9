/*
 * Declares a static bindable ICommand property named ToastCommand, which starts with no command.
 */
using System.Windows.Input;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Showroom
{
    public partial class AlbumPage : BasePage<AlbumViewModel>
    {

        /// <summary>
        /// The TwoWay default lets a command assigned on the page flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty ToastCommandProperty = BindableProperty.Create("ToastCommand", typeof(ICommand), typeof(DownloadsPage), null, BindingMode.TwoWay);

    }
}
