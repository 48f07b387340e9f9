/*
 * Settings passed to the board wizard; they hold only the Polish options, which may be null.
 */
namespace DataLayer.Portable.Infrastructure.DistributionBoard
{
	public class BoardWizardSettings
	{
		public PolishBoardWizardSettings PolishSettings { get; set; }
	}
}
