/*
 * Maps plate item view models to embedded SVG resource paths. A plate direction item picks a right
 * or bottom arrow, enabled or disabled, from its orientation and IsEnabled. A selectable plate
 * item picks a rectangle image from its gang quantity and, above one, its orientation. Both
 * branches build the same resource URI around the chosen file name.
 */
using System;
using System.Globalization;
using DataLayer.Portable.Catalog;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class PlateOrientationToSvgStringPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PlateDirectionItemViewModel plateDirectionItemViewModel)
            {
                // The empty default is never used, because each orientation either assigns a name
                // or returns null.
                var fileName = string.Empty;
                if (plateDirectionItemViewModel.PlateOrientation == PlateOrientationType.Horizontal)
                {
                    if (plateDirectionItemViewModel.IsEnabled)
                    {
                        fileName = "PlateArrowRight";
                    }
                    else
                    {
                        fileName = "PlateArrowRightDisabled";
                    }
                }
                else if (plateDirectionItemViewModel.PlateOrientation == PlateOrientationType.Vertical)
                {
                    if (plateDirectionItemViewModel.IsEnabled)
                    {
                        fileName = "PlateArrowBottom";
                    }
                    else
                    {
                        fileName = "PlateArrowBottomDisabled";
                    }
                }
                else
                {
                    // An orientation that is neither Horizontal nor Vertical yields no image.
                    return null;
                }

                // The resource name must match an SVG embedded under the SVG folder of the
                // RenroFen.Forms assembly; renaming a file breaks this silently.
                return "resource://RenroFen.Forms.SVG." + fileName + ".svg?assembly=RenroFen.Forms";
            }
            else if (value is SelectablePlateItemViewModel selectablePlateItemViewModel)
            {
                var fileName = string.Empty;
                // 0 and 1 have their own images. Any other quantity, including negative ones, uses
                // the orientation; for example, 3 with IsVertical gives
                // "RectangleQuantityVertical".
                if (selectablePlateItemViewModel.GangQuantity == 0)
                {
                    fileName = "RectangleQuantityZero";
                }
                else if (selectablePlateItemViewModel.GangQuantity == 1)
                {
                    fileName = "RectangleQuantityOne";
                }
                else
                {
                    if (selectablePlateItemViewModel.IsVertical)
                    {
                        fileName = "RectangleQuantityVertical";
                    }
                    else
                    {
                        fileName = "RectangleQuantityHorizontal";
                    }
                }

                return "resource://RenroFen.Forms.SVG." + fileName + ".svg?assembly=RenroFen.Forms";
            }

            // Any other type, including null, yields no image.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
