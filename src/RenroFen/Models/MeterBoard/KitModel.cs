/*
 * Groups one kit's field models with its column count.
 */
using System.Collections.Generic;

namespace RenroFen.Models.MeterBoard
{
    public class KitModel
    {
        public int ColumnCount { get; set; }
        public List<FieldModel> Fields { get; set; }
    }
}
