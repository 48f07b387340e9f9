/*
 * Decides whether to show an in-app review prompt from two dates kept by the option service. When
 * no display date is stored yet, the prompt is allowed at once. Otherwise it needs both a previous
 * app opening within the last 14 days and a last display more than 365 days ago. Derived classes
 * call SaveLastInAppReviewDisplayDate after showing the prompt.
 */
using System;

namespace RenroFen.Services.Implementation.AppReview
{
    public abstract class BaseInAppReviewService
    {
        private const int LastOpenedApplicationMaximum = 14;
        private const int MinimumDateInDaysAllowingShowInAppReview = 365;

        private readonly IOptionService _optionService;

        protected BaseInAppReviewService(IOptionService optionService)
        {
            _optionService = optionService;
        }

        private bool HasOpenedApplicationInTheLastTwoWeeks
        {
            get
            {
                var previousOpenedApplicationDate = _optionService.PreviousOpenedApplicationDate;
                // Days counts whole days, so an opening exactly 14 days ago still qualifies and
                // one 15 days ago does not.
                return (DateTime.Today - previousOpenedApplicationDate).Days <= LastOpenedApplicationMaximum;
            }
        }

        public bool ShouldDisplayInAppReview()
        {
            var lastInAppReviewDisplayDate = _optionService.LastInAppReviewDisplayDate;

            // A default DateTime means no display was ever recorded, so the opening-date check is
            // skipped.
            if (lastInAppReviewDisplayDate == new DateTime())
            {
                return true;
            }
            else
            {
                var hasOpenedApplicationInTheLastTwoWeeks = HasOpenedApplicationInTheLastTwoWeeks;
                // The comparison is strict: a display 365 days ago gives false and one 366 days
                // ago gives true.
                var isLastInAppReviewDisplayDateMoreThanAYear = (DateTime.Today - lastInAppReviewDisplayDate).Days > MinimumDateInDaysAllowingShowInAppReview;
                return hasOpenedApplicationInTheLastTwoWeeks && isLastInAppReviewDisplayDateMoreThanAYear;
            }
        }

        protected void SaveLastInAppReviewDisplayDate()
        {
            _optionService.LastInAppReviewDisplayDate = DateTime.Today;
            // Without Save, the new date is lost, and the next check would still see the old date.
            _optionService.Save();
        }
    }
}
