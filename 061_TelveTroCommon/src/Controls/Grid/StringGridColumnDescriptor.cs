/*
 * Defines an obsolete grid column descriptor that describes an NVarChar column with a fixed label,
 * the same result as the two-argument ForString factory.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.Grid
{
	[Obsolete("Use GridColumnDescriptor.ForString() instead.")]
	public class StringGridColumnDescriptor : GridColumnDescriptor
	{
		public StringGridColumnDescriptor(string columnName, string label) : base(
			new DataColumnDescriptor(
				columnName,
				SqlDbType.NVarChar,
				-1,
				0,
				"",
				DataColumnDescriptorOptions.None
			)
		)
		{
			// With no LabelGetter assigned, Label returns this stored text.
			Label = label;
		}
	}
}
