/*
 * Holds the editable notes text for the current Room. Notes is copied from Room.Notes whenever the
 * Room property changes or LoadItems runs, and edited through the Notes property. SaveAsync writes
 * the text back and persists the whole current project through the project service.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using MvvmCross.Navigation;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    public class NotesViewModel : TabContentBaseViewModel
    {
        /// <summary>
        /// The 1000-character limit is only exposed to the view through NotesMaxLength; nothing in
        /// this class trims or rejects longer text.
        /// </summary>
        public const int ConstantMaximumNotesLength = 1000;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectService _projectService;

        private string _notes;

        public NotesViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProjectStateService projectStateService,
            IProjectService projectService) : base(navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _projectService = projectService;
        }

        public int NotesMaxLength => ConstantMaximumNotesLength;

        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }

        public string Placeholder => Message.Portable.Resources.AppResources.RoomsOverviewNotesPlaceholder;

        public override async Task RaisePropertyChanged(System.ComponentModel.PropertyChangedEventArgs changedArgs)
        {
            await base.RaisePropertyChanged(changedArgs);
            // This runs after the base notification, so Room already holds its new value; a null
            // Room sets Notes to null.
            if (changedArgs.PropertyName == nameof(Room))
            {
                Notes = Room?.Notes;
            }
        }

        public async Task SaveAsync()
        {
            // Saving is skipped when there is no room or the text is unchanged, so leaving the tab
            // without edits does not rewrite the project.
            if (Room != null && Room.Notes != Notes)
            {
                Room.Notes = Notes;
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        public override void LoadItems()
        {
            if (Room != null)
            {
                Notes = Room.Notes;
            }
        }
    }
}
