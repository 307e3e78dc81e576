/*
 * Matches runs of consecutive list elements. Each segment pattern receives the remaining elements
 * and a rest pattern, and it must succeed for the whole remainder, which lets quantifiers
 * backtrack over how many elements they take. MatchRest ends the chain, and a capture wrapper
 * names the run that a segment consumes.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
	public abstract class SegmentPattern
	{
    internal abstract string ToListElementString();

    internal abstract MatchResults MatchThisAndRest(SegmentPattern restPattern, IEnumerable<object> rest, MatchResults bindings, string segmentName);

		public override string ToString()
		{
			return "(... " + ToListElementString() + " ...)";
		}
		[NotNull]
		public SegmentPattern Capture([NotNull] string name)
		{
			return new CaptureSegmentMatch(name, this);
		}
		public virtual SegmentPattern Then(SegmentPattern pattern )
		{
			return new DataMatcher.FirstThenRest(this, new DataMatcher.FirstThenRest(pattern, null));
		}
    /// <summary>
    /// A null rest pattern means the list must end here, so leftover elements fail the match;
    /// otherwise the rest pattern is matched with no further rest and no segment name.
    /// </summary>
    internal static MatchResults MatchRest(SegmentPattern restPattern, IEnumerable<object> rest, MatchResults bindings)
    {
      if (bindings.Failed)
        return bindings;
      if (restPattern == null)
      {
        if (!rest.Any())
          return bindings;
        else
          return MatchResults.Failure;
      }
      else
        return restPattern.MatchThisAndRest(null, rest, bindings, null);
    }

    private class CaptureSegmentMatch : SegmentPattern
		{
			private readonly string _name;
			private readonly SegmentPattern _pattern;

			public CaptureSegmentMatch(string name, SegmentPattern pattern)
			{
				_name = name;
				_pattern = pattern;
			}

			internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, IEnumerable<object> rest, MatchResults bindings, string segmentName)
			{
				if (bindings.Failed)
					return bindings;
				// Passes its name down as segmentName, so the wrapped quantifier binds the run it
				// consumes under this name.
				return _pattern.MatchThisAndRest(restPattern, rest, bindings, _name);
			}

			internal override string ToListElementString()
			{
				// Renders the inner element string in braces followed by > and the capture name.
				return StringFormatter.Format("{{{1}}}>{0}", _name, _pattern.ToListElementString());
			}
		}
	}
}
