/*
 * Carries a layout's description as its message and the underlying failure as its inner exception.
 */
using System;

namespace TelveTro.Practice.Reports.CustomLayout
	{
	[Serializable]
	internal class LayoutConversionException : Exception
		{
		internal LayoutConversionException(string layoutDescription, Exception e)
			: base(layoutDescription, e)
			{
			}
		}
	}
