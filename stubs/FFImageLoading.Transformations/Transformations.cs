// Stand-in for FFImageLoading.Transformations (not served here): tint and rounded corners as 009 sets them; nothing is drawn.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        /// <summary>Colour as #RRGGBB or #AARRGGBB.</summary>
        public string HexColor { get; set; }

        public bool EnableSolidColor { get; set; }

        public string Key => $"TintTransformation,HexColor={HexColor},EnableSolidColor={EnableSolidColor}";
    }

    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }

        public string Key => $"RoundedTransformation,Radius={Radius}";
    }
}
