namespace DataLayer.Valvovan.Repository.Implementation
{
    /// <summary>
    /// Zero means the highlight kind is not set.
    /// </summary>
    public enum HighlightType
    {
        Undefined = 0,
        ProductMatch,
        CategoryMatch,
        ServiceMatch,
        DuplicateResult,
        // The style the search results view asks for.
        Bold
    }
}
