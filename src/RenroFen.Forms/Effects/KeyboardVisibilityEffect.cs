using Xamarin.Forms;

namespace RenroFen.Forms.Effects
{
    /// <summary>
    /// Keeps the element above the soft keyboard; the platform effect does the work.
    /// </summary>
    public class KeyboardVisibilityEffect : RoutingEffect
    {
        public KeyboardVisibilityEffect() : base("RenroFen.Framework.KeyboardVisibilityEffect")
        {
        }

        public bool IsEnabledOnAndroid { get; set; } = true;

        public bool HasTabbar { get; set; }
    }
}
