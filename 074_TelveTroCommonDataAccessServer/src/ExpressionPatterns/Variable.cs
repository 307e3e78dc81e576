/*
 * A typed, named capture for DataMatcher patterns, plus extensions that capture runs of items.
 * Converting a Variable<T> to a pattern builds a type test chosen from T and captures the match
 * under Name. After a match, Get reads that capture from MatchResults and converts it to T with a
 * fetcher picked in the constructor. The type test, the fetcher and GetTypedItemPattern branch on
 * the same T cases, so a new supported type needs all three changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
	public class Variable<T>
	{
		public Variable(string name)
		{
			_name = name;
			// Chosen once per instance from typeof(T), so Get does no type dispatch per call.
			_currentValueFetcher = GetValueFetcher();
		}

		public string Name { get { return _name; } }
		private readonly string _name;
		private readonly Func<MatchResults, string, object> _currentValueFetcher;

		public static implicit operator ObjectPattern(Variable<T> variable)
		{
			return AsTypedObjectPattern().Capture(variable.Name);
		}

		public static implicit operator SegmentPattern(Variable<T> variable)
		{
			return (ObjectPattern)variable;
		}

		public SegmentPattern Then(SegmentPattern nextPattern)
		{
			return ((SegmentPattern)this).Then(nextPattern);
		}

		public ObjectPattern MatchPrevious()
		{
			return DataMatcher.MatchPrevious(Name);
		}

		public SegmentPattern MatchPreviousSegment()
		{
			return DataMatcher.MatchPreviousSegment(Name);
		}

		public T Get(MatchResults results)
		{
			// The cast throws if the fetcher yields something that is not a T; for a value-type T
			// a null capture also throws when unboxed.
			return (T)_currentValueFetcher(results, Name);
		}

		private static Func<MatchResults, string, object> GetValueFetcher()
		{
			var variableType = typeof(T);

			if (variableType == typeof(object))
				return (r, n) => r.Get(n);

			if (variableType == typeof(Expression))
				return (r, n) => new Expression(r.Get(n));

			if (variableType == typeof(FieldReference))
				return (r, n) => new FieldReference((Symbol)r.Get(n));

			if (variableType == typeof(IEnumerable<object>))
				return (r, n) => ((System.Collections.IEnumerable)r.Get(n)).Cast<object>();
			
			if (variableType == typeof(IEnumerable<Expression>))
				return (r, n) => ((System.Collections.IEnumerable)r.Get(n)).Cast<object>().Select(o => new Expression(o));

			if (variableType == typeof(IEnumerable<FieldReference>))
				return (r, n) => ((IEnumerable<object>)r.Get(n)).Cast<Symbol>().Select(o => new FieldReference(o));

			var itemType = GetItemType();
			if (itemType == null)
				return (r, n) => r.Get(n);

			// Example: for T = IEnumerable<int>, itemType is int and the fetcher calls
			// Enumerable.Cast<int> on the capture by reflection, with a null target because Cast
			// is static.
			var castMethodInfo = typeof(Enumerable).GetMethod("Cast").MakeGenericMethod(itemType);

			return (r, v) => castMethodInfo.Invoke(null, new[] { r.Get(v) });
		}

		private static Type GetItemType()
		{
			var variableType = typeof(T);
			if (variableType.IsGenericType && variableType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				return variableType.GetGenericArguments()[0];

			return null;
		}

		private static ObjectPattern AsTypedObjectPattern()
		{
			var variableType = typeof(T);
			if (variableType == typeof(object))
				return DataMatcher.Anything;

			if (variableType == typeof(Expression))
				return DataMatcher.Anything;

			if (variableType == typeof(FieldReference))
				return DataMatcher.Anything.Is<Symbol>();

			if (variableType == typeof(IEnumerable<object>))
				return DataMatcher.Anything.Is<System.Collections.IEnumerable>();

			if (variableType == typeof(IEnumerable<Expression>))
				return DataMatcher.Anything.Is<System.Collections.IEnumerable>();

			if (variableType == typeof(IEnumerable<FieldReference>))
				return DataMatcher.Anything.Is<IEnumerable<Symbol>>();

			// Fallback type test by runtime type; a null captured value does not match.
			return DataMatcher.Anything
				.Satisfies(
					x => x != null && variableType.IsAssignableFrom(x.GetType()),
					"is " + variableType.Name);
		}
	}

	public static class DataMatcherVariableExtensions
	{
		/// <summary>
		/// Item-level counterpart of AsTypedObjectPattern: object and Expression accept any item
		/// because Get can wrap anything, while FieldReference needs Symbol since its fetcher casts
		/// to Symbol.
		/// </summary>
		internal static ObjectPattern GetTypedItemPattern<T>()
		{
			var itemType = typeof(T);

			if (itemType == typeof(object))
				return DataMatcher.Anything;

			if (itemType == typeof(Expression))
				return DataMatcher.Anything;

			if (itemType == typeof(FieldReference))
				return DataMatcher.Anything.Is<Symbol>();

			return DataMatcher.Anything.Is<T>();
		}

		public static SegmentPattern Many<T>(this Variable<IEnumerable<T>> variable)
		{
			// Captures the whole run of matched items under the variable name, which Get later
			// reads as a collection.
			return GetTypedItemPattern<T>().Many().Capture(variable.Name);
		}

		public static SegmentPattern AtLeastOne<T>(this Variable<IEnumerable<T>> variable)
		{
			return GetTypedItemPattern<T>().AtLeastOne().Capture(variable.Name);
		}

		public static SegmentPattern OneOrNone<T>(this Variable<IEnumerable<T>> variable)
		{
			return GetTypedItemPattern<T>().OneOrNone().Capture(variable.Name);
		}
	}
}
