/*
 * Holds a slider's bounds, available sub-range, step and selected value, and notifies a consumer
 * through two callbacks. Every setter returns early when the value is unchanged, so callbacks fire
 * only on real changes. The five range setters invoke UpdateData, while SelectedValue invokes
 * UpdateSelectedValue only when the new value is not null. Values are stored without being checked
 * against each other, and a callback left null is skipped.
 */
using System;

namespace RenroFen.Models
{
    public class GenericSliderData
    {
        #region Fields

        private int _min;
        private int _max;
        private int _minAvailable;
        private int _maxAvailable;
        private int _step;
        /// <summary>
        /// Null means no value is selected.
        /// </summary>
        private int? _selectedValue;

        #endregion

        #region Properties

        public int Min
        {
            get => _min;
            set
            {
                if (_min == value)
                {
                    return;
                }

                _min = value;
                UpdateData?.Invoke();
            }
        }

        public int Max
        {
            get => _max;
            set
            {
                if (_max == value)
                {
                    return;
                }

                _max = value;
                UpdateData?.Invoke();
            }
        }

        public int MinAvailable
        {
            get => _minAvailable;
            set
            {
                if (_minAvailable == value)
                {
                    return;
                }

                _minAvailable = value;
                UpdateData?.Invoke();
            }
        }

        public int MaxAvailable
        {
            get => _maxAvailable;
            set
            {
                if (_maxAvailable == value)
                {
                    return;
                }

                _maxAvailable = value;
                UpdateData?.Invoke();
            }
        }

        public int Step
        {
            get => _step;
            set
            {
                if (_step == value)
                {
                    return;
                }

                _step = value;
                UpdateData?.Invoke();
            }
        }

        public int? SelectedValue
        {
            get => _selectedValue;
            set
            {
                if (_selectedValue == value)
                {
                    return;
                }

                _selectedValue = value;
                // Clearing the selection to null is stored silently, without invoking the
                // callback.
                if (_selectedValue.HasValue)
                {
                    UpdateSelectedValue?.Invoke();
                }
            }
        }

        /// <summary>
        /// A plain Action property, so one assignment replaces any previous handler rather than
        /// adding to it.
        /// </summary>
        public Action UpdateSelectedValue { get; set; }

        public Action UpdateData { get; set; }

        #endregion
    }
}
