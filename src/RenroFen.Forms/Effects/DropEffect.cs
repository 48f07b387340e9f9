using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.Effects
{
    /// <summary>
    /// Command run when something is dropped on the element; the platform effect raises it.
    /// </summary>
    public class DropEffect : RoutingEffect
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(DropEffect), null);

        public DropEffect() : base("RenroFen.Framework.DropEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
    }
}
