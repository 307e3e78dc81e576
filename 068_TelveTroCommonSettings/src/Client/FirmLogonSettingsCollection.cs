using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
	/// <summary>
	/// Read-only view over the list that LogonSettings owns. Changes made to that list show up
	/// here.
	/// </summary>
	public class FirmLogonSettingsCollection : ReadOnlyCollection<FirmLogonSettings>
	{
		/// <summary>
		/// Creates a new, read-only wrapper around the input collection.
		/// </summary>
		/// <param name="list">
		///     The collection to wrap with a read-only facade.
		///     This instance will be wrapped and accessible via the protected <c>Items</c> property.
		/// </param>
		internal FirmLogonSettingsCollection([NotNull] IList<FirmLogonSettings> list) : base(list)
		{
		}

		public FirmLogonSettings this[string firmName]
		{
			// Ordinal, case-sensitive match on the firm name. Returns the first match, or null
			// when there is none.
			get { return this.FirstOrDefault(item => item.FirmName.Equals(firmName, StringComparison.Ordinal)); }
		}
	}
}
