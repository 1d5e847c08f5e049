/*
 * One time range with start and end as strings, and an optional ID.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface IOpeningHoursData
    {
        string End { get; set; }
        int? Id { get; set; }
        string Start { get; set; }
    }
}
