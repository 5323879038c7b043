/*
 * A two-value enum that chooses whether a log configuration is loaded or saved.
 */
namespace CentralViewLib.LnLogs
{
    public enum LogConfigAction
    {
        Load,
        Save
    }
}
