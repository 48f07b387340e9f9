/*
 * Fills a read-only details screen for one product. Prepare looks the product up by id and copies
 * its reference and search label. It builds the displayed label from a localized header, a line
 * break and the product's own communication box label. It also resolves the photo's file name
 * through the local image service.
 */
using System;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class CommunicationBoxInfoDetailsViewModel : BaseNavigationViewModel
        <CommunicationBoxDetailsParameter, EmptyResult>
    {
        private readonly IProductRepository _productRepository;
        private readonly ILocalImageService _imageService;

        #region Public properties
        private string _reference;
        public string Reference
        {
            get => _reference;
            set => SetProperty(ref _reference, value);
        }

        private string _searchLabel;
        public string SearchLabel
        {
            get => _searchLabel;
            set => SetProperty(ref _searchLabel, value);
        }

        private string _communicationBoxLabel;
        public string CommunicationBoxLabel
        {
            get => _communicationBoxLabel;
            set => SetProperty(ref _communicationBoxLabel, value);
        }

        private string _photoPath;
        public string PhotoPath
        {
            get => _photoPath;
            set => SetProperty(ref _photoPath, value);
        }
        #endregion

        public CommunicationBoxInfoDetailsViewModel(IProductRepository productRepository, ILocalImageService imageService,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) 
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productRepository = productRepository;
            _imageService = imageService;
        }

        public override void Prepare(CommunicationBoxDetailsParameter parameter)
        {
            // If no product has this id, the method returns and all four bound properties keep
            // their previous values, null on first use.
            IProduct communicationBox = _productRepository.FindById(parameter.IdProduct);
            if (communicationBox == null)
            {
                return;
            }
            Reference = communicationBox.Reference;
            SearchLabel = communicationBox.SearchLabel;
            // The header resource and the product label are joined with the platform's newline, so
            // the view shows them on two lines.
            CommunicationBoxLabel = String.Concat(Message.Portable.Resources.AppResources.CommunicationBoxDetailsContent, Environment.NewLine, 
                communicationBox.CommunicationBoxLabel);

            // The photo is resolved against the service's product-photo location rather than used
            // as a raw path.
            PhotoPath = _imageService.GetFileName(communicationBox.Photo, _imageService.ProductPhoto);
        }
    }
}
