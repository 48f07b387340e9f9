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
        BreakerC10045 = CircuitBreaker,
        BreakerC10045Sweden = External,
        BreakerIC10045France = Switch,
        Disabled = 10,
        MainIncomingBreaker = CircuitBreaker,
        Manual = 12,
        NoMainIncoming = ResidualCurrentCircuitBreaker,
        CB = CircuitBreaker,
        Circuit_breaker = CircuitBreaker,
        MCB = CircuitBreaker,
        Main_switch = Switch,
        None = Undefined,
        RCCB = ResidualCurrentCircuitBreaker,
        RCD = ResidualCurrentCircuitBreaker
    }
}
