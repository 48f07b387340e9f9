using System;
using System.IO;
using MvvmCross.ViewModels;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.Host;
using Xunit;

namespace RenroFen.Tests.Forms
{
    [Collection("Mvx")]
    public class RailedBoardPageTests
    {
        public class Board
        {
            public MvxInteraction<int> ScrollToCurrentRailInteraction { get; set; } = new MvxInteraction<int>();
        }

        [Fact]
        public void TheBoardPageTakesItsViewModelsScrollRequestsAndLeavesThemInPlace()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));
                var board = new Board();
                var interaction = board.ScrollToCurrentRailInteraction;

                var page = new DistributionBoardMainPage { BindingContext = board };

                Assert.Same(interaction, board.ScrollToCurrentRailInteraction);
                Assert.Same(interaction, page.Interaction);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
