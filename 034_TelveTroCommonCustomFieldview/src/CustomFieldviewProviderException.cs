using System;

namespace TelveTro.Common.CustomFieldview
{
	/// <summary>An exception that gets thrown when there is a problem
	/// saving the values for one of the custom controls.</summary>
	public class CustomFieldviewProviderException : ApplicationException
	{
		/// <summary>Constructor that takes a problem message.</summary>
		/// <param name="message">the description of the problem</param>
		public CustomFieldviewProviderException(string message) : base(message)
		{
		}
	}
}
