/*
 * Shows a DataSet's tables and their per-row errors. LoadFile deserializes a DataSet from an XML
 * file and hands it to LoadDataSet, which lists tables with errors before those without. Picking a
 * table in the left list binds the grid to it and subscribes to that table's currency manager.
 * Moving between grid rows then rewrites the bottom text box with the current row's row error and
 * column errors. Load failures are logged and shown in a message box, and what is on screen stays
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Main.Import;

internal class ImportErrorViewer:UserControl
{
	// ========================== Instance Fields ============================
	private Container components;
	private System.Data.DataSet _dataSet;
	/// <summary>
	/// Currency manager of the table now shown; it is held so its CurrentChanged handler can be
	/// detached when another table is picked.
	/// </summary>
	private BindingManagerBase _bindingManager;
	private System.Windows.Forms.DataGrid _dataGrid;
	private System.Windows.Forms.TextBox _errorTextBox;
	private System.Windows.Forms.ListBox _tableListBox;
	private Splitter _hSplitter;
	private Splitter _vSplitter;
	// =================================== CTOR ==============================

	protected override void Dispose(bool disposing)
	{
		if(disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		_dataGrid = new System.Windows.Forms.DataGrid();
		_errorTextBox = new System.Windows.Forms.TextBox();
		_tableListBox = new System.Windows.Forms.ListBox();
		_hSplitter = new Splitter();
		_vSplitter = new Splitter();
		((System.ComponentModel.ISupportInitialize)(_dataGrid)).BeginInit();
		SuspendLayout();
		//
		// _dataGrid
		//
		_dataGrid.DataMember = "";
		_dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
		_dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
		_dataGrid.Location = new System.Drawing.Point(155, 0);
		_dataGrid.Name = "_dataGrid";
		_dataGrid.Size = new System.Drawing.Size(269, 205);
		_dataGrid.TabIndex = 0;
		//
		// _errorTextBox
		//
		_errorTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
		_errorTextBox.Location = new System.Drawing.Point(0, 208);
		_errorTextBox.Multiline = true;
		_errorTextBox.Name = "_errorTextBox";
		_errorTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
		_errorTextBox.Size = new System.Drawing.Size(424, 120);
		_errorTextBox.TabIndex = 1;
		_errorTextBox.Text = "";
		//
		// _tableListBox
		//
		_tableListBox.Dock = System.Windows.Forms.DockStyle.Left;
		_tableListBox.IntegralHeight = false;
		_tableListBox.Location = new System.Drawing.Point(0, 0);
		_tableListBox.Name = "_tableListBox";
		_tableListBox.Size = new System.Drawing.Size(152, 205);
		_tableListBox.TabIndex = 0;
		_tableListBox.SelectedIndexChanged += new System.EventHandler(listBox1_SelectedIndexChanged);
		//
		// _hSplitter
		//
		_hSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
		_hSplitter.Location = new System.Drawing.Point(0, 205);
		_hSplitter.Name = "_hSplitter";
		_hSplitter.Size = new System.Drawing.Size(424, 3);
		_hSplitter.TabIndex = 2;
		_hSplitter.TabStop = false;
		//
		// _vSplitter
		//
		_vSplitter.Location = new System.Drawing.Point(152, 0);
		_vSplitter.Name = "_vSplitter";
		_vSplitter.Size = new System.Drawing.Size(3, 205);
		_vSplitter.TabIndex = 3;
		_vSplitter.TabStop = false;
		//
		// ImportErrorViewer
		//
		AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(_dataGrid);
		Controls.Add(_vSplitter);
		Controls.Add(_tableListBox);
		Controls.Add(_hSplitter);
		Controls.Add(_errorTextBox);
		Name = "ImportErrorViewer";
		Size = new System.Drawing.Size(424, 328);
		((System.ComponentModel.ISupportInitialize)(_dataGrid)).EndInit();
		ResumeLayout(false);
	}

	public ImportErrorViewer()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
	}

	// =============================== Methods ===============================
	public void LoadFile([NotNull] string fileName)
	{
		try
		{
			// A missing file returns silently, with no message and without touching what is shown.
			if (!System.IO.File.Exists(fileName))
			{
				return;
			}

			using(var sFile = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
			{
				var formatter = new System.Xml.Serialization.XmlSerializer(typeof (System.Data.DataSet));
				// _dataSet is replaced only if deserialization finishes. Every catch below returns
				// before LoadDataSet, so a failed load leaves the list and grid as they were.
				_dataSet = (System.Data.DataSet)formatter.Deserialize(sFile);
				sFile.Close();
			}
		}
		catch (ArgumentException e)
		{
			HandleLoadFileError(fileName, e);
			return;
		}
		catch (NotSupportedException e)
		{
			HandleLoadFileError(fileName, e);
			return;
		}
		catch (System.Security.SecurityException e)
		{
			HandleLoadFileError(fileName, e);
			return;
		}
		catch (System.IO.FileNotFoundException e)
		{
			HandleLoadFileError(fileName, e);
			return;
		}
		catch (System.IO.IOException e)
		{
			HandleLoadFileError(fileName, e);
			return;
		}
		catch (InvalidOperationException e) // deserialization errors
		{
			// XmlSerializer wraps the underlying parse fault in InvalidOperationException, so the
			// inner exception's message is the one shown when there is one.
			HandleLoadFileError(fileName, e.InnerException ?? e);
			return;
		}
		catch (UnauthorizedAccessException e)
		{
			HandleLoadFileError(fileName, e);
			return;
		}
		LoadDataSet(_dataSet);
	}

	private void HandleLoadFileError(string fileName, Exception ex)
	{
		Common.Log.Logger.Warning(ex);
		// A null or empty file name picks the message that has no file name in it. The box is
		// owned by the form that contains this control.
		MessageBox.Show(FindForm(), string.IsNullOrEmpty(fileName)
		                            	? Common.StringFormatter.Format(MainStrings.ImportErrorViewer_UnknownFileCouldNotBeOpened, ex.Message)
		                            	: Common.StringFormatter.Format(MainStrings.ImportErrorViewer_FileCouldNotBeOpened, fileName, ex.Message),
		                Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture),
		                MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	public void LoadDataSet(System.Data.DataSet ds)
	{
		_dataSet = ds;
		var tablesWithoutErrors = new System.Collections.ArrayList();

		_tableListBox.Items.Clear();
		// The list order is: errors header, tables with errors, no-errors header, tables without
		// errors. For tables A (with errors) and B (clean) the list is [errors header, A,
		// no-errors header, B].
		_tableListBox.Items.Add(MainStrings.ImportErrorViewer_DataHeader_Errors);
		foreach (System.Data.DataTable t in _dataSet.Tables)
		{
			if (t.HasErrors)
			{
				_tableListBox.Items.Add(t.TableName);
			}
			else
			{
				tablesWithoutErrors.Add(t.TableName);
			}
		}
		_tableListBox.Items.Add(MainStrings.ImportErrorViewer_DataHeader_NoErrors);
		foreach (string s in tablesWithoutErrors)
		{
			_tableListBox.Items.Add(s);
		}

		// Both headers are always added, so this holds for every DataSet. Index 1 is the first
		// table with errors, or the no-errors header when there is none, which the selection
		// handler shows as an empty grid.
		if (_tableListBox.Items.Count > 1)
		{
			_tableListBox.SelectedIndex = 1;
		}
	}

	private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		string selected = (string)_tableListBox.SelectedItem;
		// Header entries are not table names, so selecting one falls through to the else branch.
		if(_dataSet != null && _dataSet.Tables.Contains(selected))
		{
			_dataGrid.SetDataBinding(_dataSet, selected);
			if (_bindingManager != null)
			{
				_bindingManager.CurrentChanged -= _bindingManager_CurrentChanged;
			}
			// This is the same currency manager the grid uses for this table, so row moves in the
			// grid raise CurrentChanged.
			_bindingManager = _dataGrid.BindingContext[_dataSet, selected];
			_bindingManager.CurrentChanged += _bindingManager_CurrentChanged;
			RefreshText();
		}
		else
		{
			_dataGrid.SetDataBinding(null, string.Empty);
		}
	}

	private void _bindingManager_CurrentChanged(object sender, EventArgs e)
	{
		RefreshText();
	}

	void RefreshText()
	{
		_errorTextBox.Text = string.Empty;
		if (_bindingManager.Count > 0 && _bindingManager.Current != null)
		{
			// The bound item is a DataRowView because the grid is bound to a DataTable. Example:
			// row error "Bad row" and column Age with "not a number" give "Bad row", then "Age:
			// not a number", each on its own line.
			var selectedRow = ((System.Data.DataRowView)_bindingManager.Current).Row;
			_errorTextBox.Text = selectedRow.RowError + System.Environment.NewLine;
			foreach (System.Data.DataColumn c in selectedRow.GetColumnsInError())
			{
				_errorTextBox.Text = _errorTextBox.Text + c.ColumnName + ": " + selectedRow.GetColumnError(c) + System.Environment.NewLine;
			}
		}
	}
}
