/*
 * Links an array of day numbers to one opening-hours range, under an ID.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface IWeekdaysData
    {
        int[] Days { get; set; }
        int Id { get; set; }
        IOpeningHoursData OpeningHours { get; set; }
    }
}
