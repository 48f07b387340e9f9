/*
 * Output sub-options: paper style, 2D or 3D with or without plastron, product groups, and print
 * flags. Undefined is the default value.
 */
namespace RenroFen.ViewModels.Items
{
    public enum SubPropertyType
    {
        Undefined,
        HorizontalLines,
        PrecutPaper,
        WithPlastron2D,
        WithoutPlastron2D,
        WithPlastron3D,
        WithoutPlastron3D,
        WiringAccessories,
        Boards,
        OtherProducts,
        PrintByRoomOrByBoard,
        PrintWithPrices,
        AreNotesRequired,
        PrintLogo,
        PrintEmptyRailStrips,
        AreModularStripsRequired,
        AreEnclosureStripsRequired,
        WithReference
    }
}
