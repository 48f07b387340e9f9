/*
 * Event data telling handlers, as a single flag, whether an entry is focused.
 */
using System;

namespace RenroFen.Models.Events
{
    public class EntryFocusedEventArgs : EventArgs
    {
        public bool IsEntryFocused { get; set; }
    }
}
