/*
 * Event data carrying the searched text to handlers.
 */
using System;

namespace RenroFen.Models.Events
{
    public class SearchTextEventArgs : EventArgs
    {
        public string SearchedText { get; set; }
    }
}
