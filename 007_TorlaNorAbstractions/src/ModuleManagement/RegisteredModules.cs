namespace TorlaNor.Abstractions.ModuleManagement
{
    public enum RegisteredModules
    {
        None = 0,
        TuningOnly,
        XlrOnly,
        RxOnly,
        /// <summary>
        /// Both means both module types are registered.
        /// </summary>
        Both
    }
}
