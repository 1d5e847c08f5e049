/*
 * A zone string with weekday entries, each grouping days with hours.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface IOpeningTimesData
    {
        int? Id { get; set; }
        IWeekdaysData[] Weekdays { get; set; }
        string Zone { get; set; }
    }
}
