namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Enum used to identify synchronization type of a project.
    /// </summary>
    public enum ProjectSynchronizationType
    {
        /// <summary>
        /// Has no Undefined member, so the default value is AUTOMATIC.
        /// </summary>
        AUTOMATIC, MANUAL
    }
}
