/*
 * Shows a small type picker docked left and, beside it, either a read-only text of the chosen type
 * or a drop-down list of records. BindData must run first. It stores the type entity, the key of
 * the type that uses the list and the list's entity, configures the list, loads translated type
 * names from the enum cache and syncs the picker. After that, picking a type stores its key and
 * raises TypeValueChanged, while a change in the list raises DropDownValueChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Lookup that either picks a type from a translated list or, when the chosen type equals
	/// TypeKeyUsesDropDown, shows a drop-down list of the records of the drop-down entity (e.g. a
	/// specific department).
	/// </summary>
	public class TypedDropDownList : UserControl
	{
		/// <summary>
		/// Rows of the type table in picker order. Picker item i belongs to row i, which is how
		/// picker text is turned back into a key.
		/// </summary>
		DataRow[] _typeRows = null;
		CommonDropDownList _dropDownList;
		ContextMenuButton _typePicker;
		UltraTextEditor _typeDescription;
		EntityBase _typeEntity = null;
		EntityBase _dropDownEntity = null;
		object _typeKeyUsesDropDown = null;
		object _typeValue;
		bool _readOnly = false;

		public TypedDropDownList()
		{
			InitializeComponent();
		}

		public event EventHandler TypeValueChanged;

		public event EventHandler DropDownValueChanged;

		/// <summary>
		/// Gets/sets the key of the chosen type.
		/// </summary>
		[DefaultValue(null)]
		public object TypeValue
		{
			get { return _typeValue; }
			set
			{
				if (value == DBNull.Value)
					value = null;
				// An equal key does nothing, so reassigning the current type does not re-sync the
				// picker.
				if (!object.Equals(value, _typeValue))
				{
					_typeValue = value;
					UpdateSelectedType();
				}
			}
		}

		/// <summary>
		/// Gets/sets the key of the record chosen in the drop-down list.
		/// </summary>
		[DefaultValue(null)]
		public object DropDownValue
		{
			get { return _dropDownList.Value; }
			set
			{
				if (!object.Equals(value, _dropDownList.Value))
					_dropDownList.Value = value;
			}
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				_typePicker.Enabled = !_readOnly;
				_dropDownList.ReadOnly = _readOnly;
			}
		}

		public void BindData(EntityBase typeEntity, object typeKeyUsesDropDown, EntityBase dropDownEntity)
		{
			_typeEntity = typeEntity;
			_typeKeyUsesDropDown = typeKeyUsesDropDown;
			_dropDownEntity = dropDownEntity;
			// Starts in the pick-a-record mode; the picker text is then synced to that type.
			_typeValue = typeKeyUsesDropDown;
			// Configures the list with false here. RefreshData uses true and keeps the chosen
			// record across it.
			DropDownListManagerBase.Instance.Configure(_dropDownList, _dropDownEntity.TableName, false);
			LoadTypePicker();
			UpdateSelectedType();
			ShowSelectedControl();
		}

		public void RefreshData()
		{
			if (_dropDownEntity == null)
				return;
			// The chosen key is read before reconfiguring and put back afterwards, so a refresh
			// restores the chosen record.
			object value = _dropDownList.Value;
			DropDownListManagerBase.Instance.Configure(_dropDownList, _dropDownEntity.TableName, true);
			_dropDownList.Value = value;
		}

		DataRow[] FindTypeRows()
		{
			string tableName = _typeEntity.TableName;
			DataTable table = EnumCache.GetEnumDataSource(tableName, EnumerationTableMapping.EnumForTableName(tableName));
			if (table == null || table.Rows.Count <= 0)
				return new DataRow[0];
			// An empty filter selects every row. Rows are ordered by the sort column when the
			// table has one and stay in table order otherwise.
			return table.Select(string.Empty, table.Columns.Contains("sort") ? "sort" : string.Empty);
		}

		void LoadTypePicker()
		{
			if (_typeEntity == null)
				return;
			_typeRows = FindTypeRows();
			string[] items = new string[_typeRows.Length];
			for (int i = 0; i < _typeRows.Length; i++)
			{
				string rowDescription = _typeRows[i]["description"] as string;
				// A row whose description is not a string gets its index as item text, so the
				// items and the rows stay the same length.
				items[i] = rowDescription != null
					? GlossaryTerms.Instance.Translate(rowDescription)
					: i.ToString(Formatter.CurrentCulture);
			}
			_typePicker.Items = items;
		}

		void UpdateSelectedType()
		{
			if (_typeRows == null || _typeEntity == null || _typeValue == null)
				return;
			for (int i = 0; i < _typeRows.Length; i++)
			{
				// Keys compare with Equals on boxed values, so the given key must have the
				// column's type: an int 3 does not match a long 3. Example: rows keyed 1, 2, 3 and
				// TypeValue 2 select picker index 1.
				if (_typeRows[i][_typeEntity.PrimaryKeyName].Equals(_typeValue))
				{
					_typePicker.SelectedIndex = i;
					_typeDescription.Text = _typePicker.Text;
					break;
				}
			}
			// Runs even when no row matched, so visibility follows the new key while the picker
			// keeps its old selection.
			ShowSelectedControl();
		}

		/// <summary>
		/// Shows the drop-down list for the type that uses it, and the type's name otherwise.
		/// </summary>
		void ShowSelectedControl()
		{
			// Example: with typeKeyUsesDropDown 3, a type value of 3 shows the list and any other
			// key shows the type's name. A null type value also shows the name.
			bool isDropDown = _typeValue != null && _typeValue.Equals(_typeKeyUsesDropDown);
			_typeDescription.Visible = !isDropDown;
			_dropDownList.Visible = isDropDown;
			_dropDownList.TabStop = isDropDown;
		}

		void TypePicker_TextChanged(object sender, EventArgs e)
		{
			_typeDescription.Text = _typePicker.Text;
			if (_typeRows == null)
				return;
			// The item is found by its text, so two types translated to the same text both resolve
			// to the first of them.
			int index = Array.IndexOf(_typePicker.Items, _typePicker.Text);
			if (index < 0 || index >= _typeRows.Length)
				return;
			object typeValue = _typeRows[index][_typeEntity.PrimaryKeyName];
			// If this handler runs while UpdateSelectedType syncs the picker, the key already
			// matches and no TypeValueChanged is raised.
			if (!object.Equals(typeValue, _typeValue))
			{
				_typeValue = typeValue;
				ShowSelectedControl();
				if (TypeValueChanged != null)
					TypeValueChanged(this, EventArgs.Empty);
			}
		}

		void DropDownList_ValueChanged(object sender, EventArgs e)
		{
			if (DropDownValueChanged != null)
				DropDownValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The picker is added last so its Left dock is laid out first. The two Fill controls
		/// overlap in the rest, and ShowSelectedControl keeps only one of them visible.
		/// </summary>
		void InitializeComponent()
		{
			_typePicker = new ContextMenuButton();
			_typeDescription = new UltraTextEditor();
			_dropDownList = new CommonDropDownList();
			((ISupportInitialize)_typeDescription).BeginInit();
			((ISupportInitialize)_dropDownList).BeginInit();
			SuspendLayout();
			// 
			// _typePicker
			// 
			_typePicker.Dock = DockStyle.Left;
			_typePicker.DropButtonDockStyle = DockStyle.Left;
			_typePicker.Items = new string[0];
			_typePicker.Location = new Point(0, 0);
			_typePicker.MaximumSize = new Size(28, 22);
			_typePicker.Name = "_typePicker";
			_typePicker.Padding = new Padding(0, 0, 6, 0);
			_typePicker.Size = new Size(28, 22);
			_typePicker.Style = ContextMenuButtonStyle.DropDown;
			_typePicker.TabIndex = 1;
			_typePicker.TextLabelPadding = new Padding(0);
			_typePicker.TextChanged += TypePicker_TextChanged;
			// 
			// _typeDescription
			// 
			_typeDescription.Dock = DockStyle.Fill;
			_typeDescription.Location = new Point(28, 0);
			_typeDescription.Name = "_typeDescription";
			_typeDescription.ReadOnly = true;
			_typeDescription.Size = new Size(202, 21);
			_typeDescription.TabIndex = 3;
			_typeDescription.TabStop = false;
			_typeDescription.Visible = false;
			// 
			// _dropDownList
			// 
			_dropDownList.Dock = DockStyle.Fill;
			_dropDownList.Location = new Point(28, 0);
			_dropDownList.Name = "_dropDownList";
			_dropDownList.Size = new Size(202, 22);
			_dropDownList.TabIndex = 2;
			_dropDownList.ValueChanged += DropDownList_ValueChanged;
			// 
			// TypedDropDownList
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_dropDownList);
			Controls.Add(_typeDescription);
			Controls.Add(_typePicker);
			Name = "TypedDropDownList";
			Size = new Size(230, 23);
			((ISupportInitialize)_dropDownList).EndInit();
			((ISupportInitialize)_typeDescription).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
