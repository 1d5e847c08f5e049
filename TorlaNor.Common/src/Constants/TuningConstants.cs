/*
 * Gathers the numeric limits and starting values for tuning, XLR and RX modes. Tuning modes run
 * from 1 to 7, or up to 6 for RS, with 0 meaning off; the XLR limits are read from XlrMapping
 * values when the class is first used.
 */
using TorlaNor.Models;

namespace TorlaNor.Common.Constants;
public static class TuningConstants
{
    public static readonly int DisableTuningValue = 0;
    public static readonly int DisableXlrValue = XlrMapping.N.Mapping;
    public static readonly int MaxRsTuningMode = 6;
    public static readonly int MaxTuningMode = 7;
    public static readonly int MaxXlrMode = XlrMapping.RPlus.Mapping;
    public static readonly int MinXlrMode = XlrMapping.EPlus.Mapping;
    public static readonly int MinTuningMode = 1;
    public static readonly byte InitialEcoMode = 1;
    public static readonly byte InitialSportMode = 3;
    public static readonly byte InitialRaceMode = 5;
    public static readonly byte InitialEcoPowerMode = 3;
    public static readonly byte InitialSportPowerMode = 5;
    public static readonly byte InitialRacePowerMode = 6;
    public static readonly byte RxEcoMode = 0;
    public static readonly byte RxSportMode = 1;
    public static readonly byte RxRaceMode = 3;
}
