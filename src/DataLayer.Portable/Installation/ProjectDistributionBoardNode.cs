/*
 * Project tree node for a distribution board. It holds the board, meter board configuration and
 * communication box, product ids for the Vision cabinet and the consumer unit, accessories and
 * materials. It also keeps the enclosure row permutation, its own root tree node, trunking
 * coordinates and labeling enclosure data.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Installation
{
	public class ProjectDistributionBoardNode : ProjectNodeBase
	{
		public ProjectDistributionBoardNode()
			: base(ProjectNodeType.DistributionBoard)
		{
		}

		public IMeterBoardConfiguration MeterBoardConfiguration { get; set; }

		public IDistributionBoard DistributionBoard { get; set; }

		public ICommunicationBox CommunicationBox { get; set; }

		/// <summary>
		/// Both product ids are nullable, so either may be absent.
		/// </summary>
		public int? IdProductForVisionCabinet { get; set; }

		public int? IdProductForConsumerUnit { get; set; }

		public IList<IAccessory> VisionCabinetProductAccessories { get; set; }

		public IList<IMaterial> Materials { get; set; }

		public IEnclosuresRowsPermutation EnclosuresRowsPermutation { get; set; }

		public ITreeNode RootTreeNode { get; set; }

		public IList<IHouseholdTrunkingCoordinate> HouseholdTrunkingCoordinates { get; set; }

		public bool IsUserChoiceMultiColumnConfiguraton { get; set; }

		public LabelingEnclosureModel LabelingEnclosureModel { get; set; }
	}
}
