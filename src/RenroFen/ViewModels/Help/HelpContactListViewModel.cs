/*
 * Builds the Contact Us list for the help tab from the support nodes passed in on navigation.
 * Prepare keeps the nodes, and Initialize sets the title and then runs LoadContactsAsync. That
 * method walks each node, asks the node repository for child nodes and, for nodes without
 * children, asks the contact repository for contact ids. The result is a flat mixed list of
 * section headers and contact items in SupportItems. GoToContactDetailCommand opens the detail
 * page with the chosen contact's id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Help
{
    [TabType(TabType = TabType.Help)]
    public class HelpContactListViewModel : BaseNavigationViewModel<HelpSupportListParameter, EmptyResult>
    {
        private readonly ISupportContactRepository _supportContactRepository;
        private readonly ISupportNodeRepository _supportNodeRepository;
        private string _title;
        private ICommand _goToContactDetail;
        /// <summary>
        /// Stays null when the parameter carries no nodes or an empty sequence; LoadContactsAsync
        /// then returns without building a list.
        /// </summary>
        private IEnumerable<SupportNodeItemViewModel> _supportNodes;
        /// <summary>
        /// Typed to the common base so that section headers and contact items can sit in one list
        /// in display order.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _supportItems;

        public HelpContactListViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs,
            IAnalyticsService analyticsService, ISupportContactRepository supportContactRepository, ISupportNodeRepository supportNodeRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _supportContactRepository = supportContactRepository;
            _supportNodeRepository = supportNodeRepository;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ICommand GoToContactDetailCommand
        {
            get => _goToContactDetail;
            set => SetProperty(ref _goToContactDetail, value);
        }

        public ObservableCollection<MvxNotifyPropertyChanged> SupportItems
        {
            get => _supportItems;
            set => SetProperty(ref _supportItems, value);
        }

        public override void Prepare(HelpSupportListParameter helpContactListParameter)
        {
            if (helpContactListParameter.Nodes != null && helpContactListParameter.Nodes.Any())
            {
                _supportNodes = helpContactListParameter.Nodes;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            Title = AppResources.HelpContactUsTitle;
            await LoadContactsAsync();
        }

        protected override void SetupCommands()
        {
            // The command receives the tapped item as its parameter; CanExecute comes from the
            // base class.
            GoToContactDetailCommand = new MvxAsyncCommand<SupportContactItemViewModel>(OnGoToContactDetailCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task LoadContactsAsync()
        {
            var contactsList = new List<MvxNotifyPropertyChanged>();

            // With no nodes the method returns before assigning SupportItems, so the property
            // keeps its previous value, which is null on first load.
            if (_supportNodes == null || !_supportNodes.Any()) return;
   
            foreach (var node in _supportNodes)
            {
                var subIds = await _supportNodeRepository.GetSubSupportNodeIdsByParentIdAsync(node.Id);

                // Only nodes without child nodes add entries; a node that has children contributes
                // nothing to the list.
                if (!subIds.Any())
                {
                    var ids = await _supportContactRepository.GetContactsIdsBySupportNodeAsync(node.Id);

                    if (!ids.Any()) continue;

                    // A single contact becomes one item named after the node with no section
                    // header, e.g. ids {7} gives one item with Id 7 and the node's name.
                    if (ids.Count() == 1)
                    {
                        contactsList.Add(new SupportContactItemViewModel { Id = ids.FirstOrDefault(), Name = node.Name });
                    }
                    else
                    {
                        var contactList = await _supportContactRepository.FindContactsByIdsAsync(ids);

                        // Several contacts get a header carrying the node name, followed by one
                        // item per contact labelled with the contact's own Label, e.g. ids {3, 5}
                        // gives header, item 3, item 5.
                        contactsList.Add(new SupportContactSectionViewModel { Name = node.Name });

                        foreach (var result in contactList)
                        {
                            contactsList.Add(new SupportContactItemViewModel { Id = result.Id, Name = result.Label });

                        }
                    }

                }
            }
            
            // Assigned once at the end as a new collection, so the view sees a single property
            // change rather than one change per added item.
            SupportItems = new ObservableCollection<MvxNotifyPropertyChanged>(contactsList);
        }

        private async Task OnGoToContactDetailCommandAsync(SupportContactItemViewModel supportContactItem)
        {
            await NavigationService.Navigate<HelpContactDetailViewModel, HelpContactDetailParameter, EmptyResult>(
                new HelpContactDetailParameter() { Id = supportContactItem.Id });
        }
    }
}
