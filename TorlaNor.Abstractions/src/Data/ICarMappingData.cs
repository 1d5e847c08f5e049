/*
 * Holds a car ID with three byte settings, each 0 to 255.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface ICarMappingData
    {
        string CarId { get; set; }
        byte Eco { get; set; }
        byte Sport { get; set; }
        byte Race { get; set; }
    }
}
