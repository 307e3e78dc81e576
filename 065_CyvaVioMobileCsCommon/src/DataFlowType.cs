namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Flow of data with respect to Mobile CS.
    /// </summary>
    public enum DataFlowType
    {
        /// <summary>
        /// Dataset is disabled.
        /// </summary>
        Disabled,

        /// <summary>
        /// Products will populate this dataset via bulk push (HTTP PUT).
        /// </summary>
        BulkPush,

        /// <summary>
        /// Products will populate this dataset via incremental push (HTTP POST).
        /// </summary>
        IncrementalPush,

        /// <summary>
        /// Mobile CS will force fetch data items from the product directly.
        /// </summary>
        Pull
    }
}
