/*
 * Combines a drop-down type picker with a search editor, so a user first picks an entity type and
 * then, for one particular type, searches for a specific record. BindData must be called before
 * use. It supplies the entity whose enum table fills the picker, the type key that switches to the
 * search editor, and the editor itself, which it docks into the control. _typeRows and the
 * picker's Items are built together in LoadTypePicker and later matched by index, so both must
 * come from the same load. Choosing a caption in the picker maps back to a row key, updates the
 * type value and toggles which control is shown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
	public class TypedSearchTextBox : UserControl, ITranslator
	{
		DataRow[] _typeRows = null;
		SearchUltraTextEditor _searchTextBox;
		ContextMenuButton _typePicker;
		UltraTextEditor _typeDescription;
		//The type (entity) of object to which the current DropDownValue refers
		EntityBase _typeEntity = null;
		object _typeKeyUsesDropDown = null;
		object _typeValue;
		bool _readOnly = false;
		Container components = null;
		/// <summary>
		/// Set during PerformTranslation so that picker text changes caused by reloading translated
		/// captions do not reassign the type value.
		/// </summary>
		readonly DynamicallyBindable<bool> _isInPerformTranslation = new DynamicallyBindable<bool>(false);
		string _typeFilter = "";

		public TypedSearchTextBox()
		{
			InitializeComponent();
		}

		public event EventHandler TypeValueChanged;

		public event EventHandler DropDownValueChanged;

		/// <summary>
		/// Gets the TypeValue representing the entity type that contains the current
		/// DropDownValue.
		/// </summary>
		public EntityBase TypeEntity
		{
			get { return _typeEntity; }
		}

		/// <summary>
		/// Gets the TypeValue that indicates that DropDownValue has effect on the
		/// current search (e.g. a TypeValue of PatientID indicates that the
		/// DropDownValue specifies a new PatientID to search for).
		/// </summary>
		public object TypeKeyUsesDropDown
		{
			get { return _typeKeyUsesDropDown; }
		}

		/// <summary>
		/// Gets/sets the TypeValue representing the entity type that contains the
		/// current DropDownValue.
		/// </summary>
		[DefaultValue(null)]
		public object TypeValue
		{
			get { return _typeValue; }
			set
			{
				if (!object.Equals(value, _typeValue))
				{
					_typeValue = value;
					UpdateSelectedType();
				}
			}
		}

		[DefaultValue("")]
		public string TypeFilter
		{
			get { return _typeFilter; }
			set
			{
				if (value != _typeFilter)
				{
					_typeFilter = value;
					LoadTypePicker();
				}
			}
		}

		/// <summary>
		/// Gets/sets the key identifying the object (currently defined by the
		/// TypeValue) to return.
		/// </summary>
		[DefaultValue(null)]
		public object DropDownValue
		{
			get { return _searchTextBox == null ? null : _searchTextBox.Key; }
			set
			{
				if (value != _searchTextBox.Key)
				{
					_searchTextBox.Key = value;
					OnDropDownValueChanged();
				}
			}
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				if (value != _readOnly)
				{
					_readOnly = value;
					_typePicker.Enabled = !_readOnly;
					if (_searchTextBox != null)
						_searchTextBox.ReadOnly = _readOnly;
				}
			}
		}

		#region ITranslator Members

		/// <summary>
		/// Returns the searched record's text when the current type is the one that uses the search
		/// editor, and otherwise the chosen type's caption.
		/// </summary>
		public string Text
		{
			get
			{
				if (_typeValue.Equals(_typeKeyUsesDropDown))
					return _searchTextBox.Text;
				return _typePicker.Text;
			}
		}

		public void BindData(EntityBase typeEntity, object typeKeyUsesDropDown, SearchUltraTextEditor searchTextEditor)
		{
			_typeEntity = typeEntity;
			_typeKeyUsesDropDown = typeKeyUsesDropDown;
			_typeValue = typeKeyUsesDropDown;
			// Unhooks the previous editor before swapping, so it no longer raises
			// DropDownValueChanged for this control.
			if (_searchTextBox != null)
				_searchTextBox.KeyChanged -= SearchTextEditor_KeyChanged;
			_searchTextBox = searchTextEditor;
			_searchTextBox.KeyChanged += SearchTextEditor_KeyChanged;
			Controls.Add(_searchTextBox);
			_searchTextBox.Dock = DockStyle.Fill;
			_searchTextBox.BringToFront();
			_searchTextBox.ReadOnly = _readOnly;
			LoadTypePicker();
			UpdateSelectedType();
		}

		public void PerformTranslation()
		{
			using (_isInPerformTranslation.BoundTo(true))
			{
				LoadTypePicker();
				UpdateSelectedType();
			};
		}

		public void RefreshData()
		{
		}

		#endregion

		/// <summary>
		/// Returns an empty array when the enum table is missing or has no rows. Otherwise it
		/// returns the rows matching the filter, ordered by a sort column when the table has one.
		/// </summary>
		DataRow[] FindTypeRows(string filter)
		{
			string tableName = _typeEntity.TableName;
			DataTable table = EnumCache.GetEnumDataSource(tableName, EnumerationTableMapping.EnumForTableName(tableName));
			if (table == null || table.Rows.Count <= 0)
				return new DataRow[0];
			string sortString = string.Empty;
			if (table.Columns.Contains("sort"))
				sortString = "sort";
			return table.Select(filter, sortString);
		}

		void LoadTypePicker()
		{
			if (_typeEntity == null)
				return;
			_typeRows = FindTypeRows(_typeFilter);
			string[] items = new string[_typeRows.Length];
			for (int i = 0; i < _typeRows.Length; i++)
			{
				DataRow row = _typeRows[i];
				// A non-string description falls back to the row's index, which keeps items
				// one-to-one with _typeRows; for example, the third row shows as 2.
				string rowDescription = row["description"] as string;
				if (rowDescription != null)
					rowDescription = GlossaryTerms.Instance.Translate(rowDescription);
				else
					rowDescription = i.ToString(Formatter.CurrentCulture);
				items[i] = rowDescription;
			}
			_typePicker.Items = items;
		}

		/// <summary>
		/// Finds the row whose primary key equals _typeValue and shows the caption at the same
		/// index. If no row matches, the displayed text is left unchanged.
		/// </summary>
		void UpdateSelectedType()
		{
			if (_typeRows == null || _typeEntity == null || _typeValue == null)
				return;
			string[] typeNames = _typePicker.Items;
			for (int i = 0; i < _typeRows.Length; i++)
			{
				DataRow row = _typeRows[i];
				if (row[_typeEntity.PrimaryKeyName].Equals(_typeValue))
				{
					string rowDescription = typeNames[i];
					_typePicker.Text = rowDescription;
					_typeDescription.Text = rowDescription;
					return;
				}
			}
		}

		/// <summary>
		/// Switches between the TypePicker and the DropDown business object controls.
		/// </summary>
		void OnTypeValueChanged()
		{
			// Shows the search editor only for the type key given to BindData. Other types show
			// the read-only caption box instead, and the hidden editor drops out of the tab order.
			bool isDropDown = (_typeValue.Equals(_typeKeyUsesDropDown));
			_typeDescription.Visible = !isDropDown;
			_searchTextBox.Visible = isDropDown;
			_searchTextBox.TabStop = _searchTextBox.Visible;

			if (TypeValueChanged != null)
				TypeValueChanged(this, EventArgs.Empty);
		}

		void OnDropDownValueChanged()
		{
			if (this.DropDownValueChanged != null)
				DropDownValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Maps the chosen caption back to its row by index and takes that row's primary key as the
		/// new type value. Every item equal to the text triggers the change, so duplicate captions
		/// raise TypeValueChanged more than once and the last match wins.
		/// </summary>
		void TypePicker_TextChanged(object sender, EventArgs e)
		{
			_typeDescription.Text = _typePicker.Text;
			if (!_isInPerformTranslation.Value)
			{
				for (int i = 0; i < _typePicker.Items.Length; i++)
				{
					if (_typePicker.Items[i] == _typePicker.Text)
					{
						_typeValue = _typeRows[i][_typeEntity.PrimaryKeyName];
						OnTypeValueChanged();
					}
				}
			}
		}

		void SearchTextEditor_KeyChanged(object sender, EventArgs e)
		{
			OnDropDownValueChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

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
			// TypedSearchTextBox
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_typeDescription);
			Controls.Add(_typePicker);
			Name = "TypedSearchTextBox";
			Size = new Size(230, 23);
			((ISupportInitialize)_typeDescription).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
