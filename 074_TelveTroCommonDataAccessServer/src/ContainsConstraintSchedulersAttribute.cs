using System;

using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
    // Reflection loading mechanisms check for the presence of a ContainsConstraintSchedulersAttribute on types in an
    // assembly. If it is present, reflection loading is skipped unless interactive elements of constraints are being
    // referenced..
    [AttributeUsage(AttributeTargets.Class)]
    [MeansImplicitUse]
    public sealed class ContainsConstraintSchedulersAttribute : Attribute
    {
        /// <summary>
        /// MeansImplicitUse marks types carrying this attribute as used, since they are found by
        /// reflection rather than referenced.
        /// </summary>
        public ContainsConstraintSchedulersAttribute()
        {
        }
    }
}
