namespace Xamarin.CommunityToolkit.Initializer
{
    // Summary:
    //     Used to allow Xamarin.CommunityToolkit to dynamically call
    //     Xamarin.CommunityToolkit.Helpers.XCT.Init during module initializer
    internal sealed class XCTInitCaller
    {
        // Summary:
        //     Called during module initializer to call Xamarin.CommunityToolkit.Helpers.XCT.Init
        public void CallInit()
        {
            // Runs the toolkit's one-time setup. The module initializer calls this, not app code.
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
