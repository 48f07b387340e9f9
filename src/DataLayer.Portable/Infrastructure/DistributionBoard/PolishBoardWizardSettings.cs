/*
 * Options for the Polish board wizard: power line type, presence of lightning protection, whether
 * a T1 device precedes surge protection, and a preference for cheaper solutions.
 */
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Infrastructure.DistributionBoard
{
	public class PolishBoardWizardSettings
	{
		public PowerLineType PowerLineType { get; set; }

		public bool HasLightningProtectionSystem { get; set; }

		public bool HasT1BeforeSurgeProtectionDevice { get; set; }

		public bool IsEconomicSolutionPreferred { get; set; }
	}
}
