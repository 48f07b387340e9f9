/*
 * Checks that two pages take the scroll interaction objects of their binding context exactly as
 * they are, using plain contexts that hold only that property. The app is started first in a
 * temporary folder; afterwards HOME is restored and the folder removed.
 */
using System;
using System.IO;
using MvvmCross.ViewModels;
using RenroFen.Forms.Pages;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.Host;
using Xunit;

namespace RenroFen.Tests.Forms
{
    [Collection("Mvx")]
    public class RailedBoardPageTests
    {
        /// <summary>
        /// Binding context for the board page, holding only the interaction the page reads.
        /// </summary>
        public class Board
        {
            public MvxInteraction<int> ScrollToCurrentRailInteraction { get; set; } = new MvxInteraction<int>();
        }

        public class Account
        {
            public MvxInteraction ResetScrollInteraction { get; set; } = new MvxInteraction();
        }

        [Fact]
        public void TheBoardAndAccountPagesTakeTheirViewModelsScrollRequestsAndLeaveThemInPlace()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));
                var board = new Board();
                var interaction = board.ScrollToCurrentRailInteraction;

                // Setting the binding context hands the context's interaction to the page.
                var page = new DistributionBoardMainPage { BindingContext = board };

                // The context still holds the same instance, so the page did not replace it, and
                // the page holds that same instance too.
                Assert.Same(interaction, board.ScrollToCurrentRailInteraction);
                Assert.Same(interaction, page.Interaction);

                var account = new Account();
                var reset = account.ResetScrollInteraction;
                // The account page takes its reset interaction from the context in the same way.
                var accountPage = new TabletMyAccountPage { BindingContext = account };
                Assert.Same(reset, account.ResetScrollInteraction);
                Assert.Same(reset, accountPage.ResetScrollInteraction);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
