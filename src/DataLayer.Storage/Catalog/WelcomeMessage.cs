/*
 * Maps a WelcomeMessage row whose validity window is stored as two strings. Setting either string
 * also parses it into the matching DateTimeOffset, which is marked Ignore so sqlite-net does not
 * store it.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;
using System;

namespace DataLayer.Storage.Catalog
{
    [Table("WelcomeMessage")]
	public class WelcomeMessage : BaseDataObject, IWelcomeMessage
	{
		#region IWelcomeMessage impl
		public int IdWelcomeMessage { get; set; }

		public WelcomeMessageType WelcomeMessageType { get; set; }
		
		public string Name { get; set; }

        public string Label { get; set; }

		private string _validityDateStringBegin;
        public string ValidityDateStringBegin
		{
			get
			{
				return _validityDateStringBegin;
			}
			set
			{
				// The TryParse result is not checked, so an unparsable or null string sets the
				// date to default(DateTimeOffset) rather than throwing.
				DateTimeOffset.TryParse(value, out var dateTimeOffset);
				ValidityDateBegin = dateTimeOffset;
				_validityDateStringBegin = value;
			}
		}

		private string _validityDateStringEnd;
        public string ValidityDateStringEnd 
		{ 
			get
			{
				return _validityDateStringEnd;
			}
			set
			{
				DateTimeOffset.TryParse(value, out var dateTimeOffset);
				ValidityDateEnd = dateTimeOffset;
				_validityDateStringEnd = value;
			}
		}
	
		[Ignore]
		public DateTimeOffset ValidityDateBegin { get; private set; }

		[Ignore]
		public DateTimeOffset ValidityDateEnd { get; private set; }
		#endregion
	}
}
