/*
 * One option in a communication box choice list. A null product stands for the "none" option,
 * which shows a resource label, an empty description and no arrow.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CommunicationBoxItemViewModel : MvxViewModel
    {
        public CommunicationBoxItemViewModel(IProduct product, bool isSelected)
        {
            CommunicationBox = product;
            IsSelected = isSelected;
        }

        public IProduct CommunicationBox { get; }

        public string Label => CommunicationBox?.Reference ?? AppResources.CommunicatioBoxNoneOption;

        public string Description => CommunicationBox?.SearchLabel ?? string.Empty;

        /// <summary>
        /// IsSelected is a plain auto-property, so changing it raises no notification.
        /// </summary>
        public bool IsSelected { get; set; }

        public bool IsNoneOption => CommunicationBox == null;
        public bool IsArrowVisible => !IsNoneOption;
    }
}
