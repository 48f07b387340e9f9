/*
 * Identifies a meter by a Guid and an index, both set through the constructor. It can also carry a
 * tree node to move and the previous view model.
 */
using System;
using MvvmCross.ViewModels;
using RenroFen.Models;

namespace RenroFen.Parameters
{
    public class MeterProductsParameter
    {
        public MeterProductsParameter(Guid guid, int meterIndex)
        {
            Guid = guid;
            MeterIndex = meterIndex;
        }

        public Guid Guid { get; set; }

        public int MeterIndex { get; set; }

        public TreeNodeModel NodeToMove { get; set; }

        public MvxViewModel PreviousViewModel { get; set; }
    }
}
