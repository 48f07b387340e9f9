using System.Collections.Generic;
using System.Diagnostics;

using DataLayer.Portable.Installation;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the ProjectDistributionBoardNode extension.
	/// </summary>
	public static class ProjectDistributionBoardNodeExtensions
	{
		/// <summary>
		/// Gets the rails from this board.
		/// </summary>
		/// <returns>The rails for this board node.</returns>
		public static List<IDistributionRail> GetRails(this ProjectDistributionBoardNode distributionBoardNode)
		{
			// The debugger break only pauses a debug session; with a null node the next statement
			// still throws a NullReferenceException.
			if (Debugger.IsAttached && distributionBoardNode == null)
			{
				Debugger.Break();
			}

			// A meter board configuration, when present, supplies the rails instead of the board's
			// own rail list.
			return distributionBoardNode.MeterBoardConfiguration == null ?
				distributionBoardNode.DistributionBoard.DistributionRails :
				distributionBoardNode.MeterBoardConfiguration.AllRails();
		}
	}
}
