using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    /// <summary>
    /// Implémentation locale du référentiel d'articles.
    /// </summary>
    public class ProductRepository : ISqliteRepository<IProduct>, IProductRepository
    {
        #region Constantes

        public const int ConstantEmptyProductId = 0;

        private static readonly decimal ConstantEmptyProductWidth = 9;

        private static readonly decimal ConstantEmptyProductModuleWidth = 0.5M;

        private const int ConstantNumberPolesSinglePhase = 2;

        private const int ConstantNumberPolesThreePhaseWithNeutral = 4;

        private const string ConstantMainIncomingDeviceDefaultCaliber = "30 - 60 A";

        private const string ConstantMainIncomingDeviceDefaultSensivity = "500 mA / S";

        private const string ConstantRcd2P = "InterDiff2P";

        private const string ConstantRcd4P = "InterDiff4P";

        private const string ConstantMccb2P = "Disj2P";

        private const string ConstantMccb4P = "Disj4P";

        private const int ConstantRccbForFlowResidualOperatingCurrent = 300;

        private const int ConstantRccbResidualOperatingCurrent = 30;

        private const int ConstantUltimateBreakingCapacity = 3;

        private const string ConstantNameBehaviourGroupForMccb = "ID2P_DclLgtG";

        private const int ConstantCaliber25A = 25;

        private const int ConstantCaliber40A = 40;

        private const int ConstantCaliber63A = 63;

        private const int ConstantRatedOperatingVoltageMinimum = 230;

        /// <summary>
        /// Placeholder returned for id 0 instead of searching the catalogue; FindById and
        /// GetEmptySpacingProduct return this same shared instance every time.
        /// </summary>
        private static readonly IProduct _emptySpacingProduct = new Product
        {
            Id = ConstantEmptyProductId,
            ModuleWidth = ConstantEmptyProductWidth,
            NumberModule = ConstantEmptyProductModuleWidth
        };

        #endregion

        private readonly IBehaviorGroupRepository _behaviorGroupRepository;

        private readonly IBehaviorRepository _behaviorRepository;

        private readonly IEnclosureFamilyRangeEnclosureFamilyRepository _enclosureFamilyRangeEnclosureFamilyRepository;

        private List<Product> _productList = new List<Product>();

        private List<Product> _distributionProductList = new List<Product>();

        private List<Product> _communicationBoxProductList = new List<Product>();

        private List<Product> _incomingDevices;

        private IEnumerable<decimal> _allCalibersList;

        private IEnumerable<decimal> _mcbCalibersList;

        private IEnumerable<IProduct> _allEnclosuresList;

        private List<ProductAccessoryGroup> _productAccessoriesGroups;

        private List<ProductComplementGroup> _productComplementGroups;

        private SQLiteAsyncConnection _connection;

        #region Properties

        /// <summary>
        /// Walks three levels of product guide nodes and keeps only products whose top node has the
        /// given Order; the ORDER BY keeps guide order, which the "first product" lookups rely on.
        /// </summary>
        private string FilteredProductQuery => "select p.*\n" +
                    "                    FROM ProductGuideNode pgn3\n" +
                    "                    JOIN ProductGuideNode pgn2 ON pgn3.IdProductGuideNodeParent = pgn2.IdProductGuideNode\n" +
                    "                    JOIN ProductGuideNode pgn1 ON pgn2.IdProductGuideNodeParent = pgn1.IdProductGuideNode and pgn1.[Order] = ?\n" +
                    "                    JOIN ProductGuideNodeProduct pgnp ON pgnp.IdProductGuideNode=pgn3.IdProductGuideNode\n" +
                    "                    JOIN Product p ON p.IdProduct=pgnp.IdProduct\n" +
                    "                    ORDER BY pgn1.[Order], pgn2.[Order], pgn3.[Order], pgnp.[Order]";

        #endregion

        /// <summary>
        /// Constructeur de <see cref="ProductRepository"/>.
        /// </summary>
        /// <param name="behaviorGroupRepository">Répository spécialisé pour les groupes de comportements.</param>
        /// <param name="behaviorRepository">Répository spécialisé pour les comportements.</param>
        /// <param name="enclosureFamilyRangeEnclosureFamilyRepository">Répository spécialisé pour les gammes de familles.</param>
        public ProductRepository(IBehaviorGroupRepository behaviorGroupRepository, IBehaviorRepository behaviorRepository, IEnclosureFamilyRangeEnclosureFamilyRepository enclosureFamilyRangeEnclosureFamilyRepository)
        {
            _behaviorGroupRepository = behaviorGroupRepository;
            _behaviorRepository = behaviorRepository;
            _enclosureFamilyRangeEnclosureFamilyRepository = enclosureFamilyRangeEnclosureFamilyRepository;
        }

        /// <summary>
        /// Recherche un element par son identifiant asynchrone.
        /// </summary>
        /// <param name="id">Identifiant de l'element a rechercher.</param>
        /// <returns>Element correspondant a l'ID recherché.</returns>
        public Task<IProduct> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        /// <summary>
        /// Recherche un element par son identifiant.
        /// </summary>
        /// <param name="id">Identifiant de l'element a rechercher.</param>
        /// <returns>Element correspondant a l'ID recherché.</returns>
        public IProduct FindById(int id)
        {
            // Id 0 is reserved for the empty spacing product and never looked up in the loaded
            // list.
            if (id == ConstantEmptyProductId)
            {
                return _emptySpacingProduct;
            }

            // Returns null when no loaded product has this id.
            return _productList.FirstOrDefault(product => product.Id == id);
        }

        /// <summary>
        /// Recherche un article par sa reference.
        /// </summary>
        /// <param name="reference">Reference de l'article a rechercher.</param>
        /// <returns>Article correspondant a la référence recherché.</returns>
        public IProduct FindByReference(string reference)
        {
            return _productList.FirstOrDefault(product => product.Reference == reference);
        }

        /// <summary>
        /// Recherche des articles via leurs id.
        /// </summary>
        /// <param name="ids">Ids des articles a rechercher.</param>
        /// <returns>Liste des articles correspondant aux ids recherchés.</returns>
        public IEnumerable<IProduct> FindByIds(IEnumerable<int> ids)
        {
            // ids is enumerated once per product, so a lazily computed sequence is evaluated
            // repeatedly; the result is itself deferred and reflects _productList at enumeration
            // time.
            return _productList.Where(product => ids.Contains(product.Id));
        }

        /// <summary>
        /// Recupere tous les articles.
        /// </summary>
        /// <returns>Liste de tous les articles.</returns>
        public Task<IEnumerable<IProduct>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IProduct>>(_productList);
        }

        /// <summary>
        /// Recupere tous les calibres des articles.
        /// </summary>
        /// <returns>Liste de tous les calibres des articles.</returns>
        public Task<IEnumerable<decimal>> GetAllCalibersAsync()
        {
            // Cached as a deferred query over the list current when first called; InitializeAsync
            // clears it so a reload builds a new one.
            if (_allCalibersList == null)
            {
                _allCalibersList = _productList.Where(product => product.Caliber.HasValue).Select(product => product.Caliber.Value).Distinct();
            }

            return Task.FromResult(_allCalibersList);
        }

        /// <summary>
        /// Recupere tous les calibres des articles MCB.
        /// </summary>
        /// <returns>Liste de tous les calibres des articles MCB.</returns>
        public IEnumerable<decimal> GetMCBCalibers()
        {
            if (_mcbCalibersList == null)
            {
                // Assumes every circuit breaker has a caliber; Caliber.Value throws on a breaker
                // without one.
                _mcbCalibersList = _productList.Where(product => product.ElectricalBehavior == ProductElectricalBehaviorType.MCB).Select(product => product.Caliber.Value).Distinct();
            }

            return _mcbCalibersList;
        }

        /// <summary>
        /// Recupere tous les calibres des articles dans les gammes de familles spécifiées.
        /// </summary>
        /// <param name="productFamilies">Gammes de familles.</param>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <returns>Liste de tous les calibres des articles dans les gammes de familles spécifiées.</returns>
        public IEnumerable<decimal> GetProductFamilyCalibers(IList<string> productFamilies, bool isQuickConnect)
        {
            // Every product of the listed families with the matching quick connect flag must have
            // a caliber, or Value throws.
            return _productList.Where(product => productFamilies.Contains(product.ProductFamily) && product.IsQuickConnect == isQuickConnect).Select(product => product.Caliber.Value).Distinct();
        }

        /// <summary>
        /// Recupere l'article de l'incoming device principal en fonction de l'installation.
        /// </summary>
        /// <param name="numberOfPolesForIncomingDevice">Nombre de pôle pour le disjoncteur / disjoncteur différentiel.</param>
        /// <param name="mainIncomingDeviceType">Type d'incoming device principal.</param>
        /// <returns>Article de l'incoming device principal en fonction de l'installation.</returns>
        public Task<IProduct> GetMainIncomingDeviceAsync(int numberOfPolesForIncomingDevice, MainIncomingDeviceType mainIncomingDeviceType)
        {
            IProduct product;

            // CircuitBreaker and unknown types have no catalogue device here and always yield null.
            switch (mainIncomingDeviceType)
            {
                case MainIncomingDeviceType.ResidualCurrentCircuitBreaker:
                    // The residual current device is picked by fixed caliber and sensitivity strings, so
                    // the stored text must match exactly, spaces included.
                    product = _productList.FirstOrDefault(product => product.IsMainIncomingBreaker
                        && product.NumberPole == numberOfPolesForIncomingDevice
                        && product.MainIncomingBreakerCaliber == ConstantMainIncomingDeviceDefaultCaliber
                        && product.MainIncomingBreakerSensitivity == ConstantMainIncomingDeviceDefaultSensivity);
                    break;

                case MainIncomingDeviceType.Switch:
                    // Switches take the smallest caliber for the pole count; products without a
                    // caliber sort first as null.
                    product = _productList.Where(product => product.IsMainIncomingSwitch
                        && product.NumberPole == numberOfPolesForIncomingDevice).OrderBy(product => product.Caliber).FirstOrDefault();
                    break;

                case MainIncomingDeviceType.RotarySwitch:
                    product = _productList.Where(product => product.IsMainIncomingRotarySwitch
                        && product.NumberPole == numberOfPolesForIncomingDevice).OrderBy(product => product.Caliber).FirstOrDefault();
                    break;

                case MainIncomingDeviceType.CircuitBreaker:
                default:
                    product = null;
                    break;
            }

            return Task.FromResult(product);
        }

        /// <summary>
        /// Recupere l'article de l'incoming device principal en fonction de l'installation.
        /// </summary>
        /// <param name="numberOfPolesForDevice">Nombre de pole pour le disjoncteur / disjoncteur differentiel.</param>
        /// <param name="mainIncomingDeviceType">Type d'incoming device principal.</param>
        /// <param name="caliber">Calibre de l'incoming device.</param>
        /// <returns>Article de l'incoming device principal en fonction de l'installation.</returns>
        public IProduct GetMainIncomingDeviceWithCaliber(int numberOfPolesForDevice, MainIncomingDeviceType mainIncomingDeviceType, int caliber)
        {
            IProduct product = null;
            // Narrows to main incoming devices of the exact pole count and caliber before the
            // type-specific choice below.
            var candidateProducts = _productList
                .Where(product => product.NumberPole == numberOfPolesForDevice
                && product.Caliber == caliber
                && (product.IsMainIncomingBreaker || product.IsMainIncomingSwitch || product.IsMainIncomingRotarySwitch));

            switch (mainIncomingDeviceType)
            {
                case MainIncomingDeviceType.ResidualCurrentCircuitBreaker:
                    // Unlike GetMainIncomingDeviceAsync, only sensitivity is checked here, since
                    // caliber is already fixed by the argument.
                    product = candidateProducts.FirstOrDefault(product => product.IsMainIncomingBreaker
                        && product.MainIncomingBreakerSensitivity == ConstantMainIncomingDeviceDefaultSensivity);
                    break;

                case MainIncomingDeviceType.Switch:
                    product = candidateProducts.FirstOrDefault(product => product.IsMainIncomingSwitch);
                    break;

                case MainIncomingDeviceType.RotarySwitch:
                    // Communication box service rotary switches are skipped so the distribution
                    // board does not receive one.
                    product = candidateProducts.FirstOrDefault(product => product.IsMainIncomingRotarySwitch && product.ProductDisplayMode != ProductDisplayMode.CommunicationBoxService);
                    break;

                default: // CircuitBreaker
                    product = null;
                    break;
            }

            return product;
        }

        /// <summary>
        /// Recupere les trunking pour une enclosure dans le foyer principal.
        /// </summary>
        /// <param name="product">Article enclosure a satisfaire ou article trunking.</param>
        /// <param name="communicationBoxWidth">Largeur maximale de la communication box la plus large (optionnelle).</param>
        /// <returns>Liste des trunking pour un enclosure</returns>
        public IEnumerable<IProduct> GetListOfHouseholdTrunkings(IProduct product, int? communicationBoxWidth = null)
        {
            // A communication box is never treated as the enclosure, so for one that is not a
            // trunking enclosureProduct stays null and the width branch below dereferences it.
            IProduct enclosureProduct = product.IsEnclosure && !product.IsCommunicationBox ? product : null;

            IProduct trunkingProduct = product.IsTrunking ? product : null;

            // Given a trunking, alternatives are all trunkings of the same enclosure family,
            // compared case-insensitively.
            if (trunkingProduct != null)
            {
                return _productList.Where(p => p.IsTrunking && StringComparer.OrdinalIgnoreCase.Equals(p.EnclosureFamily, trunkingProduct.EnclosureFamily));
            }

            // The trunking must be at least as wide as the enclosure and the widest communication
            // box; e.g. width 12 and box 15 gives 15.
            int minimumWidth = Math.Max(product.Width, communicationBoxWidth ?? 0);

            // Width is compared per column, e.g. a 30-wide trunking with 2 columns counts as 15;
            // NumberColumn must be non-zero.
            return _productList.Where(p => p.IsTrunking && StringComparer.OrdinalIgnoreCase.Equals(p.EnclosureFamily, enclosureProduct.EnclosureFamilyRange?.Name) && p.Width / p.NumberColumn >= minimumWidth);
        }

        /// <summary>
        /// Recupere l'article enclosure le plus gros par rapport un enclosure family range spécifié.
        /// </summary>
        /// <param name="enclosureFamilyRange">Gamme de famille d'enveloppes.</param>
        /// <returns>Article enclosure le plus gros par rapport à un enclosure family range spécifié.</returns>
        public Task<IProduct> GetMaxEnclosureAsync(IEnclosureFamilyRange enclosureFamilyRange)
        {
            // First throws when the range has no enclosure; ranking by modules per row also
            // requires NumberRow to be non-zero for every matching product.
            return Task.FromResult<IProduct>(_productList.Where(product => product.IsEnclosure && !product.IsCommunicationBox && product.EnclosureFamilyRange?.Id == enclosureFamilyRange?.Id).OrderByDescending(product => product.NumberModule / product.NumberRow).First());
        }

        /// <summary>
        /// Recupere la liste des communication box dans une gamme de famille d'enveloppes spécifiée.
        /// </summary>
        /// <param name="enclosureFamilyRange">Gamme de famille d'enveloppes.</param>
        /// <returns>Liste des communication box dans une gamme de famille d'enveloppes spécifiée.</returns>
        public IEnumerable<IProduct> GetListOfCommunicationBoxesOrdered(IEnclosureFamilyRange enclosureFamilyRange)
        {
            // Null range matches products with no range, since both sides of the id comparison are
            // then null.
            return _productList.Where(product => product.IsCommunicationBox && product.EnclosureFamilyRange?.Id == enclosureFamilyRange?.Id).OrderBy(product => product.Reference).ThenBy(product => product.SearchLabel);
        }

        /// <summary>
        /// Recuperer la liste des enveloppes possibles dans une sous enclosure family range spécifiée sinon dans l'enclosure family range principal.
        /// </summary>
        /// <param name="enclosureFamilyRange">Gamme de famille d'enveloppes.</param>
        /// <param name="idSubEnclosureFamilyRange">Identifiant d'une control panel (optionnel).</param>
        /// <returns>Liste des enveloppes possibles dans une sous enclosure family range spécifiée sinon dans l'enclosure family range principal.</returns>
        public IEnumerable<IProduct> GetListOfEnclosures(IEnclosureFamilyRange enclosureFamilyRange, int? idSubEnclosureFamilyRange = null)
        {
            // NumberModule and NumberRow are required positive so the modules-per-row ordering
            // below never divides by zero.
            Func<Product, bool> whereClause = product => product.IsEnclosure && !product.IsCommunicationBox && product.IsNormalUsage && product.NumberModule > 0M && product.NumberRow > 0 && product.EnclosureFamilyRange?.Id == enclosureFamilyRange?.Id;

            Func<Product, bool> whereClauseWithSubEnclosureFamilyRange = product => product.IsEnclosure && !product.IsCommunicationBox && product.IsNormalUsage && product.NumberModule > 0M && product.NumberRow > 0 && product.EnclosureFamilyRange?.Id == enclosureFamilyRange?.Id && product.IdSubEnclosureFamilyRange == idSubEnclosureFamilyRange;

            // With a sub range id only that sub range is kept; without one, products of every sub
            // range in the range qualify. The result is materialised once.
            return _productList.Where(idSubEnclosureFamilyRange != null ? whereClauseWithSubEnclosureFamilyRange : whereClause).OrderBy(product => product.NumberModule / product.NumberRow).ToList();
        }

        /// <summary>
        /// Recuperer seulement les premieres enveloppes d'une liste possible d'enveloppes sur l'enclosure family range spécifié avec un multiple de module de la somme module / nombre de rangée spécifié, répondant à la hauteur minimum.
        /// </summary>
        /// <param name="enclosureFamilyRange">Gamme de famille d'enveloppes.</param>
        /// <param name="numberModule">Somme module / nombre de rangée pour sélectionner les premières enveloppes possibles.</param>
        /// <param name="idSubEnclosureFamilyRange">Identifiant d'une control panel (optionnel).</param>
        /// <returns>Liste des premières enveloppes de la liste des enveloppes possibles.</returns>
        public IEnumerable<IProduct> GetOnlyFirstEnclosures(IEnclosureFamilyRange enclosureFamilyRange, decimal numberModule, int? idSubEnclosureFamilyRange = null)
        {
            // Keeps enclosures whose modules per row equal numberModule exactly, then the first of
            // each row count in ascending modules-per-row order; e.g. 36 modules on 2 rows matches
            // 18.
            return GetListOfEnclosures(enclosureFamilyRange, idSubEnclosureFamilyRange).Where(enclosure => enclosure.NumberModule / enclosure.NumberRow == numberModule).GroupBy(enclosure => enclosure.NumberRow).Select(group => group.First());
        }

        /// <summary>
        /// Recupere la liste des enveloppes (acceptées en production) ayant un nombre de module &gt; 0 dont les communication box.
        /// </summary>
        /// <returns>Liste des enveloppes (acceptées en production) ayant un nombre de module &gt; 0 dont les communication box.</returns>
        public IEnumerable<IProduct> GetListOfEnclosures()
        {
            if (_allEnclosuresList == null)
            {
                // Unlike the name suggests, communication boxes are excluded; this is cached
                // deferred and reset by InitializeAsync.
                _allEnclosuresList = _productList.Where(product => product.IsEnclosure && !product.IsCommunicationBox && product.NumberModule > 0M);
            }

            return _allEnclosuresList;
        }

        /// <summary>
        /// Recupère la liste des articles devant etre utilisés pour choisir a quel calibre b ordonner suivant un article de base.
        /// </summary>
        /// <param name="currentProduct">Article de base non modifié par l'utilisateur.</param>
        /// <returns>Liste des articles devant etre utilisés pour choisir a quel calibre b ordonner.</returns>
        public Task<IEnumerable<IProduct>> GetListToCaliberPickingAsync(IProduct currentProduct)
        {
            IList<IProduct> products = new List<IProduct>();

            var lstCaliber = new List<decimal?>();

            IEnumerable<IProduct> eligibleProduct;

            // Residual-current products must also match breaker type so picking a caliber keeps
            // the same protection type.
            if (currentProduct.ElectricalBehavior == ProductElectricalBehaviorType.RCCB || currentProduct.ElectricalBehavior == ProductElectricalBehaviorType.RCBO)
            {
                // currentProduct.BehaviorGroup must be set, so products passed in should come from
                // this repository after initialisation.
                eligibleProduct = _productList.Where(product => product.IdBehaviorGroup == currentProduct.BehaviorGroup.Id && product.ProductFamily == currentProduct.ProductFamily && product.ResidualCurrentBreakerType == currentProduct.ResidualCurrentBreakerType);
            }
            else if (currentProduct.IsMainIncomingRotarySwitch)
            {
                // Rotary switches ignore the family but exclude communication box service
                // variants.
                eligibleProduct = _productList.Where(product => product.IdBehaviorGroup == currentProduct.BehaviorGroup.Id && product.ProductDisplayMode != ProductDisplayMode.CommunicationBoxService);
            }
            else
            {
                eligibleProduct = _productList.Where(product => product.IdBehaviorGroup == currentProduct.BehaviorGroup.Id && product.ProductFamily == currentProduct.ProductFamily);
            }

            // Keeps the first product seen for each caliber and skips products without one, so
            // each caliber is offered once.
            foreach (var product in eligibleProduct)
            {
                if (product.Caliber != null && !lstCaliber.Contains(product.Caliber))
                {
                    products.Add(product);
                    lstCaliber.Add(product.Caliber);
                }
            }

            return Task.FromResult<IEnumerable<IProduct>>(products.OrderBy(product => product.Caliber));
        }

        /// <summary>
        /// Recupère l'article d'espacement vide.
        /// </summary>
        /// <returns>Article d'espacement vide.</returns>
        public IProduct GetEmptySpacingProduct()
        {
            return _emptySpacingProduct;
        }

        /// <summary>
        /// Recupere tous les incoming devices.
        /// </summary>
        /// <returns>Liste de incoming devices.</returns>
        public Task<IEnumerable<IProduct>> GetAllIncomingDevicesAsync()
        {
            // Materialised on first call and reused until the next InitializeAsync.
            if (_incomingDevices == null)
            {
                _incomingDevices = _productList.Where(product => product.IsMainIncomingDevice).ToList();
            }

            return Task.FromResult<IEnumerable<IProduct>>(_incomingDevices);
        }

        /// <summary>
        /// Recupere l'article qui doit etre affiché dans l'ecran de guide des articles.
        /// </summary>
        /// <param name="productToOpen">Article a ouvrir sur l'ecran de guide des articles.</param>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <returns>Article qui doit etre affiché dans l'ecran de guide des articles.</returns>
        public Task<IProduct> GetProductToOpenInProductGuideAsync(IProduct productToOpen, bool isQuickConnect)
        {
            // RCD guide entries are redirected to the first MCCB of matching pole count; any other
            // behaviour opens as given. MainBehavior must be set.
            string mainBehaviourOfProduct = productToOpen.MainBehavior.Name;

            if (mainBehaviourOfProduct == ConstantRcd2P)
            {
                productToOpen = GetFirstDistributionBoardProduct(ConstantMccb2P, isQuickConnect);
            }
            else if (mainBehaviourOfProduct == ConstantRcd4P)
            {
                productToOpen = GetFirstDistributionBoardProduct(ConstantMccb4P, isQuickConnect);
            }

            return Task.FromResult(productToOpen);
        }

        /// <summary>
        /// Recupere le premier article Rccb en fonction du quick connect et de la somme calibre des disjoncteurs divisionaires choisis.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <param name="caliberSum">Somme du calibre des disjoncteurs divisionaires choisis.</param>
        /// <param name="isHiTypeNeeded">Besoin d'un RCCB type Hi (oui/non).</param>
        /// <returns>Premier article Rccb en fonction du quick connect et de la somme calibre des disjoncteurs divisionaires choisis.</returns>
        public Task<IProduct> GetFirstRccbByCaliberSum(bool isQuickConnect, decimal caliberSum, bool isHiTypeNeeded)
        {
            // Restricted to 30 mA RCCBs of one named behaviour group and the requested quick
            // connect mode.
            IEnumerable<IProduct> filteredProductWithoutResidualType =
                _productList
                .Where(p => p.ResidualOperatingCurrent == ConstantRccbResidualOperatingCurrent
                && p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
                && p.BehaviorGroup.Name == ConstantNameBehaviourGroupForMccb
                && p.IsQuickConnect == isQuickConnect);

            // Hi need accepts HI or EV types, otherwise only EZ; the stable ordering puts non
            // communication box service products first.
            IEnumerable<IProduct> filteredProduct =
              filteredProductWithoutResidualType
                .Where(p => isHiTypeNeeded ? p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.HI ||
                                      p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EV
                                 : p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EZ)
                .OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0);

            // A caliber sum up to 40 A selects a 40 A device, anything above selects 63 A; e.g. 45
            // gives 63 A, and sums over 63 still give 63 A.
            return Task.FromResult(
                filteredProduct
                .FirstOrDefault(product => caliberSum <= ConstantCaliber40A ? product.Caliber == ConstantCaliber40A : product.Caliber == ConstantCaliber63A));
        }

        /// <summary>
        /// Recupere le premier article Rccb en fonction du quick connect et de la somme calibre des disjoncteurs divisionaires choisis pour le marché allemand.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <param name="caliberSum">Somme du calibre des disjoncteurs divisionaires choisis.</param>
        /// <returns>Premier article Rccb en fonction du quick connect et de la somme calibre des disjoncteurs divisionaires choisis pour le marché allemand.</returns>
        public Task<IProduct> GetFirstRccbByCaliberSumForGermanMarket(bool isQuickConnect, decimal caliberSum)
        {
            // German choice fixes EV type, four poles and a 230 V minimum rating instead of the
            // behaviour group filter.
            IEnumerable<IProduct> filteredProduct =
                _productList.Where(p => p.ResidualOperatingCurrent == ConstantRccbResidualOperatingCurrent
                && p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
                && p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EV
                && p.NumberPole == ConstantNumberPolesThreePhaseWithNeutral
                && (p.RatedOperatingVoltageMinimum == ConstantRatedOperatingVoltageMinimum)
                && p.IsQuickConnect == isQuickConnect)
              .OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0);

            return Task.FromResult(
                filteredProduct
                .FirstOrDefault(product => caliberSum <= ConstantCaliber40A ? product.Caliber == ConstantCaliber40A : product.Caliber == ConstantCaliber63A));
        }

        /// <summary>
        /// Recupère le premier article RCCB de calibre 25 A pour le marché suédois.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <returns>Premier article RCCB de calibre 25 A pour le marché suédois.</returns>
        public Task<IProduct> GetFirstRccbForSwedishMarket(bool isQuickConnect)
        {
            IEnumerable<IProduct> filteredProduct =
                _productList.Where(p => p.ResidualOperatingCurrent == ConstantRccbResidualOperatingCurrent
                && p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
                && p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EV
                && p.NumberPole == ConstantNumberPolesThreePhaseWithNeutral
                && (p.RatedOperatingVoltageMinimum == ConstantRatedOperatingVoltageMinimum)
                && p.IsQuickConnect == isQuickConnect).OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0);

            // The Swedish choice ignores any caliber sum and always looks for 25 A.
            return Task.FromResult(filteredProduct.FirstOrDefault(product => product.Caliber == ConstantCaliber25A));
        }

        /// <summary>
        /// Recupère le premier article RCCB quick connect au vu de la somme des calibres pour le marché polonais.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <param name="caliberSum">Somme du calibre des disjoncteurs divisionaires choisis.</param>
        /// <param name="powerNetworkType">Type de réseau.</param>
        /// <returns>Premier article RCCB quick connect au vu de la somme des calibres pour le marché polonais.</returns>
        public Task<IProduct> GetFirstRccbByCaliberSumForPolishMarket(bool isQuickConnect, decimal caliberSum, PowerNetworkType powerNetworkType)
        {
            int numberPole;
            // Single phase networks use two poles; any other type uses four.
            switch (powerNetworkType)
            {
                case PowerNetworkType.SinglePhase:
                    numberPole = ConstantNumberPolesSinglePhase;
                    break;

                case PowerNetworkType.ThreePhaseWithNeutral:
                    numberPole = ConstantNumberPolesThreePhaseWithNeutral;
                    break;

                default:
                    numberPole = ConstantNumberPolesThreePhaseWithNeutral;
                    break;
            }

            IEnumerable<IProduct> filteredProduct =
              _productList.Where(p => p.ResidualOperatingCurrent == ConstantRccbResidualOperatingCurrent
              && p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
              && p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EV
              && p.NumberPole == numberPole
              && p.RatedOperatingVoltageMinimum == ConstantRatedOperatingVoltageMinimum
              && p.IsQuickConnect == isQuickConnect).OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0);

            return Task.FromResult(
                filteredProduct
                .FirstOrDefault(product => caliberSum <= ConstantCaliber40A ? product.Caliber == ConstantCaliber40A : product.Caliber == ConstantCaliber63A));
        }

        /// <summary>
        /// Recupère le premier article RCCB quick connect au vu de la somme des calibres et si le produit doit être protégé contre le feu.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <param name="caliberSum">Somme du calibre des disjoncteurs divisionaires choisis.</param>
        /// <param name="isFireProtectionCheckNeeded">Vérifie si besoin d'être protégé contre le feu.</param>
        /// <returns>Premier article RCCB quick connect au vu de la somme des calibres et si le produit doit être protégé contre le feu.</returns>
        public Task<IProduct> GetRccbForElectricalVehicleStationOfLift(bool isQuickConnect, decimal caliberSum, bool isFireProtectionCheckNeeded)
        {
            // Requires type B and four poles with no sensitivity filter.
            IEnumerable<IProduct> filteredProduct =
              _productList.Where(p => p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
              && p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.B
              && p.NumberPole == ConstantNumberPolesThreePhaseWithNeutral
              && p.IsQuickConnect == isQuickConnect);

            // When the fire check is requested, only products not marked as protected against fire
            // remain.
            if (isFireProtectionCheckNeeded)
            {
                filteredProduct = filteredProduct.Where(product => product.IsProtectedAgainstFire == false);
            }

            return Task.FromResult(
                filteredProduct.OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0)
                .FirstOrDefault(product => caliberSum <= ConstantCaliber40A ? product.Caliber == ConstantCaliber40A : product.Caliber == ConstantCaliber63A));
        }

        /// <summary>
        /// Recupère le premier article RCCB quick connect au vu de la somme des calibres pour les stations EV et les assemblages PV pour le marché allemand.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <returns>Premier article RCCB quick connect au vu de la somme des calibres pour les stations EV et les assemblages PV pour le marché allemand.</returns>
        public Task<IProduct> GetRccbForElectricalVehicleStationOrPhotovoltaicForGermanMarket(bool isQuickConnect)
        {
            // Always 40 A regardless of load.
            IEnumerable<IProduct> filteredProduct =
              _productList.Where(p => p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
              && p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EV
              && p.NumberPole == ConstantNumberPolesThreePhaseWithNeutral
              && p.RatedOperatingVoltageMinimum == ConstantRatedOperatingVoltageMinimum
              && p.IsQuickConnect == isQuickConnect)
              .OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0);

            return Task.FromResult(
                filteredProduct
                .FirstOrDefault(product => product.Caliber == ConstantCaliber40A));
        }

        /// <summary>
        /// Recupère l'article RCCB pour l'Allemagne en fonction du quick connect, de la sensibilité 300 mA, du type de disjoncteur différentiel B, du nombre de pole et du calibre.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <returns>Article RCCB pour l'Allemagne en fonction du quick connect, de la sensibilité 300 mA, du type de disjoncteur différentiel B, du nombre de pole et du calibre.</returns>
        public Task<IProduct> GetRccbForFlowCompactStorageForGermanMarket(bool isQuickConnect)
        {
            // Fixed 40 A, 300 mA, type B, four poles; null when none match.
            return Task.FromResult<IProduct>(
                _productList.Where(p => p.Caliber == ConstantCaliber40A
                && p.ResidualOperatingCurrent == ConstantRccbForFlowResidualOperatingCurrent
                && p.ElectricalBehavior == ProductElectricalBehaviorType.RCCB
                && p.ResidualCurrentBreakerType == ResidualCurrentBreakerType.B
                && p.NumberPole == ConstantNumberPolesThreePhaseWithNeutral
                && p.IsQuickConnect == isQuickConnect)
              .OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0)
                .FirstOrDefault());
        }

        /// <summary>
        /// Recupère l'article RCBO correspondant à une installation extérieur en fonction de la somme calibre des calibres des disjoncteurs divisionaires et du quick connect.
        /// </summary>
        /// <param name="isQuickConnect">Quick connect (oui/non).</param>
        /// <param name="caliber">Calibre disjoncteur divisionnaire choisi.</param>
        /// <returns>Article RCBO correspondant à une installation extérieur en fonction de la somme calibre des calibres des disjoncteurs divisionaires et du quick connect.</returns>
        public Task<IProduct> GetRcboForOutdoorAppliance(bool isQuickConnect, decimal? caliber)
        {
            // A null caliber matches only products whose caliber is also null.
            return Task.FromResult<IProduct>(
                _productList.Where(productToFilter => productToFilter.IsQuickConnect == isQuickConnect
                                && productToFilter.ElectricalBehavior == ProductElectricalBehaviorType.RCBO
                                && productToFilter.ResidualOperatingCurrent == ConstantRccbResidualOperatingCurrent
                                && productToFilter.ResidualCurrentBreakerType == ResidualCurrentBreakerType.EZ
                                && productToFilter.UltimateBreakingCapacity230 == ConstantUltimateBreakingCapacity
                                && productToFilter.Caliber == caliber)
              .OrderBy(product => product.ProductDisplayMode == ProductDisplayMode.CommunicationBoxService ? 1 : 0)
                .FirstOrDefault());
        }

        /// <summary>
        /// Recupere tous les control panels.
        /// </summary>
        /// <returns>Liste des control panels.</returns>
        public IEnumerable<IProduct> GetControlPanels()
        {
            return _productList.Where(product => product.IsControlPanel);
        }

        public IEnumerable<IProduct> GetAccessoriesForProduct(IProduct product)
        {
            // Accessories share the product's accessory group id; the product itself is excluded
            // and duplicate ids are removed before joining.
            var accessoryProductIds = _productAccessoriesGroups.Where(accessoryGroup => accessoryGroup.IdAccessoryGroup == product.IdAccessoryGroup && accessoryGroup.IdProduct != product.Id).Select(accessoryGroup => accessoryGroup.IdProduct).Distinct();

            // The join follows catalogue order and yields nothing for ids absent from the loaded
            // list.
            return _productList.Join(accessoryProductIds, joinedProduct => joinedProduct.Id, accessoryGroup => accessoryGroup, (joinedProduct, accessoryGroup) => joinedProduct);
        }

        /// <summary>
        /// Recupère l'ensemble des articles de la guide de choix des articles de la couche dataLayer.
        /// </summary>
        /// <returns>Liste des articles de la couche dataLayer.</returns>
        public List<IProduct> GetDistributionBoardProducts()
        {
            // Communication box service entries are hidden from the distribution guide.
            return _distributionProductList.Where(product => product.ProductDisplayMode != ProductDisplayMode.CommunicationBoxService).Cast<IProduct>().ToList();
        }

        /// <summary>
        /// Recupère l'ensemble des articles d'un des organigrammes "Com Boxes" du guide de choix des articles de la dataLayer.
        /// </summary>
        /// <returns>Liste des articles de la dataLayer.</returns>
        public List<IProduct> GetCommunicationBoxProducts()
        {
            return _communicationBoxProductList.Cast<IProduct>().ToList();
        }

        public IEnumerable<IProduct> GetComplementsForProduct(IProduct product)
        {
            // Same rule as accessories, using the complement group id.
            var complementProductIds = _productComplementGroups.Where(complementGroup => complementGroup.IdComplementGroup == product.IdComplementGroup && complementGroup.IdProduct != product.Id).Select(complementGroup => complementGroup.IdProduct).Distinct();

            return _productList.Join(complementProductIds, joinedProduct => joinedProduct.Id, complementGroup => complementGroup, (joinedProduct, complementGroup) => joinedProduct);
        }

        /// <summary>
        /// Initialisation du répository.
        /// </summary>
        /// <param name="connection">Connexion sqlite.</param>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;
            // The lazy caches are built from _productList, so they must be cleared before it is
            // replaced or callers would keep seeing products from an earlier load.
            _allEnclosuresList = null;
            _incomingDevices = null;
            _allCalibersList = null;
            _mcbCalibersList = null;

            // Rebuilds every cached list from the connection; the lazy caches were nulled first so
            // they are recomputed from this new list on next access, otherwise they would keep
            // filtering the previous product list.
            _productList = await _connection.Table<Product>().ToListAsync();
            // The distribution guide and communication box guide lists are separate Product
            // instances from _productList, so behaviour links set below on _productList do not
            // reach them by themselves.
            _distributionProductList = await _connection.QueryAsync<Product>(FilteredProductQuery, (int)ProductGuideNodeType.Distribution);
            _communicationBoxProductList = await _connection.QueryAsync<Product>(FilteredProductQuery, (int)ProductGuideNodeType.CommunicationBox);
            _productAccessoriesGroups = await _connection.Table<ProductAccessoryGroup>().ToListAsync();
            _productComplementGroups = await _connection.Table<ProductComplementGroup>().ToListAsync();

            // Each product must have BehaviorGroup and MainBehavior set before any lookup runs,
            // because most filters dereference them without a null check; IdBehaviorGroup and
            // IdMainBehavior must be non-null here or Value throws.
            foreach (var product in _productList)
            {
                product.BehaviorGroup = await _behaviorGroupRepository.FindByIdAsync(product.IdBehaviorGroup.Value);
                product.MainBehavior = await _behaviorRepository.FindByIdAsync(product.IdMainBehavior.Value);

                // Only products with a positive enclosure family id get a range; for the rest
                // EnclosureFamilyRange stays unset, which the range filters compare through the
                // null-conditional operator.
                if (product.IdEnclosureFamily > 0)
                {
                    product.EnclosureFamilyRange = _enclosureFamilyRangeEnclosureFamilyRepository.GetEnclosureFamilyRange(product.IdEnclosureFamily);
                }

                // Copies the resolved behaviours onto the matching distribution guide instance,
                // since GetFirstDistributionBoardProduct reads MainBehavior.Name from that list.
                // Communication box guide instances are given the same links.
                var distributionProduct = _distributionProductList.FirstOrDefault(current => current.Id == product.Id);
                if (distributionProduct is not null)
                {
                    distributionProduct.BehaviorGroup = product.BehaviorGroup;
                    distributionProduct.MainBehavior = product.MainBehavior;
                }

                var communicationBoxProduct = _communicationBoxProductList.FirstOrDefault(current => current.Id == product.Id);
                if (communicationBoxProduct is not null)
                {
                    communicationBoxProduct.BehaviorGroup = product.BehaviorGroup;
                    communicationBoxProduct.MainBehavior = product.MainBehavior;
                }
            }
        }

        public string GetBusBarDefaultSort()
        {
            // Returns null when the list is empty or no busbar has behaviours; only the first
            // behaviour's sort is used.
            return _productList?.FirstOrDefault(p => p.ElectricalBehavior == ProductElectricalBehaviorType.BusBar && p.BehaviorGroup.Behaviors != null)?.BehaviorGroup.Behaviors.FirstOrDefault()?.DefaultMarkingSort;
        }

        /// <summary>
        /// Recupere la liste des enveloppes, des panels ou des communications box qui sont des interchangeables avec un produit .
        /// </summary>
        /// <param name="idProduct">Identifiant d'un produit (enveloppe, panel ou communication box).</param>
        /// <param name="doorType">Type de porte désiré.</param>
        /// <returns>Liste des enveloppes, des panels ou des communications box qui sont des interchangeables avec un produit.</returns>
        public IEnumerable<IProduct> GetSimilarDoorCapableProducts(int idProduct, DoorType doorType)
        {
            // FindById may return null, in which case the filters below throw on enumeration; id 0
            // compares against the empty spacing product.
            var similarProduct = FindById(idProduct);
            Func<Product, bool> whereClause = product => product.IdEnclosureFamily == similarProduct.IdEnclosureFamily &&
                    product.IsEnclosure == similarProduct.IsEnclosure &&
                    product.IsCommunicationBox == similarProduct.IsCommunicationBox &&
                    product.IsControlPanel == similarProduct.IsControlPanel &&
                    product.NumberRow == similarProduct.NumberRow &&
                    product.NumberModule == similarProduct.NumberModule &&
                    product.HasSuppliedDoorFull == (doorType == DoorType.Full) &&
                    product.HasSuppliedDoorTransparent == (doorType == DoorType.Transparent);
            Func<Product, bool> whereClauseWithSubEnclosureFamilyRange = product => product.IdEnclosureFamily == similarProduct.IdEnclosureFamily &&
                    product.IdSubEnclosureFamilyRange == similarProduct.IdSubEnclosureFamilyRange &&
                    product.IsEnclosure == similarProduct.IsEnclosure &&
                    product.IsCommunicationBox == similarProduct.IsCommunicationBox &&
                    product.IsControlPanel == similarProduct.IsControlPanel &&
                    product.NumberRow == similarProduct.NumberRow &&
                    product.NumberModule == similarProduct.NumberModule &&
                    product.HasSuppliedDoorFull == (doorType == DoorType.Full) &&
                    product.HasSuppliedDoorTransparent == (doorType == DoorType.Transparent);

            // The sub range id is matched only when the source product has one; otherwise products
            // from any sub range qualify.
            return _productList
                    .Where(similarProduct.IdSubEnclosureFamilyRange is not null ? whereClauseWithSubEnclosureFamilyRange : whereClause);
        }

        public Task<IProduct> GetFirstProductInProductGuideAsync(ProductGuideNodeType productType, bool isQuickConnect)
        {
            if (productType == ProductGuideNodeType.CommunicationBox)
            {
                return Task.FromResult(GetFirstCommunicationBoxProduct(isQuickConnect));
            }

            // Anything other than a communication box opens at the first two-pole RCD entry.
            return Task.FromResult(GetFirstDistributionBoardProduct(ConstantRcd2P, isQuickConnect));
        }

        private IProduct GetFirstDistributionBoardProduct(string mainBehaviour, bool isQuickConnect)
        {
            // Prefers the requested quick connect mode and falls back to the other, so a result is
            // null only when no entry has this behaviour.
            var product = _distributionProductList.FirstOrDefault(p => p.MainBehavior.Name == mainBehaviour && p.IsQuickConnect == isQuickConnect);

            if (product == null)
            {
                product = _distributionProductList.FirstOrDefault(p => p.MainBehavior.Name == mainBehaviour && p.IsQuickConnect != isQuickConnect);
            }

            return product;
        }

        private IProduct GetFirstCommunicationBoxProduct(bool isQuickConnect)
        {
            Product product = null;

            // First, search product with the same quick connect mode
            product = _communicationBoxProductList.FirstOrDefault(p => p.IsQuickConnect == isQuickConnect);

            if (product == null)
            {
                product = _communicationBoxProductList.FirstOrDefault(p => p.IsQuickConnect != isQuickConnect);
            }

            // Unreachable in effect, since the two searches above already cover both quick connect
            // values; only an empty list yields null.
            if (product == null)
            {
                product = _communicationBoxProductList.FirstOrDefault();
            }

            return product;
        }
    }
}
