using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents an item shown in the "support contact" screen.
    /// </summary>
    public class SupportContactItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the id of the current support industry.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the current support industry.
        /// </summary>
        private string _name;
        /// <summary>
        /// Id raises no change notification. The text fields below raise PropertyChanged through
        /// SetProperty, so bound labels update when contact data is replaced on a live item.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets or sets the phone number of the current support industry.
        /// </summary>
        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        /// <summary>
        /// Gets or sets the email of the current support industry.
        /// </summary>
        private string _email;
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// Gets or sets the WhatsApp number of the current support industry.
        /// </summary>
        private string _whatsAppNumber;
        /// <summary>
        /// The WhatsApp number is stored apart from PhoneNumber, and the two may differ.
        /// </summary>
        public string WhatsAppNumber
        {
            get => _whatsAppNumber;
            set => SetProperty(ref _whatsAppNumber, value);
        }
    }
}
