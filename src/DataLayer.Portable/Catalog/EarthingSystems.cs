/*
 * Earthing systems as flags, each a distinct bit so they combine, e.g. TT | TNS is 9.
 */
using System;

namespace DataLayer.Portable.Catalog
{
	[Flags]
	public enum EarthingSystems
	{
		Undefined = 0,
		TT = 1,
		TNC = 2,
		TNCS = 4,
		TNS = 8,
        ITAN = 16,
        ITSN = 32
    }
}
