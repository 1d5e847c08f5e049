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
        Both,

        // The names the callers use for the same states.
        Tuning = TuningOnly,
        Gts = TuningOnly,
        Xlr = XlrOnly,
        XLR = XlrOnly,
        Rx = RxOnly,
        TuningXlr = Both,
        TuningXlrRx = Both,
        TuningRx = Both,
        GtsWithXlr = Both
    }
}
