/*
 * Makes every instance of the same concrete reason type equal. The hash is built from the type
 * name, which is cached on first use, plus an optional suffix, so equal reasons hash alike.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	public abstract class RecalculationReasonBase
	{
		private string _typeName;

		public override bool Equals(object obj)
		{
			if (obj != null && obj.GetType() == GetType())
			{
				return true;
			}

			return ReferenceEquals(obj, this);
		}

		public override int GetHashCode()
		{
			return GetHashCode(String.Empty);
		}

		protected int GetHashCode(string suffix)
		{
			if (_typeName == null)
			{
				_typeName = GetType().Name;
			}

			return StringFormatter.Format("{0}{1}", _typeName, suffix).GetHashCode();
		}
	}
}
