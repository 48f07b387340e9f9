/*
 * Maps one row of the VisionCabinetProduct table: a product id, a cabinet type id, a power network
 * type and a set of integer device counts.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("VisionCabinetProduct")]
	public class VisionCabinetProduct: GuidBasedObject, IVisionCabinetProduct
	{
		#region IVisionCabinetProduct impl

		/// <summary>
		/// IdVisionCabinetProduct is the primary key and is exposed as Id, which
		/// VisionCabinetProductRepository.FindByIdAsync matches.
		/// </summary>
		[PrimaryKey]
		[Column("IdVisionCabinetProduct")]
		public int Id { get; set; }

		public int IdProduct { get; set; }

		/// <summary>
		/// Filled by VisionCabinetProductRepository.InitializeAsync after loading, with whatever
		/// the product repository's FindById returns for IdProduct.
		/// </summary>
		public IProduct Product { get; set; }

		public int IdVisionCabinetType { get; set; }

		public PowerNetworkType PowerNetworkType { get; set; }

		public bool HasMainIncomingSwitch { get; set; }

		public int Number2PoleMCBBehindRCCB { get; set; }

		public int Number2PoleRCBO { get; set; }

		public int Number2PoleMCBDirect { get; set; }

		public int Extra2PoleRCBO { get; set; }

		public int Extra4PoleRCBO { get; set; }

		public int Extra2PoleMCBCurveBBehindRCCB { get; set; }

		public int Extra2PoleMCBCurveCBehindRCCB { get; set; }

		public int Extra2PoleMCBDirect { get; set; }

		public int Extra1PoleMCBDirect { get; set; }

		public int Extra2X2PoleMCB16A { get; set; }

		public int Extra2X2PoleMCB20A { get; set; }

		public int ExtraBellTransformer { get; set; }

		public int ExtraModularSocket { get; set; }

		public int NumberRCCB { get; set; }

		/// <summary>
		/// These three numbered pairs are nullable, so a row may leave any of them empty.
		/// </summary>
		public int? NumberPoleRCCB1 { get; set; }

		public int? Number2PoleMCBBehindRCCB1 { get; set; }

		public int? NumberPoleRCCB2 { get; set; }

		public int? Number2PoleMCBBehindRCCB2 { get; set; }

		public int? NumberPoleRCCB3 { get; set; }

		public int? Number2PoleMCBBehindRCCB3 { get; set; }

		public int NumberRow { get; set; }
	
		#endregion
	}
}
