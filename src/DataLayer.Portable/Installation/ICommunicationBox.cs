namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// A communication box: a stored object whose products sit on its own distribution rails.
    /// </summary>
    public interface ICommunicationBox : IBaseDataObject, IRailedBoard
    {
    }
}
