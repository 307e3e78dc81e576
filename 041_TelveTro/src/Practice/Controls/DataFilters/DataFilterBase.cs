/*
 * Resolves a grid cell's raw key into display text by looking it up in a DataSet. The constructor
 * sets up a one-step lookup and picks the source: an enum-backed DataSet when EnumCache returns a
 * type for the table name, otherwise ListFacade.Instance.
 */
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls.DataFilters {
    public class DataFilterBase : DataFilter {
        private readonly DataSet _dataSource;
        private readonly RelationalDataFilterInfo[] _infos;

        public DataFilterBase( string columnKey, string tableName, string fieldName ) : this( columnKey, tableName, fieldName, false ) { }


        public DataFilterBase( string columnKey, string tableName, string fieldName, bool translate ) : base( columnKey, translate ) {
            _infos = new RelationalDataFilterInfo[1];
            _infos[0] = new RelationalDataFilterInfo( tableName, fieldName );

            var enumerationType = EnumCache.GetEnumType( tableName );
            if ( enumerationType != null ) {
                _dataSource = EnumCache.GetEnumDataSource( tableName, enumerationType ).DataSet;
            } else {
                _dataSource = ListFacade.Instance;
            }
        }

        protected override object GetConvertedValue( object findValue ) {
            object retVal = findValue;
            foreach ( var info in _infos ) {
                var row = _dataSource.Tables[info.OutputTableName].Rows.Find( retVal );
                // A missing row or a null output column ends the chain with an empty string, so a
                // key of 7 with no row 7 is shown as a blank.
                if ( row == null || row.IsNull( info.OutputColumnName ) ) {
                    retVal = string.Empty;
                    break;
                }

                retVal = row[info.OutputColumnName];
            }

            return retVal;
        }
    }
}
