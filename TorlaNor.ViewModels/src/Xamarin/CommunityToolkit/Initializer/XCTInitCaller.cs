using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    // This class will never be instantiated (its memory will never be allocated)
    // as long as an object is not declared of its type somewhere in code
    // hence dangerous code will never be called
    internal sealed class XCTInitCaller
    {
        /// <summary>
        /// Nothing ever creates this class, so this call never runs.
        /// </summary>
        public void CallInit() => XCT.Init();
    }

}
