/*
 * Matches single values against patterns, threading a MatchResults value through each match that
 * collects named captures on success and short-circuits once it has failed. An ObjectPattern tests
 * one object. Its fluent methods wrap it in a predicate, a capture, or a segment quantifier that
 * lets it match a run of list elements. The quantifiers try the shortest run first, hand the
 * remaining elements to the rest pattern through MatchRest, and grow the run only while the rest
 * fails. Implicit conversions turn literals and expressions into atom patterns, so builders can
 * take plain values.
 */
using System;
using System.Linq;
using System.Globalization;
using JetBrains.Annotations;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
  public abstract class ObjectPattern
  {
    #region Abstract methods

    public abstract override string ToString();

    /// <summary>
    /// Implementations receive the bindings accumulated so far and return them extended on success,
    /// or a failed result; the nested classes here return an already failed input unchanged.
    /// </summary>
    protected internal abstract MatchResults MatchImpl( object obj, MatchResults bindings );

    #endregion

    /// <summary>
    /// Starts from empty bindings, so every capture in the result comes from this match.
    /// </summary>
    public MatchResults Match(object obj)
    {
      return Match(obj, MatchResults.Empty);
    }

    internal MatchResults Match(object obj, MatchResults bindings)
    {
      return MatchImpl(obj, bindings);
    }

    /// <summary>
    /// Lets any object pattern stand where a segment is expected, consuming exactly one list
    /// element.
    /// </summary>
    [NotNull]
    public static implicit operator SegmentPattern(ObjectPattern pattern)
    {
      return new ExactlyOne(pattern);
    }

    [NotNull]
    public ObjectPattern Satisfies(Func<object, bool> predicate, string description)
    {
      // The predicate sees only the value, not the bindings; the description appears in ToString
      // as (?satisfies inner description).
      return new DataMatcher.Predicate(this, (x, r) => predicate(x),
        string.Format(CultureInfo.InvariantCulture, "(?satisfies {0} {1})", this, description));
    }
    [NotNull]
    public ObjectPattern Is<T>()
    {
      return new DataMatcher.Predicate(this, (x, r) => x is T, string.Format(CultureInfo.InvariantCulture, "(?is {0} {1})", this, typeof(T).Name));
    }

    [NotNull]
    public ObjectPattern Capture([NotNull] string name)
    {
      return new CaptureObjectMatch(name, this);
    }

    [NotNull]
    public SegmentPattern Many()
    {
      return new Multi(this);
    }

    [NotNull]
    public SegmentPattern AtLeastOne()
    {
      return new OneOrMore(this);
    }

    [NotNull]
    public SegmentPattern OneOrNone()
    {
      return new Optional(this);
    }

    [NotNull]
    public SegmentPattern Then(SegmentPattern nextPattern)
    {
      // Chains this pattern and the next into FirstThenRest links, the last one with a null rest.
      return new DataMatcher.FirstThenRest(this, new DataMatcher.FirstThenRest(nextPattern, null));
    }

    [NotNull]
    public static implicit operator ObjectPattern(Expression data)
    {
      // The expression is unwrapped to its Data, so the atom is built from the raw form rather
      // than the wrapper.
      return new DataMatcher.Atom(data.Data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(DBNull data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(Int32 data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(double data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(string data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(char data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(Decimal data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(Boolean data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(DateTime data)
    {
      return new DataMatcher.Atom(data);
    }

    [NotNull]
    public static implicit operator ObjectPattern(Enum data)
    {
      return new DataMatcher.Atom(data);
    }

    /// <summary>
    /// Records the matched object under the name only after the inner pattern succeeds, on top of
    /// any bindings the inner pattern added.
    /// </summary>
    private class CaptureObjectMatch : ObjectPattern
    {
      private readonly string _name;
      private readonly ObjectPattern _pattern;

      internal CaptureObjectMatch([CanBeNull] string name, ObjectPattern pattern)
      {
        _name    = name;
        _pattern = pattern;
      }

      protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
      {
        if (bindings.Failed)
          return bindings;
        var result = _pattern.Match(obj, bindings);
        if (result.Failed)
          return result;
        return result.Add(_name, obj);
      }

      public override string ToString()
      {
        // Prints inner>name, so a capture named q of pattern p shows as p>q.
        return string.Format(CultureInfo.InvariantCulture, "{1}>{0}", _name, _pattern);
      }
    }

    /// <summary>
    /// Matches zero or more elements, trying the shortest run first.
    /// </summary>
    private class Multi : SegmentPattern
    {
      private readonly ObjectPattern _pattern;

      public Multi(ObjectPattern pattern)
      {
        _pattern = pattern;
      }

      internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, System.Collections.Generic.IEnumerable<object> rest, MatchResults bindings, string segmentName)
      {
        if (bindings.Failed)
          return bindings;
        // Tries zero elements first: the segment name is bound to an empty run and the rest
        // pattern gets the whole sequence.
        var length = 0;
        var result = MatchRest(restPattern, rest, bindings.Add(segmentName, rest.Take(length)));
        while (result.Failed)
        {
          // Running out of elements while the rest still fails means no split of the sequence
          // works.
          if (!rest.Skip(length).Any())
            return MatchResults.Failure;
          // The next element must fit the element pattern to extend the run; the first misfit ends
          // the search, because every longer run would contain it.
          var item = _pattern.Match(rest.Skip(length).First(), bindings);
          if (item.Failed)
            return item;
          // checked makes a count past int.MaxValue throw OverflowException instead of wrapping to
          // a negative length.
          checked { ++length; }
          // With rest [1, 2, "x"], an int element pattern and a rest pattern for "x": lengths 0
          // and 1 fail, and length 2 binds [1, 2] and leaves ["x"] for the rest.
          result = MatchRest(restPattern, rest.Skip(length), bindings.Add(segmentName, rest.Take(length)));
        }
        return result;
      }

      internal override string ToListElementString()
      {
        return _pattern?.ToString() + "*";
      }
    }

    /// <summary>
    /// Uses the same shortest-first search as Multi, but the run starts at one element, so an empty
    /// sequence or a non-matching first element fails.
    /// </summary>
    private class OneOrMore : SegmentPattern
    {
      private readonly ObjectPattern _pattern;

      public OneOrMore(ObjectPattern pattern)
      {
        _pattern = pattern;
      }

      internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, System.Collections.Generic.IEnumerable<object> rest, MatchResults bindings, string segmentName)
      {
        if (bindings.Failed)
          return bindings;
        var length = 0;
        MatchResults result;
        do
        {
          if (!rest.Skip(length).Any())
            return MatchResults.Failure;
          var item = _pattern.Match(rest.Skip(length).First(), bindings);
          if (item.Failed)
            return item;
          checked { ++length; }
          result = MatchRest(restPattern, rest.Skip(length), bindings.Add(segmentName, rest.Take(length)));
        } while (result.Failed);
        return result;
      }

      internal override string ToListElementString()
      {
        return _pattern?.ToString() + "+";
      }
    }

    private class ExactlyOne : SegmentPattern
    {
      private readonly ObjectPattern _pattern;

      public ExactlyOne(ObjectPattern pattern)
      {
        _pattern = pattern;
      }

      /// <summary>
      /// Continues from the element pattern's own results, so captures made inside the element
      /// carry forward together with the one-element segment binding.
      /// </summary>
      internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, System.Collections.Generic.IEnumerable<object> rest, MatchResults bindings, string segmentName)
      {
        if (bindings.Failed)
          return bindings;
        // An empty sequence cannot supply the required element.
        if (!rest.Any())
          return MatchResults.Failure;
        var item = _pattern.Match(rest.First(), bindings);
        if (item.Failed)
          return item;
        return MatchRest(restPattern, rest.Skip(1), item.Add(segmentName, rest.Take(1)));
      }

      internal override string ToListElementString()
      {
        return _pattern.ToString();
      }
    }

    private class Optional : SegmentPattern
    {
      private readonly ObjectPattern _pattern;

      public Optional(ObjectPattern pattern)
      {
        _pattern = pattern;
      }

      /// <summary>
      /// Prefers zero elements: the one-element match is tried only if the rest pattern fails on
      /// the full sequence.
      /// </summary>
      internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, System.Collections.Generic.IEnumerable<object> rest, MatchResults bindings, string segmentName)
      {
        if (bindings.Failed)
          return bindings;
        var item = MatchRest(restPattern, rest, bindings.Add(segmentName, rest.Take(0)));
        if (item.Succeeded)
          return item;
        if (!rest.Any())
          return MatchResults.Failure;
        item = _pattern.Match(rest.First(), bindings);
        if (item.Failed)
          return item;
        return MatchRest(restPattern, rest.Skip(1), bindings.Add(segmentName, rest.Take(1)));
      }

      internal override string ToListElementString()
      {
        return _pattern?.ToString() + "?";
      }
    }
  }
}
