/*
 * Turns rows of the file-transfer file table into model objects that also carry a staff key and a
 * staff portal user key. Those two keys come from the caller, not from the row. Update copies only
 * the columns that are present, and the status, signature status and size are shown through enum
 * descriptions and a formatted size string.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using System.Collections.Generic;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System.Linq;
using JetBrains.Annotations;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    class FileTransferFileModel
    {
        public FileTransferFileModel()
        {
        }

        /// <summary>
        /// Set from the CreateModels arguments, so every model built in one call shares the same
        /// staff values.
        /// </summary>
        public int StaffKey { get; set; }
        public int StaffPortalUserKey { get; set; }
        public int FileTransferKey { get; private set; }
        public int FileTransferFileKey { get; private set; }
        public int FileTransferFileStatusKey { get; private set; }
        public int FileTransferFileSignatureStatusKey { get; private set; }

        /// <summary>
        /// A plain cast, so the stored key is returned as whatever enum value it matches.
        /// </summary>
        public FileTransferFileStatus FileTransferFileStatus { get { return (FileTransferFileStatus) FileTransferFileStatusKey; } }
        public string StatusDescription { get { return EnumCache.GetEnumDescription((FileTransferFileStatus) FileTransferFileStatusKey);} }
        public string SignatureStatusDescription { get { return EnumCache.GetEnumDescription((FileTransferFileSignatureStatus)FileTransferFileSignatureStatusKey); } }
        
        public string FileName { get; private set; }
        public int FileSize { get; private set; }
        /// <summary>
        /// Formatted by FileTransferModel.BytesToString from the raw byte count.
        /// </summary>
        public string FileSizeString { get { return FileTransferModel.BytesToString(FileSize); } }

        /// <summary>
        /// Copies only the columns that exist in the row's table and returns this, for use inside
        /// Select.
        /// </summary>
        public FileTransferFileModel Update(DataRow row, HashSet<string> columnsInRow)
        {
            if (columnsInRow.Contains(FileTransferFileEntity.FileTransferKey))                  { FileTransferKey = row.Field<int>(FileTransferFileEntity.FileTransferKey); }
            if (columnsInRow.Contains(FileTransferFileEntity.FileTransferFileKey))              { FileTransferFileKey = row.Field<int>(FileTransferFileEntity.FileTransferFileKey); }
            if (columnsInRow.Contains(FileTransferFileEntity.FileTransferFileStatusKey))        { FileTransferFileStatusKey = row.Field<int>(FileTransferFileEntity.FileTransferFileStatusKey); }
            if (columnsInRow.Contains(FileTransferFileEntity.FileTransferFileSignatureStatusKey)) { FileTransferFileSignatureStatusKey = row.Field<int>(FileTransferFileEntity.FileTransferFileSignatureStatusKey); }
            if (columnsInRow.Contains(FileTransferFileEntity.FileName))                         { FileName = row.Field<string>(FileTransferFileEntity.FileName); }
            if (columnsInRow.Contains(FileTransferFileEntity.FileSize))                         { FileSize = row.Field<int>(FileTransferFileEntity.FileSize); }
            return this;
        }

        public static IEnumerable<FileTransferFileModel> CreateModels(int staffKey, int staffPortalUserKey, DataTable fileTransferTable)
        {
            var columnNames = new HashSet<string>(fileTransferTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            // Evaluated lazily: each enumeration creates fresh models with the given staff keys
            // and then fills them from the row.
            return fileTransferTable.AsEnumerable()
                                    .Select(row => new { row, model = new FileTransferFileModel
                                    {
                                        StaffPortalUserKey = staffPortalUserKey,
                                        StaffKey = staffKey,
                                    } })
                                    .Select(d => d.model.Update(d.row, columnNames));
        }

        [NotNull]
        public static Expression Expression { get { return Entities.FileTransferFile; } }
    }
}
