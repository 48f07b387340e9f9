/*
 * Consent dialog wired to learn-more, decline and accept callbacks; closes asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IConsentFirebaseDialogService
    {
        void ShowDialog(Action learnMoreAction, Action declineAction, Action acceptAction);

        Task CloseDialogAsync();
    }
}
