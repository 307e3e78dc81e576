/*
 * A checkbox list built on a grid: an assigned data source is held back and only bound to the base
 * grid once both column keys are non-empty, and every key, member or source change retries that
 * binding. On layout, only the display column and a check column stay visible. The check column is
 * added if the data lacks one and is pinned first at a fixed 26 pixels. Check states are read and
 * written by matching an identifier's text against the value column, which is hidden but still
 * searched.
 */
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid
{
	public class CheckedListGrid : ListBoxGrid
	{
		private const string CHECKED_COLUMN = "CheckState";
		
		/// <summary>
		/// Pending source kept until CheckDataProperties can bind it.
		/// </summary>
		private object _dataSource = null;
		private string _displayColumnKey = "";
		private string _valueColumnKey = "";

		public CheckedListGrid()
		{
			this.BeforeRowActivate += new RowEventHandler(CheckedListGrid_BeforeRowActivate);
		}

		public string DisplayColumnKey
		{
			get
			{
				return _displayColumnKey;
			}
			set
			{
				if(_displayColumnKey != value)
				{
					_displayColumnKey = value;
					CheckDataProperties();
				}
			}
		}

		public string ValueColumnKey
		{
			get
			{
				return _valueColumnKey;
			}
			set
			{
				if(_valueColumnKey != value)
				{
					_valueColumnKey = value;
					CheckDataProperties();
				}
			}
		}

		public new string DataMember
		{
			get
			{
				return base.DataMember;
			}
			set
			{
				if(base.DataMember != value)
				{
					base.DataMember = value;
					CheckDataProperties();
				}
			}
		}

		public new object DataSource
		{
			get
			{
				return base.DataSource;
			}
			set
			{
				// The value is held in _dataSource and only passed to the base grid once both
				// column keys are set, while null clears the base grid at once. This keeps binding
				// from happening before the layout knows which columns to show.
				if(base.DataSource != value)
				{
					_dataSource = value;
					if(value == null)
					{
						base.DataSource = null;
					}
					CheckDataProperties();
				}
			}
		}

		/// <summary>
		/// Assigns both keys without the per-property change checks, so binding is attempted once
		/// instead of twice.
		/// </summary>
		public void SetColumnKeys(string displayColumnKey, string valueColumnKey)
		{
			_displayColumnKey = displayColumnKey;
			_valueColumnKey = valueColumnKey;
			CheckDataProperties();
		}

		public void SetDataBinding(object dataSource, string dataMember)
		{
			// DataMember goes first so the member is already set if the following DataSource
			// assignment binds.
			DataMember = dataMember;
			DataSource = dataSource;
		}

		/// <summary>
		/// Scans rows for the first whose value-column text equals the identifier's text. For
		/// example, identifier 5 becomes "5" and matches a cell showing "5". No match throws
		/// ArgumentException; an empty check cell reads as false, and other text goes through
		/// bool.Parse.
		/// </summary>
		public bool GetCheckedValue(object identifier)
		{
			int index = -1;
			string identifierValue = Convert.ToString(identifier, Formatter.CurrentCulture);

			foreach(UltraGridRow row in this.Rows)
			{
				if(row.Cells[_valueColumnKey].Text == identifierValue)
				{
					index = row.Index;
					break;
				}
			}

			if(index == -1)
			{
				throw new ArgumentException("The supplied identifier could not be found.", "identifier");
			}

			if(Rows[index].Cells[CHECKED_COLUMN].Text.Length == 0)
			{
				return false;
			}

			return bool.Parse(Rows[index].Cells[CHECKED_COLUMN].Text);
		}

		public void SetCheckedValue(object identifier, bool checkedValue)
		{
			int index = -1;
			string identifierValue = Convert.ToString(identifier, Formatter.CurrentCulture);

			foreach(UltraGridRow row in this.Rows)
			{
				if(row.Cells[_valueColumnKey].Text == identifierValue)
				{
					index = row.Index;
					break;
				}
			}

			if(index == -1)
			{
				throw new ArgumentException("The supplied identifier could not be found.", "identifier");
			}
			
			Rows[index].Cells[CHECKED_COLUMN].Value = checkedValue;
		}

		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			UltraGridColumn checkColumn = null;

			// The value column falls into the hidden branch, since only the display and check keys
			// are exempt.
			foreach(UltraGridColumn c in e.Layout.Bands[0].Columns)
			{
				if(c.Key == _displayColumnKey)
				{
					c.CellActivation = Activation.Disabled;
					c.TabStop = false;
				}
				else if(c.Key == CHECKED_COLUMN)
				{
					checkColumn = c;
				}
				else
				{
					c.Hidden = true;
				}
			}

			if(checkColumn == null)
			{
				checkColumn = e.Layout.Bands[0].Columns.Add(CHECKED_COLUMN);
			}

			checkColumn.Style = ColumnStyle.CheckBox;
			checkColumn.Header.VisiblePosition = 0;
			// Equal width, minimum and maximum keep the check column from being resized, including
			// by the auto-fit set below.
			checkColumn.Width = 26;
			checkColumn.MinWidth = 26;
			checkColumn.MaxWidth = 26;
			checkColumn.CellActivation = Activation.AllowEdit;

			base.OnInitializeLayout (e);

			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.Bands[0].ColHeadersVisible = false;
			e.Layout.Bands[0].Override.CellClickAction = CellClickAction.Default;
			e.Layout.Bands[0].Override.MaxSelectedCells = 1;
			e.Layout.Bands[0].Override.SelectTypeCell = SelectType.Single;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Space)
			{
				// The check column sits at visible position 0, so the first cell in the row is the
				// checkbox to toggle.
				PerformAction(UltraGridAction.FirstCellInRow);
				PerformAction(UltraGridAction.EnterEditMode);
				PerformAction(UltraGridAction.ToggleCheckbox);
				e.Handled = true;
			}

			base.OnKeyDown (e);
		}

		private void CheckDataProperties()
		{
			// Empty key strings block binding just as a null source does.
			if(_dataSource != null && _displayColumnKey.Length > 0 && _valueColumnKey.Length > 0)
			{
				base.DataSource = _dataSource;
			}
		}

		private void CheckedListGrid_BeforeRowActivate(object sender, RowEventArgs e)
		{
			// ActiveRow is still the row being left here, so it takes the caption colour while the
			// incoming row gets the normal text colour.
			if(ActiveRow != null)
			{
				ActiveRow.Appearance.ForeColor = SystemColors.ActiveCaption;
			}

			e.Row.Appearance.ForeColor = SystemColors.WindowText;
		}
	}
}
