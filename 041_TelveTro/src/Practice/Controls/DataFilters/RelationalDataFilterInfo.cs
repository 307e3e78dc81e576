namespace TelveTro.Practice.Controls.DataFilters {
    /// <summary> Usefull when chaining lookups together to find a desired column value. </summary>
    public sealed class RelationalDataFilterInfo {
        private readonly string _outputTableName;
        private readonly string _outputColumnName;


        /// <summary> Encapsulation of the output table name and column to find in a lookup. </summary>
        public RelationalDataFilterInfo( string outputTableName, string outputColumnName ) {
            _outputTableName = outputTableName;
            _outputColumnName = outputColumnName;
        }

        /// <summary> Name of the column to find in this lookup. </summary>
        public string OutputColumnName => _outputColumnName;

        /// <summary> Name of the table to look in. </summary>
        public string OutputTableName => _outputTableName;
    }
}
