namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;

    /// <summary>
    /// View model for a network type.
    /// </summary>
    public class NetworkTypeItemViewModel : GenericRadioItemViewModel
    {
        /// <summary>
        /// Not observable; set before the item is shown.
        /// </summary>
        public NetworkType NetworkType { get; set; }
    }
}
