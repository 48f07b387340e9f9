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
        Error
    }
}
