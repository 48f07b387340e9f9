/*
 * Holds the display values of one detail row: two labels, two image file paths and an info flag.
 * Each setter goes through SetProperty, so a bound view is told of every change and can redraw the
 * row after it is first shown.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Detail row with two labels, two images and an info sign; every value may change after the
    /// row is shown.
    /// </summary>
    public class GenericImageDetailsItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields. A setter given the value already stored leaves the field alone and
        /// raises no PropertyChanged.
        /// </summary>
        private string _firstLabel;
        private string _secondLabel;
        private string _firstImageFilePath;
        private string _secondImageFilePath;
        private bool _hasInfoSign;

        public string FirstLabel
        {
            get => _firstLabel;
            set => this.SetProperty(ref _firstLabel, value);
        }

        public string SecondLabel
        {
            get => _secondLabel;
            set => this.SetProperty(ref _secondLabel, value);
        }

        public string FirstImageFilePath
        {
            get => _firstImageFilePath;
            set => this.SetProperty(ref _firstImageFilePath, value);
        }

        public string SecondImageFilePath
        {
            get => _secondImageFilePath;
            set => this.SetProperty(ref _secondImageFilePath, value);
        }

        public bool HasInfoSign
        {
            get => _hasInfoSign;
            set => this.SetProperty(ref _hasInfoSign, value);
        }
    }
}
