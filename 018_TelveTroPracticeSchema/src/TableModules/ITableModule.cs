using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
    /// <summary>
    /// Every table's TableModule class implements this interface which have some useful data-validation members.
    /// </summary>
    public interface ITableModule {
        /// <summary>
        /// DataValidation without a row checks the whole table; with a row it checks only that row.
        /// </summary>
        ColumnDescriptorCollection ColumnDescriptors { get; }

        bool DataValidation();

        bool DataValidation( DataRow row );

        /// <summary>
        /// Tells whether the row with this key may be deleted.
        /// </summary>
        bool CanDelete( int key );

        IEntity Entity { get; }
    }
}
