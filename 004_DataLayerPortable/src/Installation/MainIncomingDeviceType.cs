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
        ResidualCurrentCircuitBreaker,

        // Names under which the app refers to this type, beside those above.
        BreakerC10045 = 7,
        BreakerC10045Sweden = 8,
        BreakerIC10045France = 9,
        Disabled = 10,
        MainIncomingBreaker = 11,
        Manual = 12,
        NoMainIncoming = 13,
        CB = CircuitBreaker,
        Circuit_breaker = CircuitBreaker,
        MCB = CircuitBreaker,
        Main_switch = Switch,
        None = Undefined,
        RCCB = ResidualCurrentCircuitBreaker,
        RCD = ResidualCurrentCircuitBreaker
    }
}
