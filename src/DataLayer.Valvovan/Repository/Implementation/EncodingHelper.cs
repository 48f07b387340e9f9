/*
 * Exposes ASCII and a lazily created Windows-1252 encoding. It also strips diacritics from text by
 * decomposing it, dropping non-spacing marks and recomposing what remains.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Globalization;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class EncodingHelper : IEncodingHelper
    {
        public Encoding Ascii => Encoding.ASCII;
        public Encoding DefaultAnsi => _defaultAnsiEncoding.Value;

        /// <summary>
        /// Example: "Crème" decomposes to "Cre", a combining grave and "me". It loses the mark and
        /// recomposes to "Creme"; characters without marks pass through unchanged.
        /// </summary>
        public string NormalizeString(string text)
        {
            string normalized = text.Normalize(NormalizationForm.FormD);

            var stringBuilder = new StringBuilder();
            foreach (char ch in normalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(ch);
                }
            }

            string resultText = stringBuilder.ToString();

            resultText = resultText.Normalize(NormalizationForm.FormC);

            return resultText;
        }


        /// <summary>
        /// Created on first DefaultAnsi access, so the code page lookup runs once per instance.
        /// </summary>
        private readonly Lazy<Encoding> _defaultAnsiEncoding = new Lazy<Encoding>(() => Encoding.GetEncoding("Windows-1252"));
    }
}
