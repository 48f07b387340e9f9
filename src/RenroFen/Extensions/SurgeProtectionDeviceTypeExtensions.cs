/*
 * Gives the localized display text for a surge protection device type, with one AppResources
 * string per case.
 */
using DataLayer.Portable.Catalog;

using Message.Portable.Resources;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the SurgeProtectionDeviceType extension.
	/// </summary>
	public static class SurgeProtectionDeviceTypeExtensions
	{
		/// <summary>
		/// To the text.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="surgeProtectionDeviceType">Surge protection device type.</param>
		public static string ToText(this SurgeProtectionDeviceType surgeProtectionDeviceType)
		{
			switch (surgeProtectionDeviceType)
			{
				case SurgeProtectionDeviceType.T1:
					return AppResources.GlobalSurgeProtectionDeviceTypeT1;
				case SurgeProtectionDeviceType.T2:
					return AppResources.GlobalSurgeProtectionDeviceTypeT2;
				case SurgeProtectionDeviceType.T3:
					return AppResources.GlobalSurgeProtectionDeviceTypeT3;
				// The combined T1AndT2 value has its own string; it is not built by joining the T1
				// and T2 texts.
				case SurgeProtectionDeviceType.T1AndT2:
					return AppResources.GlobalSurgeProtectionDeviceTypeT1T2;
				// Any other value, including a numeric cast with no named member, returns an empty
				// string.
				default:
					return string.Empty;
			}
		}
	}
}
