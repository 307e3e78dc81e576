/*
 * A memberless marker attribute that may be applied once to a class.
 */
using System;
namespace TelveTro.Common.Controls
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class RememberSizeAndLocationAttribute : Attribute
	{
		public RememberSizeAndLocationAttribute()
		{
		}
	}
}
