// Stands in for the Windows Phone SDK's device properties (Microsoft.Phone.Info). This phone
// reports no working-set limit, so it is not a low-memory device.
using System.Collections.Generic;

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        private static readonly Dictionary<string, object> _properties = new Dictionary<string, object>
        {
            { "DeviceManufacturer", "Stand-in" },
            { "DeviceName", "Stand-in phone" },
        };

        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            return _properties.TryGetValue(propertyName, out propertyValue);
        }
    }
}
