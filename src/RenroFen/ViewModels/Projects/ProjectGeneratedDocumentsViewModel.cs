/*
 * Lists the reports from a report generation response and opens the one the user picks. Prepare
 * turns each generated report into an item view model and stores the project guid, and the command
 * built in SetupCommands handles a selection. An expired item only shows an alert. A board cover
 * opens as a PDF straight from its file name. A CSV item exports the current project's data. Any
 * other item is downloaded using the stored guid and shown only if its MD5 matches. An
 * indeterminate progress dialog covers the work and is hidden in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects
{
    public class ProjectGeneratedDocumentsViewModel : BaseNavigationViewModel<ReportGenerationResultsParameter, EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IPDFService _pdfService;
        private readonly IFileDownloaderService _fileDownloaderService;
        private readonly IReportService _reportService;
        private readonly IMD5Service _md5Service;
        private readonly IProjectExportService _projectExportService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IMarketFeatureService _marketFeatureService;

        private ObservableCollection<ReportGenerationResultItemViewModel> _generatedDocumentsList;
        private ICommand _goToSelectedDocument;
        /// <summary>
        /// Set in Prepare from the response and used later to build the download URL. It is null
        /// when the parameter or response is missing.
        /// </summary>
        private string _projectGuid;

        public ProjectGeneratedDocumentsViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            ICurrentProjectService currentProjectService,
            IProjectStateService projectStateService, 
            IPDFService pdfService,
            IFileDownloaderService fileDownloaderService,
            IReportService reportService,
            IMD5Service md5Service,
            IProjectExportService projectExportService,
            IDataPackageService dataPackageService,
            IMarketFeatureService marketFeatureService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _pdfService = pdfService;
            _fileDownloaderService = fileDownloaderService;
            _reportService = reportService;
            _md5Service = md5Service;
            _projectExportService = projectExportService;
            _dataPackageService = dataPackageService;
            _marketFeatureService = marketFeatureService;
            _projectStateService = projectStateService;
        }

        public ObservableCollection<ReportGenerationResultItemViewModel> GeneratedDocumentsList
        {
            get => _generatedDocumentsList;
            set => SetProperty(ref _generatedDocumentsList, value);
        }

        public ICommand GoToSelectedCommand
        {
            get => _goToSelectedDocument;
            set => SetProperty(ref _goToSelectedDocument, value);
        }

        public override void Prepare(ReportGenerationResultsParameter parameter)
        {
            var list = new List<ReportGenerationResultItemViewModel>();

            // Null-conditional access lets a null parameter or response leave the guid null
            // instead of throwing.
            _projectGuid = parameter?.ReportGenerationResponse?.ProjectGuid;

            // Comparing with true treats both a null list and an empty list as no reports. The
            // empty list is still wrapped below, so the view gets an empty collection rather than
            // null.
            if (parameter?.ReportGenerationResponse?.GeneratedReports?.Any() == true)
            {
                foreach (var reportResult in parameter.ReportGenerationResponse.GeneratedReports)
                {
                    // Each item is built through the IoC container so that its own constructor
                    // dependencies are resolved.
                    var item = Mvx.IoCProvider.IoCConstruct<ReportGenerationResultItemViewModel>();

                    item.ReportFileType = reportResult.ReportFileType;
                    // Only CSV gets a localized label; every other file type shows its enum member
                    // name.
                    item.Description = reportResult.ReportFileType == ReportFileType.Csv
                        ? AppResources.ProjectDocumentsTypeCSV
                        : reportResult.ReportFileType.ToString();
                    item.ValidUntilDate = reportResult.ReportFileHeader.ValidUntilDate;
                    item.FileName = reportResult.ReportFileHeader.FileName;
                    // Unknown entries are dropped so the Contains checks in the selection command
                    // see only recognised document types.
                    item.DocumentTypes = reportResult.DocumentTypes
                            .Where(documentType => documentType != DocumentType.Unknown
                            ).ToList();
                    item.ContentMD5 = reportResult.ReportFileHeader.ContentMD5;

                    list.Add(item);
                }
            }

            // Assigning a new collection through the property raises a change notification, so a
            // bound list refreshes.
            GeneratedDocumentsList = new ObservableCollection<ReportGenerationResultItemViewModel>(list);
        }

        protected override void SetupCommands()
        {
            GoToSelectedCommand = new MvxAsyncCommand<ReportGenerationResultItemViewModel>(DoItemSelectedCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task DoItemSelectedCommandAsync(ReportGenerationResultItemViewModel selectedItem)
        {
            // Compared against local time: a report whose ValidUntilDate has already passed is
            // refused before any dialog or download starts.
            if (selectedItem.ValidUntilDate < DateTime.Now)
            {
                await UserDialogs.AlertAsync(AppResources.ReportGenerationResultsScreenExpiredReport);

                return;
            }

            // Indeterminate, so the dialog shows a spinner rather than a percentage.
            var progressConfig = new ProgressDialogConfig()
                .SetTitle(AppResources.GlobalDownloading)
                .SetIsDeterministic(false);

            var progressDownloading = UserDialogs.Progress(progressConfig);

            // The null-conditional call and the null check in finally both allow Progress to
            // return null.
            progressDownloading?.Show();

            try
            {
                // Checked before the file type, so an item that is a board cover always opens as a
                // PDF whatever its file type. The early return still runs the finally block.
                if (selectedItem.DocumentTypes.Contains(DocumentType.BoardCover))
                {
                    _pdfService.VisualizePDF(selectedItem.FileName, AppResources.DistributionBoardScreenOverviewPdfTitle);

                    return;
                }

                if (selectedItem.ReportFileType == ReportFileType.Csv)
                {
                    var content = new StringBuilder();

                    var hasDistributionBoard = _marketFeatureService.HasDistributionBoard;

                    var project = _projectStateService.Project;

                    // Content stays empty unless the types include the client element list. In
                    // that case nothing is opened and no message is shown.
                    if (selectedItem.DocumentTypes.Contains(DocumentType.ClientElementList))
                    {
                        // Without the distribution board feature, board material, the wiring
                        // appliance list and the detailed-by-room-or-board layout are forced off
                        // and other products forced on. Prices always follow the project setting.
                        content = await _projectExportService.BuildExportedFileContentAsync(
                            _projectStateService.Project,
                            hasDistributionBoard ? project.IsDistributionBoardMaterialPrinted : false,
                            hasDistributionBoard ? project.IsCompleteWiringApplianceListMaterialPrinted : false,
                            hasDistributionBoard ? project.IsOtherProductsPrinted : true,
                            hasDistributionBoard ? project.AreProductsPrintedDetailedByRoomOrByBoard : false,
                            project.AreProductsPrintedWithPrices);
                    }

                    if (content.Length > 0)
                    {
                        // The export file name comes from a localized format string filled with
                        // the project name.
                        var fileName = string.Format(AppResources.ProjectExportFileNameCSV, project.Name);

                        _projectExportService.SaveAndOpenFile(content, fileName);
                        return;
                    }
                }
                else
                {
                    // No handler is attached to this Progress, so download updates are not shown
                    // in the dialog.
                    var progress = new Progress<double>();

                    var downloadURL = _reportService.GetGeneratedReportURL(_projectGuid, selectedItem.FileName);

                    // The URL is built from the guid stored in Prepare and the item's file name.
                    var localPath = await _fileDownloaderService.DownloadFileInLocalStorageAsync(downloadURL, selectedItem.FileName, progress);

                    var md5 = _md5Service.ComputeHashForFile(localPath);

                    // Both hashes are lower-cased so that hex digests differing only in letter
                    // case still match.
                    if (md5.ToLowerInvariant() == selectedItem.ContentMD5.ToLowerInvariant())
                    {
                        _pdfService.VisualizePDF(localPath, AppResources.DocumentGenerationTitle);
                    }
                    else
                    {
                        UserDialogs.Alert(AppResources.ReportGenerationResultsScreenCorruptedReport);
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Alert(AppResources.ProjectPropertiesDocumentOpenError);
                Logger.AddError(ex);
            }
            finally
            {
                // The dialog is hidden and disposed only when it exists and is still showing. This
                // runs after every return path above.
                if (progressDownloading != null && progressDownloading.IsShowing)
                {
                    progressDownloading.Hide();
                    progressDownloading.Dispose();
                }
            }
        }
    }
}
