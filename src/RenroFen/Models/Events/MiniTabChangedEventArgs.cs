/*
 * Event data naming a mini tab by its title and saying whether it is selected.
 */
using System;

namespace RenroFen.Models.Events
{
    public class MiniTabChangedEventArgs : EventArgs
    {
        public string Title { get; set; }

        public bool IsSelected { get; set; }
    }
}
