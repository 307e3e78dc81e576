using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;

namespace CyvaVio.MobileCs.Common
{
    public static class RngParse
    {
        #region Private constants

        /// <summary>
        /// Matches "name(p1 p2 ...)" with word-character names separated by optional whitespace;
        /// each parent column is kept as a separate capture of the pcols group.
        /// </summary>
        private static readonly Regex _subqueryRegex = new Regex(
            @"^(?<name>\w+)\s*\(\s*((?<pcols>\w+)\s*)*\)$",
            RegexOptions.Compiled);

        #endregion

        #region Public constants

        public const string GeneratorNamespaceUrn = @"http://mobilecs.cyvavio.com/metadata/xml_generator_1";
        public const string RngNamespaceUrn = @"http://relaxng.org/ns/structure/1.0";

        #endregion

        #region Public methods for parsing

        /// <summary>Reads an attribute value from a node, or throws if not existing</summary>
        /// <remarks>Since an XML RELAX NG schema is a regular XML document,
        /// all of its attributes should be in the RELAX NG namespace!</remarks>
        public static string GetRngAttributeValue(XmlNode node, string attributeName)
        {
            string value;
            if (TryGetAttributeValue(node, attributeName, RngParse.RngNamespaceUrn, out value))
            {
                return value;
            }

            throw new InvalidOperationException("Expected RELAX NG attribute not found.");
        }

        /// <summary>Looks for an attribute in the XLM-Generator namespace and returns its value, if exists.</summary>
        public static bool TryGetGeneratorAttributeValue(XmlNode node, string attributeName, out string value)
        {
            return TryGetAttributeValue(node, attributeName, GeneratorNamespaceUrn, out value);
        }

        /// <summary>Tries to return the attribute value for an attribute in the specified namespace,
        /// or if that does not exist, a similarly named attribute in no namespace.</summary>
        private static bool TryGetAttributeValue(XmlNode node, string attributeName, string namespaceUri, out string value)
        {
            value = null;
            var attributes = node.Attributes;
            if (attributes == null)
            {
                return false;
            }

            var attrItem = attributes.GetNamedItem(attributeName, namespaceUri);
            // The unqualified attribute is accepted only when the element itself is in the
            // requested namespace, so unprefixed attributes on such elements still count.
            if(attrItem == null && node.NamespaceURI == namespaceUri)
            {
                attrItem = attributes.GetNamedItem(attributeName);
            }

            value = attrItem == null ? null : attrItem.Value;
            return attrItem != null;
        }

        /// <summary>
        /// Parses the value of a RELAX NG subquery element, which has the syntax "name([p1 [p2 [...]]])"
        /// </summary>
        /// <returns>The name of the sub-query as well as the names of all columns in the parent query`
        /// specified in parent arguments.</returns>
        public static void ParseSubQueryAttributeValue(string value, out string queryName, out string[] parentColumnNames)
        {
            var match = _subqueryRegex.Match(value);
            if (!match.Success)
            {
                throw new Exception(String.Format("Syntax error in subquery specification: {0}", value));
            }

            queryName = match.Groups["name"].Value;
            // Empty parentheses give an empty array rather than null.
            parentColumnNames = match.Groups["pcols"].Captures.Cast<Capture>()
                .Select(c => c.Value).ToArray();
        }
        #endregion

        /// <summary> Returns the value of the named attribute, if existing in the XMLSchemaGenerator namespace
        /// or with no namespace, and returns the specified defaultValue on error or if nonexisting.</summary>
        public static string GetGeneratorAttributeValue(XmlNode node, string attributeName, string defaultValue)
        {
            string value;
            if (TryGetAttributeValue(node, attributeName, GeneratorNamespaceUrn, out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>Returns the value of the named attribute, if existing in the XML-Schema-Generator namespace,
        /// or with no namespace, or throws if nonexisting.</summary>
        public static string GetGeneratorAttributeValue(XmlNode node, string attributeName)
        {
            string value;
            if (TryGetAttributeValue(node, attributeName, GeneratorNamespaceUrn, out value))
            {
                return value;
            }

            throw new InvalidOperationException("Expected XML Generator attribute not found.");
        }
    }
}
