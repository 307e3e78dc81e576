/*
 * Contract for importing remote time entry files and preparing disconnected databases through an
 * IDataService, with each method reporting its outcome as a bool.
 */
namespace TelveTro.PracticeSchema{
    public interface IDisconnectedImportTool {
        bool ImportRemoteTimeEntryFile( IDataService dataService , int dataSourceId , string inputPath );
        /// <summary>
        /// This overload adds a databasePrefix, the same extra argument that
        /// PrepareDisconnectedDatabase takes.
        /// </summary>
        bool ImportRemoteTimeEntryFile( IDataService dataService , int dataSourceId , string inputPath , string databasePrefix);
        bool PrepareDisconnectedDatabase( IDataService dataService , int dataSourceId , string inputPath , string databasePrefix, string applicationName );
    }
}
