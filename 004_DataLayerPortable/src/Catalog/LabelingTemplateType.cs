namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Label layout; zero means not set.
    /// </summary>
    public enum LabelingTemplateType
    {
        Undefined = 0,
        IconAndOneText =1,
        IconAndTwoTexts =2,
        OnlyTwoTexts =3,     
        RibbonAndIconAndOneText = 4,
        Standard = 5,
        StandardDefinedMarkings = 6,
        SwdDefinedMarkings = 7
    }
}
