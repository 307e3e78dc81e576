using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.License;

namespace TelveTro.PracticeSchema {
    /// <summary>
    /// The only purpose of this interface is to make sure that a class inheriting from DataServiceBase can be complete enough to 
    /// provide for the database administration usage, which needs lots of relatively-implementation-specific statements
    /// and magic that can't be counted upon to be available on every data service.
    /// </summary>
    public interface IDataService : ICommonDataService, IReportService {
        /// <summary>
        /// Hides the base member of the same signature so callers typed as IDataService bind to
        /// this declaration.
        /// </summary>
        new void CreateDatabase( string newCatalogName , int dataSourceId , string catalogName , string applicationName);
        /// <summary>
        /// Returns IDataService rather than the base type, so a clone keeps the administration
        /// members.
        /// </summary>
        new IDataService Clone();
        bool Exists( Expression expression );
        bool Exists( string primaryTable , int keyValue );
        bool Exists( string primaryTable , string keyName , object keyValue );
        /// <summary>
        /// The Obsolete flag is false, so callers get a warning, not a build error.
        /// </summary>
        [Obsolete( "Do not use the DataSet object in user code." , false )]
        new DataSet GetList(string primaryTable);
        [Obsolete( "Do not use the DataSet object in user code." , false )]
        new DataSet GetUsage( string primaryTable , int keyValue );
        [Obsolete( "Do not use the DataSet object in user code." , false )]
        new DataSet GetByKey(string primaryTable, RelatedTableInfo[] relatedTables, string keyName , object keyValue );
        [Obsolete( "Do not use the DataSet object in user code." , false )]
        new DataSet GetByKey( string primaryTable , string keyName , object keyValue );

        /// <summary>
        /// Gets the current date and time from the database server.
        /// </summary>
        /// <returns><see cref="System.DateTime"/>.</returns>
        new DateTime GetCurrentTimestamp();

        bool UpdateNextReportDefinition();

        PracticeLicenseData License { get; }

        /// <summary>
        /// Runs one of the ServerOperation maintenance jobs against the database server.
        /// </summary>
        new void PerformServerOperation( ServerOperation operation );

        void CreateRemoteTimeEntryDataByClient(int[] clientKeys, string exportFile);

        void ValidateFilters(FilterConfigurationDataSet filterData);
        /// <summary>
        /// GetTimeZoneInfo and GetTimeZoneKey map between stored short keys and TimeZoneInfo and
        /// are expected to be inverses.
        /// </summary>
        TimeZoneInfo GetTimeZoneInfo( short timeZoneKey );

        short GetTimeZoneKey( TimeZoneInfo timeZoneInfo );

        /// <summary>
        /// Takes both the closing year-end and the next year-end dates, so the new benefit year's
        /// span comes from the caller.
        /// </summary>
        void CloseCurrentBenefitYear( DateTime currentYearEndDate , DateTime newYearEndDate );
        string GenerateBackupFileName();

        [Obsolete( "Do not use the DataSet object in user code." , false )]
        DataSet UpdateTimeEntry( DataSet dataSet );

        bool RunningInManagedAzure { get; }
    }
}
