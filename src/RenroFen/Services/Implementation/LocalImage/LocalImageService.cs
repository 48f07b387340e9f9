/*
 * Resolves and reads text files under the data package folder, each addressed by a folder and a
 * file name; the properties supply the folder names, some of them nested with '/'. LoadFile reads
 * from disk on every call and returns null on any failure. GetFileContentWithCache keeps
 * successful reads in memory and returns an empty string on failure without caching it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataLayer.Portable.Infrastructure;

namespace RenroFen.Services.Implementation.LocalImage
{
    public class LocalImageService : ILocalImageService
    {
        private readonly IDataFolderPath _dataFolderPath;
        /// <summary>
        /// The cache is keyed by "folder/fileName" and has no eviction or invalidation, so a file
        /// changed after its first successful read keeps its old content here.
        /// </summary>
        private readonly Dictionary<string, string> _cache = new Dictionary<string, string>();

        public LocalImageService(IDataFolderPath dataFolderPath)
        {
            _dataFolderPath = dataFolderPath;
        }

        public string ProductPhoto => "Image/Picture";

        public string Vignette => "Vignette";

        public string AppliancePictograph => "AppliancePictograph";

        public string LabelingTemplate => "LabelingTemplate";

        public string Symbol => "Symbol";

        public string ExternalProgram => "ExternalProgram";

        public string MarketingTip => "MarketingTip";

        public string WiringAccessoriesMechanism => "WiringAccessories/Mechanism";

        public string WiringAccessoriesPlate => "WiringAccessories/Plate";

        public string WiringAccessoriesRange => "WiringAccessories/Range";

        public string WiringAccessoriesTexture => "WiringAccessories/Texture";

        public string ImageLocation => "Image/Location";

        public string VisionCabinetType => "Image/VisionCabinetType";

        public string LoadFile(string fileName, string folder)
        {
            try
            {
                return File.ReadAllText(Path.Combine(_dataFolderPath.DataPackageFolderPath, folder, fileName));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string GetFileContentWithCache(string fileName, string folder)
        {
            // For example, folder "Symbol" and file "a.svg" give the key "Symbol/a.svg".
            string key = folder + "/" + fileName;

            if (_cache.ContainsKey(key))
            {
                return _cache[key];
            }

            try
            {
                var result = File.ReadAllText(Path.Combine(_dataFolderPath.DataPackageFolderPath, folder, fileName));

                _cache.Add(key, result);

                return result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public string GetFileName(string filePath, string folder)
        {
            // This only builds the full path and does not check that the file exists.
            return Path.Combine(_dataFolderPath.DataPackageFolderPath, folder, filePath);
        }
    }
}
