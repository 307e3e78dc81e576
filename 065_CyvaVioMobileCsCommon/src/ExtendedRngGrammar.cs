 /*
  * Turns a RELAX NG grammar, extended with generator attributes, into resource definitions. Each
  * definition pairs a URI pattern with a query descriptor that lists the columns and subqueries
  * the resource needs. The constructor finds the single top-level grammar element and indexes its
  * define elements by name. It then reads two forms of top-level definition: a compact generator
  * resource element, or a define element that carries a generator uri attribute. For the define
  * form, a recursive walk of the pattern content resolves refs through the name index and writes
  * into a shared mutable QueryInfo. Each traversal method returns whether anything under its node
  * supplied generator information, and enclosing elements use that result to decide whether they
  * are leaf columns.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCs.Common
{
    public class ExtendedRngGrammar
    {
        private const string RelaxNgNamespace = "http://relaxng.org/ns/structure/1.0";
        private const string GeneratorNamespace = "http://mobilecs.cyvavio.com/metadata/xml_generator_1";

        public XmlNode FullGrammar { get; private set; }
        public IDictionary<string, XmlElement> NamedPatterns { get; private set; }
        public IEnumerable<GeneratorResourceDefinition> ResourceDefinitions { get; private set; }
        public IEnumerable<string> AllQueryNames { get; private set; }

        /// <summary>
        /// Mutable accumulator filled in by the traversal methods. Columns is a set, so a column
        /// named by several sources (URI placeholder, when predicate, element leaf) is stored once.
        /// </summary>
        private class QueryInfo
        {
            public readonly string QueryName;
            public readonly HashSet<string> Columns = new HashSet<string>();
            public readonly List<HierarchicalSubQueryDescriptor> SubQueries = new List<HierarchicalSubQueryDescriptor>();

            public QueryInfo(string name)
            {
                this.QueryName = name;
            }
        }

        public ExtendedRngGrammar(XmlNode grammarDocument)
        {
            if (grammarDocument == null)
            {
                throw new ArgumentNullException("grammarDocument");
            }

            // short-cut for accessing top-level grammar element
            this.FullGrammar = 
                grammarDocument.ChildNodes.Cast<XmlNode>()
                .Where(n => n.LocalName == "grammar" && n.NamespaceURI == RelaxNgNamespace)
                .SingleOrDefault();

            // Covers the zero-match case. With two or more matching grammar children,
            // SingleOrDefault throws InvalidOperationException before this check is reached.
            if (this.FullGrammar == null) 
                throw new ArgumentOutOfRangeException("grammarDocument", 
                    "Failed to find a singular <grammar> element at document's top level."
                );

            // short-cut for accessing named patterns in grammar
            //  each pair has the format of: key = pattern name, value = node of "define" element in the grammar document
            this.NamedPatterns = NamedPatternPairs(this.FullGrammar)
                .ToDictionary(e => e.Key, e => e.Value);

            // Needs NamedPatterns to be built first, because ref nodes are resolved through it
            // during traversal. ToArray runs the lazy iterator here, so unsupported-element and
            // missing-attribute exceptions surface from the constructor.
            this.ResourceDefinitions = ToGeneratorResourceDefinitions(this.FullGrammar, this.NamedPatterns).ToArray();
            // Collects distinct base query names plus the names of each base query's SubQueries,
            // leaving out empty names. Aggregate has no seed, so it needs at least one resource
            // definition; with none it throws InvalidOperationException.
            this.AllQueryNames = 
                this.ResourceDefinitions.Where(r => !string.IsNullOrEmpty(r.BaseQuery.Name)).Select(r => r.BaseQuery.Name)
                .Union(
                    this.ResourceDefinitions.Select(r => r.BaseQuery.SubQueries.Where(x => !string.IsNullOrEmpty(x.Name))).Aggregate(Enumerable.Union)
                    .Select(q => q.Name)
                )
                .ToArray();
        }

        /// <summary>
        /// Only RELAX NG-namespace children are examined, so generator resource elements and other
        /// foreign children are skipped silently. Duplicate define names later make ToDictionary
        /// throw ArgumentException.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, XmlElement>> NamedPatternPairs(XmlNode grammar)
        {
            foreach (var element in grammar.ChildNodes.OfType<XmlElement>().Where(e => e.NamespaceURI == RelaxNgNamespace))
            {
                //  each pattern pair has the format of: key = pattern name, value = node of "define" element in the grammar document
                switch (element.LocalName)
                {
                    case "start": 
                        continue;
                    case "define":
                        string patternName = RngParse.GetRngAttributeValue(element, "name");
                        yield return new KeyValuePair<string, XmlElement>(patternName, element);
                        break;

                    case "div": 
                    case "include": 
                        throw new NotSupportedException("RELAX NG grammar element not supported: " + element.Name);
                    default:
                        throw new ArgumentException("Unexpected RELAX NG element found in grammar: " + element.Name, "grammar");
                }
            }
        }

        /// <summary>
        /// Yields definitions lazily in document order. Any top-level RELAX NG element other than
        /// start or define throws, just as in NamedPatternPairs.
        /// </summary>
        private static IEnumerable<GeneratorResourceDefinition> ToGeneratorResourceDefinitions(XmlNode grammar, IDictionary<string, XmlElement> namedPatterns)
        {
            foreach (XmlElement element in grammar.ChildNodes.OfType<XmlElement>())
            {
                // the optimized format: a <resource> child element of the top-level <grammar> element
                if (element.LocalName == "resource" && element.NamespaceURI == GeneratorNamespace)
                {
                    // Column set for the compact form. It gathers URI placeholders, content
                    // pattern placeholders or the binary column, and the when column. For example,
                    // with URI placeholders id and name and a when predicate on status, the set
                    // becomes {id, name, status}.
                    HashSet<string> columns = new HashSet<string>();
                    
                    ResourcePattern uriSchema = new ResourcePattern(RngParse.GetGeneratorAttributeValue(element, "uri"));
                    foreach (string name in uriSchema.PlaceholderNames)
                    {
                        columns.Add(name);
                    }

                    // non-default modes
                    string schema = RngParse.GetGeneratorAttributeValue(element, "pattern", null);
                    // A missing pattern attribute gives a null content schema, which lets the
                    // binary source be used instead.
                    ResourcePattern contentSchema = schema != null ? new ResourcePattern(schema) : null;

                    string binarySource = RngParse.GetGeneratorAttributeValue(element, "binary", null);

                    // a content pattern takes precedence over a binary source
                    if (contentSchema != null)
                    {
                        foreach (string name in contentSchema.PlaceholderNames)
                        {
                            columns.Add(name);
                        }
                    }
                    else if (binarySource != null)
                    {
                        // The binary attribute value is used directly as a column name.
                        columns.Add(binarySource);
                    }

                    ResourcePredicate when = new ResourcePredicate(RngParse.GetGeneratorAttributeValue(element, "when", null));
                    // A predicate with no column (including one built from a missing when
                    // attribute) adds nothing.
                    if (when.ColumnName != null)
                    {
                        columns.Add(when.ColumnName);
                    }

                    // When no query attribute is present, the query name defaults to "TrueTable".
                    var query = new HierarchicalQueryDescriptor(RngParse.GetGeneratorAttributeValue(element, "query", "TrueTable"))
                    {
                        Columns = columns.ToArray(),
                    };

                    // If content-type is absent, application/xml is used.
                    yield return new GeneratorResourceDefinition(uriSchema, query, contentSchema, binarySource,
                             RngParse.GetGeneratorAttributeValue(element, "content-type", "application/xml"),
                             when);
                    // Skips the RELAX NG handling below, which would otherwise reach the default
                    // branch and throw.
                    continue;
                }

                // the longer format: each relative URI is handled in its own <define> element
                //  as a child to the top-level <grammar> element - 
                //  there may be multiple <define> elements
                if (element.NamespaceURI != RelaxNgNamespace)
                {
                    // Elements that are neither generator resources nor RELAX NG are ignored.
                    continue;
                }

                switch (element.LocalName)
                {
                    case "start":
                        continue;

                    case "define":
                        string patternName = RngParse.GetRngAttributeValue(element, "name");

                        // if the critical generator attributes are not present then we don't treat it as a resource URI
                        if (!RngParse.TryGetGeneratorAttributeValue(element, "uri", out string uriSchema))
                        {
                            // A define without a uri stays a plain named pattern, reachable only
                            // through ref.
                            continue;
                        }

                        // found critical attribute and are able to retrieve definitions
                        var queryInfo = new QueryInfo(RngParse.GetGeneratorAttributeValue(element, "query", "TrueTable"));
                        // Fills queryInfo from the define's own content first. URI and when
                        // columns are added afterwards, and because Columns is a set the order
                        // does not change the result.
                        QueryInfoFromPattern(element, namedPatterns, queryInfo);
                        
                        var uri = new ResourcePattern(uriSchema);
                        foreach (string name in uri.PlaceholderNames)
                        {
                            queryInfo.Columns.Add(name);
                        }

                        var when = new ResourcePredicate(RngParse.GetGeneratorAttributeValue(element, "when", null));
                        if (when.ColumnName != null)
                        {
                            queryInfo.Columns.Add(when.ColumnName);
                        }

                        var query = new HierarchicalQueryDescriptor(queryInfo.QueryName, queryInfo.SubQueries)
                        {
                            Columns = queryInfo.Columns
                        };

                        // This overload passes the pattern name rather than a content schema, so
                        // output is generated from the named pattern.
                        yield return new GeneratorResourceDefinition(uri, patternName, query, when);

                        break;

                    case "div":
                    case "include":
                        throw new NotSupportedException("RELAX NG grammar element not supported: " + element.Name);
                    default:
                        throw new ArgumentException("Unexpected RELAX NG element found in grammar: " + element.Name, "grammar");
                }
            }
        }

        #region helpers

        #region pattern traversal

        /// <summary>
        /// Central dispatcher. It returns true when this node or its descendants supplied generator
        /// information. Non-RELAX NG nodes, such as whitespace text, return false before the
        /// switch.
        /// </summary>
        private static bool QueryInfoFromPattern(XmlNode node, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            if (node.NamespaceURI != RelaxNgNamespace)
                return false;

            switch (node.Name)
            {
                case "element":
                    return QueryInfoFromElement(node, namedPatterns, queryInfo);

                case "empty":
                    return false;
                case "zeroOrMore":
                case "oneOrMore":
                    return QueryInfoFromRepetition(node, namedPatterns, queryInfo);
                case "optional":
                    return QueryInfoFromOptional(node, namedPatterns, queryInfo);
                case "interleave":
                    return QueryInfoFromSequentialPatterns(node.ChildNodes, namedPatterns, queryInfo);
                case "start":
                    return QueryInfoFromStart(node, namedPatterns, queryInfo);
                case "define":
                    return QueryInfoFromSequentialPatterns(node.ChildNodes, namedPatterns, queryInfo);
                case "grammar":
                    // A nested grammar must have exactly one start child; otherwise Single throws.
                    var start = node.ChildNodes.Cast<XmlNode>()
                        .Where(child => child.Name == "start")
                        .Single();
                    return QueryInfoFromStart(start, namedPatterns, queryInfo);
                case "ref":
                    return QueryInfoFromRef(node, namedPatterns, queryInfo);
                case "value":
                    // Counts as used without adding a column. An element whose only child is value
                    // therefore does not become a leaf column.
                    return true;

                case "data":
                case "choice":
                case "text":
                    // These contribute only when they carry a generator pattern attribute.
                    return QueryInfoFromResourcePatternAttribute(node, queryInfo);

                case "group":
                case "list":
                case "mixed":
                case "parentRef":
                case "notAllowed":
                case "externalRef":
                    // These pattern kinds stop the whole grammar load.
                    throw new NotImplementedException("RELAX NG element: " + node.Name);
                case "#comment":
                case "xml":
                    return false;

                default:
                    throw new ArgumentOutOfRangeException("Unrecognized RELAX NG pattern element tag: " + node.Name);
            }
        }

        /// <summary>
        /// Without a subquery attribute, the children are not visited at all. An element whose
        /// single child is such a repetition then falls back to becoming a leaf column named after
        /// the element.
        /// </summary>
        private static bool QueryInfoFromRepetition(XmlNode node, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            if(!RngParse.TryGetGeneratorAttributeValue(node, "subquery", out string subQueryAttribute))
            {
                return false;
            }

            string subQueryName;
            string[] columns;
            // Splits the attribute into the subquery name and the columns it shares with the
            // parent query.
            RngParse.ParseSubQueryAttributeValue(subQueryAttribute, out subQueryName, out columns);

            var subQueryInfo = new QueryInfo(subQueryName);
            // Children write into a separate accumulator, so their columns and nested repetitions
            // belong to this subquery and not to the parent.
            QueryInfoFromSequentialPatterns(node.ChildNodes, namedPatterns, subQueryInfo);
            var subQueryDescriptor = new HierarchicalSubQueryDescriptor( subQueryName, columns, subQueryInfo.SubQueries)
            {
                Columns = subQueryInfo.Columns
            };
            queryInfo.SubQueries.Add(subQueryDescriptor);

            // The attribute's columns go to the parent as well as to the subquery descriptor.
            foreach (string name in columns)
            {
                queryInfo.Columns.Add(name);
            }

            return true;
        }

        private static bool QueryInfoFromOptional(XmlNode node, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            // An optional without a when attribute is skipped entirely, children included.
            if (!RngParse.TryGetGeneratorAttributeValue(node, "when", out string whenAttribute))
            {
                Trace.WriteLine("WARNING: Missing \"when\" attribute on optional RNG pattern element.");
                return false;
            }

            // The when column is added only if some child supplied generator information.
            if (!QueryInfoFromSequentialPatterns(node.ChildNodes, namedPatterns, queryInfo))
            {
                Trace.WriteLine("WARNING: 'when' attribute ignored, no generator for optional construct.");
                return false;
            }

            var when = new ResourcePredicate(whenAttribute);
            if (when.ColumnName != null)
            {
                queryInfo.Columns.Add(when.ColumnName);
            }

            return true;
        }

        private static bool QueryInfoFromStart(XmlNode node, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            // XmlNodeList holds no null entries, so this requires start to have exactly one child
            // node of any kind. A comment or whitespace node next to the pattern makes Single
            // throw.
            return QueryInfoFromPattern(node.ChildNodes.Cast<XmlNode>()
                .Where(n => n != null).Single(), namedPatterns, queryInfo);
        }

        private static bool QueryInfoFromRef(XmlNode node, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            string name = RngParse.GetRngAttributeValue(node, "name");
            // An unknown name throws KeyNotFoundException. The define's children are walked
            // exactly as in the define case.
            XmlElement definition = namedPatterns[name];

            return QueryInfoFromSequentialPatterns(definition.ChildNodes, namedPatterns, queryInfo);
        }

        private static bool QueryInfoFromSequentialPatterns(XmlNodeList nodes, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            bool usedNodes = false;
            foreach (XmlNode node in nodes)
            {
                // Non-short-circuit OR, so every child is visited even after one has returned
                // true. With || the remaining children would contribute no columns.
                usedNodes |= QueryInfoFromPattern(node, namedPatterns, queryInfo);
            }

            return usedNodes;
        }

        private static bool QueryInfoFromResourcePatternAttribute(XmlNode node, QueryInfo queryInfo)
        {
            // Without a generator pattern attribute the node adds nothing and reports unused.
            if (!RngParse.TryGetGeneratorAttributeValue(node, "pattern", out string gen))
                return false;

            var pattern = new ResourcePattern(gen);
            foreach (string name in pattern.PlaceholderNames)
            {
                queryInfo.Columns.Add(name);
            }

            return true;
        }

        /// <summary>
        /// An element becomes a leaf column only if none of its children supplied generator
        /// information. For example, an element named title whose only child is text without a
        /// pattern gets the column title. An element with two RELAX NG children that both return
        /// false gets no column and returns false.
        /// </summary>
        private static bool QueryInfoFromElement(XmlNode node, IDictionary<string, XmlElement> namedPatterns, QueryInfo queryInfo)
        {
            // this might have additional nested pattern elements, so we try and resolve
            // those first before we consider this to be a leaf node. 
            if (!QueryInfoFromSequentialPatterns(node.ChildNodes, namedPatterns, queryInfo))
            {
                //  In this case, we place the generator column value here, but we need to validate the schema:
                //      we should make sure that this element has exactly 1 child pattern element.

                string elementName = RngParse.GetRngAttributeValue(node, "name");
                var childElements =
                    node.ChildNodes.Cast<XmlNode>().Where(c => c.NamespaceURI == RelaxNgNamespace && c.Name != "#comment");
                // Comments and whitespace are excluded, so only RELAX NG pattern children count.
                // Zero or several such children reject the element as a leaf.
                if (childElements.Count() != 1) return false;

                queryInfo.Columns.Add(elementName);
            }

            return true;
        }

        #endregion

        #endregion
    }
}
