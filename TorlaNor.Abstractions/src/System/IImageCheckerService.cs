/*
 * Reports as a bool whether the named image exists.
 */
namespace TorlaNor.Abstractions.System
{
    public interface IImageCheckerService
    {
        bool ImageExist(string image);
    }
}
