namespace DataLayer.Portable.Catalog
{
	public enum ExternalProgramType
	{
		Undefined = 0,
		Droid = 1,
		Touch = 2,
		Web = 3,
		SocialMedia = 4,
        ChargingStationFlow = 5,

		// Names under which the app refers to this type, beside those above.
		FlowConfiguration = ChargingStationFlow,
		Android = Droid,
		IOS = Touch
    }
}
