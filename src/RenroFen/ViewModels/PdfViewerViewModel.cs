/*
 * Shows a PDF read from disk and lets the user share it. Prepare only stores the title and the
 * file path. ViewAppearing loads the file bytes into a document source and turns sharing on when
 * the read succeeds, and closing clears that source. Sharing works from the stored path itself.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Essentials;
using Xamarin.Forms;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using Message.Portable.Resources;

namespace RenroFen.ViewModels
{
    public class PdfViewerViewModel : BaseNavigationViewModel<PdfViewerParameter, EmptyResult>
    {
        private ICommand _shareCommand;

        private string _title;
        private string _titleParameter;
        private string _pdfFilePathParameter;
        private ByteArrayDocumentSource _pdfFilePath;
        private bool _isShareEnabled;

        public PdfViewerViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ByteArrayDocumentSource PdfFilePath
        {
            get => _pdfFilePath;
            set => SetProperty(ref _pdfFilePath, value);
        }

        public bool IsShareEnabled
        {
            get => _isShareEnabled;
            set => SetProperty(ref _isShareEnabled, value);
        }

        public ICommand ShareCommand
        {
            get => _shareCommand;
            set => SetProperty(ref _shareCommand, value);
        }

        public override void Prepare(PdfViewerParameter pdfViewerParameter)
        {
            _titleParameter = pdfViewerParameter.Title;
            _pdfFilePathParameter = pdfViewerParameter.FilePath;
        }

        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            // A null or empty title falls back to a generic document title resource.
            Title = string.IsNullOrEmpty(_titleParameter) ? AppResources.DocumentGenerationTitle : _titleParameter;

            // When the file is missing nothing is loaded: PdfFilePath and IsShareEnabled keep
            // their previous values, which are null and false on the first appearance.
            if (File.Exists(_pdfFilePathParameter))
            {
                try
                {
                    var bytes = File.ReadAllBytes(_pdfFilePathParameter);

                    PdfFilePath = new ByteArrayDocumentSource(bytes, true);
                    IsShareEnabled = true;

                }
                catch (Exception)
                {
                    // Any read failure leaves no document shown and sharing off, and the exception
                    // does not propagate.
                    IsShareEnabled = false;
                    PdfFilePath = null;
                }
            }

            base.ViewAppearing();
        }

        protected override Task OnCloseCommandAsync()
        {
            // Releases the loaded bytes before the base close runs.
            PdfFilePath = null;
            return base.OnCloseCommandAsync();
        }

        protected override void SetupCommands()
        {
            ShareCommand = new MvxAsyncCommand(ShareAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task ShareAsync()
        {
            // Sharing depends only on the path being non-empty, not on IsShareEnabled or on
            // whether the file was loaded.
            if (!string.IsNullOrEmpty(_pdfFilePathParameter))
            {
                // On iOS tablets the share sheet is anchored to a zero-size rectangle at (0, 20);
                // on other devices Rectangle.Empty is passed.
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = Path.GetFileName(_pdfFilePathParameter),
                    File = new ShareFile(_pdfFilePathParameter),
                    PresentationSourceBounds = Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet ? new System.Drawing.Rectangle(0, 20, 0, 0) : System.Drawing.Rectangle.Empty
                });
            }
        }
    }
}
