/*
 * Event data carrying the rail product group model that was selected.
 */
using System;

namespace RenroFen.Models.Events
{
    public class ProductSelectedEventArgs : EventArgs
    {
        public RailProductGroupModel SelectedProduct { get; set; }
    }
}
