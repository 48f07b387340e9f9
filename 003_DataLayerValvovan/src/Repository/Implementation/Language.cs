namespace DataLayer.Valvovan.Repository.Implementation
{
    /// <summary>
    /// Language ids of the catalogue's text tables. The deep catalogue is searched in English,
    /// id 1, the id that search starts with before a main language is known.
    /// </summary>
    public enum Language
    {
        English = 1
    }
}
