namespace RenroFen.Parameters
{
    /// <summary>
    /// Reasons opening a meter board project can fail.
    /// </summary>
    public enum MeterBoardOpenProjectErrorType
    {
        Undefined,
        NoConnection,
        ProjectNotFound,
        ProjectNotCompatible,
        ProjectNotSupported,

        // Names under which the app refers to this type, beside those above.
        NoError = Undefined,
        None = Undefined
    }
}
