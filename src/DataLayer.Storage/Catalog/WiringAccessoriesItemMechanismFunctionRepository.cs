/*
 * Loads item-to-mechanism-function links through the SyncReadOnlyRepository base, then resolves
 * each link's item and mechanism function from their repositories, so those repositories must be
 * initialized first. Queries filter the cached Values. Two of them also limit results to the
 * mechanism functions that the mechanism range repository lists for a given range id. The
 * list-returning queries call ToList, so callers get a snapshot rather than a lazy query.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class WiringAccessoriesItemMechanismFunctionRepository : SyncReadOnlyRepository<WiringAccessoriesItemMechanismFunction, IWiringAccessoriesItemMechanismFunction>, IWiringAccessoriesItemMechanismFunctionRepository
    {
        #region Fields
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        private readonly IMechanismRangeRepository _mechanismRangeRepository;
        #endregion

        #region Constructor
        public WiringAccessoriesItemMechanismFunctionRepository(IWiringAccessoriesItemRepository wiringAccessoriesItemRepository, IMechanismFunctionRepository mechanismFunctionRepository, IMechanismRangeRepository mechanismRangeRepository)
        {
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _mechanismRangeRepository = mechanismRangeRepository;
        }
        #endregion

        #region Methods
        #region SyncReadOnlyRepository<WiringAccessoriesItemMechanismFunction, IWiringAccessoriesItemMechanismFunction>

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // The base load must come first so that Values holds the rows before their references
            // are resolved.
            await base.InitializeAsync(connection);

            // Sets the references on the cached objects themselves, and the queries below read
            // them.
            foreach(IWiringAccessoriesItemMechanismFunction mechanism in Values)
            {
                mechanism.WiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(mechanism.IdWiringAccessoriesItem);
                mechanism.MechanismFunction = _mechanismFunctionRepository.FindById(mechanism.IdMechanismFunction);
            }
        }

        #endregion
        #region IWiringAccessoriesItemMechanismFunctionRepository
        public IEnumerable<IWiringAccessoriesItemMechanismFunction> GetWiringAccessoriesMechanismFunctionsForWiringAccessoriesAndRelationType(int idWiringAccessoriesItem, int idWiringAccessoriesRange, MechanismItemRelationType mechanismItemRelationType)
        {
            // Ids are gathered once into a list, so each row's check is a lookup whose cost grows
            // with the range's function count.
            List<int> availableMechanismFunctionIds = _mechanismRangeRepository.GetMechanismFunctionsForRange(idWiringAccessoriesRange)
                .Select(mechanismFunction => mechanismFunction.Id)
                .ToList();

            // Keeps rows for this item with exactly this relation type whose function belongs to
            // the range. For example, range functions {3, 7} keep a row with IdMechanismFunction 7
            // and drop one with 5.
            return Values.Where(wiringAccessoriesItemMechanismFunction =>
                wiringAccessoriesItemMechanismFunction.IdWiringAccessoriesItem == idWiringAccessoriesItem
                && wiringAccessoriesItemMechanismFunction.MechanismItemRelationType == mechanismItemRelationType
                && availableMechanismFunctionIds.Contains(wiringAccessoriesItemMechanismFunction.IdMechanismFunction))
                .ToList();
        }
        public IEnumerable<IWiringAccessoriesItemMechanismFunction> GetWiringAccessoriesMechanismFunctionsForWiringAccessories(int idWiringAccessoriesItem, int idWiringAccessoriesRange)
        {
            List<int> availableMechanismFunctionIds = _mechanismRangeRepository.GetMechanismFunctionsForRange(idWiringAccessoriesRange)
                .Select(mechanismFunction => mechanismFunction.Id)
                .ToList();

            // Unlike the relation-type query, this ignores the relation type and keeps only
            // IsDefault rows.
            return Values.Where(
                wiringAccessoriesItemMechanismFunction => wiringAccessoriesItemMechanismFunction.IsDefault
                && wiringAccessoriesItemMechanismFunction.IdWiringAccessoriesItem == idWiringAccessoriesItem
                && availableMechanismFunctionIds.Contains(wiringAccessoriesItemMechanismFunction.IdMechanismFunction))
                .ToList();
        }
        public IWiringAccessoriesItemMechanismFunction GetWiringAccessoriesAutonomousDefaultMechanism(int idWiringAccessoriesItem)
        {
            // Returns the first match in Values, or null when there is none. No range filter
            // applies here.
            return Values.FirstOrDefault(
                wiringAccessoriesItemMechanismFunction => wiringAccessoriesItemMechanismFunction.IdWiringAccessoriesItem == idWiringAccessoriesItem
                && wiringAccessoriesItemMechanismFunction.IsDefault
                && wiringAccessoriesItemMechanismFunction.MechanismFunction.MechanismFunctionType == MechanismFunctionType.Autonomous);
        }
        public IEnumerable<IWiringAccessoriesItemMechanismFunction> GetWiringAccessoriesAutonomousMechanisms(int idWiringAccessoriesItem)
        {
            // Includes both default and non-default autonomous rows for the item.
            return Values.Where(
                wiringAccessoriesItemMechanismFunction => wiringAccessoriesItemMechanismFunction.IdWiringAccessoriesItem == idWiringAccessoriesItem
                && wiringAccessoriesItemMechanismFunction.MechanismFunction.MechanismFunctionType == MechanismFunctionType.Autonomous)
                .ToList();
        }
        public bool HasAnyMechanismFunction(int idWiringAccessoriesItem)
        {
            // Checks only the item id, ignoring range, relation type and the default flag.
            return Values.Any(wiringAccessoriesItemMechanismFunction => wiringAccessoriesItemMechanismFunction.IdWiringAccessoriesItem == idWiringAccessoriesItem);
        }

        protected override AsyncTableQuery<WiringAccessoriesItemMechanismFunction> GetOrderedQuery(AsyncTableQuery<WiringAccessoriesItemMechanismFunction> query)
        {
            // Orders the table query by Id, so rows loaded through it come back in primary-key
            // order.
            return query.OrderBy(item => item.Id);
        }

        #endregion
        #endregion
    }
}
