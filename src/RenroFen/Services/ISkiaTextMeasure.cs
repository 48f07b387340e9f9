using System;

namespace RenroFen.Services
{
    /// <summary>
    /// Disposable: dispose it to release the font resources it holds.
    /// </summary>
    public interface ISkiaTextMeasure : IDisposable
    {
		/// <summary>
		/// Measure the width of the text using a specific font
		/// </summary>
		/// <param name="fontFamilyName">The font family name (can be Arial)</param>
		/// <param name="size">The size of the text</param>
		/// <param name="text">The text that need to be measured</param>
		/// <returns>The measured width of the text.</returns>
		float MeasureText(string fontFamilyName, float size, string text);
    }
}
