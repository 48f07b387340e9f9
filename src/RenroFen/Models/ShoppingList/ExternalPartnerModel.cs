/*
 * Describes an external partner by its type, a bridge flag and its URL.
 */
namespace RenroFen.Models.ShoppingList
{
    public class ExternalPartnerModel
    {
        public ExternalPartnerType ExternalPartnerType { get ; set; }
        public bool IsWholesalersBridge { get; set; }
        public string Url { get; set; }
    }
}
