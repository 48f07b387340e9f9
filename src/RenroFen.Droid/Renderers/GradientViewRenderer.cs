/*
 * Paints a GradientView's background as a two-colour linear gradient from StartColor to EndColor
 * in the direction given by GradientOrientation. SetGradient builds a fresh GradientDrawable and
 * assigns it as the frame's background. It runs when an element is attached and again whenever one
 * of those three properties changes, so the background always reflects the latest values.
 * GetOrientation translates the Forms orientation enum into Android's orientation values. Any
 * unrecognised value falls back to bottom-to-top, the same as BottomTop. Because the renderer is
 * typed on Frame, SetGradient first checks that the element really is a GradientView.
 */
using Android.Content;
using Android.Graphics.Drawables;
using RenroFen.Droid.Extensions;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FormsFrame = Xamarin.Forms.Frame;
using AndroidColor = Android.Graphics.Color;
using GradientOrientation = RenroFen.Forms.CustomControls.GradientOrientation;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.GradientView), typeof(RenroFen.Droid.Renderers.GradientViewRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class GradientViewRenderer : FrameRenderer
    {
        public GradientViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FormsFrame> e)
        {
            base.OnElementChanged(e);

            // A null NewElement means the renderer is detaching, and no background is set then.
            if (e.NewElement != null)
            {
                SetGradient();
            }
        }

        /// <summary>
        /// Base handling is called first, so the frame's other property changes are applied
        /// to the native view.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // A change event carries one property name, so at most one of these three checks calls
            // SetGradient.
            if (e.PropertyName == RenroFen.Forms.CustomControls.GradientView.StartColorProperty.PropertyName)
            {
                SetGradient();
            }

            if (e.PropertyName == RenroFen.Forms.CustomControls.GradientView.EndColorProperty.PropertyName)
            {
                SetGradient();
            }

            if (e.PropertyName == RenroFen.Forms.CustomControls.GradientView.GradientOrientationProperty.PropertyName)
            {
                SetGradient();
            }
        }

        private void SetGradient()
        {
            var gradientView = Element as RenroFen.Forms.CustomControls.GradientView;
            // If the element is a plain Frame rather than a GradientView, the existing background
            // is left unchanged.
            if (gradientView == null) { return; }
            // ToArgb packs each colour into the int form GradientDrawable takes. Index 0 is the
            // start colour, drawn at the origin side of the orientation.
            int[] colors = { gradientView.StartColor.ToAndroid().ToArgb(), gradientView.EndColor.ToAndroid().ToArgb() };
            GradientDrawable gradientDrawable = null;
            try
            {
                gradientDrawable = new GradientDrawable(GetOrientation(gradientView.GradientOrientation), colors);
                gradientDrawable.SetGradientCenter(0.6f, 0.6f);
                ViewGroup.Background = gradientDrawable;
            }
            finally
            {
                // Runs after the background assignment and also if any step throws, handing the
                // local reference to SafeDispose in both cases.
                gradientDrawable.SafeDispose();
            }
        }

        /// <summary>
        /// For example, TopLeftBottomRight maps to TlBr, which runs StartColor from the top-left
        /// corner to EndColor at the bottom-right.
        /// </summary>
        private GradientDrawable.Orientation GetOrientation(GradientOrientation gradientOrientation)
        {
            switch (gradientOrientation)
            {
                case GradientOrientation.BottomTop:
                    return GradientDrawable.Orientation.BottomTop;
                case GradientOrientation.BottomLeftTopRight:
                    return GradientDrawable.Orientation.BlTr;
                case GradientOrientation.LeftRight:
                    return GradientDrawable.Orientation.LeftRight;
                case GradientOrientation.TopLeftBottomRight:
                    return GradientDrawable.Orientation.TlBr;
                case GradientOrientation.TopBottom:
                    return GradientDrawable.Orientation.TopBottom;
                case GradientOrientation.TopRightBottomLeft:
                    return GradientDrawable.Orientation.TrBl;
                case GradientOrientation.RightLeft:
                    return GradientDrawable.Orientation.RightLeft;
                case GradientOrientation.BottomRightTopLeft:
                    return GradientDrawable.Orientation.BrTl;
                default:
                    return GradientDrawable.Orientation.BottomTop;
            }
        }
    }
}
