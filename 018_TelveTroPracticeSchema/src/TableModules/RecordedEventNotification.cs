/*
 * Table module over the recorded event notification entity's table in the given DataSet that
 * answers false to CanDelete for every key, so no row qualifies for deletion.
 */
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class RecordedEventNotification : TableModuleBase
    {
        public RecordedEventNotification( DataSet data, IDataService dataService )
            : base( data, Entities.RecordedEventNotification.Name, dataService )
        {
        }

        //No Rows can be deleted
        public override bool CanDelete( int key ) => false;
    }
}
