/*
 * Radio-list item for one construction site type, labelled with the type's ToText text. Calling
 * UpdateSelected with the chosen type on every item leaves only items of that type selected.
 */
using DataLayer.Portable;
using DataLayer.Portable.Installation.WiringAccessories;
using RenroFen.Extensions;

namespace RenroFen.ViewModels.Items
{
    public class ConstructionSiteTypeItemViewModel : GenericRadioItemViewModel
    {
        private ConstructionSiteType _constructionSiteType;

        public ConstructionSiteTypeItemViewModel(ConstructionSiteType constructionSiteType)
        {
            ConstructionSiteType = constructionSiteType;
            // The label is set once here and does not follow later changes to
            // ConstructionSiteType.
            Label = ConstructionSiteType.ToText();
        }

        public ConstructionSiteType ConstructionSiteType
        {
            get { return _constructionSiteType; }
            set { SetProperty(ref _constructionSiteType, value); }

        }

        public void UpdateSelected(ConstructionSiteType constructionSiteType)
        {
            IsSelected = ConstructionSiteType == constructionSiteType;
        }
    }
}
