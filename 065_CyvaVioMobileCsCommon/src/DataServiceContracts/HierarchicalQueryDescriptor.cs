/*
 * Describes a named query and its nested sub-queries for data-contract serialization. The
 * constructors turn a null name into an empty one and copy the sub-queries into an array, and
 * ToString shows the name with the names of the direct sub-queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CyvaVio.MobileCs.Common.DataServiceContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class HierarchicalQueryDescriptor
    {
        public HierarchicalQueryDescriptor()
        {
        }

        public HierarchicalQueryDescriptor(string name, IEnumerable<HierarchicalSubQueryDescriptor> subQueries)
        {
            Name = name ?? string.Empty;
            // ToArray takes a snapshot, so later changes to the caller's collection don't reach
            // this descriptor; a null sequence throws here.
            SubQueries = subQueries.ToArray();
        }

        public HierarchicalQueryDescriptor(string name)
        {
            Name = name ?? string.Empty;
            SubQueries = new HierarchicalSubQueryDescriptor[0];
        }

        public override string ToString()
        {
            // Aggregate without a seed throws on an empty sequence, hence the Any check. Example:
            // Orders with sub-queries Lines and Notes gives {Query: Orders SubQueries: (Lines
            // Notes)}.
            if(SubQueries.Any())
            {
                var subQueries =
                    SubQueries.Select(q => q.Name)
                    .Aggregate((a, b) => a + " " + b);
                return string.Format("{{Query: {0} SubQueries: ({1})}}", Name, subQueries);
            }
            else
            {
                return string.Format("{{Query: {0}}}", Name);
            }
        }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "subQueries")]
        public IEnumerable<HierarchicalSubQueryDescriptor> SubQueries { get; private set; }

        [DataMember(Name = "columns", IsRequired = false)]
        public IEnumerable<string> Columns { get; set; }
    }
}
