namespace DataLayer.Valvovan.Repository.Implementation
{
    /// <summary>
    /// Language ids of the catalogue's full-text tables. The deep catalogue is searched in English,
    /// id 0, the language id that its product rows take, as they are written with none.
    /// </summary>
    public enum Language
    {
        English = 0
    }
}
