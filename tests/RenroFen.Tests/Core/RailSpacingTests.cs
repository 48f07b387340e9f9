/*
 * Checks whether a wider product can replace the current one on a rail, and where the rail's free
 * space is found. Groups with product Id 0 and half a module stand for empty slots. Each rail is
 * the current one-module group, one empty half, another one-module product, and then a given
 * number of trailing empty halves.
 */
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using RenroFen.Algorithms;
using Xunit;

namespace RenroFen.Tests.Core
{
    public class RailSpacingTests
    {
        /// <summary>
        /// Each group holds exactly one rail product, whose product has the given Id and module
        /// width.
        /// </summary>
        private static IRailProductGroup Group(int id, decimal modules) => new RailProductGroup
        {
            RailProducts = new List<IRailProduct> { new RailProduct { Product = new Product { Id = id, NumberModule = modules } } },
        };

        /// <summary>
        /// With two trailing halves (1 free module), width 1 and width 2 fit (1 current + 1
        /// trailing), but 2.5 does not, because the empty half before product 2 is not counted.
        /// With no trailing halves, 1.5 does not fit.
        /// </summary>
        [Theory]
        [InlineData(1, 2, true)]
        [InlineData(2, 2, true)]
        [InlineData(2.5, 2, false)]
        [InlineData(1.5, 0, false)]
        public void AWiderReplacementFitsOnlyIntoTheTrailingEmptyHalfModules(decimal newWidth, int trailingEmpties, bool fits)
        {
            var current = Group(1, 1);
            var rail = new List<IRailProductGroup> { current, Group(0, 0.5m), Group(2, 1) };
            for (var i = 0; i < trailingEmpties; i++)
            {
                rail.Add(Group(0, 0.5m));
            }

            var algorithm = new RailProductSpacingAlgorithm();
            Assert.Equal(fits, algorithm.CheckSpaceForReplacement(newWidth, current, rail));
            // With trailing halves the free space starts at index 3, the first of them; with none,
            // the expected index is rail.Count - 1 = 2, which is product 2.
            Assert.Equal(trailingEmpties == 0 ? rail.Count - 1 : 3, algorithm.FindIndexOfAvailableSpaceFor(current, rail));
        }
    }
}
