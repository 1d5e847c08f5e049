/*
 * Three independent module variant flags; nothing here prevents more than one being true.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class VariantCoding
{
    public bool IsBlackLabelModule { get; set; }
    public bool IsWhiteLabelModule { get; set; }
    public bool IsRxModule { get; set; }
}
