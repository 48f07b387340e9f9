/*
 * Selectable plate entry whose label, gang count, orientation and text replacement map are derived
 * from an assigned plate function. Assigning a new PlateFunction fills all of these in one step,
 * and each can still be set separately afterwards. RangeNameColor joins the range name and color
 * with a single space, so "Alpha" and "White" give "Alpha White".
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace RenroFen.ViewModels.Items
{
    public class SelectablePlateItemViewModel : MvxNotifyPropertyChanged
	{
		private const string ConstantQuantityKey = "quantity";

		private int _index;
		private int _gangQuantity;
		private bool _isVertical;
		private string _label;
		private string _rangeName;
		private string _color;
		private IPlateFunction _plateFunction;
		private bool _isSelected;

		private Dictionary<string, string> _replaceStringMap;

		public int Index
		{
			get => _index;
			set => SetProperty(ref _index, value);
		}
		
		public bool IsSelected 
		{ 
			get => _isSelected;
			set => SetProperty(ref _isSelected, value); 
		}

		public int GangQuantity
		{
			get => _gangQuantity;
			set => SetProperty(ref _gangQuantity, value);
		}

		public bool IsVertical
		{
			get => _isVertical;
			set => SetProperty(ref _isVertical, value);
		}

		public string Label
		{
			get => _label;
			set => SetProperty(ref _label, value);
		}

		public string RangeName
		{
			get => _rangeName;
			set => SetProperty(ref _rangeName, value);
		}

        public string Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public string RangeNameColor => RangeName + " " + Color;

		public IPlateFunction PlateFunction
		{
			get => _plateFunction;
			set
			{
				// Derived values are refreshed only when a different plate function is assigned,
				// and that value must be non-null.
				if (SetProperty(ref _plateFunction, value))
				{
					Label = _plateFunction.Title;
					// Capacities above 1 are halved with integer division, so 4 gives 2 and 3
					// gives 1, while 1 and 0 stay unchanged. The map then pairs the "quantity" key
					// with that count as text.
					GangQuantity = _plateFunction.Capacity > 1 ? _plateFunction.Capacity / 2 : _plateFunction.Capacity;

					IsVertical = _plateFunction.PlateOrientationType == PlateOrientationType.Vertical;

					ReplaceStringMap = new Dictionary<string, string>
					{
						{ConstantQuantityKey, GangQuantity.ToString()}
					};
				}
			}
		}

		public Dictionary<string, string> ReplaceStringMap
		{
			get => _replaceStringMap;
			set => SetProperty(ref _replaceStringMap, value);
		}

		public IPlateFunctionItem PlateFunctionItem { get; set; }

	}
}
