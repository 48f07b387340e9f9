/*
 * Wizard progress: new, four steps, then completed; Undefined is default.
 */
namespace RenroFen.ViewModels.Projects.WiringAccessories.Wizard
{
    public enum WizardState
    {
        Undefined,
        New,
        Step1,
        Step2,
        Step3,
        Step4,
        Completed
    }
}
