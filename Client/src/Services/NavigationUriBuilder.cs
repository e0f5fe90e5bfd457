/*
 * Builds relative page URIs for NavigateTo messages; the paths carry no scheme, so they must be
 * marked relative.
 */
using System;

namespace Client.Services
{
    public static class NavigationUriBuilder
    {
        public static Uri Settings()
        {
            return BuildUri("/Views/SettingsView.xaml");
        }

        public static Uri About()
        {
            return BuildUri("/Views/AboutView.xaml");
        }

        static Uri BuildUri(string path)
        {
            return new Uri(path, UriKind.Relative);
        }
    }
}
