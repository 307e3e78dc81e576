// Missing typed DataSet, written in its plainest working form from its callers (EmailPathSetupForm,
// Utilities): the firm's shared Outlook folder row.
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    /// <summary>
    /// Holds a single table for the firm's shared folder rows. The constructor creates it and
    /// assigns the get-only property in the same expression that adds it to Tables.
    /// </summary>
    [Serializable]
    public class AddFolderDataSet : DataSet
    {
        public AddFolderDataSet()
        {
            DataSetName = "AddFolderDataSet";
            Tables.Add(Outlook_Index_Folder_Firm = new Outlook_Index_Folder_FirmDataTable());
        }

        public Outlook_Index_Folder_FirmDataTable Outlook_Index_Folder_Firm { get; }

        public class Outlook_Index_Folder_FirmDataTable : EntityTypedTable<Outlook_Index_Folder_FirmRow>
        {
            /// <summary>
            /// The table name and OutlookIndexFolderFirmEntity.Instance are passed to the base
            /// EntityTypedTable.
            /// </summary>
            public Outlook_Index_Folder_FirmDataTable() : base("Outlook_Index_Folder_Firm", OutlookIndexFolderFirmEntity.Instance) { }
            public Outlook_Index_Folder_FirmRow NewOutlook_Index_Folder_FirmRow() => NewTypedRow();
        }

        /// <summary>
        /// Each accessor casts the stored value directly, so reading a column that holds DBNull
        /// throws InvalidCastException.
        /// </summary>
        public class Outlook_Index_Folder_FirmRow : DataRow
        {
            /// <summary>
            /// The internal DataRowBuilder constructor means rows come from
            /// NewOutlook_Index_Folder_FirmRow, not from new.
            /// </summary>
            internal Outlook_Index_Folder_FirmRow(DataRowBuilder builder) : base(builder) { }
            public int outlook_index_folder_firm_KEY { get => (int)this["outlook_index_folder_firm_KEY"]; set => this["outlook_index_folder_firm_KEY"] = value; }
            public int firm_KEY { get => (int)this["firm_KEY"]; set => this["firm_KEY"] = value; }
            public bool search_subfolders { get => (bool)this["search_subfolders"]; set => this["search_subfolders"] = value; }
            /// <summary>
            /// entry_id is kept as raw bytes rather than as text.
            /// </summary>
            public byte[] entry_id { get => (byte[])this["entry_id"]; set => this["entry_id"] = value; }
            public int outlook_store_KEY { get => (int)this["outlook_store_KEY"]; set => this["outlook_store_KEY"] = value; }
        }
    }
}
