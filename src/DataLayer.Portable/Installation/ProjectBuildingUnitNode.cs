/*
 * Folder node typed as a building unit. It carries its wiring accessories wizard, building level
 * ids, construction site type and state, and option ids.
 */
using DataLayer.Portable.Installation.WiringAccessories;
using System.Collections.Generic;

namespace DataLayer.Portable.Installation
{
	public class ProjectBuildingUnitNode : ProjectFolderNode
	{
		/// <summary>
		/// Passes BuildingUnit through the protected folder constructor, so the node stays a
		/// ProjectFolderNode.
		/// </summary>
		public ProjectBuildingUnitNode()
			: base(ProjectNodeType.BuildingUnit)
		{
		}

		public IWizard WiringAccessoriesWizard { get; set; }

		public IList<int> BuildingLevelIds { get; set; }

        public ConstructionSiteType ConstructionSiteType { get; set; }

        public ConstructionSiteState ConstructionSiteState { get; set; }

        public IList<int> WiringAccessoriesOptions { get; set; }
    }
}
