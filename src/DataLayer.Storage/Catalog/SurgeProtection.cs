/*
 * Maps a SurgeProtection row to an ISurgeProtection and defines equivalence between two
 * configurations. Equivalence compares only the four nullable criteria and ignores Id and Name.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Message;
using SQLite;
using Newtonsoft.Json;

namespace DataLayer.Storage.Catalog
{
	[Table("SurgeProtection")]
	public class SurgeProtection : GuidBasedObject, ISurgeProtection
	{
		#region Properties

		[PrimaryKey]
		[Column("IdSurgeProtection")]
		public int Id { get; set; }

		public string Name { get; set; }

		public PowerNetworkType? PowerNetworkType { get; set; }

		public PowerLineType? PowerLineType { get; set; }

		public bool? HasLightningProtectionSystem { get; set; }

		public bool? HasSurgeProtectionUpstream { get; set; }

		#endregion

		#region Constructors

		#endregion

		#region Methods

		/// <summary>
		/// Uses lifted nullable equality, so null equals null but null never equals a value. A null
		/// argument makes every right-hand value null, so only a record with all four criteria null
		/// is equivalent to it.
		/// </summary>
		public bool IsEquivalent(ISurgeProtection surgeProtection)
		{
			return PowerNetworkType == surgeProtection?.PowerNetworkType &&
				PowerLineType == surgeProtection?.PowerLineType &&
				HasLightningProtectionSystem == surgeProtection?.HasLightningProtectionSystem &&
				HasSurgeProtectionUpstream == surgeProtection?.HasSurgeProtectionUpstream;
		}
		#endregion
	}
}
