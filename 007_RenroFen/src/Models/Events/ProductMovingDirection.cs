namespace RenroFen.Models.Events
{
    /// <summary>
    /// Direction a product is moved on the rail.
    /// </summary>
    public enum ProductMovingDirection
    {
        Undefined,
        Left,
        Right
    }
}
