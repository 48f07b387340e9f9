/*
 * Kinds of project output, such as labelling, wiring diagram, layout, product list and PDF
 * overview.
 */
namespace RenroFen.ViewModels.Items
{
    public enum PropertyType
    {
        Undefined,
        Labelling,
        WiringDiagram,
        Layout,
        ProductList,
        Inventory,
        MarkingSheet,
        ExportHagercad,
        OverviewPdf,
    }
}
