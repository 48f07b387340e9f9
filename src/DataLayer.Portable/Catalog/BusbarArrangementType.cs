/*
 * Lists busbar arrangement types as an enum with consecutive integer values from 0 to 30, and no
 * two names share a value.
 */
namespace DataLayer.Portable.Catalog
{
	public enum BusbarArrangementType
	{
		/// <summary>
		/// Zero is the default of any unassigned field of this enum type, so an unset arrangement
		/// reads as Undefined.
		/// </summary>
		Undefined = 0,
		All_1P = 1,
		All_3P = 2,
		All_1PN = 3,
		All_3PN = 4,
		All_4P = 5,
		Mix_3PN_1PN = 6,
		Mix_3P_1P = 7,
		Mix_4P_3P = 8,
		Mix_4P_3PN = 9,
		Mix_4P_1PN = 10,
		Mix_4P_4P = 11,
		Mix_4P_3x1PN = 12,
		Mix_2x4P_2x1PN = 13,
		Mix_3x1PN_3x1PN = 14,
		Mix_3x1PN_4P = 15,

		// Names under which the app refers to this type, beside those above.
		BiPhase = 16,
		/// <summary>
		/// These names continue the numbering after BiPhase and do not repeat earlier values.
		/// </summary>
		BiPhaseBiPhaseBiPhase = 17,
		BiPhaseFourPhase = 18,
		BiPhaseFourPhaseBiPhase = 19,
		Fergie2RowsTo3ModulesMono = 20,
		Fergie2RowsTo4ModulesMono = 21,
		Fergie2RowsTo5ModulesMono = 22,
		Fergie3RowsTo3ModulesMono = 23,
		Fergie3RowsTo4ModulesMono = 24,
		Fergie3RowsTo5ModulesMono = 25,
		Fergie3RowsTo6ModulesMono = 26,
		FourPhase = 27,
		FourPhaseBiPhase = 28,
		FourPhaseBiPhaseBiPhase = 29,
		FourPhaseBiPhaseFourPhase = 30
	}
}
