namespace TorlaNor.Abstractions.Types
{
    /// <summary>
    /// What keeps the tuning waiting while the engine warms up: a temperature reaching its
    /// threshold, or a countdown running out.
    /// </summary>
    public enum WarmupTimerType
    {
        Oil,
        Coolant,
        /// <summary>
        /// The secondary coolant sensor; it shares the coolant threshold.
        /// </summary>
        Coolant2,
        /// <summary>
        /// A countdown in seconds.
        /// </summary>
        Time,
        /// <summary>
        /// Second-generation modules: oil at start-up with a coolant minimum.
        /// </summary>
        OilStartupCoolantMinimum,
        /// <summary>
        /// No warm-up condition is used.
        /// </summary>
        Deactivated,

        // The names the callers use for the same types.
        SecondaryCoolant = Coolant2,
        Timed = Time,
        CountDown = Time
    }
}
