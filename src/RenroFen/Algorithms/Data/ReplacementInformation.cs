/*
 * Carries the outcome of GetReplacementInformation: a same-size flag, or indexes to insert or
 * remove around the replaced product. The computed properties treat a null list as empty. Both
 * lists non-empty is taken as inconsistent: it hits Debugger.Break and both properties return
 * false.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace RenroFen.Algorithms.Data
{
    [DebuggerDisplay("IsSameSize = {IsSameSize}, IndexesToBeAdded: {IndexesToBeAdded}, IndexesToBeRemoved: {IndexesToBeRemoved}")]
    public class ReplacementInformation
    {
        public IList<int> IndexesToBeRemoved { get; set; }

        public IList<int> IndexesToBeAdded { get; set; }

        public bool IsSameSize { get; set; }

        /// <summary>
        /// True whenever the size differs, even with both lists empty, unlike
        /// IsReplacementPossible.
        /// </summary>
        public bool IsSpacingAdjustmentNeeded
        {
            get
            {
                if (IsSameSize)
                {
                    return false;
                }

                if ((IndexesToBeAdded?.Any() ?? false) && (IndexesToBeRemoved?.Any() ?? false))
                {
                    Debugger.Break();
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Possible for same size, or when exactly one list has entries.
        /// </summary>
        public bool IsReplacementPossible
        {
            get
            {
                if (IsSameSize)
                {
                    return true;
                }

                if (!(IndexesToBeAdded?.Any() ?? false) && !(IndexesToBeRemoved?.Any() ?? false))
                {
                    return false;
                }

                if ((IndexesToBeAdded?.Any() ?? false) && (IndexesToBeRemoved?.Any() ?? false))
                {
                    Debugger.Break();
                    return false;
                }

                return true;
            }
        }
    }
}
