/*
 * Holds the bindable settings for a single swipe action: an image name string, a visibility flag
 * and a command. This class has no layout, rendering or command invocation of its own. The values
 * are only stored here for bindings and for whatever code reads them.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class SwipeItemView : ContentView
    {
        public SwipeItemView()
        {
        }

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(SwipeItemView));
        /// <summary>
        /// Defaults to true, so an item counts as visible unless it is explicitly set to false.
        /// </summary>
        public static readonly BindableProperty IsItemVisibleProperty = BindableProperty.Create(nameof(IsItemVisible), typeof(bool), typeof(SwipeItemView), true);
        /// <summary>
        /// Nothing in this class executes the command or checks CanExecute.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SwipeItemView));

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool IsItemVisible
        {
            get { return (bool)GetValue(IsItemVisibleProperty); }
            set { SetValue(IsItemVisibleProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
