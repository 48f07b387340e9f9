/*
 * Declares attached properties that carry a long-tap command and a click command, each with its
 * own parameter, on an element that uses this effect. The static getters and setters wrap GetValue
 * and SetValue, which lets XAML set them as attached properties.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.Effects
{
    /// <summary>
    /// Long tap and click commands of an element; the platform effect raises them.
    /// </summary>
    public class LongTapEffect : RoutingEffect
    {
        /// <summary>
        /// Values are stored on the element passed to the setters, not on the effect instance. Each
        /// defaults to null, so either command can be left unset.
        /// </summary>
        public static readonly BindableProperty LongTapCommandProperty = BindableProperty.CreateAttached("LongTapCommand", typeof(ICommand), typeof(LongTapEffect), null);

        public static readonly BindableProperty LongTapCommandParameterProperty = BindableProperty.CreateAttached("LongTapCommandParameter", typeof(object), typeof(LongTapEffect), null);

        public static readonly BindableProperty ClickCommandProperty = BindableProperty.CreateAttached("ClickCommand", typeof(ICommand), typeof(LongTapEffect), null);

        public static readonly BindableProperty ClickCommandParameterProperty = BindableProperty.CreateAttached("ClickCommandParameter", typeof(object), typeof(LongTapEffect), null);

        /// <summary>
        /// This resolution name must match the name the platform registers, or no platform effect
        /// is attached.
        /// </summary>
        public LongTapEffect() : base("RenroFen.Framework.LongTapEffect")
        {
        }

        public static ICommand GetLongTapCommand(BindableObject view) => (ICommand)view.GetValue(LongTapCommandProperty);

        public static void SetLongTapCommand(BindableObject view, ICommand value) => view.SetValue(LongTapCommandProperty, value);

        /// <summary>
        /// Parameters are typed object, so any value is stored as given.
        /// </summary>
        public static object GetLongTapCommandParameter(BindableObject view) => view.GetValue(LongTapCommandParameterProperty);

        public static void SetLongTapCommandParameter(BindableObject view, object value) => view.SetValue(LongTapCommandParameterProperty, value);

        public static ICommand GetClickCommand(BindableObject view) => (ICommand)view.GetValue(ClickCommandProperty);

        public static void SetClickCommand(BindableObject view, ICommand value) => view.SetValue(ClickCommandProperty, value);

        public static object GetClickCommandParameter(BindableObject view) => view.GetValue(ClickCommandParameterProperty);

        public static void SetClickCommandParameter(BindableObject view, object value) => view.SetValue(ClickCommandParameterProperty, value);
    }
}
