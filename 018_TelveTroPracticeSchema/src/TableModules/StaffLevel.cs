namespace TelveTro.PracticeSchema.TableModules
{
    #region using statements

    using System.Data;

    #endregion using statements

    /// <summary>
    /// Table: Staff_Level
    /// Type: General
    /// </summary>
    public class StaffLevel : GroupingTableModule
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StaffLevel" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dataService">The data service.</param>
        public StaffLevel(DataSet data, IDataService dataService)
            : base(data, "Staff_Level", dataService)
        {
        }

        #endregion Constructors
    }
}
