namespace RenroFen.Forms.Helpers
{
    public static class CoreConstants
    {
        /// <summary>Width of a home tab tile's picture area, as tall as the tile's picture.</summary>
        public const double TILE_PICTURE_WIDTH = 160;
    }
}
