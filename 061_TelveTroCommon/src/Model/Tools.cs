using TelveTro.Common.Model.Controls;
using Microsoft.Practices.CompositeUI.Utility;

using System;
namespace TelveTro.Common.Model
{
	/// <summary>
	/// Helpers for building CAB event arguments inline where the handler is raised.
	/// </summary>
	public static class Tools
	{
		/// <summary>
		/// Utility function to easily populate the <see cref="DataEventArgs{T}"/> parameter
		/// in the same method call as in creating the <see cref="EventHandler{T}"/>
		/// </summary>
		public static DataEventArgs<T> MakeEventArgs<T>(T v) where T: class
		{
			return new DataEventArgs<T>(v);
		}

		/// <summary>
		/// Utility function to easily populate the <see cref="DataEventNullableArgs{T}"/> parameter
		/// in the same method call as in creating the <see cref="EventHandler{T}"/>
		/// </summary>
		public static DataEventNullableArgs<T> MakeNullableEventArgs<T>(this T v) where T: class
		{
			// Unlike MakeEventArgs, the result's type name allows a null payload, as
			// ItemDetailModel uses for an empty row.
			return new DataEventNullableArgs<T>(v);
		}
	}
}
