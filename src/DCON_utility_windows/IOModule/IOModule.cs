/*
 * Exposes this assembly's name and version as static strings.
 */
namespace LANNOTRA
{
    public class IOModule
    {
        public static string assemName = typeof(IOModule).Assembly.GetName().Name;
        public static string assemVer = typeof(IOModule).Assembly.GetName().Version.ToString();
    }
}
