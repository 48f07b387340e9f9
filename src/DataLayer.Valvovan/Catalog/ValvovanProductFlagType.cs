namespace DataLayer.Valvovan.Catalog
{
    /// <summary>
    /// Zero means not set; None is a separate, explicit no-flag value.
    /// </summary>
    public enum ValvovanProductFlagType
    {
        Undefined = 0,
        New,
        TopSeller,
        PhaseOut,
        None,

        // Names under which the app refers to this type, beside those above.
        Obsolete = PhaseOut
    }
}
