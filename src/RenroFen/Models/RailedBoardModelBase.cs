/*
 * Wraps a railed board in a view-model that exposes its distribution rails as an observable
 * collection of rail models, built once in the constructor through a factory. Callers can renumber
 * the rails, find a product group by Guid across every rail, or empty the board. Clearing disposes
 * each product group and each rail before emptying the collection. After Dispose, both the board
 * and Rails are null, and only ClearAllRails checks for that.
 */
using System;
using System.Linq;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models.Factory;

namespace RenroFen.Models
{
    public abstract class RailedBoardModelBase : MvxNotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool _isDisposed;

        #region ctor

        protected RailedBoardModelBase(IRailedBoard railedBoard,
                                       IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory)
        {
            RailedBoard = railedBoard;
            Rails = new MvxObservableCollection<DistributionRailModel>();

            // A null board or a null rail list leaves Rails empty instead of failing.
            if (railedBoard?.DistributionRails != null)
            {
                foreach (IDistributionRail distRail in railedBoard.DistributionRails)
                {
                    Rails.Add(distributionRailModelFactory.CreateInstance(distRail));
                }
            }
        }
        #endregion

        #region public properties

        public MvxObservableCollection<DistributionRailModel> Rails { get; private set; }

        #endregion

        #region protected properties

        protected IRailedBoard RailedBoard { get; private set; }

        #endregion

        #region public methods

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Does nothing here; derived boards override it to insert rails.
        /// </summary>
        public virtual void AddRail(DistributionRailModel distributionRail, int insertionIndex = -1, bool isEnclosureUpdateNeeded = true)
        {

        }

        public void ReorderRails()
        {
            // Orders are 1-based and follow collection position, so three rails get 1, 2 and 3.
            int order = 1;
            foreach (DistributionRailModel distributionRailModel in Rails)
            {
                distributionRailModel.Order = order;
                order++;
            }

            // Notifies listeners of Rails once, after every order is set.
            RaisePropertyChanged(() => Rails);
        }

        public RailProductGroupModel FindRailProductGroupByGuid(Guid guid)
        {
            foreach (DistributionRailModel distributionRailModel in Rails)
            {
                foreach (RailProductGroupModel railProductGroupModel in distributionRailModel.RailProductsGroups)
                {
                    // Returns the first match in rail order, then group order; null when no rail
                    // holds that Guid.
                    if (railProductGroupModel.RailProductGroup.Guid == guid)
                    {
                        return railProductGroupModel;
                    }
                }
            }
            return null;
        }

        public virtual void ClearAllRails()
        {
            if (Rails == null)
            {
                return;
            }

            foreach (DistributionRailModel distributionRail in Rails)
            {
                // Copied before removal so the groups can still be disposed after the rail's
                // collection is emptied.
                RailProductGroupModel[] railProductGroups = distributionRail.RailProductsGroups.ToArray<RailProductGroupModel>();

                distributionRail.RailProductsGroups.RemoveAllRailProducts();

                foreach (RailProductGroupModel railProductGroup in railProductGroups)
                {
                    railProductGroup.Dispose();
                }

                distributionRail.Dispose();
            }

            // Runs only after every rail is disposed; the collection itself stays usable.
            Rails.Clear();
        }
        #endregion

        #region protected methods

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Disposes the rails only, not their product groups, unlike ClearAllRails.
                    foreach (DistributionRailModel distributionRail in Rails)
                    {
                        distributionRail.Dispose();
                    }
                }

                // Runs even when disposing is false, so the references are dropped either way.
                RailedBoard = null;
                Rails = null;
                _isDisposed = true;
            }
        }
        #endregion
    }
}
