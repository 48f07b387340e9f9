namespace RenroFen.Models.Events
{
    /// <summary>
    /// Direction a product is moved on the rail.
    /// </summary>
    public enum ProductMovingDirection
    {
        Undefined,
        Left,
        Right,

        // Names under which the app refers to this type, beside those above.
        None = Undefined
    }
}
