/*
 * Lists the supported region codes; Settings takes the first, en-US, as its default.
 */
namespace Core
{
    public static class CountryHelper
    {
        public static readonly string[] SupportedRegions = { "en-US", "en-GB", "ru-RU", "en-CA", "de-DE", "fr-FR", "zh-CN", "ja-JP", "en-AU", "en-NZ" };
    }
}
