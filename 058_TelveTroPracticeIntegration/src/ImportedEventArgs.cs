using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Practice;


namespace TelveTro.Practice.Integration
{
    /// <summary>
    /// Represents the content of the root element of an integration message that is imported into Practice by the <see cref="ImportedEventHandler"/> method of <see cref="PracticeSession"/>.
    /// </summary>
    [CLSCompliant(true)]
    public class ImportedEventArgs : EventArgs
    {
        /// <summary>
		/// The private field backing the <see cref="ImportedEventArgs.ImportedData"/> property.
        /// </summary>
        private readonly DataSet _importedData;

        /// <summary>
		/// The private field backing the <see cref="ImportedEventArgs.IntegrationDataType"/> property.
        /// </summary>
        private readonly string _integrationDataType;


        /// <summary>
        /// Gets the data set that results when the content is merged into a clone of the Practice database.  
        /// The data set is known as the partial Practice database.
        /// </summary>
        public DataSet ImportedData
        {
            get
            {
                return _importedData;
            }
        }

        /// <summary>
        /// Gets the type of integration message that was imported.
        /// </summary>
        public string IntegrationDataType
        {
            get
            {
                return _integrationDataType;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportedEventArgs"/> class with the specified
        /// integration data type indicator and partial Practice database.
        /// </summary>
        /// <param name="importedData">The partial Practice database.</param>
        /// <param name="integrationDataType">The integration data type indicator.</param>
        public ImportedEventArgs(DataSet importedData, string integrationDataType)
        {
            // The data set is stored as given, so listeners see and share the same instance the
            // importer built.
            _importedData = importedData;
            _integrationDataType = integrationDataType;
        }
    }
}
