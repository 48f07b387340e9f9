/*
 * Labeling template kinds: Undefined and seven primary values numbered 1 to 7, followed by
 * alternate names.
 */
namespace DataLayer.Portable.Catalog
{
    public enum LabelingTemplateType
    {
        Undefined = 0,
        IconAndOneText =1,
        IconAndTwoTexts =2,
        OnlyTwoTexts =3,     
        RibbonAndIconAndOneText = 4,
        Standard = 5,
        StandardDefinedMarkings = 6,
        SwdDefinedMarkings = 7,

        // Names under which the app refers to this type, beside those above.
        ApplicationPlusLocation = OnlyTwoTexts,
        /// <summary>
        /// Aliases share their target's number: Big and BigIcon are both 1. A switch therefore
        /// cannot list them beside IconAndOneText, and Enum.ToString on 1 may return any of these
        /// names.
        /// </summary>
        Big = IconAndOneText,
        BigIcon = IconAndOneText,
        /// <summary>
        /// ByConnection24PerRtable, DistributionBoardOnly, Modular, NlPrinting and
        /// ResidualCurrentBreaker are not aliases; they take their own values 11, 13, 16, 17 and
        /// 18.
        /// </summary>
        ByConnection24PerRtable = 11,
        DisplayTextOnly = OnlyTwoTexts,
        DistributionBoardOnly = 13,
        IconPlusApplicationDescriptionPlusLocation = IconAndTwoTexts,
        IconPlusDescriptionPlosLocation = IconAndOneText,
        Modular = 16,
        NlPrinting = 17,
        ResidualCurrentBreaker = 18,
        RibbonAndIconAndMarkingCode = RibbonAndIconAndOneText,
        SmallIcon = IconAndTwoTexts,
        /// <summary>
        /// None equals Undefined, so both are 0, the default.
        /// </summary>
        None = Undefined
    }
}
