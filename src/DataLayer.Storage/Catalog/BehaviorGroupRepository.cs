/*
 * Loads behavior groups and their join rows, then attaches Behavior objects to each group by
 * looking them up in the behavior repository, which must be initialized first. All later lookups
 * use the in-memory list.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace DataLayer.Storage.Catalog
{
    public class BehaviorGroupRepository : ISqliteRepository<IBehaviorGroup>, IBehaviorGroupRepository
    {
        private readonly IBehaviorRepository _behaviorRepository;
        private List<BehaviorGroup> _behaviorGroupList = new List<BehaviorGroup>();

        public BehaviorGroupRepository(IBehaviorRepository behaviorRepository)
        {
            _behaviorRepository = behaviorRepository;
        }

        public Task<IBehaviorGroup> FindByIdAsync(int id) => Task.FromResult<IBehaviorGroup>(_behaviorGroupList.FirstOrDefault(group => group.Id == id));

        public Task<IEnumerable<IBehaviorGroup>> GetAllAsync() => Task.FromResult<IEnumerable<IBehaviorGroup>>(_behaviorGroupList);


        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _behaviorGroupList = await connection.Table<BehaviorGroup>().ToListAsync();
            List<BehaviorGroupBehavior> joinList = await connection.Table<BehaviorGroupBehavior>().ToListAsync();
            foreach (BehaviorGroup group in _behaviorGroupList)
            {
                IEnumerable<BehaviorGroupBehavior> groupBehaviors = joinList.Where(joinGroup => joinGroup.IdBehaviorGroup == group.Id);

                foreach (BehaviorGroupBehavior groupBehavior in groupBehaviors)
                {
                    // The collection is created on the first matching join row, so a group with no
                    // join rows keeps Behaviors as null rather than an empty collection.
                    if (group.Behaviors == null)
                        group.Behaviors = new System.Collections.ObjectModel.ObservableCollection<IBehavior>();

                    // Behaviors are added in join-table order. An Id the behavior repository lacks
                    // adds null, because its FindByIdAsync uses FirstOrDefault.
                    group.Behaviors.Add( await _behaviorRepository.FindByIdAsync(groupBehavior.IdBehavior));
                }

            }
        }
    }
}
