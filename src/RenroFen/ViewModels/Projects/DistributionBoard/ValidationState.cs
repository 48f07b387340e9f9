namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Ordered from least to most severe.
    /// </summary>
    public enum ValidationState
    {
        Undefined,
        Valid,
        Info,
        Warning,
        Error,
        // A requirement note: shown centred, with no "more info" link; not a severity.
        Requirement
    }
}
