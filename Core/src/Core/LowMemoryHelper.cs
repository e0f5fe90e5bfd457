using Microsoft.Phone.Info;

namespace Core
{
    /// <summary>
    /// The value is computed once at type initialisation and kept for the life of the process.
    /// </summary>
    public static class LowMemoryHelper
    {
        // Windows Phone has this special value for devices with 256MB.
        public static bool IsLowMemoryDevice { get; private set; }

        static LowMemoryHelper()
        {
            IsLowMemoryDevice = GetIsLowMemory();
        }

        private static bool GetIsLowMemory()
        {
            object limitObj;
            // A missing property, or a value that is not a long, reports a normal-memory device.
            if(DeviceExtendedProperties.TryGetValue("ApplicationWorkingSetLimit", out limitObj))
            {
                // value might be set to int
                if(limitObj is long)
                {
                    var limit = (long)limitObj;
                    return limit < 94371840L;
                }

                return false;
            }

            return false;
        }
    }
}
