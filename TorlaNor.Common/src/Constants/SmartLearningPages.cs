/*
 * Repeats the five calibration page names from Pages in their own class, and nameof gives
 * identical strings, so either set matches the other.
 */
namespace TorlaNor.Common.Constants;

public class SmartLearningPages
{


    public const string ThrottleCalibrationPage = nameof(ThrottleCalibrationPage);
    public const string MinSignalCalibrationPage = nameof(MinSignalCalibrationPage);
    public const string MinSignalCalibratedPage = nameof(MinSignalCalibratedPage);
    public const string MaxSignalCalibrationPage = nameof(MaxSignalCalibrationPage);
    public const string MaxSignalCalibratedPage = nameof(MaxSignalCalibratedPage);

}
