/*
 * Version and build of the running app, each as a string.
 */
namespace TorlaNor.Abstractions.System
{
    public interface IAppInfoService
    {
        string AppVersion { get; }
        string AppBuild { get; }
    }
}
