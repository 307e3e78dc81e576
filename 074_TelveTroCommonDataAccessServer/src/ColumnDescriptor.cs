using System;
using System.ComponentModel.Design;
using System.Runtime.Serialization;

using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server
{
    /// <summary>
    /// Serialized by DataContract in member order; DefaultExpression carries no DataMember, so it
    /// is dropped and comes back null after a round trip.
    /// </summary>
    [DataContract]
    public class ColumnDescriptor
    {
        // required parameters

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        /// <summary>
        /// A public settable field, unlike the other members, so it can be replaced after
        /// construction, even with null, which the constructor rejects.
        /// </summary>
        [DataMember(Order = 2)]
        public CommonScalarType Type;

        // optional parameters (ordered in order of expected usage)

        // column data cannot be changed, only ever set once on add (may also be referred to as read-only upon add)
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public readonly bool Immutable;

        // indicates if the DAL requires a value for this column when a new object is to be added to the database;
        // DefaultExpression must be null if ValueOnAdd is set to Disallowed
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public readonly ColumnValueOnAdd ValueOnAdd;

        // the index of the column in a multi-column constraint
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public readonly int? Index;

        // may be null, indicates that the value in this column must be set
        public readonly Expression DefaultExpression;

        public ColumnDescriptor(string name, ColumnValueOnAdd valueOnAdd, CommonScalarType type, bool immutable = false, Expression defaultExpression = null, int? index = null)
        {
            // An empty name is rejected with ArgumentNullException too, not ArgumentException.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Checked before the type so a Disallowed column with a default fails on this rule
            // even when the type is also null.
            if (valueOnAdd == ColumnValueOnAdd.Disallowed && (object) defaultExpression != null)
            {
                throw new ArgumentException("The default expression will never be used, since the DAL is not allowed to supply a value for new rows.");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.Name = name;
            this.ValueOnAdd = valueOnAdd;
            this.Immutable = immutable;
            this.DefaultExpression = defaultExpression;
            this.Type = type;
            this.Index = index;
        }
    }
}
