/*
 * Lets a task run without being awaited: Forget awaits it without resuming on the captured context
 * and discards any exception it throws.
 */
using System;
using System.Threading.Tasks;

namespace DataLayer.Valvovan.Helpers
{
    public static class TaskExtensions
    {
        public static async void Forget(this Task task)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception)
            {
            }
        }
    }
}
