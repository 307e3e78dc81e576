/*
 * A Windows Forms control that lets the user pick a file cabinet data location from a dropdown
 * backed by a DataTable of alias and path pairs. The constructor builds the layout and tries to
 * create the server object. It then fills and binds the table, using Path as the value member.
 * Exceptions that FileCabinetData.IsComException accepts are logged and leave the list empty; any
 * other exception is rethrown. PerformTranslation reloads the table and rebinds it while the
 * ValueChanged event is suppressed, then restores the previous value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Core.Facade;
using JetBrains.Annotations;
using Infragistics.Win.UltraWinGrid;
using Galsatix;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.Practice.Resources;
using TelveTro.Common.License;

namespace TelveTro.Practice.Controls
{
	public class FileCabinetDataLocationControl : UserControl, ITranslator
	{
		DataTable _dataLocations;
		const string DataLocationTableName = "Data Locations";
		const string Alias = "Alias";
		const string AliasDisplayName = "Description";
		const string DataPath = "Path";
		const string DisplayName = "DisplayName";
		bool _disposed;

		/// <summary>
		/// Held true only inside PerformTranslation's rebinding block, so OnValueChanged stays
		/// silent while the data source is swapped.
		/// </summary>
		readonly DynamicallyBindable<bool> _ignoreValueChanged = new DynamicallyBindable<bool>(false);
		ServerApplicationClass _fcsServer;
		private IContainer components;
		private CommonDropDownList _dataLocationDropDown;
		internal CaptionLabel _dataLocationLabel;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;

		public FileCabinetDataLocationControl()
		{
			InitializeComponent();
			InitializeComObjects();

			// don't load if Control is in VS Designer.
			if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this) || !LoadDataLocations())
				return;

			// Binding happens only after a successful load, so in the designer or after a failure
			// the dropdown has no data source at all.
			_dataLocationDropDown.DataSource = _dataLocations;
			_dataLocationDropDown.DisplayMember = DisplayName;
			_dataLocationDropDown.ValueMember = DataPath;
		}

		void _dataLocationDropDown_ValueChanged(object sender, EventArgs e)
		{
			OnValueChanged();
		}

		void _dataLocationDropDown_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Only the Description and Path columns stay visible, with localized headers; Alias,
			// DisplayName and any other column are hidden.
			using (ColumnEnumerator enumerator = e.Layout.Bands[0].Columns.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UltraGridColumn column = enumerator.Current;

					if (column.Key == AliasDisplayName)
						column.Header.Caption = Strings.FileCabinetDataLocationControl_Description;

				    else if (column.Key == DataPath)
						column.Header.Caption = Strings.FileCabinetDataLocationControl_Path;

				    else
						column.Hidden = true;

				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Guards against repeated Dispose calls, so components is disposed at most once.
			if(_disposed)
				return;

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);

			_disposed = true;
		}
		void HandleFileCabinetException([NotNull] Exception ex)
		{
			Logger.Info(ex);

			// The table can still be null here when this is reached from InitializeComObjects in
			// the constructor, before LoadDataLocations has created it.
			if (_dataLocations != null && _dataLocations.Rows != null)
				_dataLocations.Rows.Clear();
		}

		void InitializeComObjects()
		{
			// Without read access _fcsServer stays null, which makes FileCabinetFailed true and
			// stops LoadDataLocations from loading anything.
			if (!FileCabinet.ReadAccessAvailable)
				return;

			try
			{
				_fcsServer = new ServerApplicationClass();
			}
			catch (Exception ex)
			{
				if (FileCabinetData.IsComException(ex))
					HandleFileCabinetException(ex);
				else
					throw;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DataLocationCount
		{
			get
			{
				return _dataLocationDropDown.Rows.Count;
			}
		}

		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedDataLocationPath
		{
			get
			{
				UltraGridRow selectedRow = _dataLocationDropDown.SelectedRow;
				// Returns null when nothing is selected; the as cast also yields null if the cell
				// holds a non-string value such as DBNull.
				return selectedRow == null ? null : selectedRow.Cells[DataPath].Value as string;
			}
		}

		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedDataLocationAlias
		{
			get
			{
				UltraGridRow selectedRow = _dataLocationDropDown.SelectedRow;
				return selectedRow == null ? null : selectedRow.Cells[Alias].Value as string;
			}
		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedDataLocationSerializableValue
		{
			get
			{
				// A missing selection writes empty attributes, so an alias "A" with path "P" gives
				// a DataLocation element with Alias="A" and Path="P", and no selection gives both
				// attributes as "".
				return new XDocument(new XElement("DataLocation", new XAttribute(Alias, SelectedDataLocationAlias ?? string.Empty), new XAttribute(DataPath, SelectedDataLocationPath ?? string.Empty))).ToString();
			}
			set
			{
				string path = FileCabinetData.GetDataPath(value);

				// Matches paths case-insensitively and takes the first match; if no row matches,
				// SelectedRow becomes null and the selection is cleared.
				_dataLocationDropDown.SelectedRow = _dataLocationDropDown.Rows.Where(row => string.Equals(path, row.Cells[DataPath].Value as string, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
			}
		}

		public event EventHandler SelectedDataLocationSerializableValueChanged
		{
			// Forwards to the dropdown's own event, so unlike ValueChanged it is not suppressed
			// during PerformTranslation and the sender is the dropdown.
			add { _dataLocationDropDown.ValueChanged += value; }
			remove { _dataLocationDropDown.ValueChanged -= value; }
		}


// ReSharper disable once InconsistentNaming
		public event EventHandler ValueChanged;

		protected virtual void OnValueChanged()
		{
			if (! _ignoreValueChanged.Value)
				ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get { return _dataLocationDropDown.Value; }
			set { _dataLocationDropDown.Value = value; }
		}


		private bool LoadDataLocations()
		{
			if (FileCabinetFailed)
				return false;

			// A fresh table on each call means a reload replaces the rows rather than appending to
			// the earlier ones.
			_dataLocations = new DataTable(DataLocationTableName) { Locale = CultureInfo.InvariantCulture };

			_dataLocations.Columns.Add(AliasDisplayName);
			_dataLocations.Columns.Add(Alias);
			_dataLocations.Columns.Add(DataPath);
			_dataLocations.Columns.Add(DisplayName);

			try
			{
				List<Tuple<string, string>> aliasesAndPaths = new FileCabinetData().AliasesAndPaths.ToList();

				// Fill data table rows from list
				foreach (Tuple<string, string> t in aliasesAndPaths)
				{
					DataRow row = _dataLocations.NewRow();
					row[DataPath] = t.Item2;
					// An empty or null alias is shown as the localized default text, while the
					// Alias column keeps the original value for serialization.
					string displayName = string.IsNullOrEmpty(t.Item1) ? Strings.FileCabinetDataLocationControl__default_alias : t.Item1;
					row[AliasDisplayName] = displayName;
					row[Alias] = t.Item1;
					row[DisplayName] = StringFormatter.Format(Strings.FileCabinetDataLocationControl_location_display_name, displayName, t.Item2);
					_dataLocations.Rows.Add(row);
				}
			}
			catch (Exception ex)
			{
				if (FileCabinetData.IsComException(ex))
				{
					HandleFileCabinetException(ex);
					// The new table has already replaced the old one and is now cleared, so the
					// dropdown ends up empty after it is rebound.
					return false;
				}
				throw;
			}
			return true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FileCabinetFailed
		{
			// True exactly when the server object was not created, either for lack of read access
			// or because creation failed.
			get { return _fcsServer == null; }
		}

		[DefaultValue(true)]
		public bool LabelVisible
		{
			get { return _dataLocationLabel.Visible; }
			set { _dataLocationLabel.Visible = value; }
		}

		public void PerformTranslation()
		{
			_dataLocationLabel.Text = Strings.FileCabinetTree_Location;
			// The result is ignored; if the file cabinet failed, the early return leaves
			// _dataLocations as it was and it is simply rebound.
			LoadDataLocations();

			using (_ignoreValueChanged.BoundTo(true))
			{
				// The value is captured before the swap and reassigned afterwards, so the
				// selection survives only if its path is still in the new table.
				object tmpValue = Value;

				_dataLocationDropDown.DataSource = _dataLocations;
				Value = tmpValue;
			}
		}

		private void InitializeComponent()
		{
			this._dataLocationDropDown = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._dataLocationLabel = new TelveTro.Common.Controls.CaptionLabel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._dataLocationDropDown)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _dataLocationDropDown
			// 
			this._dataLocationDropDown.AllowPopupMenu = false;
			this._dataLocationDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._dataLocationDropDown.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			this._dataLocationDropDown.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._dataLocationDropDown.Location = new System.Drawing.Point(0, 0);
			this._dataLocationDropDown.Name = "_dataLocationDropDown";
			this._dataLocationDropDown.Size = new System.Drawing.Size(231, 22);
			this._dataLocationDropDown.TabIndex = 1;
			this._dataLocationDropDown.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._dataLocationDropDown_InitializeLayout);
			this._dataLocationDropDown.ValueChanged += new System.EventHandler(this._dataLocationDropDown_ValueChanged);
			// 
			// _dataLocationLabel
			// 
			this._dataLocationLabel.AutoSize = true;
			this._dataLocationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dataLocationLabel.Location = new System.Drawing.Point(3, 0);
			this._dataLocationLabel.MinimumSize = new System.Drawing.Size(28, 28);
			this._dataLocationLabel.Name = "_dataLocationLabel";
			this._dataLocationLabel.Size = new System.Drawing.Size(28, 31);
			this._dataLocationLabel.TabIndex = 0;
			this._dataLocationLabel.Text = "";
			this._dataLocationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._dataLocationLabel, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 28);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(274, 31);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._dataLocationDropDown);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(37, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(234, 25);
			this.panel1.TabIndex = 3;
			// 
			// FileCabinetDataLocationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "FileCabinetDataLocationControl";
			this.Size = new System.Drawing.Size(274, 31);
			((System.ComponentModel.ISupportInitialize)(this._dataLocationDropDown)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
