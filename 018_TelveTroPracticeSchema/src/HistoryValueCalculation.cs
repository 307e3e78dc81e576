/*
 * Pairs an original value with a display string that is computed on first request and then cached.
 * Equality and hashing use the original value alone and require the same runtime type.
 */
using System;

namespace TelveTro.PracticeSchema
{
	public class HistoryValueCalculation
	{
		public HistoryValueCalculation(Func<string> doWorkLazy, object originalValue )
		{
			// The false flag asks Lazy for no thread synchronization around the single
			// computation.
			_doWorkLazy = new Lazy<string>(doWorkLazy, false);
			OriginalValue = originalValue;
		}

		private readonly Lazy<string> _doWorkLazy;

		public string CalculatedValue
		{
			get { return _doWorkLazy.Value; }
		}

		public object OriginalValue { get; private set; }

		protected bool Equals(HistoryValueCalculation other)
		{
			return Equals(OriginalValue, other.OriginalValue);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((HistoryValueCalculation) obj);
		}

		public override int GetHashCode()
		{
			if (OriginalValue == null)
			{
				return 0;
			}
			return OriginalValue.GetHashCode();
		}
	}
}
