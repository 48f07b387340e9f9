/*
 * Checks that each resource string used as a format in a string.Format call in the app's source
 * holds the placeholders that call fills. It reads each .cs file under src/RenroFen,
 * src/RenroFen.Droid and src/RenroFen.Forms as text and finds each String.Format or string.Format
 * call with a regular expression. A small scanner that is aware of brackets and string literals
 * splits each call's arguments. Each word of the format argument that names a string property of
 * AppResources is looked up in its resource manager and checked against the number of remaining
 * arguments, and all mismatches are reported together.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Message.Portable.Resources;
using Xunit;

namespace RenroFen.Tests.Core
{
    public class AppResourcesFormatTests
    {
        /// <summary>
        /// Splits the arguments of the call whose parenthesis opens at <paramref name="open"/>.
        /// </summary>
        private static List<string> Arguments(string code, int open)
        {
            var arguments = new List<string>();
            // Scans from just after the parenthesis. depth counts brackets opened inside the
            // current argument, so commas inside nested calls, arrays or initializers do not split
            // it. For Format(R.A, x, f(y, z)) it returns "R.A", " x" and " f(y, z)", with leading
            // spaces kept.
            for (int i = open + 1, start = i, depth = 0; ; i++)
            {
                var c = code[i];
                // A string literal is skipped up to its closing quote. A backslash moves past the
                // escaped character, so \" does not end the literal.
                if (c == '"')
                    while (code[++i] != '"') i += code[i] == '\\' ? 1 : 0;
                else if ("([{".Contains(c)) depth++;
                else if (")]}".Contains(c) && depth-- == 0 || c == ',' && depth == 0)
                {
                    // Reached at a top-level comma, or at the top-level closing bracket that drops
                    // depth below zero. The call's closing parenthesis also ends the scan.
                    arguments.Add(code[start..i]);
                    start = i + 1;
                    if (c == ')') return arguments;
                }
            }
        }

        [Fact]
        public void EveryFormattedStringHoldsThePlaceholdersItsCallersFill()
        {
            // Starts from the test's working folder and walks up through parent folders until one
            // holds RenroFen.sln; the src paths are joined to that folder.
            var root = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(root, "RenroFen.sln"))) root = Path.GetDirectoryName(root);
            var wrong = new List<string>();
            foreach (var file in new[] { "RenroFen", "RenroFen.Droid", "RenroFen.Forms" }.SelectMany(part => Directory.GetFiles(Path.Combine(root, "src", part), "*.cs", SearchOption.AllDirectories)))
            {
                var code = File.ReadAllText(file);
                foreach (Match call in Regex.Matches(code, @"\b[Ss]tring\.Format\s*\("))
                {
                    // Leading arguments mentioning "CultureInfo." are dropped, so a format
                    // provider is not taken for the format. For example,
                    // Format(CultureInfo.CurrentCulture, AppResources.X, a) leaves AppResources.X
                    // as the format and a as the one fill.
                    var arguments = Arguments(code, call.Index + call.Length - 1).SkipWhile(argument => argument.Contains("CultureInfo.")).ToList();
                    // Every word of the format argument is tried, for example both AppResources
                    // and X. Only names of string properties of AppResources get a text; other
                    // words give null and are skipped.
                    foreach (Match name in Regex.Matches(arguments[0], @"\w+"))
                    {
                        var text = typeof(AppResources).GetProperty(name.Value)?.PropertyType == typeof(string) ? AppResources.ResourceManager.GetString(name.Value) : null;
                        // With arguments.Count of 3 the format has two fills, so the text must
                        // contain {0} and {1} and must not contain {2}.
                        if (text != null && (Enumerable.Range(0, arguments.Count - 1).Any(index => !text.Contains("{" + index + "}")) || text.Contains("{" + (arguments.Count - 1) + "}")))
                            wrong.Add(name.Value + ": " + text);
                    }
                }
            }

            Assert.Empty(wrong);
        }
    }
}
