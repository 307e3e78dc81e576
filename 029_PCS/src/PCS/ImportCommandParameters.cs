using System.Collections.Generic;
using System.Windows.Forms;

namespace PCS
{
    /// <summary>
    /// Command line parameter constants and parsing for ImportCommand Command
    /// </summary>
    internal class ImportCommandParameters
    {
        /// <summary>
        /// The Catalog name - example: -catalog:101_someFirm
        /// </summary>
        private const string _catalogParameter = "-catalog:";
        /// <summary>
        /// The Server Instance to connect to - example: -server:SQLEXPRESS
        /// </summary>
        private const string _serverParameter = "-server:";
        /// <summary>
        /// The username - example: -staffid:ADMIN
        /// </summary>
        private const string _staffIdParameter = "-staffid:";
        /// <summary>
        /// The password, or none if the staff member has none - example -password:admin
        /// </summary>
        private const string _passwordParameter = "-password:";
        /// <summary>
        /// The XML file path: example -file:C:\downloads\somefile.xml
        /// </summary>
        private const string _fileParameter = "-file:";
        /// <summary>
        /// Verbose Output param = order doesn't matter - example -v - all others have a trailing ':'
        /// </summary>
        private const string _verboseParameter = "-v";

        public readonly bool Help;
        public readonly string catalog;
        public readonly string server;
        public readonly string staffId;
        public readonly string password = string.Empty;
        public readonly string path;
        public readonly bool verbose;
        
        /// <summary>
        /// Constructor checks validity at the end
        /// </summary>
        /// <param name="args">All command line strings</param>
        public ImportCommandParameters(IEnumerable<string> args)
        {
            // Check all string parameters to determine if they are command line switches
            foreach (string arg in args)
            {
                // Check for catalog as in -catalog:101_someFirm
                if (arg.StartsWith(_catalogParameter, System.StringComparison.Ordinal))
                {
                    catalog = arg.Substring(_catalogParameter.Length);
                }
                // Check for server as in -server:SQLEXPRESS
                else if (arg.StartsWith(_serverParameter, System.StringComparison.Ordinal))
                {
                    server = arg.Substring(_serverParameter.Length);
                }
                // Check for staff as in -staffid:ADMIN
                else if (arg.StartsWith(_staffIdParameter, System.StringComparison.Ordinal))
                {
                    staffId = arg.Substring(_staffIdParameter.Length);
                }
                // Check for password as in -password:sync ( -password:<none> if no password )
                else if (arg.StartsWith(_passwordParameter, System.StringComparison.Ordinal))
                {
                    // Password keeps its initializer of empty when -password: is absent, unlike
                    // server, which stays null.
                    password = arg.Substring(_passwordParameter.Length);
                }
                // Check for file(xml) to process as in -file:C:\downloads\import.xml
                else if (arg.StartsWith(_fileParameter, System.StringComparison.Ordinal))
                {
                    path = arg.Substring(_fileParameter.Length);
                }
                // check for verbose output indicator
                else if (arg == _verboseParameter)
                {
                    verbose = true;
                }
                else
                {
                    Help = true;
                }
            }
            // Catalog, staff id and file are required; password and server can be blank
            if (string.IsNullOrWhiteSpace(catalog) || string.IsNullOrWhiteSpace(staffId) || string.IsNullOrWhiteSpace(path))
            {
                Help = true;
            }
        }
    }
}
