/*
 * Typed model list that redeclares members which IList and IList<T> both define.
 */
using System.Collections.Generic;

namespace TelveTro.Common.Models
{
	public interface IModelList<TModelType> : IModelList, IList<TModelType>
		where TModelType : class
	{
		/// <summary>
		/// The new members keep calls on this interface from being ambiguous.
		/// </summary>
		new TModelType this[int index] { get; set; }

		new void Clear();

		new int Count { get; }

		new bool IsReadOnly { get; }

		new void RemoveAt(int index);
	}
}
