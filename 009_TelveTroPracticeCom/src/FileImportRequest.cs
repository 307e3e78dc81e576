/*
 * An immutable, serializable pair of an XML file name and an integration data type, sent as one
 * message to request a file import.
 */
using System;

namespace TelveTro.Practice.Com
{
    [Serializable]
    public sealed class FileImportRequest
    {
        /// <summary>
        /// Both fields are set only in the constructor and never change afterwards.
        /// </summary>
        private readonly string _fileName;
        private readonly string _integrationDataType;

        public string FileName
        {
            get { return _fileName; }
        }

        public string IntegrationDataType
        {
            get { return _integrationDataType; }
        }

        public FileImportRequest(string fileName, string integrationDataType)
        {
            _fileName = fileName;
            _integrationDataType = integrationDataType;
        }
    }
}
