/*
 * Works like the typed drop-down list but hosts a multi-selection control handed in by the caller
 * instead of creating a list itself. BindData adopts that control as a child docked to fill. From
 * then on, read-only state, description, clearing, the system filter and qualification checks go
 * to it. Before binding, SystemFilter and CheckQualifications are only kept in fields and ReadOnly
 * reaches only the picker. Picking a type stores its key, switches between the type's name and the
 * hosted control, and raises TypeValueChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation
{
	/// <summary>
	/// Lookup that either picks a type from a translated list or, when the chosen type equals
	/// TypeKeyUsesDropDown, shows a linked multi-selection control for specific records (e.g. the
	/// staff assigned). Read-only state, description, clearing and the system filter are those of
	/// the linked control.
	/// </summary>
	public class TypedLinkedMultiSelectionControl : UserControl, IMultiSelectionControl, ISupportsSystemFilter
	{
		/// <summary>
		/// Rows of the type table in picker order. Picker item i belongs to row i.
		/// </summary>
		DataRow[] _typeRows = null;
		LinkedMultiSelectionControl _linkedControl;
		ContextMenuButton _typePicker;
		UltraTextEditor _typeDescription;
		EntityBase _typeEntity = null;
		object _typeKeyUsesDropDown = null;
		object _typeValue;
		bool _readOnly = false;
		/// <summary>
		/// Holds the system filter set before a linked control exists. The getter reads the linked
		/// control once there is one.
		/// </summary>
		Expression _systemFilter;
		bool _checkQualifications;

		public TypedLinkedMultiSelectionControl()
		{
			InitializeComponent();
		}

		public event EventHandler TypeValueChanged;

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
				if (!object.Equals(value, _typeValue))
				{
					_typeValue = value;
					UpdateSelectedType();
				}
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
				if (_linkedControl != null)
					_linkedControl.ReadOnly = _readOnly;
			}
		}

		[Browsable(false)]
		public string Description
		{
			get
			{
				// While the type name is showing, the description is the picker's text rather than
				// the hosted control's selection.
				if (_linkedControl != null && _linkedControl.Visible)
					return _linkedControl.Description;
				return _typePicker.Text;
			}
		}

		public void Clear()
		{
			// Before binding there is nothing to clear, and the call does nothing.
			if (_linkedControl != null)
				_linkedControl.Clear();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Expression SystemFilter
		{
			get { return _linkedControl != null ? _linkedControl.SystemFilter : _systemFilter; }
			set
			{
				_systemFilter = value;
				if (_linkedControl != null)
					_linkedControl.SystemFilter = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CheckQualifications
		{
			get { return _linkedControl != null ? _linkedControl.CheckQualifications : _checkQualifications; }
			set
			{
				_checkQualifications = value;
				if (_linkedControl != null)
					_linkedControl.CheckQualifications = value;
			}
		}

		/// <summary>
		/// Binds the types of <paramref name="typeEntity"/>; the type <paramref name="typeKeyUsesDropDown"/>
		/// shows <paramref name="linkedControl"/>, which is moved into this control.
		/// </summary>
		public void BindData(EntityBase typeEntity, object typeKeyUsesDropDown, LinkedMultiSelectionControl linkedControl)
		{
			_typeEntity = typeEntity;
			_typeKeyUsesDropDown = typeKeyUsesDropDown;
			// Starts in the pick-records mode; the picker text is then synced to that type.
			_typeValue = typeKeyUsesDropDown;
			// A different control bound earlier is taken out of this control's children. It is not
			// disposed here.
			if (_linkedControl != null && _linkedControl != linkedControl)
				Controls.Remove(_linkedControl);
			_linkedControl = linkedControl;
			// A control still sitting in another parent is removed from it first, since a control
			// has one parent.
			if (_linkedControl.Parent != this)
			{
				if (_linkedControl.Parent != null)
					_linkedControl.Parent.Controls.Remove(_linkedControl);
				Controls.Add(_linkedControl);
			}
			_linkedControl.Dock = DockStyle.Fill;
			// Brought to the front so it is docked after the picker and fills the space right of
			// it, in the same place as the description box.
			_linkedControl.BringToFront();
			// ReadOnly set before binding only reached the picker, so it is applied to the control
			// here.
			_linkedControl.ReadOnly = _readOnly;
			// The stored key already equals the type that uses the linked control. So if syncing
			// the picker raises TextChanged, no TypeValueChanged follows, and the hosted control
			// starts visible.
			LoadTypePicker();
			UpdateSelectedType();
			ShowSelectedControl();
		}

		DataRow[] FindTypeRows()
		{
			string tableName = _typeEntity.TableName;
			DataTable table = EnumCache.GetEnumDataSource(tableName, EnumerationTableMapping.EnumForTableName(tableName));
			if (table == null || table.Rows.Count <= 0)
				return new DataRow[0];
			// An empty filter selects every row, ordered by the sort column when the table has
			// one.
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
				// A row with no string description gets its index as item text, so the items and
				// the rows keep the same length.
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
				// Boxed keys compare with Equals, so the key must have the column's type. Example:
				// rows keyed 1, 2, 3 and TypeValue 3 select picker index 2.
				if (_typeRows[i][_typeEntity.PrimaryKeyName].Equals(_typeValue))
				{
					_typePicker.SelectedIndex = i;
					_typeDescription.Text = _typePicker.Text;
					break;
				}
			}
			// Runs even when no row matched, so visibility follows the new key.
			ShowSelectedControl();
		}

		/// <summary>
		/// Shows the linked control for the type that uses it, and the type's name otherwise.
		/// </summary>
		void ShowSelectedControl()
		{
			// Without a linked control nothing is switched, and the description box stays hidden
			// as InitializeComponent left it.
			if (_linkedControl == null)
				return;
			// Example: with typeKeyUsesDropDown 3, a type value of 3 shows the linked control and
			// any other key, or null, shows the type's name.
			bool isDropDown = _typeValue != null && _typeValue.Equals(_typeKeyUsesDropDown);
			_typeDescription.Visible = !isDropDown;
			_linkedControl.Visible = isDropDown;
			_linkedControl.TabStop = isDropDown;
		}

		void TypePicker_TextChanged(object sender, EventArgs e)
		{
			_typeDescription.Text = _typePicker.Text;
			if (_typeRows == null)
				return;
			// The item is found by its text, so types translated to the same text resolve to the
			// first of them.
			int index = Array.IndexOf(_typePicker.Items, _typePicker.Text);
			if (index < 0 || index >= _typeRows.Length)
				return;
			object typeValue = _typeRows[index][_typeEntity.PrimaryKeyName];
			if (!object.Equals(typeValue, _typeValue))
			{
				_typeValue = typeValue;
				ShowSelectedControl();
				if (TypeValueChanged != null)
					TypeValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Only the picker and the description box are created here. The linked control arrives in
		/// BindData.
		/// </summary>
		void InitializeComponent()
		{
			_typePicker = new ContextMenuButton();
			_typeDescription = new UltraTextEditor();
			((ISupportInitialize)_typeDescription).BeginInit();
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
			// TypedLinkedMultiSelectionControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_typeDescription);
			Controls.Add(_typePicker);
			Name = "TypedLinkedMultiSelectionControl";
			Size = new Size(230, 23);
			((ISupportInitialize)_typeDescription).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
