using System.ComponentModel;
using System.Runtime.Serialization;

namespace DataLayer.Portable.Infrastructure
{
    /// <summary>
    /// Type of project creation.
    /// </summary>
    [DataContract]
    public enum BoardProjectCreationType
    {
        /// <summary>
        /// Undefined creation mode.
        /// </summary>
        [Description("Undefined")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// A complete manual mode.
        /// </summary>
        [Description("Manuel")]
        [EnumMember]
        Manual = 1,
        /// <summary>
        /// An automatic calculation with appliances products.
        /// </summary>
        [Description("Computing")]
        [EnumMember]
        ApplianceComputing = 2,
        /// <summary>
        /// An algorithmic calculation mode.
        /// </summary>
        [Description("Algorithmic")]
        [EnumMember]
        AutomaticCalculation = 3,
        /// <summary>
        /// A vision configurator.
        /// </summary>
        VisionConfigurator = 4,
        /// <summary>
        /// A configurator with a consumer box from generic products.
        /// </summary>
        ManualConsumerUnitConfigurator = 5,
        /// <summary>
        /// A forced configurator with consumer box product.
        /// </summary>
        ApplianceConsumerUnitConfigurator = 6,

        // Names under which the app refers to this type, beside those above.
        AutomationRailingUnit = AutomaticCalculation,
        EnclosureIncludingAppliances = ApplianceConsumerUnitConfigurator,
        Inventory = 9,
        Labeling = 10,
        RailingUnit = Manual,
        RailingUnitUK = ManualConsumerUnitConfigurator,
        ApplianceComputation = ApplianceComputing,
        ApplianceConsumerUnit = ApplianceConsumerUnitConfigurator
    }
    /// <summary>
    /// Defines the data folder paths for the application.
    /// </summary>
    public interface IDataFolderPath
    {
        /// <summary>
        /// Gets a value indicating the full path to the Local Storage folder, used for server sync.
        /// </summary>
        string LocalStorageFolderPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the ValvoVan folder used contain images and icons for copy to project data folders.
        /// </summary>
        string ValvoVanFolderPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the application support folder, used to persist various application data.
        /// </summary>
        string ApplicationSupportFolderPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the downloads folder, used to persist expored document.
        /// </summary>
        string DownloadsPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the project pictures folder used to persist pictures added to project.
        /// </summary>
        string ProjectPicturesPath { get; }
        /// <summary>
        /// Gets a value indicating  the full path to the project pictures thumbnails folder
        /// </summary>
        string ProjectPicturesThumbnailsPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the inventory pictures folder.
        /// </summary>
        string InventoryPicturesPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the inventory pictures thumbnails folder.
        /// </summary>
        string InventoryPicturesThumbnailsPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the showroom file.
        /// </summary>
        string ShowroomFilesPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the showroom thumbnail file.
        /// </summary>
        string ShowroomThumbnailFilesPath { get; }
        /// <summary>
        /// Gets a value indicating the full path to the ecatalog folder in the apk package res/raw folter (used only for cloud data).
        /// </summary>
        string DataPackageFolderPath { get; }
    }
    /// <summary>
    /// Database object factory interface.
    /// </summary>
    /// <typeparam name="T">Type of object to create.</typeparam>
    public interface IDataObjectFactory<T> where T : IBaseDataObject
    {
        /// <summary>
        /// Create a new database object.
        /// </summary>
        /// <returns>The new database object.</returns>
        System.Threading.Tasks.Task<T> CreateNewAsync();
    }
    /// <summary>
    /// Dictionary item interface for management in dialogs.
    /// </summary>
    public interface IDictionaryItem
    {
        /// <summary>
        /// Gets or sets a value indicating whether or not the item is default.
        /// </summary>
        bool IsDefault { get; set; }
        /// <summary>
        /// Gets or sets a value indicating the item name.
        /// </summary>
        string Name { get; set; }
    }
    /// <summary>
    /// Dictionary repository interface.
    /// </summary>
    public interface IDictionaryRepository<T>
    {
        /// <summary>
        /// Gets the default item.
        /// </summary>
        /// <returns>The default item.</returns>
        System.Threading.Tasks.Task<T> GetDefaultItemAsync();
    }
    /// <summary>
    /// Service helper for images.
    /// </summary>
    public interface ILocalImageService
    {
        /// <summary>
        /// To get product photo folder.
        /// </summary>
        string ProductPhoto { get; }
        /// <summary>
        /// To get vignette folder.
        /// </summary>
        string Vignette { get; }
        /// <summary>
        /// To get appliance pictograph.
        /// </summary>
        string AppliancePictograph { get; }
        /// <summary>
        /// To get labeling template.
        /// </summary>
        string LabelingTemplate { get; }
        /// <summary>
        /// To get symbol folder.
        /// </summary>
        string Symbol { get; }
        /// <summary>
        /// To get external program folder.
        /// </summary>
        string ExternalProgram { get; }
        /// <summary>
        /// To get marketing tip folder.
        /// </summary>
        string MarketingTip { get; }
        /// <summary>
        /// To get mechanism folder.
        /// </summary>
        string WiringAccessoriesMechanism { get; }
        /// <summary>
        /// To get wiring accessories plate folder.
        /// </summary>
        string WiringAccessoriesPlate { get; }
        /// <summary>
        /// To get wiring accessories rail folder.
        /// </summary>
        string WiringAccessoriesRange { get; }
        /// <summary>
        /// To get wiring accessories texture folder.
        /// </summary>
        string WiringAccessoriesTexture { get; }
        /// <summary>
        /// To get the image library folder.
        /// </summary>
        string ImageLocation { get; }
        /// <summary>
        /// To get vision cabinet type image.
        /// </summary>
        string VisionCabinetType { get; }
        /// <summary>
        /// Loads a file on the device.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="folder">The folder.</param>
        /// <returns>The file load as string.</returns>
        string LoadFile(string fileName, string folder);
        /// <summary>
        /// To get the content of a file and use it to cache if needed.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="folder">The folder.</param>
        /// <returns>The file content.</returns>
        string GetFileContentWithCache(string fileName, string folder);
        /// <summary>
        /// To get the file name without extension from an entire file path.
        /// </summary>
        /// <param name="filePath">The entire file path.</param>
        /// <param name="folder">The folder.</param>
        /// <returns>The file name.</returns>
        string GetFileName(string filePath, string folder);
    }
    /// <summary>
    /// Logging service interface to log in application removing dependency on specific logging framework.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Add a message to log.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="value">The associated value.</param>
        void AddLog(string message, string value = "", bool pushToAnalytics = true);
        /// <summary>
        /// Add an error related to an exception.
        /// </summary>
        /// <param name="error">The action which occured when the error happen</param>
        /// <param name="message">The message</param>
        void AddError(System.Exception error, string message = "");
    }
    /// <summary>
    /// Marks every repository, whatever type of item it holds.
    /// </summary>
    public interface IRepository
    {
    }
    /// <summary>
    /// A read only repository interface for database.
    /// </summary>
    public interface IReadOnlyRepository<T> : IRepository where T : IBaseDataObject
    {
        /// <summary>
        /// Load all items.
        /// </summary>
        /// <returns>All items.</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<T>> GetAllAsync();
        /// <summary>
        /// Find an item by id.
        /// </summary>
        /// <param name="id">The item id.</param>
        /// <returns>The item if it exist.</returns>
        System.Threading.Tasks.Task<T> FindByIdAsync(int id);
    }
    /// <summary>
    /// A repository interface for database.
    /// </summary>
    public interface IRepository<T> : IReadOnlyRepository<T>, IRepository where T : IBaseDataObject
    {
        /// <summary>
        /// Create a new item and load it.
        /// </summary>
        /// <returns>The created item.</returns>
        System.Threading.Tasks.Task<T> CreateNewAsync();
        /// <summary>
        /// Delete an item.
        /// </summary>
        /// <param name="item">The item to delete.</param>
        /// <returns>True if the item is deleted.</returns>
        System.Threading.Tasks.Task<bool> DeleteAsync(T item);
    }
    /// <summary>
    /// A sync read only repository interface for database.
    /// </summary>
    public interface ISyncReadOnlyRepository<T> : IRepository where T : IBaseDataObject
    {
        /// <summary>
        /// Load all items.
        /// </summary>
        /// <returns>All items.</returns>
        System.Collections.Generic.IEnumerable<T> GetAll();
        /// <summary>
        /// Find an item by id.
        /// </summary>
        /// <param name="id">The item id (or null if id is missing).</param>
        /// <returns>The item if it exist.</returns>
        T FindById(int? id);
    }
    /// <summary>
    /// Defines the type of label holder.
    /// </summary>
    [DataContract]
    public enum LabelHolderType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Undefined")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Only marking.
        /// </summary>
        [Description("MarkingOnly")]
        [EnumMember]
        MarkingOnly = 1,
        /// <summary>
        /// Only icon.
        /// </summary>
        [Description("IconOnly")]
        [EnumMember]
        IconOnly = 2,
        /// <summary>
        /// Marking and icon.
        /// </summary>
        [Description("MarkingAndIcon")]
        [EnumMember]
        MarkingAndIcon = 3,
        StandardLabelHolderN = 4,

        // Names under which the app refers to this type, beside those above.
        IconWithTextField = MarkingAndIcon,
        ModularStripIconAndMarkingText = MarkingAndIcon,
        ModularStripMarkingTextOnly = MarkingOnly,
        TextField = MarkingOnly,
        IconAndMarkingText = MarkingAndIcon,
        MarkingText = MarkingOnly,
        None = Undefined,
        OnlyMarkingText = MarkingOnly
    }
    /// <summary>
    /// Define the type of a Material Document
    /// </summary>
    [DataContract]
    public enum MaterialDocumentType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Undefined")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Global
        /// </summary>
        [Description("Global")]
        [EnumMember]
        Global = 1,

        // Names under which the app refers to this type, beside those above.
        BoardOrdersOnly = 2
    }
    /// <summary>
    /// Defines the wiring diagram drawing type to use.
    /// </summary>
    public enum WiringDiagramType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Undefined")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Single line
        /// </summary>
        [Description("SingleLine")]
        [EnumMember]
        SingleLine = 1,
        /// <summary>
        /// Multi line
        /// </summary>
        [Description("MultiLine")]
        [EnumMember]
        MultiLine = 2,

        // Names under which the app refers to this type, beside those above.
        Detailed = MultiLine,
        Simple = SingleLine
    }
}
