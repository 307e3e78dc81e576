/*
 * Model collection contract that joins the binding, list and typed-list interfaces, and adds
 * dynamic properties and a choice of clear behaviour.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace TelveTro.Common.Models
{
	public interface IModelList : IBindingList, IList, ITypedList
	{
		Type ListType { get; }

		void AddDynamicProperty(string name, Common.Model.Models.DynamicDataType dataType, int relationalDepth = 0);

		void ClearDynamicProperties();

		/// <summary>
		/// Returns an IDisposable, which callers can wrap in a using block.
		/// </summary>
		IDisposable BindDeletingTemporaryRow(bool deletingTemporaryRow);

		void Clear(ModelListClearOptions.ClearOptions clearOptions);
	}
}
