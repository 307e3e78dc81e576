/*
 * Converts between item-type strings and DataRoomContainerTypes values through two static
 * dictionaries. Each dictionary is built on its first use and kept for later calls. The string
 * keys are the ItemType of newly created Folder and Project objects, so the mapping follows
 * whatever those classes report.
 */
using System.Collections.Generic;
using DraleRen.DTOs.DocumentsServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Enumerations
{
    public class DataRoomContainerTypeUtility
    {
        private static IDictionary<string, DataRoomContainerTypes> _typeMap;
        private static IDictionary<DataRoomContainerTypes, string> _stringMap;

        private static IDictionary<string, DataRoomContainerTypes> LoadTypeMap()
        {
            // Dictionary initialisers call Add, so if Folder and Project reported the same
            // ItemType, building this map would throw ArgumentException.
            return new Dictionary<string, DataRoomContainerTypes>
            {
                {new Folder().ItemType, DataRoomContainerTypes.Folders},
                {new Project().ItemType, DataRoomContainerTypes.Projects}
            };
        }

        private static IDictionary<DataRoomContainerTypes, string> LoadStringMap()
        {
            return new Dictionary<DataRoomContainerTypes, string>
            {
                {DataRoomContainerTypes.Folders, new Folder().ItemType},
                {DataRoomContainerTypes.Projects, new Project().ItemType}
            };
        }

        public static DataRoomContainerTypes GetDataRoomContainerType(string itemType)
        {
            if (_typeMap == null)
            {
                _typeMap = LoadTypeMap();
            }

            // The lookup is case-sensitive: an unknown string throws KeyNotFoundException and a
            // null string throws ArgumentNullException.
            return _typeMap[itemType];
        }

        public static string GetDataRoomContainerTypeString(DataRoomContainerTypes type)
        {
            if (_stringMap == null)
            {
                _stringMap = LoadStringMap();
            }

            return _stringMap[type];
        }
    }
}
