/*
 * Location kinds numbered in groups, with alternate names after the primary ones.
 */
namespace DataLayer.Portable.Catalog
{
    public enum LocationType
    {
        Undefined = 0,
        Kitchen = 1,
        LivingRoom = 2,
        Basement = 10, 
        GroundFloor = 11,
        FirstFloor = 12,
        SecondFloor = 13,
        Downstairs = 20,
        Upstairs = 21,

        // Names under which the app refers to this type, beside those above.
        Bathroom = 22,
        /// <summary>
        /// Floor0 to Floor2 alias GroundFloor to SecondFloor, taking 11 to 13, while Floor3 to
        /// Floor5 take the new values 26 to 28.
        /// </summary>
        Floor0 = GroundFloor,
        Floor1 = FirstFloor,
        Floor2 = SecondFloor,
        Floor3 = 26,
        Floor4 = 27,
        Floor5 = 28,
        /// <summary>
        /// Physical and Shaft alias Room, which C# allows even though Room is declared after
        /// Physical; all three equal 30.
        /// </summary>
        Physical = Room,
        Room = 30,
        Shaft = Room,
        Shower = Bathroom,
        /// <summary>
        /// Differs from Kitchen only in letter case and shares its value 1.
        /// </summary>
        kitchen = Kitchen
    }
}
