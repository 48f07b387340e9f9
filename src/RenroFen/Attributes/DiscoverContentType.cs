/*
 * Kinds of discover content: news, norms, trainings, plus Undefined.
 */
namespace RenroFen.Attributes
{
    public enum DiscoverContentType
    {
        Undefined,
        News,
        Norms,
        Trainings
    }
}
