/*
 * Pairs a drive mode with an optional mapping number, which is null when absent.
 */
namespace TorlaNor.Abstractions
{
    public class DriveModeWithMapping
    {
        public DriveMode DriveMode { get; set; }
        public int? Mapping { get; set; }
    }
}
