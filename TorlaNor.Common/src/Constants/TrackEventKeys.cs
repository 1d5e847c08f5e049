/*
 * Holds two lowercase, hyphenated key strings for tracking data.
 */
namespace TorlaNor.Common.Constants;

public static class TrackEventKeys
{
    public static readonly string ChipType = "chip-type";
    public static readonly string Mode = "mode";
}
