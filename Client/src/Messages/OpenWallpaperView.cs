/*
 * Carries no data, so a receiver can only react to its type.
 */
namespace Client.Messages
{
    public class OpenWallpaperView
    {
    }
}
