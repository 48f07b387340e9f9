/*
 * Event data giving a move direction and the decimal amount to move by.
 */
using System;

namespace RenroFen.Models.Events
{
    public class ProductMovingEventArgs : EventArgs
    {
        public ProductMovingDirection Direction { get; set; }
        public decimal MovingValue { get; set; }
    }
}
