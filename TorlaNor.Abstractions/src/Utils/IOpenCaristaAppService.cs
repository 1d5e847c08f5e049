/*
 * A single asynchronous navigation call with no arguments and no result value.
 */
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.Utils
{
    public interface IOpenCaristaAppService
    {
        Task GoToCaristaAsync();
    }
}
