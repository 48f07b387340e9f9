using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a social media app item shown in the "social media" section.
    /// </summary>
    public class SocialMediaAppItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the social media id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     Gets or sets the icon file name.
        /// </summary>
        public string IconFileName { get; set; }

        /// <summary>
        ///     Gets or sets the application uri.
        /// </summary>
        public string AppUri { get; set; }

        /// <summary>
        ///     Gets or sets the browser uri.
        /// </summary>
        public string BrowserUri { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the icon is an SVG file.
        /// </summary>
        public bool IsSvgFile { get; set; }
    }
}
