/*
 * SQLite row for a rail product group, with the table name taken from the class name; only Id is
 * stored, and RailProducts is skipped by SQLite and JSON, so it is null after loading.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    [SQLite.Table(nameof(RailProductGroup))]
    public class RailProductGroup : IRailProductGroup
    {
		#region Properties

		[SQLite.PrimaryKey]
		public int Id { get; set; }

        [JsonIgnore]
		[SQLite.Ignore]
		public List<IRailProduct> RailProducts { get; set; }
        
            #endregion

        #region Constructors

        #endregion

        #region Methods
        #endregion
    }
}
