/*
 * Pairs a synchronous check for whether to display an in-app review with the asynchronous call
 * that displays it.
 */
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IInAppReviewService
    {
        Task DisplayInAppReviewAsync();

        bool ShouldDisplayInAppReview();
    }
}
