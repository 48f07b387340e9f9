/*
 * Turns a catalog product's base unit code into display text. GetConditioningText gives the pack
 * quantity followed by a singular or plural unit word, and GetUnitText gives the singular word
 * alone. Units are compared in lower case against full words and short codes, which map to the
 * same four resource pairs, so both spellings of a unit read the same. Any other unit gives an
 * empty string.
 */
using DataLayer.Valvovan.Catalog;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class ValvovanProductExtensions
    {
        /// <summary>
        /// Full-word base unit codes, in lower case because the product's unit is lower-cased
        /// before it is compared.
        /// </summary>
        private const string ConstantProductBaseUnitPart = "part";
        private const string ConstantProductBaseUnitSet = "set";
        private const string ConstantProductBaseUnitMeter = "meter";

        /// <summary>
        /// Short codes that share the texts of their full-word counterparts: pce with part, bg with
        /// set, mtr with meter and pr with pair.
        /// </summary>
        private const string ConstantProductBaseUnitPair = "pair";
        private const string ConstantProductBaseUnitPce = "pce";
        private const string ConstantProductBaseUnitBg = "bg";
        private const string ConstantProductBaseUnitMtr = "mtr";
        private const string ConstantProductBaseUnitPr = "pr";

        #region GetConditioningText

        /// <summary>
        /// Returns the conditioning text of the ValvovanProduct
        /// </summary>
        /// <returns>The conditioning text.</returns>
        public static string GetConditioningText(this ValvovanProduct valvovanProduct)
        {
            // ToLower is called directly on BaseUnit, so a null unit throws here instead of
            // reaching the default case.
            switch (valvovanProduct.BaseUnit.ToLower())
            {
                case ConstantProductBaseUnitPart:
                    // The quantity prints with at most two decimals and no trailing zeros, and the
                    // plural word is used unless the quantity is exactly one. For example, 2.50
                    // prints "2.5" with the plural, and 0 also takes the plural. A value of 1.004
                    // prints "1" but still takes the plural, because the check uses the unrounded
                    // value.
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultipleParts : AppResources.ValvovanProductOnePart);
                case ConstantProductBaseUnitSet:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultipleSets : AppResources.ValvovanProductOneSet);
                case ConstantProductBaseUnitMeter:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultipleMeters : AppResources.ValvovanProductOneMeter);
                case ConstantProductBaseUnitPair:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultiplePairs : AppResources.ValvovanProductOnePair);

                // The short-code branches repeat the full-word branches exactly, so a change to
                // one text must be made in both.
                case ConstantProductBaseUnitPce:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultipleParts : AppResources.ValvovanProductOnePart);
                case ConstantProductBaseUnitBg:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultipleSets : AppResources.ValvovanProductOneSet);
                case ConstantProductBaseUnitMtr:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultipleMeters : AppResources.ValvovanProductOneMeter);
                case ConstantProductBaseUnitPr:
                    return valvovanProduct.PackQuantity.ToString("0.##") + " " +
                          (valvovanProduct.PackQuantity != decimal.One ? AppResources.ValvovanProductMultiplePairs : AppResources.ValvovanProductOnePair);

                default:
                    return string.Empty;
            }
        }
        #endregion

        #region GetUnitText

        /// <summary>
        /// Returns only the singular unit word whatever the pack quantity is; unknown units give an
        /// empty string, and a null unit throws as in GetConditioningText.
        /// </summary>
        public static string GetUnitText(this ValvovanProduct valvovanProduct)
        {
            switch (valvovanProduct.BaseUnit.ToLower())
            {
                case ConstantProductBaseUnitPart:
                    return AppResources.ValvovanProductOnePart;

                case ConstantProductBaseUnitSet:
                    return AppResources.ValvovanProductOneSet;

                case ConstantProductBaseUnitMeter:
                    return AppResources.ValvovanProductOneMeter;

                case ConstantProductBaseUnitPair:
                    return AppResources.ValvovanProductOnePair;

                case ConstantProductBaseUnitPce:
                    return AppResources.ValvovanProductOnePart;

                case ConstantProductBaseUnitBg:
                    return AppResources.ValvovanProductOneSet;

                case ConstantProductBaseUnitMtr:
                    return AppResources.ValvovanProductOneMeter;

                case ConstantProductBaseUnitPr:
                    return AppResources.ValvovanProductOnePair;

                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
