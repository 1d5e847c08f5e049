/*
 * Attribute carrying an optional command number as text; the parameterless constructor leaves
 * CommandNumberString null.
 */
namespace TorlaNor.ModuleApi.Common.Abstraction;

public sealed class CommandMappingAttribute : Attribute
{
    public CommandMappingAttribute() { }

    public CommandMappingAttribute(string commandNumberString)
    {
        CommandNumberString = commandNumberString;
    }
    
    public string? CommandNumberString { get; }
}
