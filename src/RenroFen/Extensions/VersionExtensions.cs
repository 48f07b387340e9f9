using System;
using System.Runtime.CompilerServices;

using RenroFen.Services;
using RenroFen.Services.Implementation.Projects;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the version extension.
	/// </summary>
	public static class VersionExtensions
	{
		/// <summary>
		/// Check if the version is a version older then 4.2.0.0.
		/// </summary>
		/// <param name="version">Version.</param>
		/// <param name="sourceFilePath">Source file path is the automatic path where the function is called. This path is added by the compiler.</param>
		/// <param name="memberName">Member name is the automatic method where the call is made. This method is added by the compiler.</param>
		public static bool IsOlderThan420(this Version version, [CallerFilePath] string sourceFilePath = null, [CallerMemberName] string memberName = null)
		{
			// A null version is logged with the calling file and member, then reported as not
			// older.
			if (version == null)
			{
				Logger.AddLog("VersionExtensions", "Provided version is null in " + sourceFilePath + " at " + memberName + ".", isForced: true);
				// This pauses only when a debugger is attached.
				System.Diagnostics.Debugger.Break();
				return false;
			}

			return version < ProjectStructureUpdateService.ConstantVersion420;
		}
	}
}
