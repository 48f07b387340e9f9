namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents the available main incoming devices.
    /// </summary>
    public enum MainIncomingDeviceType
    {
        /// <summary>
        /// Undefined type.
        /// </summary>
        Undefined,

        /// <summary>
        /// External power supply.
        /// </summary>
        External = 2,

        /// <summary>
        /// Circuit breaker.
        /// </summary>
        CircuitBreaker,

        /// <summary>
        /// Switch.
        /// </summary>
        Switch,

        /// <summary>
        /// Swiches in the pipe.
        /// </summary>
        RotarySwitch
        ,
        /// <summary>
        /// Residual currect circuit breaker.
        /// </summary>
        ResidualCurrentCircuitBreaker
    }
}
