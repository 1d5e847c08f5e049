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
        Sport
    }
}
