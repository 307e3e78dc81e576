/*
 * Converts between the literal strings "folder" and "project" and DataRoomItemTypes values, using
 * two static dictionaries that are each built on the first call that needs them and then reused.
 */
using System.Collections.Generic;

namespace DraleRen.DTOs.DocumentsServices.Enumerations
{
    public class DataRoomItemTypeUtility
    {
        private const string folder = "folder";
        private const string project = "project";

        private static IDictionary<string, DataRoomItemTypes> _typeMap;
        private static IDictionary<DataRoomItemTypes, string> _stringMap;

        /// <summary>
        /// The two maps must stay inverse: a new DataRoomItemTypes value needs an entry here and in
        /// LoadStringMap, or its lookups throw KeyNotFoundException.
        /// </summary>
        private static IDictionary<string, DataRoomItemTypes> LoadTypeMap()
        {
            return new Dictionary<string, DataRoomItemTypes>
            {
                {folder, DataRoomItemTypes.Folder},
                {project, DataRoomItemTypes.Project}
            };
        }

        private static IDictionary<DataRoomItemTypes, string> LoadStringMap()
        {
            return new Dictionary<DataRoomItemTypes, string>
            {
                {DataRoomItemTypes.Folder, folder },
                {DataRoomItemTypes.Project, project }
            };
        }

        public static DataRoomItemTypes GetDataRoomContainerType(string itemType)
        {
            if (_typeMap == null)
            {
                _typeMap = LoadTypeMap();
            }

            // Matching is exact, so "folder" gives Folder while "Folder" throws
            // KeyNotFoundException.
            return _typeMap[itemType];
        }

        public static string GetDataRoomContainerTypeString(DataRoomItemTypes type)
        {
            if (_stringMap == null)
            {
                _stringMap = LoadStringMap();
            }

            return _stringMap[type];
        }
    }
}
