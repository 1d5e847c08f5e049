namespace TorlaNor.Abstractions
{
    /// <summary>
    /// Undefined is zero, so an unset value reads as Undefined.
    /// </summary>
    public enum DriveMode
    {
        Undefined = 0,
        Off,
        Eco,
        Race,
        Sport,
        // The modes of third-generation modules.
        EcoPlus,
        Performance,
        Off_Road,
        Comfort,
        // States shown beside the modes.
        OBD,
        WutOn,
        FourWheel,
        Auto,
        Driving,
        neutral,

        // The names the callers use for no mode.
        None = Undefined,
        Unknown = Undefined,
        Default = Undefined,
        Standard = Undefined,
        Mode0 = Undefined
    }
}
