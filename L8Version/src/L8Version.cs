namespace L8Version
{
    /// <summary>
    /// The product version. The client and the server it connects to must report the same text.
    /// </summary>
    public static class L8Version
    {
        public const string Version5 = "5.3.0";
    }
}
