/*
 * Maps a car profile id to an avatar image file kept in the app cache directory, or returns a
 * fallback image name when there is no id or the file does not exist. GetAvatarPath checks for the
 * file at the path that GetAvatarFullPath builds, so both use one naming scheme.
 */
using Xamarin.Essentials;
using System.IO;

namespace TorlaNor.Common.XForms.Helpers
{
    public static class CarProfileAvatarManager
    {
        public static string GetAvatarPath(int? carProfileId, string fallbackImage = "car_profile_avatar.png")
        {
            if (!carProfileId.HasValue)
            {
                return fallbackImage;
            }

            string filePath = GetAvatarFullPath(carProfileId.Value);
            bool fileExists = File.Exists(filePath);

            if (!fileExists)
            {
                return fallbackImage;
            }

            return filePath;
        }

        public static string GetAvatarFullPath(int carProfileId)
        {
            // For id 7 this yields car_profile_avatar_7.image inside FileSystem.CacheDirectory.
            var fileName = $"car_profile_avatar_{carProfileId}.image";
            return Path.Combine(FileSystem.CacheDirectory, fileName);
        }
    }
}
