/*
 * Holds the drive mode with its mapping for the Tuning and Xlr modules.
 */
using TorlaNor.Abstractions;

namespace TorlaNor.Models;

public class DrivingModeResult
{
    public DriveModeWithMapping TuningDriveModeWithMapping { get; set; }

    public DriveModeWithMapping XlrDriveModeWithMapping { get; set; }
}
