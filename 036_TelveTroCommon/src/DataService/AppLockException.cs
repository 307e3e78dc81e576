/*
 * A distinct exception type with only the standard message and inner-exception constructors, so it
 * can be caught separately.
 */
using System;

namespace TelveTro.Common.DataService
{
	public class AppLockException : Exception
	{
		public AppLockException(string message) : base(message)
		{
		}

		public AppLockException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public AppLockException()
		{
		}
	}
}
