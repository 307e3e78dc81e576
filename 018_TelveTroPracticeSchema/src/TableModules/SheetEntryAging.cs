namespace TelveTro.PracticeSchema.TableModules
{
    #region using statements

    using System.Data;

    #endregion using statements

    /// <summary>
    /// Table: Sheet_Entry_Aging
    /// Type: General
    /// </summary>
    public class SheetEntryAging : TableModuleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetEntryAging"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dataService">The data service.</param>
        public SheetEntryAging(DataSet data, IDataService dataService)
            : base(data, "Sheet_Entry_Aging", dataService)
        {
        }

        #endregion Constructors
    }
}
