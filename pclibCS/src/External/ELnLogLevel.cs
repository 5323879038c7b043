namespace pclibCS.External
{
    /// <summary>Level of a central unit's log record.</summary>
    public enum ELnLogLevel
    {
        Error,
        Warning,
        Info,
        Debug
    }
}
