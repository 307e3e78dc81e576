/*
 * Converts between ProjectProductTypes values and their string forms through two static
 * dictionaries filled from the four constants below. Each map is built lazily on the first call to
 * its getter and then kept in a static field. The string-to-enum direction is an extension method
 * on string.
 */
using System.Collections.Generic;

namespace DraleRen.DTOs.DocumentsServices.Enumerations
{
    public static class ProjectProductTypesUtility
    {
        /// <summary>
        /// Each constant is spelled the same as the name of the enum member it maps to, for example
        /// "DMSClientFolder" for ProjectProductTypes.DMSClientFolder.
        /// </summary>
        private const string taxString = "Tax";
        private const string dmsClientFolderString = "DMSClientFolder";
        private const string otherString = "Other";
        private const string clientContactFolderString = "ClientContactFolder";

        private static IDictionary<string, ProjectProductTypes> _typeMap;
        private static IDictionary<ProjectProductTypes, string> _stringMap;

        private static IDictionary<string, ProjectProductTypes> LoadItemMap()
        {
            return new Dictionary<string, ProjectProductTypes>
            {
                {taxString, ProjectProductTypes.Tax},
                {dmsClientFolderString, ProjectProductTypes.DMSClientFolder},
                {otherString, ProjectProductTypes.Other},
                {clientContactFolderString, ProjectProductTypes.ClientContactFolder}
            };
        }

        private static IDictionary<ProjectProductTypes, string> LoadStringMap()
        {
            return new Dictionary<ProjectProductTypes, string>
            {
                {ProjectProductTypes.Tax, taxString},
                {ProjectProductTypes.DMSClientFolder, dmsClientFolderString},
                {ProjectProductTypes.Other, otherString},
                {ProjectProductTypes.ClientContactFolder, clientContactFolderString}
            };
        }

        /// <summary>
        /// Can be called as "Tax".GetProjectProductType(), which returns ProjectProductTypes.Tax;
        /// the lookup is case-sensitive and throws KeyNotFoundException for any string other than
        /// the four constants.
        /// </summary>
        public static ProjectProductTypes GetProjectProductType(this string itemType)
        {
            if (_typeMap == null)
            {
                _typeMap = LoadItemMap();
            }

            return _typeMap[itemType];
        }

        public static string GetProjectProductString(ProjectProductTypes type)
        {
            if (_stringMap == null)
            {
                _stringMap = LoadStringMap();
            }

            return _stringMap[type];
        }
    }
}
