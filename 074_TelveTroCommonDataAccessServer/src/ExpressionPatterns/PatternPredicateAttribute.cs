/*
 * Marks static methods as named pattern predicates and finds them by reflection. GetMethods scans
 * a type's public and non-public static methods for this attribute and pairs each method with its
 * PredicateName, which may be null. GetDelegates wraps each method in a function that invokes it
 * with no target and casts its result to bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    [MeansImplicitUse]
    public sealed class PatternPredicateAttribute : Attribute
    {
        [CanBeNull]
        public string PredicateName { get; private set; }

        public PatternPredicateAttribute(string predicateName = null)
        {
            PredicateName = predicateName;
        }

        public static IEnumerable<KeyValuePair<string, Func<object[], bool>>> GetDelegates(Type type)
        {
            // The bool cast and any exception from the method surface only when the function is
            // called, not when it is discovered.
            return from pair in GetMethods(type)
                   let func = (Func<object[], bool>) (args => (bool) pair.Value.Invoke(null, args))
                   select new KeyValuePair<string, Func<object[], bool>>(pair.Key, func);
        }

        public static IEnumerable<KeyValuePair<string, MethodInfo>> GetMethods(Type type)
        {
            // Without FlattenHierarchy, inherited static methods are not included; names are
            // neither deduplicated nor checked for null.
            return from m in type.GetMethods(
                       BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                   let attributes = m.GetCustomAttributes(typeof (PatternPredicateAttribute), false)
                   where attributes.Length > 0
                   let patternPredicateAttribute = (PatternPredicateAttribute) attributes[0]
                   let name = patternPredicateAttribute.PredicateName
                   select new KeyValuePair<string, MethodInfo>(name, m);
        }
    }
}
