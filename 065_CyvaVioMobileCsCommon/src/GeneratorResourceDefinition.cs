/*
 * Holds an immutable description of how a generated resource is produced: a URI pattern, an
 * optional base query and predicate, and either a start pattern name, a content pattern or a
 * binary column. The first constructor describes XML resources that are driven by a named start
 * pattern. The second constructor takes exactly one of a pattern or a binary column, together with
 * an explicit content type.
 */
using System;
using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCs.Common
{
    public class GeneratorResourceDefinition
    {
        public GeneratorResourceDefinition(ResourcePattern uriPattern, string startPatternName, HierarchicalQueryDescriptor baseQuery, ResourcePredicate predicate)
        {
            if (uriPattern == null)
            {
                throw new ArgumentNullException("uriPattern");
            }
            if (string.IsNullOrEmpty(startPatternName))
            {
                throw new ArgumentNullException("startPatternName");
            }
            
            UriPattern = uriPattern;
            StartPatternName = startPatternName;
            // BaseQuery and Predicate are stored without null checks in both constructors.
            BaseQuery = baseQuery;
            // BinaryColumnName is left null here, so resources built this way carry neither a
            // content pattern nor a binary column.
            Pattern = null;
            ContentType = "application/xml";
            Predicate = predicate;
        }

        public GeneratorResourceDefinition(ResourcePattern uriPattern, HierarchicalQueryDescriptor baseQuery, ResourcePattern pattern, string binaryColumnName, string contentType, ResourcePredicate predicate)
        {
            if (uriPattern == null)
            {
                throw new ArgumentNullException("uriPattern");
            }
            // Exactly one of pattern and binaryColumnName must be given. A null pattern with
            // binaryColumnName "Photo" passes, both set fails the next check, and both missing
            // fails here; an empty column name counts as missing.
            if (pattern == null && string.IsNullOrEmpty(binaryColumnName))
            {
                throw new ArgumentException("Either pattern or binaryColumnName must be non-null.");
            }
            if (pattern != null && !string.IsNullOrEmpty(binaryColumnName))
            {
                throw new ArgumentException("Either pattern or binaryColumnName must be null.");
            }
            if (string.IsNullOrEmpty(contentType))
            {
                throw new ArgumentNullException("contentType");
            }
            
            UriPattern = uriPattern;
            StartPatternName = null;
            BaseQuery = baseQuery;
            Pattern = pattern;
            BinaryColumnName = binaryColumnName;
            ContentType = contentType;
            Predicate = predicate;
        }

        #region Properties
        public ResourcePattern UriPattern { get; private set; }
        public string BinaryColumnName { get; private set; }
        public ResourcePredicate Predicate { get; private set; }
        public string StartPatternName { get; private set; }
        public HierarchicalQueryDescriptor BaseQuery { get; private set; }
        public ResourcePattern Pattern { get; private set; }
        public string ContentType { get; private set; }
        #endregion
    }

}
