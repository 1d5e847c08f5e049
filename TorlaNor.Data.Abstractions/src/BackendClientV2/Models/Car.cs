namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{
    /// <summary>
    /// The car part of a ReportData; the app sends it empty.
    /// </summary>
    public class Car
    {
    }
}
