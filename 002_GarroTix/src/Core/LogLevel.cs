/// <summary>
/// Log level definitions
/// </summary>
namespace GarroTix.Core
{
    /// <summary>
    /// Values count up from DEBUG at 0 to NONE at 4.
    /// </summary>
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        NONE
    }
}
