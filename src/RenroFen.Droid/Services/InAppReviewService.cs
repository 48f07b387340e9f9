/*
 * Asks the Play review API for a review flow and, once the request succeeds, launches it on the
 * current activity and records the display date through the base class. The returned task finishes
 * immediately; the flow runs later in the listener callback.
 */
using System.Threading.Tasks;
using Android.App;
using Com.Google.Android.Play.Core.Review;
using Plugin.CurrentActivity;
using RenroFen.Droid.Listeners;
using RenroFen.Services;
using RenroFen.Services.Implementation.AppReview;

namespace RenroFen.Droid.Services
{
    public class InAppReviewService : BaseInAppReviewService, IInAppReviewService
    {
        /// <summary>
        /// Kept in a field so the completion callback launches the flow with the manager that made
        /// the request; each call replaces it.
        /// </summary>
        private IReviewManager _reviewManager;

        public InAppReviewService(IOptionService optionService)
            : base(optionService)
        {
        }

        public Task DisplayInAppReviewAsync()
        {
            var context = CrossCurrentActivity.Current.Activity ?? Application.Context;

            _reviewManager = ReviewManagerFactory.Create(context);
            var requestTask = _reviewManager.RequestReviewFlow();

            var completeListener = new OnCompleteListener();
            completeListener.Completed += RequestReviewFlowOnComplete;
            
            requestTask.AddOnCompleteListener(completeListener);

            return Task.CompletedTask;
        }

        private void RequestReviewFlowOnComplete(object sender, Com.Google.Android.Play.Core.Tasks.Task resultTask)
        {
            if (!resultTask.IsSuccessful)
            {
                // On failure nothing is shown and the last display date is left unchanged.
                return;
            }

            var reviewInfo = resultTask.GetResult(Java.Lang.Class.FromType(typeof(ReviewInfo)));
            _reviewManager.LaunchReviewFlow(CrossCurrentActivity.Current.Activity, (ReviewInfo)reviewInfo);

            SaveLastInAppReviewDisplayDate();
        }
    }
}
