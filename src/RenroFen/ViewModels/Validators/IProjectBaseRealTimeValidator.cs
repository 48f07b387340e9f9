using DataLayer.Portable.Installation;

namespace RenroFen.ViewModels.Validators
{
    /// <summary>
    /// Run on each edit of a board; the rules depend on the market's standard.
    /// </summary>
    public interface IProjectBaseRealTimeValidator : IProjectBaseValidator<ProjectDistributionBoardNode>
    {
    }
}
