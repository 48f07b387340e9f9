/*
 * Setting the attached Command on a View adds a single tap recognizer, marked by its ClassId,
 * whose handler calls Execute. Execute reads Command and CommandParameter from the view at tap
 * time, so later changes to either take effect without touching the recognizer. Tag is only stored
 * and read back.
 */
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.Helpers
{
    /// <summary>
    /// Attached properties that make any view tappable: a tap runs Command with CommandParameter.
    /// </summary>
    public static class TapHelper
    {
        /// <summary>
        /// The change handler runs for every new Command value, but it adds a recognizer only once
        /// per view.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TapHelper), null, propertyChanged: OnCommandChanged);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TapHelper), null);

        public static readonly BindableProperty TagProperty = BindableProperty.CreateAttached("Tag", typeof(object), typeof(TapHelper), null);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);

        public static object GetTag(BindableObject view) => view.GetValue(TagProperty);

        public static void SetTag(BindableObject view, object value) => view.SetValue(TagProperty, value);

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not a View get no recognizer. The ClassId check keeps repeated
            // Command changes from stacking taps that would run the command several times per
            // touch.
            if (!(bindable is View view) || view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.ClassId == nameof(TapHelper)))
            {
                return;
            }
            var tap = new TapGestureRecognizer { ClassId = nameof(TapHelper) };
            tap.Tapped += (sender, e) => Execute(view);
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Runs the view's command with its parameter when the command allows it.
        /// </summary>
        public static void Execute(BindableObject view)
        {
            var command = GetCommand(view);
            var parameter = GetCommandParameter(view);
            // A missing command, or one that refuses the parameter, makes the tap do nothing.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
