/*
 * Holds a row count and an enclosure count and keeps a display label built from both with
 * localized format strings. The label is rebuilt whenever one count changes while the other is
 * already set.
 */
using MvvmCross.ViewModels;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
    public class EnclosureRowGroupItemViewModel : MvxNotifyPropertyChanged
    {
        private int _rowsNumber;
        public int RowsNumber
        {
            get { return _rowsNumber; }
            set
            {
                // Rebuilds only when the rows changed and the enclosure count is positive, so
                // setting rows first leaves the label unset until enclosures arrive.
                if (SetProperty(ref _rowsNumber, value) && EnclosuresNumber > 0)
                {
                    CreateTheLabel();
                }
            }
        }

        private int _enclosuresNumber;
        public int EnclosuresNumber
        {
            get { return _enclosuresNumber; }
            set
            {
                // This check is != 0 rather than > 0, so a negative row count still builds a
                // label.
                if (SetProperty(ref _enclosuresNumber, value) && RowsNumber != 0)
                {
                    CreateTheLabel();
                }
            }
        }

        private string _label;
        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }

        private void CreateTheLabel()
        {
            var rowsLabel = string.Format(AppResources.EnclosureRowsScreenRowsFormat, RowsNumber);
            var enclosuresLabel = string.Format(AppResources.EnclosureRowsScreenEnclosuresFormat, EnclosuresNumber);
            // For example, 2 rows and 3 enclosures give the rows text for 2, a spaced dash, then
            // the enclosures text for 3.
            Label = rowsLabel + " - " + enclosuresLabel;
        }
    }
}
