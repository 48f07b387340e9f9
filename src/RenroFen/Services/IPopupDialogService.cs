/*
 * Shows popups, each driven by its own view model type: a marketing tip, one-input, two-input,
 * multiple-option and checkbox prompts. Only the marketing tip dialog has a matching asynchronous
 * close; every Show call returns void.
 */
using DataLayer.Portable.Catalog;
using RenroFen.ViewModels.Controls.Popups;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IPopupDialogService
    {
        void ShowMarketingTipDialog(IMarketingTip marketingTip);
        Task CloseMarketingTipDialogAsync();
        void ShowInputPrompt(InputPromptPopupBaseViewModel viewModel);
        void ShowTwoInputsPrompt(TwoInputsPromptPopupBaseViewModel viewModel);
        void ShowMultipleOptionsPrompt(MultipleOptionsPromptPopupBaseViewModel viewModel);
        void ShowCheckBox(CheckBoxPopupBaseViewModel viewModel);
    }
}
