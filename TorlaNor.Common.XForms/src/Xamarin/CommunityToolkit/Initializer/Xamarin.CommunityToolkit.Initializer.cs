namespace Xamarin.CommunityToolkit.Initializer
{
    // Since Common.XForms is static library, it is necessary to define this initializer class here
    // to be able to call XCT.Init, because on iOS the code would be otherwise stripped by LinkSdk on final app packaging
    internal sealed class XCTInitCaller
    {
        /// <summary>
        /// Keeps a direct reference to XCT.Init inside this library so the linker retains the
        /// toolkit code when the final iOS app is packaged.
        /// </summary>
        public void CallInit()
        {
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
