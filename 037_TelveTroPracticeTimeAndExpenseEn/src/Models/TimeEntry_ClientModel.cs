/*
 * Wraps one client DataRow through the ModelBase column helpers, built either around a non-null
 * row with a data service or empty for later assignment. ClientClassKey and ClientClass both read
 * and write the client_class_KEY column, one as an integer and one as the ClientClass enum.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    public class TimeEntry_ClientModel : ModelBase
    {
        public TimeEntry_ClientModel( DataRow dr, ICommonDataService dataService ) : base( dataService )
        {
            if( dr == null ) throw new ArgumentException( "Parameter: dr cannot be null!" );
            DataSourceRow = dr;
        }
        public TimeEntry_ClientModel()
        {
        }

        public int ClientKEY
        {
            get { return GetValue_Int( "client_KEY" ); }
            set { SetValue_Int( "client_KEY", value ); }
        }

        public string ClientID
        {
            get { return GetValue_String( "client_id" ); }
            set { SetValue_String( "client_id", value ); }
        }

        public string Description
        {
            get { return GetValue_String( "description" ); }
            set { SetValue_String( "description", value ); }
        }

        public int ClientClassKey
        {
            get { return GetValue_Int( "client_class_KEY" ); }
            set { SetValue_Int( "client_class_KEY", value ); }
        }

		/// <summary>
		/// Enum view of the same column as ClientClassKey: setting ClientClass changes
		/// ClientClassKey, and since the cast has no range check a stored value matching no named
		/// member still comes back as a cast number.
		/// </summary>
		public ClientClass ClientClass
        {
            get { return (ClientClass)( GetValue_Int( "client_class_KEY" ) ); }
            set { SetValue_Int( "client_class_KEY", (int)value ); }
        }

    }
}
