/*
 * Maps a car profile id to its cached avatar file under the app cache directory. It falls back to
 * a bundled image name when the id is null or no file exists at that path.
 */
namespace TorlaNor.Common.Maui.Helpers;

public static class CarProfileAvatarManager 
{
    public static string GetAvatarPath(int? carProfileId, string fallbackImage = "car_profile_avatar.png")
    {
        if (carProfileId == null) return fallbackImage;
        
        var avatarFullPath = GetAvatarFullPath(carProfileId.Value);
        
        if (!File.Exists(avatarFullPath)) return fallbackImage;
        
        return avatarFullPath;
    }
    
    public static string GetAvatarFullPath(int carProfileId)
    {
        // The path is built whether or not the file exists. For example, id 7 gives
        // car_profile_avatar_7.image under FileSystem.CacheDirectory.
        var fileName = $"car_profile_avatar_{carProfileId}.image";
        return Path.Combine(FileSystem.CacheDirectory, fileName);
    }
}
