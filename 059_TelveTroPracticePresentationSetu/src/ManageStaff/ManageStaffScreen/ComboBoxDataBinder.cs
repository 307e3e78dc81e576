/*
 * Binds a combo box to every value of an enum type through a two-column DataTable, with one column
 * for values and one for display text. The constructor creates and fills the table. Display text
 * stays empty until PerformTranslation writes translated descriptions and resizes the combo box.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>A <see cref="DataTable"/> and database binder that can convert an <see cref="Enum"/> to a combobox data source.</summary>
	internal class ComboBoxDataBinder
	{
		private readonly DataTable _dataTable;
		private readonly string _valueMember;
		private readonly string _displayMember;
		private readonly ComboBox _comboBox;

		public ComboBoxDataBinder(ComboBox comboBox, Type enumType, string displayMember = "DisplayMember", string valueMember = "Value")
		{
			_comboBox = comboBox;

			// A non-enum type throws before the combo box is changed.
			if (!enumType.IsEnum)
			{
				throw new ArgumentException(Strings.ManageStaff_ComboBoxDataBinder_ConstructorArgumentException, "enumType");
			}
			_displayMember = displayMember;
			_valueMember = valueMember;
			_dataTable = new DataTable { Locale = CultureInfo.InvariantCulture };
			// The column is typed Enum so each row keeps the boxed value and row.Field<Enum> can
			// read it back.
			_dataTable.Columns.Add(_valueMember, typeof(Enum));
			_dataTable.Columns.Add(_displayMember, typeof(string));

			DataRowCollection rowCollection = _dataTable.Rows;
			comboBox.DisplayMember = _displayMember;
			comboBox.ValueMember = _valueMember;
			comboBox.DataSource = _dataTable;

			foreach (var value in Enum.GetValues(enumType))
				rowCollection.Add(value);

			_dataTable.AcceptChanges();
		}

		/// <summary>Translates the <see cref="ComboBox.DisplayMember"/> that will populate this data.</summary>
		public void PerformTranslation()
		{
			foreach (DataRow row in _dataTable.Rows)
			{
				row[_displayMember] = EnumCache.GetTranslatedEnumDescription(row.Field<Enum>(_valueMember));
			}
			// Widens the combo box to fit the new translated text.
			DropDownListManagerBase.UpdateMinWidthFromListText(_comboBox, _dataTable.Columns[_displayMember]);
		}
	}
}
