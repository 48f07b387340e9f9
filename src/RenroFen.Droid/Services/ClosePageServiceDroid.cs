/*
 * Closes the page on screen by finishing the activity the CurrentActivity plugin reports.
 */
using Plugin.CurrentActivity;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class ClosePageServiceDroid : IClosePage
    {
        public void ClosePage()
        {
            CrossCurrentActivity.Current.Activity.Finish();
        }
    }
}
