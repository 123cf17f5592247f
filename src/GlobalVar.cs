/*
 * Holds process-wide values as static properties that any code may read or set, each starting
 * empty or zero.
 */
namespace PDXplorerDB
{
    public static class GlobalVar
    {
        public static string ApplicationRelease { get; set; } = string.Empty;
        public static string Password { get; set; } = string.Empty;
        public static CommandLineOption CommandLineOptions { get; set; } = CommandLineOption.Empty;
        public static int CommandLineFileCount { get; set; } = 0;
    }
}
