/*
 * Carries only the IWizardLogic instance used by a wizard.
 */
using RenroFen.Logic;

namespace RenroFen.Parameters
{
    public class WizardParameter
    {
        public IWizardLogic WizardLogic { get; set; }
    }
}
