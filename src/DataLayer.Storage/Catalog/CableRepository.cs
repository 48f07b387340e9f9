/*
 * Holds an in-memory, name-ordered copy of the Cable table and answers every cable lookup from
 * that list, without going back to the database. InitializeAsync must run first; until then the
 * list is empty, so each lookup returns null or an empty sequence. GetCableAsync picks the wire
 * count from the network type and falls back to GetDefaultCableAsync when no cable has the
 * requested cross-section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class CableRepository : ICableRepository, ISqliteRepository
    {
        /// <summary>
        /// The wire counts separate single-phase cables from three-phase cables with neutral, and
        /// the default cross-section is compared exactly against CrossSectionLine.
        /// </summary>
        const int ConstantNumberWireSinglePhase = 3;
        const int ConstantNumberWireThreePhaseWithNeutral = 5;
        const decimal ConstantDefaultCableCrossSection = 16;

        List<Cable> _cables = new List<Cable>();

        public Task<ICable> FindByIdAsync(int id)
        {
            return Task.FromResult<ICable>(_cables.FirstOrDefault(cable => cable.Id == id));
        }

        public Task<IEnumerable<ICable>> GetAllAsync()
        {
            // Returns the cached list itself, not a copy.
            return Task.FromResult<IEnumerable<ICable>>(_cables);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _cables = await connection.Table<Cable>().OrderBy(cable => cable.Name).ToListAsync();
        }

        /// <summary>
        /// Any network type other than SinglePhase takes the five-wire variant.
        /// </summary>
        public Task<ICable> GetDefaultCableAsync(PowerNetworkType powerNetworkType)
        {
            if (powerNetworkType == PowerNetworkType.SinglePhase)
                return Task.FromResult<ICable>(_cables.FirstOrDefault(cable => cable.CrossSectionLine == ConstantDefaultCableCrossSection && cable.NumberWire == ConstantNumberWireSinglePhase));
            else
                return Task.FromResult<ICable>(_cables.FirstOrDefault(cable => cable.CrossSectionLine == ConstantDefaultCableCrossSection && cable.NumberWire == ConstantNumberWireThreePhaseWithNeutral));
        }

        public async Task<ICable> GetCableAsync(PowerNetworkType powerNetworkType, decimal crossSectionLine)
        {
            // Example: SinglePhase with 2.5 asks for a 3-wire cable of 2.5; if none exists, the
            // result is the 3-wire cable of 16, or null if that one is missing too.
            return _cables.FirstOrDefault(cable => cable.CrossSectionLine == crossSectionLine && cable.NumberWire == (powerNetworkType == PowerNetworkType.SinglePhase ? ConstantNumberWireSinglePhase : ConstantNumberWireThreePhaseWithNeutral)) ?? await GetDefaultCableAsync(powerNetworkType);
        }
    }
}
