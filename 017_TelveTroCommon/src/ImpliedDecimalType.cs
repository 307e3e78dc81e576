namespace TelveTro.Common
{
    /// <summary>
    ///  All implied decimals must be strings formatted as unsigned integers so they will not require special handling to be parsed.
    /// </summary>
    public enum ImpliedDecimalType
    {
        /// <summary>Not an implied decimal value</summary>
        None,

        /// <summary>Temporal value used to search
        /// the 'Billings' entity for column data that specifies
        /// an implied decimal.</summary>
        Billing,

        /// <summary>One Hundred Thousandths -- not every db engine can
        /// specify this type of decimal as the default column precision/scale,
        /// a regex is used to validate the input to this data type throughout application </summary>
        Default,

        /// <summary>Ten Thousandths</summary>
        ReceiptEntry,

        /// <summary>Hundreds</summary>
        Rate,

        /// <summary>Thousandths</summary>
        Percent,

        /// <summary>Tenths</summary>
        Hours,

        /// <summary>Tenths, same usage as percent, but used for distinction in setup ui</summary>
        UnitPercent,

        /// <summary>One Thousand Six Hundred Thousands</summary>
        General,
    }
}
