/*
 * Walks a meter board configuration's hierarchy of enclosures, kits and fields, then meter slots,
 * appliances or distribution rails, always in that nested order, to visit, search, test or collect
 * its elements. Each method repeats the same depth-first loop and differs only in how deep it goes
 * and what it does at the bottom. A null configuration or null callback makes the visitors do
 * nothing, the search return null, the collector return an empty list and the emptiness test
 * return false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Installation;

namespace RenroFen.Extensions
{
    public static class MeterBoardConfigurationExtensions
    {
        #region ForeachMeterSlot

        /// <summary>
        /// Calls the action once for each meter slot, in enclosure, kit, field and slot order. An
        /// exception from the action stops the walk and propagates, and slots visited before it
        /// have already been processed.
        /// </summary>
        public static void ForeachMeterSlot(
            this IMeterBoardConfiguration meterBoardConfiguration,
            Action<IMeterBoardMeterSlot> doAction)
        {
            if (meterBoardConfiguration == null || doAction == null)
            {
                return;
            }

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterSlot in field.MeterSlots)
                        {
                            doAction(meterSlot);
                        }
                    }
                }
            }
        }

        #endregion ForeachMeterSlot

        /// <summary>
        /// Awaits each callback before starting the next, so slots are handled one at a time in the
        /// same order as ForeachMeterSlot and never concurrently. A faulted task ends the walk at
        /// that slot.
        /// </summary>
        public static async Task ForeachMeterSlotAsync(
            this IMeterBoardConfiguration meterBoardConfiguration,
            Func<IMeterBoardMeterSlot, Task> doAsync)
        {
            if (meterBoardConfiguration == null || doAsync == null)
            {
                return;
            }

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterSlot in field.MeterSlots)
                        {
                            await doAsync(meterSlot);
                        }
                    }
                }
            }
        }

        #region ForeachField

        /// <summary>
        /// Stops one level above ForeachMeterSlot, so a field with no meter slots is still passed
        /// to the action.
        /// </summary>
        public static void ForeachField(
            this IMeterBoardConfiguration meterBoardConfiguration,
            Action<IMeterBoardField> doAction)
        {
            if (meterBoardConfiguration == null || doAction == null)
            {
                return;
            }

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        doAction(field);
                    }
                }
            }
        }

        #endregion ForeachField

        #region ForeachAppliance

        /// <summary>
        /// Goes one level below meter slots, so slots without appliances contribute no calls.
        /// </summary>
        public static void ForeachAppliance(
            this IMeterBoardConfiguration meterBoardConfiguration,
            Action<IMeterBoardMeterAppliance> doAction)
        {
            if (meterBoardConfiguration == null || doAction == null)
            {
                return;
            }

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterSlot in field.MeterSlots)
                        {
                            foreach (var appliance in meterSlot.Appliances)
                            {
                                doAction(appliance);
                            }
                        }
                    }
                }
            }
        }

        #endregion ForeachAppliance

        #region FindFirstOrDefaultMeterSlot

        /// <summary>
        /// Returns the first slot in walk order for which the predicate is true and stops testing
        /// there, so later slots are never passed to the predicate. For example, with matching
        /// slots in field A and then in field B, the slot in A is returned.
        /// </summary>
        public static IMeterBoardMeterSlot FindFirstOrDefaultMeterSlot(
            this IMeterBoardConfiguration meterBoardConfiguration,
            Func<IMeterBoardMeterSlot, bool> matchPredicate)
        {
            if (meterBoardConfiguration == null || matchPredicate == null)
            {
                return null;
            }

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterSlot in field.MeterSlots)
                        {
                            if (matchPredicate(meterSlot))
                            {
                                return meterSlot;
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion FindFirstOrDefaultMeterSlot

        #region IsEmpty

        /// <summary>
        /// Reports the board as empty when no rail product group is both non-empty and of a
        /// behaviour other than Accessory. A board whose only filled groups are accessories, or
        /// that has no rails at all, is therefore empty.
        /// </summary>
        public static bool IsEmpty(this IMeterBoardConfiguration meterBoardConfiguration)
        {
            if (meterBoardConfiguration == null)
            {
                // A null configuration counts as not empty, while a configuration with no
                // enclosures reaches the final return and counts as empty.
                return false;
            }

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var rail in field.DistributionRails)
                        {
                            foreach (var product in rail.RailProductsGroups)
                            {
                                // Filled groups make the board non-empty; groups of
                                // accessory behaviour are ignored.
                                if (!product.IsEmptyProduct() && product.ZPlanBehaviourType != ZPlanBehaviourType.Accessory)
                                {
                                    // Returns on the first qualifying group, so the rest of the
                                    // hierarchy is not walked.
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        #endregion IsEmpty

        #region AllRails

        /// <summary>
        /// Builds a new list on each call holding every distribution rail of every field in walk
        /// order. For a null configuration the list is empty, not null, and adding to or removing
        /// from it leaves the configuration's own collections untouched.
        /// </summary>
        public static List<IDistributionRail> AllRails(this IMeterBoardConfiguration meterBoardConfiguration)
        {
            var rails = new List<IDistributionRail>();
            if (meterBoardConfiguration != null)
            {
                foreach (var enclosure in meterBoardConfiguration.Enclosures)
                {
                    foreach (var kit in enclosure.Kits)
                    {
                        foreach (var field in kit.Fields)
                        {
                            foreach (var rail in field.DistributionRails)
                            {
                                rails.Add(rail);
                            }
                        }
                    }
                }
            }

            return rails;
        }

        #endregion AllRails
  }
}
