/*
 * Extension helpers on Prism's INavigationService that build the page paths used in the app's
 * master page layout. One helper checks the camera permission before navigating, and another opens
 * the message page with a title and a body.
 */
using System;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using TorlaNor.Common.Constants;
using TorlaNor.Common.XForms.Services;

namespace TorlaNor.Common.XForms.Helpers
{
    public static class NavigationHelpers
    {
        /// <summary>
        /// The leading slash makes Prism treat the path as absolute, so the navigation stack is
        /// rebuilt as MasterPage, then CustomNavigationPage, then the requested page.
        /// </summary>
        private const string RootMasterPagePath = "/MasterPage/CustomNavigationPage/";

        public static async Task<INavigationResult> NavigateWithCameraPermissionsAsync(string pageName, INavigationService navigationService, INavigationParameters parameters = null)
        {
            try
            {
                if (!await Services.Utils.CheckPermissions(new Xamarin.Essentials.Permissions.Camera()))
                {
                    // A denied permission, a failed navigation and a success all end with a newly
                    // created NavigationResult; the value NavigateAsync returns is not passed
                    // back.
                    return new NavigationResult();
                }

                await navigationService.NavigateAsync(pageName, parameters);
            }
            catch (Exception)
            {}

            return new NavigationResult();
        }

        public static Task<INavigationResult> RootMasterPageNavigateAsync(this INavigationService navigationService, string pageName, INavigationParameters parameters = null)
        {
            return navigationService.NavigateAsync($"{RootMasterPagePath}{pageName}", parameters, animated: false);
        }

        public static Task<INavigationResult> MasterPageNavigateAsync(this INavigationService navigationService, string pageName, INavigationParameters parameters = null)
        {
            // This path is relative, so the CustomNavigationPage and the page are pushed from
            // wherever the service currently is.
            return navigationService.NavigateAsync($"CustomNavigationPage/{pageName}", parameters, animated: false);
        }

        public static Task<INavigationResult> ShowInfoPageAsync(this INavigationService navigationService, string title, string content)
        {
            return navigationService.NavigateAsync("MessagePage",
                   new NavigationParameters { { NavigationParameterKeys.Title, title }, { NavigationParameterKeys.Content, content } });
        }
    }
}
