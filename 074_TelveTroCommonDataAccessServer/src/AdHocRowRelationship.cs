/*
 * Holds a relationship between two tables whose descriptors, column names and cardinalities are
 * all supplied to the constructor, and hands them back unchanged through the overridden
 * RowRelationship properties, so callers can use it wherever a RowRelationship is expected.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server {
    /// <summary>
    /// This class represents and ad-hoc relationship defined negotiated through a query.
    /// </summary>
    /// <remarks>
    /// This is a private class.  Its use is hidden by use of <see cref="RowRelationship"/>.
    /// </remarks>
    internal class AdHocRowRelationship : RowRelationship {
        private readonly TableDescriptor _sourceTableDescriptor;
        private readonly IList<string> _sourceColumnNames;
        private readonly RelatedRowCardinality _sourceCardinality;
        private readonly TableDescriptor _destinationTableDescriptor;
        private readonly IList<string> _destinationColumnNames;
        private readonly RelatedRowCardinality _destinationCardinality;

        /// <summary>
        /// No argument is checked; a null column sequence fails in ToList, while null descriptors
        /// are stored as given.
        /// </summary>
        public AdHocRowRelationship(TableDescriptor sourceTable, IEnumerable<string> sourceColumnNames, RelatedRowCardinality sourceCardinality, TableDescriptor destinationTable, IEnumerable<string> destinationColumnNames, RelatedRowCardinality destinationCardinality) {
            _sourceTableDescriptor = sourceTable;
            // ToList enumerates each incoming sequence once and keeps its own list, so a lazy
            // query or a caller's collection changed later does not alter the stored columns.
            _sourceColumnNames = sourceColumnNames.ToList();
            _sourceCardinality = sourceCardinality;
            _destinationTableDescriptor = destinationTable;
            _destinationColumnNames = destinationColumnNames.ToList();
            _destinationCardinality = destinationCardinality;
        }

        public override TableDescriptor SourceTableDescriptor { get { return _sourceTableDescriptor; } }

        /// <summary>
        /// Returns the stored list itself, so a caller that modifies it changes this relationship
        /// for every later reader.
        /// </summary>
        public override IList<string> SourceColumnNames { get { return _sourceColumnNames; } }

        public override RelatedRowCardinality SourceCardinality { get { return _sourceCardinality; } }

        public override TableDescriptor DestinationTableDescriptor { get { return _destinationTableDescriptor; } }

        public override IList<string> DestinationColumnNames { get { return _destinationColumnNames; } }

        public override RelatedRowCardinality DestinationCardinality { get { return _destinationCardinality; } }
    }
}
