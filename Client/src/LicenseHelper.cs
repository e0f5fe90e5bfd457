/*
 * Holds a license re-evaluation flag set on activation; UpdateLicenseInfo calls vanish unless
 * PAID_VERSION is defined.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Animation;
using NLog;

namespace Client
{
    public static class LicenseHelper
    {
        public static bool NeedsReevaluation { get; set; }

        [Conditional("PAID_VERSION")]
        public static void UpdateLicenseInfo()
        {
        }
    }
}
