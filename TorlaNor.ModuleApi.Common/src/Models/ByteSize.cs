/*
 * Three sizes whose numeric values equal the numbers in their names.
 */
namespace TorlaNor.ModuleApi.Common.Models
{
    /// <summary>
    /// With no zero member, default(ByteSize) is 0, which names none.
    /// </summary>
    public enum ByteSize
    {
        Byte16 = 16,
        Byte32 = 32,
        Byte48 = 48
    }
}
