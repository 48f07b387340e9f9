// Stand-in for FFImageLoading (not served here): where a load may keep its data.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}
