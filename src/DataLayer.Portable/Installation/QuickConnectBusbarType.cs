/*
 * Lists the busbar layouts. Several aliases share a value with another member.
 */
namespace DataLayer.Portable.Installation
{
    public enum QuickConnectBusbarType
    {
        Undefined,
        None,
        Horizontal,
        HorizontalVertical,
        StandardSwitchboard,

        // Names under which the app refers to this type, beside those above.
        Busbar_6A = 5,
        Busbar_8A = 6,
        FeedIn = 7,
        FixedRail = 8,
        FixedRailWithBridgingConnections = 9,
        /// <summary>
        /// Forbidden has the same value as None, which is 1, so comparing or parsing either name
        /// gives the same member.
        /// </summary>
        Forbidden = None,
        Manual = 11,
        Outgoing = 12,
        SwissFuseBusbar = 13,
        SwissIsolatedBusbar = 14,
        /// <summary>
        /// Both longer names equal HorizontalVertical, which is 3, so switch statements cannot list
        /// them as separate cases.
        /// </summary>
        HorizontalAndVertical = HorizontalVertical,
        HorizontalAndVerticalBusbar = HorizontalVertical,
        HorizontalBusbar = Horizontal
    }
}
