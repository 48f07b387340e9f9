/*
 * Measures text width with SkiaSharp, keeping one SKPaint per font family name so each typeface is
 * loaded once.
 */
using System;
using System.Collections.Generic;

using RenroFen.Services;
using SkiaSharp;

namespace RenroFen.Droid.Services
{
    public class SkiaTextMeasure : ISkiaTextMeasure, IDisposable
    {
        private Dictionary<string, SKPaint> _cache;

        public void Dispose()
        {
            foreach (var paint in _cache.Values)
            {
                paint.Dispose();
            }

            // Reset to an empty cache, so the instance keeps working after Dispose and rebuilds
            // paints on demand.
            _cache = new Dictionary<string, SKPaint>();
        }

        public SkiaTextMeasure()
        {
            _cache = new Dictionary<string, SKPaint>();
        }

        public float MeasureText(string fontFamilyName, float size, string text)
        {
            if (!_cache.ContainsKey(fontFamilyName))
            {
                var paint = new SKPaint { Typeface = SKTypeface.FromFamilyName(fontFamilyName) };
                _cache.Add(fontFamilyName, paint);
            }

            // The cached paint is shared, so its size is set on every call before measuring.
            _cache[fontFamilyName].TextSize = size;

            // Null or empty text returns 0, after the family's paint is already cached.
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            return _cache[fontFamilyName].MeasureText(text);
        }
    }
}
