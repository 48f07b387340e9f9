using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a section shown in the "support contact" screen.
    /// </summary>
    public class SupportContactSectionViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the name of the current support industry.
        /// </summary>
        private string _name;
        /// <summary>
        /// A section holds only a header name, and changes to it notify bound views.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
