/*
 * Support tree node typed by SupportNodeType; a null IdParentSupportNode leaves a node with no
 * parent.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ISupportNode : IBaseDataObject, IGuidBasedObject
    {
        int? IdParentSupportNode { get; set; }
        int Order { get; set; }
        SupportNodeType SupportNodeType { get; set; }
        string Name { get; set; }
        string Label { get; set; }
    }
}
