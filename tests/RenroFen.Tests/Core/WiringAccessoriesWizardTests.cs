/*
 * Starts the whole app host on a random temporary data folder, opens a new project, and drives the
 * wiring accessories wizard through its first step. The original HOME value is restored and the
 * data folder is deleted in the finally block, so later tests in the Mvx collection start from the
 * same environment.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Host;
using RenroFen.Logic;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Xunit;

namespace RenroFen.Tests.Core
{
    [Collection("Mvx")]
    public class WiringAccessoriesWizardTests
    {
        [Fact]
        public async Task TheWizardMovesOnFromItsFirstStepOnceASiteIsChosen()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // Run has to return 0 before any service can be resolved from Mvx.IoCProvider; its
                // output goes to an in-memory writer.
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));
                await Mvx.IoCProvider.Resolve<IProjectOpenService>().OpenNewProjectAsync("House");
                // The wizard is built by the container with its dependencies only after a project
                // is open.
                var wizard = Mvx.IoCProvider.IoCConstruct<WiringAccessoriesWizardLogic>();
                await wizard.InitializeAsync();
                // CanGoNext is already true after initialization, before anything has been
                // selected.
                Assert.True(wizard.CanGoNext);

                // The first construction site type and the first construction site state are
                // chosen, in that order.
                wizard.SelectionChanged(wizard.Items.OfType<ConstructionSiteTypeItemViewModel>().First());
                wizard.SelectionChanged(wizard.Items.OfType<ConstructionSiteStateItemViewModel>().First());

                // GoNextAsync reports success, and the wizard's title changes to the step 2
                // resource string.
                Assert.True(await wizard.GoNextAsync());
                Assert.Equal(AppResources.WizardTitleStep2, wizard.Title);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
