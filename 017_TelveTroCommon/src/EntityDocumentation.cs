/*
 * Loads an XML documentation file and collects, for a given type, the summary text of each of its
 * members into a dictionary keyed by short member name. The constructor picks the query style: a
 * name ending in ".xml" switches to schema mode, which matches field entries under a fixed schema
 * namespace and reads the summary's para child; otherwise property entries are matched by the
 * type's full name. A null or empty file name leaves an empty document, so every lookup yields an
 * empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace TelveTro.Common {
    public class EntityDocumentation {
        public EntityDocumentation(string fileName) {
            _entityDocumentationXml = new XmlDocument();

            if (string.IsNullOrEmpty(fileName)) {
                return;
            }

            if (fileName.EndsWith(".xml", StringComparison.Ordinal)) {
                _useSchemaXml = true;
            }

            // The schema check above runs first, so a name ending in ".dll" keeps property-style
            // queries even though the loaded path ends in ".xml".
            if (fileName.EndsWith(".dll", StringComparison.Ordinal)) {
                fileName = fileName.Replace(".dll", ".xml");
            }

            _entityDocumentationXml.Load(fileName);
        }

        public Dictionary<string, string> GetPropertySummaries(Type type) {
            string query;
            if (_useSchemaXml) {
                if (type.Name.EndsWith("DataRowWrapper", StringComparison.Ordinal)) {
                    // Example: type "CustomerDataRowWrapper" queries members containing
                    // "F:CS.Accounting.Schema.CustomerEntity.".
                    query = "//member[contains(@name, \"F:CS.Accounting.Schema." + type.Name.Replace("DataRowWrapper", "") + "Entity.\")]";
                }
                else {
                    query = "//member[contains(@name, \"F:CS.Accounting.Schema." + type.Name + ".\")]";
                }
            }
            else {
                query = "//member[contains(@name, \"P:" + type.FullName + "\")]";
            }

            var nodes = _entityDocumentationXml.SelectNodes(query);
            
            var returnDictionary = new Dictionary<string, string>();

            if (nodes == null) {
                return returnDictionary;
            }

            foreach (XmlNode node in nodes) {
                var propertyFullName = node.Attributes["name"].Value;
                // Keeps only the text after the last dot, so "P:Ns.Foo.Bar" becomes "Bar"; a name
                // with no dot or ending in a dot is kept whole.
                if (propertyFullName.LastIndexOf(".", StringComparison.Ordinal) + 1 < propertyFullName.Length) {
                    propertyFullName = propertyFullName.Substring(propertyFullName.LastIndexOf(".", StringComparison.Ordinal) + 1);
                }

                // The first entry for a short name wins, which also keeps Add below from throwing
                // on duplicates.
                if (returnDictionary.ContainsKey(propertyFullName)) {
                    continue;
                }

                foreach (XmlNode childNode in node.ChildNodes) {
                    if (string.Compare(childNode.Name, "summary", StringComparison.Ordinal) != 0) {
                        continue;
                    }
                    // In schema mode a summary without a para child adds no entry; either way only
                    // the first summary node is used.
                    if (_useSchemaXml) {
                        var paraNode = childNode.SelectSingleNode("./para");
                        if (paraNode == null) {
                            break;
                        }
                        returnDictionary.Add(propertyFullName, paraNode.InnerXml.Trim());
                        break;
                    }
                    returnDictionary.Add(propertyFullName, childNode.InnerXml.Trim());
                    break;
                }
            }

            return returnDictionary;
        }

        private readonly bool _useSchemaXml;

        private readonly XmlDocument _entityDocumentationXml;
    }
}
