/*
 * Kinds of application a versioning entry can refer to; zero means undefined.
 */
namespace Com.Braroren.VersioningLibrary
{
    public enum ApplicationType
    {
        Undefined = 0,
        Hagercad = 1,
        BrarorenReady = 2
    }
}
