/*
 * Pairs a product to be replaced with its occurrence count, its replacement and an optional door
 * accessory, with equality and hashing based on the replaced product alone.
 */
using System;
using DataLayer.Portable.Catalog;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    public class DoorCapableReplacementItem
    {
        public DoorCapableReplacementItem(IProduct replaced, int quantity, IProduct replacement, IProduct doorAccessory = null)
        {
            Replaced = replaced;
            OcurranceCount = quantity;
            Replacement = replacement;
            DoorAccessory = doorAccessory;
        }
        public IProduct Replaced { get; set; }
        public int OcurranceCount { get; set; }

        public IProduct Replacement { get; set; }

        public IProduct DoorAccessory { get; set; }

        /// <summary>
        /// Items count as equal when their replaced products are equal, whatever their count,
        /// replacement or door accessory.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DoorCapableReplacementItem;
            if (other == null)
            {
                return false;
            }

            return Replaced.Equals(other.Replaced);
        }

        public override int GetHashCode()
        {
            // Hashes by the replaced product's Id, giving 0 when that product or its Id is null.
            return this.Replaced?.Id ?? 0;
        }
    }
}
