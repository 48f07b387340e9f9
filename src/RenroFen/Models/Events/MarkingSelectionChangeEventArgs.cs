/*
 * Event data that gives handlers two callbacks, one testing whether a sort string is already used
 * and one testing whether a number is.
 */
using System;

namespace RenroFen.Models.Events
{
    public class MarkingSelectionChangeEventArgs : EventArgs
    {
        public Func<string, bool> CheckSortAlreadyUsed { get; set; }

        public Func<int, bool> CheckNumberAlreadyUsed { get; set; }
    }
}
