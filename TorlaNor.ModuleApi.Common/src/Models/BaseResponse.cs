/*
 * Result holding only a Message text that reports success or the reason for failure.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class BaseResponse
{
    public string? Message { get; set; }

    public BaseResponse() { }

    public BaseResponse(string message)
    {
        Message = message;
    }
}
