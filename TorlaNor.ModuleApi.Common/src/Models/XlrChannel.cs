namespace TorlaNor.ModuleApi.Common.Models
{
    /// <summary>
    /// XLR channel numbers as the module counts them: channel 1 of the API is Channel0.
    /// </summary>
    public enum XlrChannel : byte
    {
        Channel0 = 0,
        Channel1 = 1
    }
}
