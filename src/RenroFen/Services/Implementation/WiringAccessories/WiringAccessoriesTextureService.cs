/*
 * Builds the grouped, ordered lists of plate or rocker finishes (textures) that a wiring accessory
 * range offers, optionally narrowed by plate-function or mechanism-function filters. Each public
 * method first gathers a set of textures from the range-product repositories. It then hands that
 * set, together with a TextureGroupType, to GetTextureGroupItemsAsync. That method joins the
 * textures to their TextureGroupTexture links of the same type and makes one
 * TextureGroupItemViewModel per texture group. Each group's materials get image and preview paths
 * from SetTextureFilePath, using the local image service and the file system. Groups and materials
 * are both sorted by their Order values.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using MvvmCross;
using RenroFen.Models;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.WiringAccessories
{
    public class WiringAccessoriesTextureService : IWiringAccessoriesTextureService
    {
        /// <summary>
        /// Suffix for the optional preview image: the photo's base name plus this suffix, in the
        /// same folder as the photo.
        /// </summary>
        private const string ConstantPreviewIconPicture = "_icon.jpg";

        #region Private variables

        private readonly IPlateRangeProductRepository _plateRangeProductRepository;
        private readonly IMechanismRangeProductRepository _mechanismRangeProductRepository;
        private readonly ITextureGroupRepository _textureGroupRepository;
        private readonly ITextureGroupTextureRepository _textureGroupTextureRepository;
        private readonly IPlateFunctionRepository _plateFunctionRepository;
        private ILocalImageService _localImageService;

        #endregion

        public WiringAccessoriesTextureService(
            IPlateRangeProductRepository plateRangeProductRepository,
            IMechanismRangeProductRepository mechanismRangeProductRepository,
            ITextureGroupRepository textureGroupRepository,
            ITextureGroupTextureRepository textureGroupTextureRepository,
            IPlateFunctionRepository plateFunctionRepository,
            ILocalImageService localImageService)
        {
            _plateRangeProductRepository = plateRangeProductRepository;
            _mechanismRangeProductRepository = mechanismRangeProductRepository;
            _textureGroupRepository = textureGroupRepository;
            _textureGroupTextureRepository = textureGroupTextureRepository;
            _plateFunctionRepository = plateFunctionRepository;
            _localImageService = localImageService;
        }

        /// <summary>
        /// Unfiltered plate list: every plate texture the repository links to the range.
        /// </summary>
        public async Task<IEnumerable<TextureGroupItemViewModel>> GetAllPlateGroupItemsByRangeAsync(int idWiringAccessoryRange)
        {
            var plateTextures = await _plateRangeProductRepository.GetPlateTexturesByIdWiringAccessoryRangeAsync(idWiringAccessoryRange).ConfigureAwait(false);
            return await GetTextureGroupItemsAsync(plateTextures, TextureGroupType.Plate).ConfigureAwait(false);
        }

        public async Task<IEnumerable<TextureGroupItemViewModel>> GetAllRockerGroupItemsByRangeAsync(int idWiringAccessoryRange)
        {
            var rockerTextures = await _mechanismRangeProductRepository.GetRockerTexturesByIdWiringAccessoryRange(idWiringAccessoryRange).ConfigureAwait(false);
            return await GetTextureGroupItemsAsync(rockerTextures, TextureGroupType.Rocker).ConfigureAwait(false);
        }

        /// <summary>
        /// A plate texture qualifies when some plate range product of this range carries it and
        /// that product's plate range uses one of the plate functions returned for the given
        /// capacity, center distance, orientation and layout.
        /// </summary>
        public async Task<IEnumerable<TextureGroupItemViewModel>> GetPlateGroupItemsByFiltersAsync(
            int idWiringAccessoryRange,
            int capacity,
            double? centerDistance,
            PlateOrientationType plateOrientation,
            PlateLayoutType plateLayout)
        {
            await _plateRangeProductRepository.GetPlateTexturesByIdWiringAccessoryRangeAsync(idWiringAccessoryRange).ConfigureAwait(false);
            var filteredPlateFunctions = await _plateFunctionRepository.GetPlateFunctionsByFiltersAsync(capacity, centerDistance, plateOrientation, plateLayout).ConfigureAwait(false);

            // Loads all plate range products and filters them in memory. Products without a plate
            // range, accessories range or texture are excluded by the null checks. The textures of
            // the remaining products pass through Distinct before grouping.
            var plateTextures = (await _plateRangeProductRepository.GetAllAsync().ConfigureAwait(false))
                .Where(prp => prp.PlateRange?.WiringAccessoriesRange?.Id == idWiringAccessoryRange &&
                              prp.Texture != null &&
                              filteredPlateFunctions.Any(pf => pf.Id == prp.PlateRange.IdPlateFunction))
                .Select(plateRangeProduct => plateRangeProduct.Texture)
                .Distinct();

            return await GetTextureGroupItemsAsync(plateTextures, TextureGroupType.Plate).ConfigureAwait(false);
        }

        /// <summary>
        /// Keeps a rocker texture only if, for every requested mechanism function, the range has a
        /// mechanism range product with both that function and that texture. An empty id list keeps
        /// all rocker textures of the range.
        /// </summary>
        public async Task<IEnumerable<TextureGroupItemViewModel>> GetRockerGroupItemsByFiltersAsync(
            int idWiringAccessoryRange,
            IEnumerable<int> mechanismFunctionIds)
        {
            var rockerTextures = await _mechanismRangeProductRepository.GetRockerTexturesByIdWiringAccessoryRange(idWiringAccessoryRange).ConfigureAwait(false);
            // All mechanism range products, searched again for each texture and function pair
            // below.
            var mechanismRangeProducts = _mechanismRangeProductRepository.GetAll();

            var rockerTexturesToKeep = new List<ITexture>();

            //For each Texture we check if there exists in the MechanismRangeProducts a record that (a) matches Texture and (b) has the mechanism function given as a filter
            //If all MechanismRangeProducts we found in (a) don't match (b), then we don't need to keep the texture
            foreach (var rockerTexture in rockerTextures)
            {
                var keepTexture = true;
                foreach (var mechanismFunctionId in mechanismFunctionIds)
                {
                    // Example: with ids {3, 5}, texture 10 appears only in products with function
                    // 3, so the check for 5 fails and texture 10 is dropped.
                    if (!mechanismRangeProducts.Any(e => e.MechanismRange.IdWiringAccessoriesRange == idWiringAccessoryRange && 
                                                      e.Texture != null &&
                                                      e.MechanismRange.IdMechanismFunction == mechanismFunctionId &&
                                                      e.Texture.Id == rockerTexture.Id))
                    {
                        keepTexture = false;
                        break;
                    }
                }
                if (keepTexture)
                {
                    rockerTexturesToKeep.Add(rockerTexture);
                }
            }

            return await GetTextureGroupItemsAsync(rockerTexturesToKeep, TextureGroupType.Rocker).ConfigureAwait(false);
        }

        #region Private methods

        /// <summary>
        /// Textures without a TextureGroupTexture link of the given type are left out, and a
        /// texture linked to several groups appears in each of them. The returned items are sorted
        /// by group Order.
        /// </summary>
        private async Task<IEnumerable<TextureGroupItemViewModel>> GetTextureGroupItemsAsync(IEnumerable<ITexture> textures, TextureGroupType textureGroupType)
        {
            var textureGroupItems = new List<TextureGroupItemViewModel>();
            // Example: textures {1, 2} with links (group 7, texture 1, order 2), (group 7, texture
            // 2, order 1) and (group 9, texture 3) give one item for group 7, listing materials 2
            // then 1. Group 9 has no matching texture and is not created.
            var textureGroupTextures = await _textureGroupTextureRepository.GetByTextureGroupTypeAsync(textureGroupType)
                                                                           .ConfigureAwait(false);

            // Build a dictionary containing a key (the TextureGroup's Id), and a value (the list of TextureGroupTextures per Texture)
            Dictionary<int, IEnumerable<ITextureGroupTexture>> groupedTextureGroupTextures =
                textureGroupTextures.Where(textureGroupTexture => textures.Any(texture => texture.Id == textureGroupTexture.Texture.Id))
                                    .GroupBy(textureGroupTexture => textureGroupTexture.IdTextureGroup)
                                    .ToDictionary(item => item.Key, item => item.Select(value => value));

            foreach (KeyValuePair<int, IEnumerable<ITextureGroupTexture>> pair in groupedTextureGroupTextures)
            {
                // Every GroupBy group has at least one entry, so a link is always found here. The
                // group's label and order are taken from that first link's TextureGroup.
                var textureGroup = pair.Value.FirstOrDefault().TextureGroup;
                // The view model is created through the MvvmCross IoC container so its constructor
                // dependencies are resolved.
                var textureGroupItem = Mvx.IoCProvider.IoCConstruct<TextureGroupItemViewModel>();
                textureGroupItem.Order = textureGroup.Order;
                textureGroupItem.GroupLabel = textureGroup.Label;

                var materials = new List<WiringAccessoriesMaterialModel>();

                foreach (var groupTexture in pair.Value)
                {
                    var texture = groupTexture.Texture;
                    // Order is the texture's position within this group, taken from the link, not
                    // from the texture itself.
                    var wiringAccessoriesTextureModel = new WiringAccessoriesMaterialModel
                    {
                        Id = texture.Id,
                        Name = texture.Label,
                        Order = groupTexture.Order,
                        IsObsolete = texture.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                    };

                    SetTextureFilePath(texture, wiringAccessoriesTextureModel, textureGroupType);

                    materials.Add(wiringAccessoriesTextureModel);
                }
                textureGroupItem.AvailableMaterials = new ObservableCollection<WiringAccessoriesMaterialModel>(materials.OrderBy(item => item.Order));

                textureGroupItems.Add(textureGroupItem);
            }

            return textureGroupItems.OrderBy(item => item.Order);
        }

        /// <summary>
        /// Chooses the rocker or plate photo file name by group type. For any other type, or a null
        /// name, the model keeps no paths.
        /// </summary>
        private void SetTextureFilePath(ITexture texture, WiringAccessoriesMaterialModel wiringAccessoriesMaterialModel, TextureGroupType textureGroupType)
        {
            string pictureFileName = null;
            switch (textureGroupType)
            {
                case TextureGroupType.Rocker:
                    pictureFileName = texture.RockerPhotoFileName;
                    break;
                case TextureGroupType.Plate:
                    pictureFileName = texture.PlatePhotoFileName;
                    break;
            }

            if (pictureFileName != null)
            {
                // A null result from the image service leaves both FilePath and PreviewFilePath
                // unset.
                var filePath = _localImageService.GetFileName(pictureFileName, _localImageService.WiringAccessoriesTexture);
                if (filePath != null)
                {
                    wiringAccessoriesMaterialModel.FilePath = filePath;
                    // Example: picture "oak.png" resolved to "/img/tex/oak.png" gives
                    // "/img/tex/oak_icon.jpg". The folder comes from the resolved path, but the
                    // name comes from the original file name.
                    var previewFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(pictureFileName) + WiringAccessoriesTextureService.ConstantPreviewIconPicture);
                    // PreviewFilePath is set only when that file exists on disk.
                    if (File.Exists(previewFilePath))
                    {
                        wiringAccessoriesMaterialModel.PreviewFilePath = previewFilePath;
                    }
                }
            }

        }

        #endregion
    }
}
