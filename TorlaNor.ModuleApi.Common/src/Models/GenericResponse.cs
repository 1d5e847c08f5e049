/*
 * BaseResponse with a typed Data payload; the copying constructor takes only Message and leaves
 * Data at its default.
 */
namespace TorlaNor.ModuleApi.Common.Models;

public class GenericResponse<T> : BaseResponse
{
    public T? Data { get; set; }

    public GenericResponse() { }

    public GenericResponse(BaseResponse baseResponse) : base(baseResponse.Message)
    {

    }
}
