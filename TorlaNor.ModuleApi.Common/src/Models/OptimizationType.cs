/*
 * Two optimization enums whose shared names carry identical numeric values.
 */
namespace TorlaNor.ModuleApi.Common.Models
{
    public enum OptimizationType
    {
        Neutral = 0,
        Relative = 1,
        Absolute = 2,
        Arbitrary = 3,
        RelativeInterpolated = 4,
        AbsoluteInterpolated = 5,
        SelfCalculated = 6,
        ConstantOffset = 7,
        Doubling = 8
    }

    /// <summary>
    /// Lacks 4 and 5, so casting an interpolated OptimizationType here yields an unnamed value.
    /// </summary>
    public enum OptimizationTypeXLR
    {
        Neutral = 0,
        Relative = 1,
        Absolute = 2,
        Arbitrary = 3,
        SelfCalculated = 6,
        ConstantOffset = 7,
        Doubling = 8
    }
}
