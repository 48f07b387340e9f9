/*
 * Support contact with phone, email and messaging numbers; IdSupportNode is nullable, so a contact
 * can exist without a support node.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ISupportContact : IBaseDataObject, IGuidBasedObject
    {
        int? IdSupportNode { get; set; }
        int Order { get; set; }
        string Name { get; set; }
        string PhoneNumber { get; set; }
        string Email { get; set; }
        string WhatsAppNumber { get; set; }
        string Label { get; set; }
    }
}
