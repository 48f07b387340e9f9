/*
 * Holds mechanism range product rows in memory and, once they are loaded, links each row to its
 * product, mechanism range and optional texture through the injected repositories. The queries
 * filter these linked rows, so the dependency repositories must be initialized before this one. An
 * uninitialized MechanismRangeRepository, for example, still has an empty list, so every mechanism
 * range link would come back null.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class MechanismRangeProductRepository : SyncReadOnlyRepository<MechanismRangeProduct, IMechanismRangeProduct>, IMechanismRangeProductRepository
    {

        private readonly IProductRepository _productRepository;
        private readonly IMechanismRangeRepository _mechanismRangeRepository;
        private readonly ITextureRepository _textureRepository;

        public MechanismRangeProductRepository(IMechanismRangeRepository mechanismRangeRepository, ITextureRepository textureRepository, IProductRepository productRepository)
        {
            _productRepository = productRepository;
            _mechanismRangeRepository = mechanismRangeRepository;
            _textureRepository = textureRepository;
        }

        public Task<IEnumerable<ITexture>> GetRockerTexturesByIdWiringAccessoryRange(int idWiringAccessoryRange)
        {
            // A row whose mechanism range or wiring accessories range is unlinked gives null,
            // which never equals the id, so that row drops out. Textures are then taken, nulls are
            // removed and duplicates are collapsed: two rows sharing texture T plus one row
            // without a texture yield just T. The query is deferred until the result is
            // enumerated.
            return Task.FromResult(Values.Where(mechanismRangeProduct => mechanismRangeProduct.MechanismRange?.WiringAccessoriesRange?.Id == idWiringAccessoryRange).Select(mechanismRangeProduct => mechanismRangeProduct.Texture).Where(texture => texture !=null).Distinct());
            
        }

        public override async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            await base.InitializeAsync(connection);

            // The base call comes first because this loop walks Values.
            foreach (var mechanismRangeProduct in Values)
            {
                mechanismRangeProduct.Product = _productRepository.FindById(mechanismRangeProduct.IdProduct);
                mechanismRangeProduct.MechanismRange = _mechanismRangeRepository.FindById(mechanismRangeProduct.IdMechanismRange);
                if (mechanismRangeProduct.IdTexture.HasValue)
                {
                    mechanismRangeProduct.Texture = _textureRepository.FindById(mechanismRangeProduct.IdTexture);
                }
            }
        }

        public IEnumerable<IMechanismRangeProduct> GetMechanismRangeProductsByMechanismRange(int idMechanismRange)
        {
            return Values.Where(mechanismRangeProduct => mechanismRangeProduct.IdMechanismRange == idMechanismRange);
        }

        public IEnumerable<IMechanismRangeProduct> GetMechanismRangeProducts(int idMechanismRange, int idMechanismTexture, MechanismProductRelationType mechanismProductRelationType)
        {
            // A row without a texture matches any requested texture. Asking for texture 5 keeps
            // rows with IdTexture null or 5 but not 7, provided the range and relation type also
            // match.
            return Values.Where(mechanismRangeProduct => mechanismRangeProduct.IdMechanismRange == idMechanismRange && (!mechanismRangeProduct.IdTexture.HasValue || mechanismRangeProduct.IdTexture == idMechanismTexture) && mechanismRangeProduct.MechanismProductRelationType == mechanismProductRelationType);
        }
    }
}
