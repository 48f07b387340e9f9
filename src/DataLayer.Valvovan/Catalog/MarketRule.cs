/*
 * Holds, as a row of the MarketRules table, boolean switches such as price hiding, level skipping
 * and initial tab and search choices, several URL strings, free-form string settings and an
 * UpdatedOn timestamp.
 */
using System;
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("MarketRules")]
    public class MarketRule : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        /// <summary>
        /// No property below carries a Column attribute, so sqlite-net maps each to a column with
        /// the property's own name; renaming one changes the column it reads, and that includes the
        /// spelling of CconsiderChildCategoriesAsTopLevel.
        /// </summary>
        public bool SkipLevel2 { get; set; }
        public bool SkipLevel3 { get; set; }
        public bool HidePriceGroup { get; set; }
        public bool HidePrice { get; set; }
        public bool ContactUsAlwaysStatic { get; set; }
        public bool UseProductShortDescription { get; set; }
        public string DocumentBaseUrl { get; set; }
        public string ImageBaseUrl { get; set; }
        public string ContactUsPhoneUrl { get; set; }
        public string ContactUsTabletUrl { get; set; }
        public bool InitialTabIsCatalog { get; set; }
        public bool InitialProductSearchResults { get; set; }
        public bool DisplayReverseRelationships { get; set; }
        public bool HidePriceInProjectList { get; set; }
        public bool ShowBrand { get; set; }
        public bool UsesMyBraroren { get; set; }
        public bool HideSubprojectByDefault { get; set; }
        public bool DisplayENumber { get; set; }
        public string ShareDocumentContent { get; set; }
        public string MyBrarorenRegisterUrl { get; set; }
        public string MyBrarorenUpgradeUrl { get; set; }
        public string FlagLevels { get; set; }
        public string ApplicationSymbols { get; set; }
        public string CconsiderChildCategoriesAsTopLevel { get; set; }
        public bool MultiBranded { get; set; }
        public bool HasServices { get; set; }
        public bool DocumentsActive { get; set; }
        /// <summary>
        /// Stored through sqlite-net, whose encoding of DateTime depends on the connection's
        /// storeDateTimeAsTicks setting.
        /// </summary>
        public DateTime UpdatedOn { get; set; }
    }
}
