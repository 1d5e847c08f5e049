/*
 * Launches an app from a URI string and completes with a bool.
 */
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.System
{
    public interface IAppHandler
    {
        Task<bool> LaunchApp(string uri);
    }
}
