// Stand-in for UnityEngine.SystemInfo and BatteryStatus: the device's answers are settings the host
// may change; PlayerLoop.Reset puts them back to a desktop's defaults (no battery).
namespace UnityEngine
{
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }

    public static partial class SystemInfo
    {
        static SystemInfo()
        {
            Defaults();
            PlayerLoop.onReset += Defaults;
        }

        static void Defaults()
        {
            batteryLevel = -1f;
            batteryStatus = BatteryStatus.Unknown;
            deviceUniqueIdentifier = "0123456789abcdef0123456789abcdef";
            deviceModel = "Standalone";
            operatingSystem = "Linux";
            systemMemorySize = 8192;
            graphicsDeviceName = "Null Device";
            graphicsMemorySize = 1024;
            graphicsShaderLevel = 50;
            supportsInstancing = true;
        }

        /// <summary>0 to 1, or -1 when the device has no battery.</summary>
        public static float batteryLevel { get; set; }
        public static BatteryStatus batteryStatus { get; set; }
        public static string deviceUniqueIdentifier { get; set; }
        public static string deviceModel { get; set; }
        public static string operatingSystem { get; set; }
        /// <summary>In megabytes.</summary>
        public static int systemMemorySize { get; set; }
        public static string graphicsDeviceName { get; set; }
        /// <summary>In megabytes.</summary>
        public static int graphicsMemorySize { get; set; }
        public static int graphicsShaderLevel { get; set; }
        public static bool supportsInstancing { get; set; }
    }
}
