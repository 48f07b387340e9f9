/*
 * Radio-list item that adds a construction site state to the shared radio base; bindings are
 * notified only on a change.
 */
using DataLayer.Portable.Installation.WiringAccessories;

namespace RenroFen.ViewModels.Items
{
    public class ConstructionSiteStateItemViewModel : GenericRadioItemViewModel
    {
        private ConstructionSiteState _constructionSiteState;


        public ConstructionSiteState ConstructionSiteState
        {
            get { return _constructionSiteState; }
            set { SetProperty(ref _constructionSiteState, value); }
        }
    }
}
