namespace Evrano.Common.Helpers.System
{
    public static class SystemHelpers
    {
        /// <summary>
        /// Whether the operating system is 64-bit.
        /// </summary>
        public static bool InternalCheckIsWow64()
        {
            return global::System.Environment.Is64BitOperatingSystem;
        }
    }
}
