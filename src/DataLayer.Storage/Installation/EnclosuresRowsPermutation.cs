/*
 * Records how a board's rows are split across enclosures, as an array of row counts with a label
 * form such as "3 + 2" that the string constructor reads back. A label the user picked is parsed
 * and marked as a user choice; a computed enumerable is marked as not one. Label is rebuilt from
 * the array on each read and is excluded from JSON, so only the array and the flag are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    public class EnclosuresRowsPermutation : IEnclosuresRowsPermutation
    {
        public const string ConstantLabelSeparator = " + ";

        public EnclosuresRowsPermutation()
        {
        }

        /// <summary>
        /// Splits on " + ", drops empty pieces and parses each trimmed piece, so "3 + 2" gives [3,
        /// 2]. A non-numeric piece makes int.Parse throw, and a null label throws on Split.
        /// </summary>
        public EnclosuresRowsPermutation(string selectedLabel)
        {
            var enclosuresRowsAsString = selectedLabel.Split(
                new string[] { ConstantLabelSeparator },
                StringSplitOptions.RemoveEmptyEntries);

            RowsPerEnclosureArray =
                enclosuresRowsAsString.Select(s => int.Parse(s.Trim())).ToArray();

            IsUserChoice = true;
        }

        public EnclosuresRowsPermutation(IEnumerable<int> enclosuresRows)
        {
            RowsPerEnclosureArray = enclosuresRows.ToArray();
            IsUserChoice = false;
        }

        [JsonIgnore]
        public string Label
        {
            get
            {
                return CreateLabel(RowsPerEnclosureArray);
            }
        }

        public int[] RowsPerEnclosureArray { get; set; }

        public bool IsUserChoice { get; set; }

        [JsonIgnore]
        public bool IsValidUserChoice
        {
            get
            {
                // An empty label parses to an empty array, so a user choice built from "" is still
                // not valid.
                return IsUserChoice && RowsPerEnclosureArray != null && RowsPerEnclosureArray.Length > 0;
            }
        }

        public static string CreateLabel(IEnumerable<int> rowNumbers)
        {
            return string.Join(ConstantLabelSeparator, rowNumbers);
        }

        /// <summary>
        /// Compares both sides as multisets by sorting them first: [3, 2] matches [2, 3], but [3,
        /// 2] does not match [3, 2, 2]. The stored array must be non-null.
        /// </summary>
        public bool HasSameRowsNumbers(IEnumerable<int> providedRowsNumbers)
        {
            var orderedProvidedRowsNumbers = providedRowsNumbers.OrderBy(rowNumber => rowNumber);
            return RowsPerEnclosureArray.OrderBy(rowNumber => rowNumber)
                                        .SequenceEqual(orderedProvidedRowsNumbers);
        }
    }
}
