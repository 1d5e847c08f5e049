/*
 * Exception type for module client failures, offering the three usual Exception constructor
 * shapes.
 */
namespace TorlaNor.ModuleApi.Common.Exceptions;

public class ModuleClientException : Exception
{
    public ModuleClientException()
    {
    }

    public ModuleClientException(string message)
        : base(message)
    {
    }

    public ModuleClientException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
