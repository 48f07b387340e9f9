// Stand-in for FFImageLoading (not served here): a transformation that a view applies to its image.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}
