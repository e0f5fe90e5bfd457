/*
 * Message carrying a page URI that App's handler navigates the root frame to.
 */
using System;

namespace Client.Messages
{
    public class NavigateTo
    {
        public Uri Uri { get; private set; }

        public NavigateTo(Uri uri)
        {
            Uri = uri;
        }
    }
}
