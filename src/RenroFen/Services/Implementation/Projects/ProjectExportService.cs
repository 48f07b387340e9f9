/*
 * Builds bill-of-materials CSV text for a whole project or for one distribution board, and returns
 * the same product lists as ExportProduct objects or as room-tagged wiring accessory materials for
 * other callers. Each collector walks one part of the model: board materials, meter-board
 * enclosures, rooms' wiring accessories, or the project's other materials. Every collector sends
 * each product through GenerateMaterialsInProjectAsync, which merges rows into a dictionary keyed
 * by product reference, sums quantities and can fill prices from the Valvovan catalogue.
 * BuildExportedFileContentInternalAsync picks which collectors run and whether rows land in one
 * flat dictionary or in per-room and per-board dictionaries, then writes a header and
 * semicolon-separated rows. SaveAndOpenFile writes that text into local storage and asks the
 * platform to open it as text/csv.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Models.DistributionBoard;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.Projects
{
    /// <summary>
    /// Holds no per-export state in fields: each public call creates its own dictionaries and
    /// passes them down, and the fields only keep the injected services and repositories.
    /// </summary>
    public class ProjectExportService : IProjectExportService
    {
        /// <summary>
        /// Column separator used by both AddHeader and AppendMaterialsToContent, so the two must
        /// keep the same column order for the header to line up with the rows.
        /// </summary>
        private const string ConstantCsvSeparator = ";";
        /// <summary>
        /// MIME type handed to the file open service together with the written path.
        /// </summary>
        private const string ConstantCSVMimeType = "text/csv";

        /// <summary>
        /// Supplies LocalStorageFolderPath, the folder SaveAndOpenFile writes into.
        /// </summary>
        private readonly IDataFolderPath _dataFolderPath;
        private readonly IUserDialogs _userDialogs;
        private readonly IFileOpenService _fileOpenService;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly IPlateRangeRepository _plateRangeRepository;
        private readonly IProductRepository _productRepository;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IBusbarService _busbarService;
        private readonly IBusbarProductRepository _busbarProductRepository;
        private readonly ICompositionRepository _compositionRepository;
        /// <summary>
        /// Its HasLocalReference flag adds a local-reference column both in the header and in every
        /// row.
        /// </summary>
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectRoomService _projectRoomService;
        /// <summary>
        /// Only used to reach the currently open project when looking up frame products, which need
        /// not be the project passed to an export.
        /// </summary>
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        /// <summary>
        /// Only stores the injected dependencies without calling any of them.
        /// </summary>
        public ProjectExportService(IDataFolderPath dataFolderPath, IUserDialogs userDialogs, IFileOpenService fileOpenService,
            IWiringAccessoriesService wiringAccessoriesService, IValvovanProductService valvovanProductService,
            IPlateRangeRepository plateRangeRepository, IProductRepository productRepository, IValvovanProductRepository valvovanProductRepository,
            IBusbarService busbarService, IBusbarProductRepository busbarProductRepository, ICompositionRepository compositionRepository,
            IMarketFeatureService marketFeatureService, IProjectRoomService projectRoomService, IProjectStateService projectStateService,
            IProjectStructureTreeService projectStructureTreeService, IProjectBoardNodeService projectBoardNodeService)
        {
            _dataFolderPath = dataFolderPath;
            _userDialogs = userDialogs;
            _fileOpenService = fileOpenService;
            _wiringAccessoriesService = wiringAccessoriesService;
            _plateRangeRepository = plateRangeRepository;
            _productRepository = productRepository;
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
            _busbarService = busbarService;
            _busbarProductRepository = busbarProductRepository;
            _compositionRepository = compositionRepository;
            _marketFeatureService = marketFeatureService;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
            _projectStructureTreeService = projectStructureTreeService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        /// <summary>
        /// Single-board export: no project, board products only, merged flat, without prices; with
        /// a null project only the node branch of the shared builder does any work.
        /// </summary>
        public async Task<StringBuilder> BuildExportedFileContentAsync(ProjectDistributionBoardNode projectDistributionBoardNode)
        {
            return await BuildExportedFileContentInternalAsync(null, projectDistributionBoardNode,
                true, false, false, false, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Project export where each flag turns on one collector; isDetailedByRoomOrByBoard sends
        /// boards into per-board groups, wiring accessories into per-room groups and other products
        /// into their own group, and adds a leading location column.
        /// </summary>
        public async Task<StringBuilder> BuildExportedFileContentAsync(IProject project, bool isWithDistributionBoards, bool isWithWiringAccessories,
            bool isWithOtherProducts, bool isDetailedByRoomOrByBoard, bool isWithPrice)
        {
            return await BuildExportedFileContentInternalAsync(project, null,
                isWithDistributionBoards, isWithWiringAccessories, isWithOtherProducts, isDetailedByRoomOrByBoard, isWithPrice).ConfigureAwait(false);
        }

        /// <summary>
        /// Collectors fill up to four containers: the flat materialsInProject, the per-room and
        /// per-board lists, and materialsOtherProducts. In flat mode every enabled collector writes
        /// into materialsInProject, so a reference found both as a board part and as a wiring
        /// accessory becomes one summed row.
        /// </summary>
        private async Task<StringBuilder> BuildExportedFileContentInternalAsync(IProject project, ProjectDistributionBoardNode distributionBoardNode,
                bool isWithDistributionBoards, bool isWithWiringAccessories, bool isWithOtherProducts, bool isDetailedByRoomOrByBoard, bool isWithPrice)
        {
            var exportedFileContent = new StringBuilder();
            Dictionary<string, CsvContent> materialsInProject = new Dictionary<string, CsvContent>();
            List<(string Room, Dictionary<string, CsvContent> MaterialsInProject)> materialsByRoom = new List<(string Room, Dictionary<string, CsvContent> MaterialsInProject)>();
            List<(string Board, Dictionary<string, CsvContent> MaterialsInProject)> materialsByBoard = new List<(string Board, Dictionary<string, CsvContent> MaterialsInProject)>();
            Dictionary<string, CsvContent> materialsOtherProducts = new Dictionary<string, CsvContent>();

            if (isWithDistributionBoards)
            {
                // A given node takes precedence over the project: it is collected flat even in
                // detailed mode, and its rows are then written under the distribution-board label.
                if (distributionBoardNode != null)
                {
                    await AddProductsForDistributionBoardInCSVAsync(distributionBoardNode, materialsInProject, isWithPrice).ConfigureAwait(false);
                }
                else
                {
                    if (isDetailedByRoomOrByBoard)
                    {
                        await AddDistributionBoardProductsByBoardInCSVAsync(project, materialsByBoard, isWithPrice).ConfigureAwait(false);
                    }
                    else
                    {
                        await AddDistributionBoardProductsForBoardsInCSVAsync(project, materialsInProject, isWithPrice).ConfigureAwait(false);
                    }
                }
            }

            if (isWithWiringAccessories)
            {
                if (isDetailedByRoomOrByBoard)
                {
                    await AddWiringAccessoriesByRoomInCSVAsync(project, materialsByRoom, isWithPrice).ConfigureAwait(false);
                }
                else
                {
                    await AddWiringAccessoriesInCSVAsync(project, materialsInProject, isWithPrice).ConfigureAwait(false);
                }
            }

            if (isWithOtherProducts)
            {
                if (isDetailedByRoomOrByBoard)
                {
                    // In detailed mode other products get their own dictionary so they are written
                    // under their own location label instead of being mixed with board rows.
                    await AddOtherProductsInCSVAsync(project, materialsOtherProducts, isWithPrice).ConfigureAwait(false);
                }
                else
                {
                    await AddOtherProductsInCSVAsync(project, materialsInProject, isWithPrice).ConfigureAwait(false);
                }
            }


            // Decided over every container before the header is written, so a Remarks column
            // appears in the header and in all rows as soon as any single row has a remark, and
            // rows without one get an empty cell.
            bool hasRemarksColumn = materialsInProject?.Any(item => !string.IsNullOrEmpty(item.Value.Remarks)) == true ||
                materialsOtherProducts?.Any(item => !string.IsNullOrEmpty(item.Value.Remarks)) == true ||
                materialsByRoom?.Any(item => item.MaterialsInProject.Any(material => !string.IsNullOrEmpty(material.Value.Remarks))) == true ||
                materialsByBoard?.Any(item => item.MaterialsInProject.Any(material => !string.IsNullOrEmpty(material.Value.Remarks))) == true;

            // The header comes first and the sections follow in a fixed order: rooms, boards,
            // other products, then the flat dictionary.
            AddHeader(exportedFileContent, isDetailedByRoomOrByBoard, isWithPrice, hasRemarksColumn);

            foreach (var tuple in materialsByRoom)
            {
                string roomName = tuple.Room;
                Dictionary<string, CsvContent> materials = tuple.MaterialsInProject;
                AppendMaterialsToContent(materials, roomName, exportedFileContent, isDetailedByRoomOrByBoard, isWithPrice, hasRemarksColumn);
            }
            foreach (var tuple in materialsByBoard)
            {
                string boardName = tuple.Board;
                Dictionary<string, CsvContent> materials = tuple.MaterialsInProject;
                AppendMaterialsToContent(materials, boardName, exportedFileContent, isDetailedByRoomOrByBoard, isWithPrice, hasRemarksColumn);
            }

            // An empty dictionary appends nothing, so in flat mode this call and the room and
            // board loops add no rows.
            AppendMaterialsToContent(materialsOtherProducts, AppResources.ProjectPropertiesOtherProducts, exportedFileContent, isDetailedByRoomOrByBoard, isWithPrice, hasRemarksColumn);

            // The flat dictionary is labelled as distribution board; the label is only written in
            // detailed mode, where this dictionary holds just the rows of a single given node.
            AppendMaterialsToContent(materialsInProject, AppResources.ProjectExportCsvDistributionBoard, exportedFileContent, isDetailedByRoomOrByBoard, isWithPrice, hasRemarksColumn);

            return exportedFileContent;
        }

        /// <summary>
        /// Writes the text as UTF-8 into the local storage folder and then opens it; every failure
        /// is logged and reported with an alert, and none is rethrown to the caller.
        /// </summary>
        public void SaveAndOpenFile(StringBuilder exportedFileContent, string fileName)
        {
            var filePath = Path.Combine(_dataFolderPath.LocalStorageFolderPath, fileName);
            // Stays true when the first write succeeds; the catch sets it to false, and false is
            // what sends control into the retry with a changed file name.
            bool fileDamaged = true;
            try
            {
                File.WriteAllText(filePath, exportedFileContent.ToString(), Encoding.UTF8);
            }
            catch (System.Exception e)
            {
                Services.Logger.AddError(e, "file corrupted");
                fileDamaged = false;
            }

            if (!fileDamaged)
            {
                // Retries under a new name with 1 appended before the extension, for example
                // report.csv becomes report1.csv; filePath is updated too, so the open call below
                // uses the file actually written.
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                var fileExtension = Path.GetExtension(fileName);
                fileName = fileNameWithoutExtension + "1" + fileExtension;
                filePath = Path.Combine(_dataFolderPath.LocalStorageFolderPath, fileName);
                try
                {
                    File.WriteAllText(filePath, exportedFileContent.ToString(), Encoding.UTF8);
                }
                catch (System.Exception e)
                {
                    _userDialogs.Alert(AppResources.DistributionBoardCSVFileOpenError);
                    Services.Logger.AddError(e, "file corrupted after second try");
                    // Returns without trying to open anything when the second write also throws.
                    return;
                }
            }

            try
            {
                // Reached after either write succeeded; an open failure only shows an alert and
                // logs, and the written file stays on disk.
                _fileOpenService.Open(filePath, ConstantCSVMimeType);
            }
            catch (System.Exception e)
            {
                _userDialogs.Alert(AppResources.DistributionBoardCSVFileOpenError);
                Services.Logger.AddError(e, "");
            }
        }

        /// <summary>
        /// Returns the board's rows without prices as ExportProduct values, calling the
        /// regular-board collector directly, so the meter-board check of
        /// AddProductsForDistributionBoardInCSVAsync is not made here. The Select is deferred and
        /// runs when the caller enumerates, over a dictionary only this call holds.
        /// </summary>
        public async Task<IEnumerable<ExportProduct>> GetDistributionBoardProductsAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            var materialsInProject = new Dictionary<string, CsvContent>();
            await AddRegularDistributionBoardProductsInCSVAsync(distributionBoardNode, materialsInProject, false);

            return materialsInProject.Select((keyValuePair) =>
            {
                return new ExportProduct()
                {
                    Reference = keyValuePair.Key,
                    Quantity = keyValuePair.Value.Quantity,
                    Label = keyValuePair.Value.SearchLabel
                };
            });
        }

        /// <summary>
        /// Same projection as the other getters, fed only by the BrarorenReady meter-board
        /// collector, so busbar, cover and preequipped rail groups are absent.
        /// </summary>
        public async Task<IEnumerable<ExportProduct>> GetMeterBoardBrarorenReadyProductsAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            var materialsInProject = new Dictionary<string, CsvContent>();
            await AddMeterBoardBrarorenReadyProductsAsync(distributionBoardNode, materialsInProject, false);

            return materialsInProject.Select((keyValuePair) =>
            {
                return new ExportProduct()
                {
                    Reference = keyValuePair.Key,
                    Quantity = keyValuePair.Value.Quantity,
                    Label = keyValuePair.Value.SearchLabel
                };
            });
        }

        /// <summary>
        /// Fed only by the ZPlan collector: enclosures, kits, fields and busbars filtered against
        /// composite products, plus the configuration's accessories.
        /// </summary>
        public async Task<IEnumerable<ExportProduct>> GetMeterBoardZplanProductsAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            var materialsInProject = new Dictionary<string, CsvContent>();
            await AddMeterBoardZplanProductsAsync(distributionBoardNode, materialsInProject, false);

            return materialsInProject.Select((keyValuePair) =>
            {
                return new ExportProduct()
                {
                    Reference = keyValuePair.Key,
                    Quantity = keyValuePair.Value.Quantity,
                    Label = keyValuePair.Value.SearchLabel
                };
            });
        }

        /// <summary>
        /// Fed only by the Flow collector, which returns an empty result when the board has no
        /// energy management system.
        /// </summary>
        public async Task<IEnumerable<ExportProduct>> GetMeterBoardFlowProductsAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            var materialsInProject = new Dictionary<string, CsvContent>();
            await AddMeterBoardFlowProductsAsync(distributionBoardNode, materialsInProject, false);

            return materialsInProject.Select((keyValuePair) =>
            {
                return new ExportProduct()
                {
                    Reference = keyValuePair.Key,
                    Quantity = keyValuePair.Value.Quantity,
                    Label = keyValuePair.Value.SearchLabel
                };
            });
        }

        /// <summary>
        /// Gathers every room into one dictionary, so a reference used in several rooms yields one
        /// entry with the summed quantity; a null project yields an empty result.
        /// </summary>
        public async Task<IEnumerable<ExportProduct>> GetWiringAccessoriesProductsAsync(IProject project)
        {
            var materialsInProject = new Dictionary<string, CsvContent>();
            await AddWiringAccessoriesInCSVAsync(project, materialsInProject, false).ConfigureAwait(false);

            return materialsInProject.Select((keyValuePair) =>
            {
                return new ExportProduct()
                {
                    Reference = keyValuePair.Key,
                    Quantity = keyValuePair.Value.Quantity,
                    Label = keyValuePair.Value.SearchLabel
                };
            });
        }

        /// <summary>
        /// Builds and returns the list of products to export for BrarorenCad feature
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public async Task<IEnumerable<HagercadExportWiringAccessoriesMaterial>> GetBrarorenCadExportWiringAccessoriesProductsAsync(IProject project)
        {
            var brarorenCadWiringAccessoriesMaterials = new List<HagercadExportWiringAccessoriesMaterial>();

            var rooms = _projectRoomService.GetRooms(project);

            //First computing all wiringAccessories (1 room = 1 list product)
            //Then generating exportedFileContent
            foreach (var room in rooms)
            {
                // A fresh dictionary per room keeps quantities per room, so the same reference in
                // two rooms gives two materials, each tagged with its room's IdLocation and Index.
                var materialsInProject = new Dictionary<string, CsvContent>();

                await AddWiringAccessoriesForRoomAsync(room, materialsInProject, isWithPrice: false).ConfigureAwait(false);
                foreach (var item in materialsInProject)
                {
                    // The decimal quantity is cast to int, which drops any fraction: 2.7 becomes
                    // 2.
                    brarorenCadWiringAccessoriesMaterials.Add(new HagercadExportWiringAccessoriesMaterial() { RoomLocationId = room.IdLocation, RoomIndex = room.Index, Quantity = (int)item.Value.Quantity, Reference = item.Key });
                }
            }

            return brarorenCadWiringAccessoriesMaterials;
        }

        #region private methods
        /// <summary>
        /// Generates the CSV export file for MeterBoard (BrarorenReady), based on given distribution board node.
        /// </summary>
        /// <param name="distributionBoardNode">Distribution board node to export.</param>
        /// <param name="materialsInProject">Products</param>
        /// <param name="isWithPrice">Wether the export contains prices</param>
        private async Task AddMeterBoardBrarorenReadyProductsAsync(ProjectDistributionBoardNode distributionBoardNode,
            Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // Visits every rail group across enclosures, kits, fields and distribution rails;
            // busbar groups are left to the ZPlan collector's second pass and cover groups are not
            // exported at all.
            var meterBoardConfiguration = distributionBoardNode.MeterBoardConfiguration;

            foreach (var enclosure in meterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var distributionRail in field.DistributionRails)
                        {
                            foreach (var railGroup in distributionRail.RailProductsGroups)
                            {
                                // without Prewired is important
                                // prewired products, other than busbars, should be
                                // delivered preassembled on moyadis mains circuit breaker
                                // so why report them in the bill material
                                if (railGroup.IsPreequipped ||
                                    railGroup.ZPlanBehaviourType == ZPlanBehaviourType.BusBar ||
                                    railGroup.ZPlanBehaviourType == ZPlanBehaviourType.Covers)
                                {
                                    continue;
                                }

                                // GetProduct may return no product or one with a non-positive Id;
                                // both cases are skipped below.
                                var railProduct = railGroup.GetProduct();

                                // Each remaining group adds exactly one unit, so two groups using
                                // the same reference end up as one row with quantity 2.
                                if (railProduct == null || railProduct.Id <= 0)
                                {
                                    continue;
                                }

                                //quantity may be ignored in the computation
                                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, railProduct, isWithPrice);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates the CSV export file for MeterBoard (ZPlan), based on given distribution board node.
        /// </summary>
        /// <param name="distributionBoardNode">Distribution board node to export.</param>
        /// <param name="materialsInProject">Products</param>
        /// <param name="isWithPrice">Wether the export contains prices</param>
        private async Task AddMeterBoardZplanProductsAsync(ProjectDistributionBoardNode distributionBoardNode,
            Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // Returns nothing when the board or its meter configuration is missing; when only
            // Enclosures is null, both enclosure passes are skipped but the configuration
            // accessories at the end are still added.
            var meterBoardConfiguration = distributionBoardNode?.MeterBoardConfiguration;

            if (meterBoardConfiguration == null)
            {
                return;
            }

            if (meterBoardConfiguration.Enclosures != null)
            {
                // These lists hold the remaining first-level parts of the current enclosure and
                // kit; IsStillAvailableFromACompositeProduct removes each part it matches, so one
                // part delivered inside a composite hides exactly one occurrence of that product.
                List<IProduct> kitCompositionProducts, enclosureCompositionProducts;
                foreach (var enclosure in meterBoardConfiguration.Enclosures)
                {
                    // Reset per enclosure so a kit list left over from the previous enclosure
                    // cannot absorb products of this one.
                    kitCompositionProducts = null;

                    // Loaded once per enclosure and shared by all its kits in this pass, so its
                    // parts are used up across those kits.
                    enclosureCompositionProducts = GetCompositionProducts(enclosure.IdProduct);

                    //add Enclosure
                    if (enclosure.MeterEnclosureProduct != null)
                    {
                        await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, enclosure.MeterEnclosureProduct.Product, isWithPrice).ConfigureAwait(false);
                    }

                    //add enclosure accessories
                    if (enclosure.Accessories != null)
                    {
                        foreach (var accessory in enclosure.Accessories)
                        {
                            // Accessories, here and for fields and the configuration, skip the
                            // composite check and are always added with their own quantity.
                            await AddAccessoriesInCSVAsync(materialsInProject, accessory, isWithPrice).ConfigureAwait(false);
                        }
                    }

                    foreach (var kit in enclosure.Kits)
                    {
                        // Replaced for each kit, so every kit starts from its full composition
                        // list, while the enclosure list keeps only what earlier kits left.
                        kitCompositionProducts = GetCompositionProducts(kit.IdProduct);

                        //add MeterBoardEnclosureKit
                        if (kit.MeterEnclosureKitProduct != null)
                        {
                            await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, kit.MeterEnclosureKitProduct.Product, isWithPrice).ConfigureAwait(false);
                        }

                        foreach (var field in kit.Fields)
                        {
                            //add SurgeProtectionDevice
                            var surgeProtectionDevice = field.SurgeProtectionDevice;
                            // Runs before the null and composite checks so a device known only by
                            // Id gets its Product; if the lookup finds none, the composite check
                            // returns false and GenerateMaterialsInProjectAsync ignores the null
                            // product.
                            AssureProductIsSet(surgeProtectionDevice, field.IdSurgeProtectionDevice);
                            // A device supplied by the enclosure or kit composition is not listed
                            // separately; the enclosure list is searched before the kit list.
                            if (surgeProtectionDevice != null && !IsStillAvailableFromACompositeProduct(surgeProtectionDevice.Product, enclosureCompositionProducts, kitCompositionProducts))
                            {
                                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, surgeProtectionDevice.Product, isWithPrice).ConfigureAwait(false);
                            }

                            //add field accessories
                            if (field.Accessories != null)
                            {
                                foreach (var accessory in field.Accessories)
                                {
                                    await AddAccessoriesInCSVAsync(materialsInProject, accessory, isWithPrice).ConfigureAwait(false);
                                }
                            }

                            foreach (var meterSlot in field.MeterSlots)
                            {
                                //add SelectiveMainCircuitBreaker
                                var selectiveMainCircuitBreaker = meterSlot.SelectiveMainCircuitBreaker;
                                // Same lookup-then-filter rule as for the surge protection device,
                                // one breaker per meter slot.
                                AssureProductIsSet(selectiveMainCircuitBreaker, meterSlot.IdSelectiveMainCircuitBreakerProduct);
                                if (selectiveMainCircuitBreaker != null && !IsStillAvailableFromACompositeProduct(selectiveMainCircuitBreaker.Product, enclosureCompositionProducts, kitCompositionProducts))
                                {
                                    await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, selectiveMainCircuitBreaker.Product, isWithPrice).ConfigureAwait(false);
                                }
                            }
                        }
                    }

                    // Cleared at the end of each enclosure so no list carries into the next one.
                    kitCompositionProducts = null;
                    enclosureCompositionProducts = null;
                }

                // *** 2nd pass: busbars *** //
                foreach (var enclosure in meterBoardConfiguration.Enclosures)
                {
                    kitCompositionProducts = null;
                    // The second pass reloads the composition lists, so busbars are matched
                    // against full lists, not against what the first pass used up. Example: an
                    // enclosure composite with one busbar X and one breaker Y loses Y in pass one,
                    // and a rail group using X is still hidden in pass two.
                    enclosureCompositionProducts = GetCompositionProducts(enclosure.IdProduct);

                    foreach (var kit in enclosure.Kits)
                    {
                        kitCompositionProducts = GetCompositionProducts(kit.IdProduct);

                        foreach (var field in kit.Fields)
                        {
                            foreach (var distributionRail in field.DistributionRails)
                            {
                                foreach (var railGroup in distributionRail.RailProductsGroups)
                                {
                                    if (railGroup.ZPlanBehaviourType == ZPlanBehaviourType.BusBar)
                                    {
                                        var busBarProduct = railGroup.GetProduct();
                                        if (busBarProduct == null || busBarProduct.Id <= 0)
                                        {
                                            continue;
                                        }

                                        if (!IsStillAvailableFromACompositeProduct(busBarProduct, enclosureCompositionProducts, kitCompositionProducts))
                                        {
                                            // Pricing is passed as false, so busbar rows first
                                            // created here carry no unit or total price even when
                                            // the export asks for prices.
                                            await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, busBarProduct, false).ConfigureAwait(false);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    kitCompositionProducts = null;
                }
            }

            //add off grid products
            if (meterBoardConfiguration.Accessories != null)
            {
                // Configuration-level accessories are added whether or not there are enclosures.
                foreach (var accessory in meterBoardConfiguration.Accessories)
                {
                    await AddAccessoriesInCSVAsync(materialsInProject, accessory, isWithPrice);
                }
            }
        }

        /// <summary>
        /// bug 6169 [COMPOSITION] - Le bandeau de connexion nécessite l'intervention de l'utilisateur pour récupérer la référence du produit composé
        /// Assures the Product if referenced from the markingProduct is set. If not, get it from repository.
        /// Needed when importing boards from Web. Because only Id are imported. (typically in the  case of SurgeProtection device that do not come with composition)
        /// </summary>
        /// <param name="markingProduct"></param>
        /// <param name="idProduct"></param>
        private void AssureProductIsSet(IMarkingProduct markingProduct, int idProduct)
        {
            // Only fills a missing Product and only for a non-zero Id; an existing Product is
            // never replaced. The loaded product is written onto the model object, so it stays set
            // after the export.
            if (markingProduct != null && markingProduct.Product == null && idProduct != 0)
            {
                markingProduct.Product = _productRepository.FindById(idProduct);
            }
        }

        /// <summary>
        /// Generates the CSV export file for MeterBoard (Flow), based on given distribution board node.
        /// </summary>
        /// <param name="distributionBoardNode">Distribution board node to export.</param>
        /// <param name="materialsInProject">Products</param>
        /// <param name="isWithPrice">Wether the export contains prices</param>
        private async Task AddMeterBoardFlowProductsAsync(ProjectDistributionBoardNode distributionBoardNode,
            Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // Any missing link from the board to the energy management system ends the method with
            // nothing added.
            var energyManagementSystem = distributionBoardNode?.MeterBoardConfiguration?.EnergyManagementSystem;

            if (energyManagementSystem == null)
            {
                return;
            }

            //add Production StorageKit
            if (energyManagementSystem.StorageKitProduct != null)
            {
                // Storage kit and controller exclude each other: the controller is considered only
                // when no storage kit product is set at all.
                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, energyManagementSystem.StorageKitProduct.Product, isWithPrice).ConfigureAwait(false);
            }
            //add EnergyManagementController if Storage kit is null
            else if (energyManagementSystem.EnergyManagementController?.Product != null)
            {
                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, energyManagementSystem.EnergyManagementController.Product, isWithPrice).ConfigureAwait(false);
            }

            //add GridDisconnector
            if (energyManagementSystem.GridDisconnectorProduct != null)
            {
                // The grid disconnector is passed directly, without a Product step, and is added
                // whichever of storage kit or controller was chosen.
                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, energyManagementSystem.GridDisconnectorProduct, isWithPrice).ConfigureAwait(false);
            }

            //add Accessories
            if (energyManagementSystem.Accessories != null)
            {
                foreach (var accessory in energyManagementSystem.Accessories)
                {
                    await AddAccessoriesInCSVAsync(materialsInProject, accessory, isWithPrice).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Checks if a given <see cref="IProduct"/> is available from a composite product.
        /// </summary>
        /// <param name="product">Product to check.</param>
        /// <param name="enclosureCompositionProducts">The composite products of an <see cref="IMeterBoardEnclosure"/>.</param>
        /// <param name="kitCompositionProducts">The composite products of an <see cref="IMeterBoardKit"/>.</param>
        /// <returns>True if the product is already in a composite product.</returns>
        private bool IsStillAvailableFromACompositeProduct(IProduct product, List<IProduct> enclosureCompositionProducts, List<IProduct> kitCompositionProducts)
        {
            //linked to bug 4598
            var compositionProductsLists = new List<IProduct>[] { enclosureCompositionProducts, kitCompositionProducts };
            // Searches the enclosure list, then the kit list, comparing with ==, which for the
            // interface type IProduct compares references. The first match is removed so one
            // composite part covers one occurrence: with the list [A, A], a third A returns false.
            foreach (var list in compositionProductsLists)
            {
                if (list != null)
                {
                    var index = list.FindIndex(p => p == product);
                    if (index != -1)
                    {
                        list.RemoveAt(index);
                        return true;
                    }
                }
            }

            // Also false when both lists are null, which is what GetCompositionProducts returns
            // for unknown or non-composite products.
            return false;
        }

        /// <summary>
        /// Gets the products according to the first composition level for a given product id.
        /// </summary>
        /// <param name="idProduct">The id product.</param>
        /// <returns>Composition products of a given product.</returns>
        private List<IProduct> GetCompositionProducts(int idProduct)
        {
            // Returns null rather than an empty list when the Id is zero, the product is not found
            // or it is not Composite; IsStillAvailableFromACompositeProduct skips null lists.
            if (idProduct == 0 || _productRepository.FindById(idProduct)?.ProductType != ProductType.Composite)
            {
                return null;
            }

            var allEnclosureCompositions = _compositionRepository.GetCompositionsForProduct(idProduct);
            // Capacity is the summed composition quantity cast to int, the expected number of
            // entries after the expansion below.
            var enclosureCompositionProducts = new List<IProduct>((int)allEnclosureCompositions.Sum(item => item.Quantity));
            foreach (var composition in allEnclosureCompositions)
            {
                // Each composition adds its product Quantity times, so compositions A with 2 and B
                // with 1 give [A, A, B]; fractions are dropped by the cast and unknown product Ids
                // add nothing.
                var quantity = (int)composition.Quantity;
                var product = _productRepository.FindById(composition.IdProduct);
                if (product != null)
                {
                    //multiple instances according quantity.
                    enclosureCompositionProducts.AddRange(Enumerable.Repeat(product, quantity));
                }
            }
            return enclosureCompositionProducts;
        }

        private async Task AddDistributionBoardProductsByBoardInCSVAsync(IProject project,
            List<(string Board, Dictionary<string, CsvContent> MaterialsInProject)> materialsByBoard, bool isWithPrice)
        {
            // Each board gets its own dictionary and one list entry named after
            // DistributionBoard.Name, in the order the tree service returns the boards.
            foreach (var projectDistributionBoardNode in _projectStructureTreeService.GetProjectDistributionBoardNodes(project))
            {
                var distributionBoardMaterialsInProject = new Dictionary<string, CsvContent>();
                await AddProductsForDistributionBoardInCSVAsync(projectDistributionBoardNode, distributionBoardMaterialsInProject, isWithPrice).ConfigureAwait(false);
                materialsByBoard.Add((projectDistributionBoardNode.DistributionBoard.Name, distributionBoardMaterialsInProject));
            }
        }

        private async Task AddDistributionBoardProductsForBoardsInCSVAsync(IProject project,
            Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // All boards share one dictionary, so equal references across boards are summed into a
            // single row.
            foreach (var projectDistributionBoardNode in _projectStructureTreeService.GetProjectDistributionBoardNodes(project))
            {
                await AddProductsForDistributionBoardInCSVAsync(projectDistributionBoardNode, materialsInProject, isWithPrice).ConfigureAwait(false);
            }
        }

        private async Task AddProductsForDistributionBoardInCSVAsync(ProjectDistributionBoardNode projectDistributionBoardNode,
            Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // A board with a created meter configuration is collected by all three meter-board
            // collectors into the same dictionary instead of the regular collector; a reference
            // reported by two of them is summed.
            if (_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(projectDistributionBoardNode))
            {
                //exports separated export file for brarorenReady, zPlan and flow
                await AddMeterBoardZplanProductsAsync(projectDistributionBoardNode, materialsInProject, isWithPrice).ConfigureAwait(false);
                await AddMeterBoardFlowProductsAsync(projectDistributionBoardNode, materialsInProject, isWithPrice).ConfigureAwait(false);
                await AddMeterBoardBrarorenReadyProductsAsync(projectDistributionBoardNode, materialsInProject, isWithPrice).ConfigureAwait(false);
            }
            else
            {
                await AddRegularDistributionBoardProductsInCSVAsync(projectDistributionBoardNode, materialsInProject, isWithPrice).ConfigureAwait(false);
            }
        }

        private async Task AddRegularDistributionBoardProductsInCSVAsync(ProjectDistributionBoardNode projectDistributionBoardNode,
                Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // Three board kinds are checked in this order: vision board, consumer unit, then any
            // other board.
            if (_projectBoardNodeService.CheckIsVisionBoard(projectDistributionBoardNode))
            {
                var visionProduct = _projectBoardNodeService.GetVisionProduct(projectDistributionBoardNode);
                // The vision cabinet counts once; its accessories follow with their own
                // quantities.
                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, visionProduct.Product, isWithPrice).ConfigureAwait(false);

                //Subequipment (VisionProductAccessories)
                if (projectDistributionBoardNode.VisionCabinetProductAccessories?.Any() == true)
                {
                    foreach (var accessory in projectDistributionBoardNode.VisionCabinetProductAccessories)
                    {
                        var product = _productRepository.FindById(accessory.IdProduct);
                        await GenerateMaterialsInProjectAsync(materialsInProject, accessory.Quantity, product, isWithPrice).ConfigureAwait(false);
                    }

                }
            }
            else if (_projectBoardNodeService.CheckIsConsumerUnit(projectDistributionBoardNode))
            {
                var consumerUnitProduct = _projectBoardNodeService.GetConsumerUnitProduct(projectDistributionBoardNode);
                await GenerateMaterialsInProjectAsync(materialsInProject, Decimal.One, consumerUnitProduct.Product, isWithPrice).ConfigureAwait(false);

                // The consumer unit product's compositions tell how many of each material are
                // already delivered inside it.
                var compositions = _compositionRepository.GetCompositionsForProduct(consumerUnitProduct.IdProduct);
                foreach (var material in projectDistributionBoardNode.Materials)
                {
                    var product = _productRepository.FindById(material.IdProduct);

                    // Enclosure products among the materials are not exported in the consumer unit
                    // case.
                    if (product.IsEnclosure == true)
                    {
                        continue;
                    }

                    var materialQuantity = compositions
                        .FirstOrDefault(composition => composition.IdProduct == material.IdProduct)?
                        .Quantity ?? 0;

                    // Only the quantity beyond what the composition supplies is exported: material
                    // quantity 5 with composition quantity 2 adds 3, while a composition quantity
                    // of 5 or more adds nothing. A material absent from the composition counts in
                    // full.
                    var quantity = (material.Quantity - materialQuantity);
                    if (quantity <= 0)
                    {
                        continue;
                    }

                    await GenerateMaterialsInProjectAsync(materialsInProject, quantity, product, isWithPrice).ConfigureAwait(false);
                }
            }
            else
            {
                foreach (var material in projectDistributionBoardNode.Materials)
                {
                    foreach (var accessory in material.Accessories)
                    {
                        var product = _productRepository.FindById(accessory.IdProduct);
                        // Accessory quantities are per material unit, so an accessory of quantity
                        // 2 on a material of quantity 3 adds 6.
                        await GenerateMaterialsInProjectAsync(materialsInProject, accessory.Quantity * material.Quantity, product, isWithPrice).ConfigureAwait(false);
                    }

                    var prod = _productRepository.FindById(material.IdProduct);
                    await GenerateMaterialsInProjectAsync(materialsInProject, material.Quantity, prod, isWithPrice).ConfigureAwait(false);
                }

                // Busbars are computed after all materials and grouped by IdBusbarProduct, each
                // group's size becoming the quantity: three computed busbars with the same Id give
                // one call with quantity 3.
                var busbarProducts = await _busbarService.ComputeBusbarsAsync(projectDistributionBoardNode).ConfigureAwait(false);
                if (busbarProducts != null)
                {
                    var groupedBusbarProducts = busbarProducts.GroupBy(item => item.IdBusbarProduct)
                        .Select(item => (Count: item.Count(), item.First().IdBusbarProduct));

                    foreach (var busbarProduct in groupedBusbarProducts)
                    {
                        var idBusbarProduct = busbarProduct.IdBusbarProduct;
                        var quantity = busbarProduct.Count;
                        var product = _busbarProductRepository.FindProductByIdBusbarProduct(idBusbarProduct);
                        await GenerateMaterialsInProjectAsync(materialsInProject, quantity, product, isWithPrice).ConfigureAwait(false);
                    }

                    // Complements are computed from the ungrouped busbar list, and only when
                    // ComputeBusbarsAsync returned a list.
                    var complements = await _busbarService.ComputeComplements(projectDistributionBoardNode, busbarProducts).ConfigureAwait(false);
                    foreach (var busbarProduct in complements)
                    {
                        var product = busbarProduct.Product;
                        var quantity = busbarProduct.Quantity;
                        await GenerateMaterialsInProjectAsync(materialsInProject, quantity, product, isWithPrice).ConfigureAwait(false);
                    }
                }
            }
        }

        private async Task AddWiringAccessoriesInCSVAsync(IProject project, Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // A null project gives no wiring accessories here. The by-room variant and
            // GetBrarorenCadExportWiringAccessoriesProductsAsync require a non-null project.
            if (project != null)
            {
                var rooms = _projectRoomService.GetRooms(project);
                foreach (var room in rooms)
                {
                    await AddWiringAccessoriesForRoomAsync(room, materialsInProject, isWithPrice).ConfigureAwait(false);
                }
            }
        }

        private async Task AddWiringAccessoriesByRoomInCSVAsync(IProject project,
            List<(string Room, Dictionary<string, CsvContent> MaterialsInProject)> materialsByRoom, bool isWithPrice)
        {
            // One entry per room in the order GetRooms returns them, named after room.Name; a room
            // without accessories still gets an entry whose empty dictionary writes no rows.
            var rooms = _projectRoomService.GetRooms(project);
            foreach (var room in rooms)
            {
                var materialsInProject = new Dictionary<string, CsvContent>();
                await AddWiringAccessoriesForRoomAsync(room, materialsInProject, isWithPrice).ConfigureAwait(false);
                materialsByRoom.Add((room.Name, materialsInProject));
            }
        }

        private async Task AddOtherProductsInCSVAsync(IProject project, Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            // Other materials are looked up by Id in the Valvovan catalogue repository rather than
            // the product repository; an Id with no entry is skipped by the null check in
            // GenerateMaterialsInProjectAsync.
            if (project.OtherMaterials != null)
            {
                foreach (Material material in project.OtherMaterials)
                {
                    var product = await _valvovanProductRepository.FindByIdAsync(material.IdProduct).ConfigureAwait(false);
                    await GenerateMaterialsInProjectAsync(materialsInProject, material.Quantity, product, isWithPrice);
                }
            }
        }

        /// <summary>
        /// Adds autonomous mechanisms first, then for each plate function item either a complete
        /// product or its mechanisms and rockers, then optional backlight parts, then a frame and
        /// plate when still required.
        /// </summary>
        private async Task AddWiringAccessoriesForRoomAsync(IRoom room, Dictionary<string, CsvContent> materialsInProject, bool isWithPrice)
        {
            foreach (var autonomousWiringAccessoriesItemMechanismAssociation in room.AutonomousWiringAccessoriesItemMechanismAssociations)
            {
                // Autonomous mechanisms are looked up by mechanism function only; a lookup without
                // result adds nothing.
                var mechanismProductForAutonomousProduct = _wiringAccessoriesService.GetAutonomousMechanismProductByMechanismFunction(autonomousWiringAccessoriesItemMechanismAssociation.IdMechanismFunction);

                if (mechanismProductForAutonomousProduct != null)
                {
                    await GenerateMaterialsInProjectAsync(materialsInProject, mechanismProductForAutonomousProduct.Quantity, mechanismProductForAutonomousProduct.Product, isWithPrice).ConfigureAwait(false);
                }
            }

            foreach (var plateFunctionItem in room.PlateFunctionItems)
            {
                // Starts true and is cleared by a complete product or by an Associated mechanism;
                // it governs both the frame and the plate.
                var isPlateProductRequired = true;

                var hasBeenAlreadyAdded = false;
                if (plateFunctionItem.ProductType == WiringAccessoriesProductType.Complete)
                {
                    // A complete product stands in for all mechanisms and rockers; if the lookup
                    // finds none, the item falls through to the mechanism loop below.
                    var completeMechanismProduct = _wiringAccessoriesService.GetCompleteMechanismProduct(plateFunctionItem);
                    if (completeMechanismProduct != null)
                    {
                        await GenerateMaterialsInProjectAsync(materialsInProject, completeMechanismProduct.Quantity, completeMechanismProduct.Product, isWithPrice).ConfigureAwait(false);
                        hasBeenAlreadyAdded = true;
                        isPlateProductRequired = false; //We don't need a plate for a complete product
                    }
                }

                if (!hasBeenAlreadyAdded)
                {
                    foreach (var mechanismFunctionAssociation in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
                    {
                        var mechanismFunctionId = mechanismFunctionAssociation.IdMechanismFunction;
                        // Each mechanism function of the item adds its mechanism and its rocker,
                        // both chosen by the item's rocker texture and range.
                        var mechanismProduct = _wiringAccessoriesService.GetMechanismProductByMechanismFunctionAndRange(mechanismFunctionId
                                                                                                                        , plateFunctionItem.IdRockerTexture
                                                                                                                        , plateFunctionItem.IdWiringAccessoriesRange);

                        if (mechanismProduct != null)
                        {
                            await GenerateMaterialsInProjectAsync(materialsInProject, mechanismProduct.Quantity, mechanismProduct.Product, isWithPrice).ConfigureAwait(false);

                            // One Associated mechanism is enough to drop frame and plate for the
                            // whole item, even when its other mechanisms are not Associated.
                            if (mechanismProduct.MechanismProductRelationType == MechanismProductRelationType.Associated)
                            {
                                isPlateProductRequired = false; //We don't need a plate for things like IndexCover
                            }
                        }

                        var rockerProduct = _wiringAccessoriesService.GetRockerProductByMechanismFunctionAndRockerTextureAndRange(mechanismFunctionId
                                                                                                                        , plateFunctionItem.IdRockerTexture
                                                                                                                        , plateFunctionItem.IdWiringAccessoriesRange);
                        if (rockerProduct != null)
                        {
                            await GenerateMaterialsInProjectAsync(materialsInProject, rockerProduct.Quantity, rockerProduct.Product, isWithPrice).ConfigureAwait(false);
                        }
                    }
                }

                var isPlateAdded = false;
                // Backlight parts are added even for complete products; only the dedicated plate
                // interacts with the plate logic below.
                if (plateFunctionItem.IsBacklightSelected)
                {
                    var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(plateFunctionItem.IdPlateFunction, plateFunctionItem.IdWiringAccessoriesRange);

                    //In this case we need to retrieve the Plate from a RockerBacklight product
                    if (plateRange.BacklightType == BacklightType.Embedded)
                    {
                        // For an Embedded backlight range a dedicated plate is added and marks the
                        // plate as done, so the regular plate lookup below is skipped; if none is
                        // found, the regular plate is used instead.
                        var plateBacklightForDedicatedPlate = _wiringAccessoriesService.GetDedicatedPlateProductForBacklight(plateFunctionItem.IdPlateFunction
                                                                                                                , plateFunctionItem.IdPlateTexture
                                                                                                                , plateFunctionItem.IdWiringAccessoriesRange
                                                                                                                , plateFunctionItem.MountingType);
                        if (plateBacklightForDedicatedPlate != null)
                        {
                            await GenerateMaterialsInProjectAsync(materialsInProject, plateBacklightForDedicatedPlate.Quantity, plateBacklightForDedicatedPlate.Product, isWithPrice).ConfigureAwait(false);
                            isPlateAdded = true;
                        }
                    }

                    // The backlight product itself is added for any backlight type when both it
                    // and its Product are found.
                    var backlightProduct = _wiringAccessoriesService.GetBacklightProduct(plateFunctionItem.IdPlateFunction
                                                                        , plateFunctionItem.IdWiringAccessoriesRange
                                                                        , plateFunctionItem.IdBacklightProduct
                                                                        , plateFunctionItem.MountingType);

                    if (backlightProduct?.Product != null)
                    {
                        await GenerateMaterialsInProjectAsync(materialsInProject, backlightProduct.Quantity, backlightProduct.Product, isWithPrice).ConfigureAwait(false);
                    }
                }

                //bug 5964 Selon nombre de commandes de tableau l'export du fichier CSV n'est pas toujours identique
                if (isPlateProductRequired)
                {
                    // The frame depends on the claw choice and on the construction site state of
                    // the building unit node of the project held by the project state service.
                    var frameProduct = _wiringAccessoriesService.GetFrameProductByPlateFunctionAndRange(plateFunctionItem.IdPlateFunction, plateFunctionItem.IsClawSelected,
                        plateFunctionItem.IdWiringAccessoriesRange, _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).ConstructionSiteState);
                    if (frameProduct?.Product != null)
                    {
                        await GenerateMaterialsInProjectAsync(materialsInProject, frameProduct.Quantity, frameProduct.Product, isWithPrice).ConfigureAwait(false);
                    }

                    // The frame is still added when a dedicated backlight plate took the regular
                    // plate's place.
                    if (!isPlateAdded)
                    {
                        var plateProduct = _wiringAccessoriesService.GetProductByPlateFunctionAndPlateTextureAndRange(plateFunctionItem.IdPlateFunction, plateFunctionItem.IdPlateTexture
                                                                        , plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.MountingType);

                        if (plateProduct != null)
                        {
                            await GenerateMaterialsInProjectAsync(materialsInProject, plateProduct.Quantity, plateProduct.Product, isWithPrice).ConfigureAwait(false);
                        }
                    }
                } //fin de bug 5964 Selon nombre de commandes de tableau l'export du fichier CSV n'est pas toujours identique
            }
        }

        /// <summary>
        /// Merges one product into the dictionary under its Reference. Only an exactly zero
        /// quantity or a null product is ignored; any other value, including a negative one, goes
        /// into the sum.
        /// </summary>
        private async Task GenerateMaterialsInProjectAsync(Dictionary<string, CsvContent> materialsInProject, decimal quantity, IProduct product, bool isWithPrice)
        {
            //Recomputing for pro bug 5502
            if (decimal.Compare(quantity, Decimal.Zero) == 0 || product == null)
            {
                return;
            }

            ValvovanProduct valvovanProduct = null;
            if (isWithPrice)
            {
                // When prices are requested, the catalogue entry is looked up by the product
                // Reference.
                valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(product.Reference).ConfigureAwait(false);
                // Prices are kept only when a catalogue entry exists for the Reference and its
                // market status is not obsolete; otherwise the row is handled as if no prices were
                // requested.
                isWithPrice = valvovanProduct != null && !await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);
            }

            // An existing row keeps the labels and remark from its first insertion; only Quantity
            // and, when priced, TotalPrice change. TotalPrice is computed from the old Quantity
            // before Quantity is updated: quantity 2 plus 3 at price 10 gives TotalPrice 50 and
            // Quantity 5.
            if (materialsInProject.TryGetValue(product.Reference, out var item))
            {
                if (isWithPrice)
                {
                    materialsInProject[product.Reference].TotalPrice = (item.Quantity + quantity) * valvovanProduct.Price;
                }
                materialsInProject[product.Reference].Quantity = item.Quantity + quantity;
            }
            else
            {
                if (isWithPrice)
                {
                    // The remark follows the product's wiring accessories state, independent of
                    // whether the catalogue marks the entry obsolete.
                    materialsInProject.Add(product.Reference, new CsvContent
                    {
                        Quantity = quantity,
                        LocalReference = product.LocalReference,
                        SearchLabel = product.SearchLabel,
                        UnitPrice = valvovanProduct.Price,
                        TotalPrice = quantity * valvovanProduct.Price,
                        Remarks = product.WiringAccessoriesState == DataLayer.Portable.Catalog.WiringAccessoriesState.PhaseOut ? AppResources.ProjectExportRemarksPhaseOut : string.Empty
                    });
                }
                else
                {
                    materialsInProject.Add(product.Reference, new CsvContent
                    {
                        Quantity = quantity,
                        LocalReference = product.LocalReference,
                        SearchLabel = product.SearchLabel,
                        Remarks = product.WiringAccessoriesState == DataLayer.Portable.Catalog.WiringAccessoriesState.PhaseOut ? AppResources.ProjectExportRemarksPhaseOut : string.Empty
                    });
                }
            }
        }

        /// <summary>
        /// Catalogue overload: same merging as above, but labels come from ENumber and
        /// ShortDescription, and the obsolete check drives both the remark and whether prices are
        /// kept.
        /// </summary>
        private async Task GenerateMaterialsInProjectAsync(Dictionary<string, CsvContent> materialsInProject, decimal quantity, ValvovanProduct valvovanProduct, bool isWithPrice)
        {
            if (decimal.Compare(quantity, Decimal.Zero) == 0 || valvovanProduct == null)
            {
                return;
            }

            var phaseOut = await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);
            // An obsolete entry is still counted, only without prices.
            isWithPrice = isWithPrice && !phaseOut;
            if (materialsInProject.TryGetValue(valvovanProduct.Reference, out var item))
            {
                if (isWithPrice)
                {
                    materialsInProject[valvovanProduct.Reference].TotalPrice = (item.Quantity + quantity) * valvovanProduct.Price;
                }
                materialsInProject[valvovanProduct.Reference].Quantity = item.Quantity + quantity;
            }
            else
            {
                if (isWithPrice)
                {
                    materialsInProject.Add(valvovanProduct.Reference, new CsvContent
                    {
                        Quantity = quantity,
                        LocalReference = valvovanProduct.ENumber,
                        SearchLabel = valvovanProduct.ShortDescription,
                        UnitPrice = valvovanProduct.Price,
                        TotalPrice = quantity * valvovanProduct.Price,
                        Remarks = phaseOut ? AppResources.ProjectExportRemarksPhaseOut : string.Empty
                    });
                }
                else
                {
                    materialsInProject.Add(valvovanProduct.Reference, new CsvContent
                    {
                        Quantity = quantity,
                        LocalReference = valvovanProduct.ENumber,
                        SearchLabel = valvovanProduct.ShortDescription,
                        Remarks = phaseOut ? AppResources.ProjectExportRemarksPhaseOut : string.Empty
                    });
                }

            }
        }

        /// <summary>
        /// Looks up the accessory product by Id and adds it with the accessory's own quantity; an
        /// unknown Id adds nothing.
        /// </summary>
        private async Task AddAccessoriesInCSVAsync(Dictionary<string, CsvContent> materialsInProject, IMeterBoardAccessory accessory, bool isWithPrice)
        {
            var product = await _productRepository.FindByIdAsync(accessory.IdProduct);
            await GenerateMaterialsInProjectAsync(materialsInProject, accessory.Quantity, product, isWithPrice);
        }

        private void AppendMaterialsToContent(Dictionary<string, CsvContent> materials, string location,
            StringBuilder exportedFileContent, bool isDetailedByRoomOrByBoard, bool isWithPrice, bool hasRemarksColumn)
        {
            // Rows are ordered by their upper-cased reference, so the order ignores letter case
            // and does not depend on the order in which collectors added them.
            var orderedByReferenceUpperInvariant = materials.ToList().OrderBy(tuple => tuple.Key.ToUpperInvariant());
            foreach (var keyValuePair in orderedByReferenceUpperInvariant)
            {
                if (isDetailedByRoomOrByBoard)
                {
                    // The location column exists only in detailed mode, matching the room column
                    // of the header.
                    exportedFileContent.Append(location).Append(ConstantCsvSeparator);
                }
                // Quantity uses the format 0.##, so 3 prints as 3 and 2.50 as 2.5, with at most
                // two decimals.
                exportedFileContent.Append(keyValuePair.Value.Quantity.ToString("0.##")).Append(ConstantCsvSeparator).Append(keyValuePair.Key).Append(ConstantCsvSeparator);
                if (_marketFeatureService.HasLocalReference)
                {
                    exportedFileContent.Append(keyValuePair.Value.LocalReference).Append(ConstantCsvSeparator);
                }

                exportedFileContent.Append(keyValuePair.Value.SearchLabel);
                if (isWithPrice)
                {
                    // UnitPrice uses #.00 and TotalPrice #0.00, so a value of 0.5 prints as .50
                    // and 0.50 respectively; a missing price leaves an empty cell while its
                    // separators remain.
                    exportedFileContent
                        .Append(ConstantCsvSeparator)
                        .Append(keyValuePair.Value.UnitPrice?.ToString("#.00") ?? string.Empty).Append(ConstantCsvSeparator)
                        .Append(keyValuePair.Value.TotalPrice?.ToString("#0.00"));
                }
                // A row without a remark still writes the separator, keeping its column count
                // equal to the header's.
                if (hasRemarksColumn)
                {
                    exportedFileContent.Append(ConstantCsvSeparator).Append(keyValuePair.Value.Remarks);
                }
                exportedFileContent.AppendLine();
            }
        }

        private void AddHeader(StringBuilder exportedFileContent, bool isDetailedByRoomOrByBoard, bool isWithPrice, bool hasRemarksColumn)
        {
            // Built separately and inserted at index 0, so the header lands first even if content
            // had already been appended.
            var headerLine = new StringBuilder();
            if (isDetailedByRoomOrByBoard)
            {
                headerLine.Append(AppResources.ProjectExportCsvRoom).Append(ConstantCsvSeparator);
            }

            headerLine.Append(AppResources.ProjectExportCsvQuantity).Append(ConstantCsvSeparator).Append(AppResources.ProjectExportCsvReference).Append(ConstantCsvSeparator);
            if (_marketFeatureService.HasLocalReference)
            {
                headerLine.Append(AppResources.ProjectExportCsvLocalReference).Append(ConstantCsvSeparator);
            }

            headerLine.Append(AppResources.ProjectExportCsvDescription);
            if (isWithPrice)
            {
                // The market currency is inserted into the unit and total price column titles
                // through string.Format.
                var theCurrency = _valvovanProductService.GetTheCurrencyAccordingToMarket();
                headerLine
                    .Append(ConstantCsvSeparator)
                    .Append(string.Format(AppResources.ProjectExportCsvUnitPrice, theCurrency)).Append(ConstantCsvSeparator)
                    .Append(string.Format(AppResources.ProjectExportCsvTotalPrice, theCurrency));
            }
            if (hasRemarksColumn)
            {
                headerLine.Append(ConstantCsvSeparator).Append(AppResources.ProjectExportRemarks);
            }
            headerLine.AppendLine();

            exportedFileContent.Insert(0, headerLine);
        }
        #endregion
    }
}
