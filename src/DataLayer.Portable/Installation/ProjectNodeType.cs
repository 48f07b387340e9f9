namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Explicit values 11 and 12 must stay fixed because they may be stored; inserting members
    /// would not shift them.
    /// </summary>
    public enum ProjectNodeType
    {
        Undefined,
        Root,
        Folder,
        BuildingUnit,
        DistributionBoard = 11,
        Room = 12,

        // Names under which the app refers to this type, beside those above.
        RootBoard = DistributionBoard
    }
}
