/*
 * Declares only the three bindable properties a platform renderer reads to paint the gradient. The
 * shared code draws nothing itself.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A frame whose background runs from StartColor to EndColor in the direction of
    /// GradientOrientation; the platform's renderer paints it.
    /// </summary>
    public class GradientView : Frame
    {
        /// <summary>
        /// Both colours default to Color.Default, so a view that sets neither carries no explicit
        /// gradient colour.
        /// </summary>
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(GradientView), Color.Default);
        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(GradientView), Color.Default);
        /// <summary>
        /// The orientation starts as GradientOrientation.Undefined, the value a renderer sees when
        /// no direction is set.
        /// </summary>
        public static readonly BindableProperty GradientOrientationProperty = BindableProperty.Create(nameof(GradientOrientation), typeof(GradientOrientation), typeof(GradientView), GradientOrientation.Undefined);

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        public GradientOrientation GradientOrientation
        {
            get => (GradientOrientation)GetValue(GradientOrientationProperty);
            set => SetValue(GradientOrientationProperty, value);
        }
    }
}
