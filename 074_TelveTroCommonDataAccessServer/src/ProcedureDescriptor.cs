/*
 * Carries a procedure's name and its parameter names as a data contract for serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TelveTro.Common.DataAccess.Server
{
    [DataContract]
    public class ProcedureDescriptor
    {
        public ProcedureDescriptor(string name, IList<string> parameterNames)
        {
            Name = name;
            // The list is stored as given, so later changes made by the caller show through.
            ParameterNames = parameterNames;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IList<string> ParameterNames { get; private set; }
    }
}
