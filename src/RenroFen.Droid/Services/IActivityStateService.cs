/*
 * Declares a check for whether an activity is in the foreground and a method that takes an action
 * for when it returns there.
 */
using System;

namespace RenroFen.Droid.Services
{
    public interface IActivityStateService
    {
        bool IsActivityInForeground();
        void CallOnBackOnForeground(Action action);
    }
}
