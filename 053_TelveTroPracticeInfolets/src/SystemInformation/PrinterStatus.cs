namespace TelveTro.Practice.Infolets.SystemInformation
{
    /// <summary>
    /// State of the default printer. The members other than <see cref="None"/> keep the numbers of
    /// the PrinterStatus property of the Win32_Printer management class, which is cast to this type.
    /// </summary>
    internal enum PrinterStatus
    {
        /// <summary>No default printer.</summary>
        None = 0,
        Other = 1,
        Unknown = 2,
        Idle = 3,
        Printing = 4,
        Warmup = 5,
        StoppedPrinting = 6,
        Offline = 7
    }
}
