// Stand-in for the typed DataSet SheetEntryDataSet (its .xsd is not in the tree): written from this part's calls.
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.TypedDataSets
{
    /// <summary>
    /// A DataSet holding one Sheet_Entry table with the schema of <see cref="SheetEntryEntity"/>.
    /// </summary>
    public class SheetEntryDataSet : DataSet
    {
        public SheetEntryDataSet()
        {
            DataSetName = "SheetEntryDataSet";
            SheetEntryEntity.Instance.FillSchema(this);
        }

        public DataTable Sheet_Entry => Tables[SheetEntryEntity._TableName];
    }
}
