// Written for the missing ExportDestinationControl (ExportClientView and ExportStaffView hold it) from their calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
	/// <summary>
	/// Chooses where an export goes: the toolbox, the file cabinet (optionally into an application folder), another
	/// folder, and remote time entry. Each checked destination with its path becomes one ExportDestination.
	/// </summary>
	public class ExportDestinationControl : UserControl, ITranslator
	{
		/// <summary>
		/// Three columns: check box, stretching path text box, browse button. Row 0 holds the
		/// caption across all three columns. Rows 1, 2, 4 and 5 hold the toolbox, file cabinet,
		/// other and remote time entry destinations, and row 3 holds only the create-folder check
		/// box under the file cabinet path. UpdateRows hides rows by these numbers, so the two must
		/// change together.
		/// </summary>
		private readonly TableLayoutPanel _layout = new TableLayoutPanel();
		private readonly Label _exportToLabel = new Label();
		private readonly CheckBox _toolboxCheckBox = new CheckBox();
		private readonly TextBox _toolboxPath = new TextBox();
		private readonly CheckBox _fileCabinetCheckBox = new CheckBox();
		private readonly TextBox _fileCabinetPath = new TextBox();
		private readonly CheckBox _createFolderCheckBox = new CheckBox();
		private readonly CheckBox _otherCheckBox = new CheckBox();
		private readonly TextBox _otherPath = new TextBox();
		private readonly CheckBox _remoteTimeEntryCheckBox = new CheckBox();
		private readonly TextBox _remoteTimeEntryPath = new TextBox();
		/// <summary>
		/// By default the toolbox row is shown and the remote time entry row stays hidden until
		/// AllowRemoteTimeEntry or TimeEntryOnly is set.
		/// </summary>
		private bool _allowToolBox = true;
		private bool _allowRemoteTimeEntry;
		private bool _timeEntryOnly;

		public ExportDestinationControl()
		{
			_layout.ColumnCount = 3;
			_layout.AutoSize = true;
			_layout.Dock = DockStyle.Fill;
			_layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			_layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			_exportToLabel.AutoSize = true;
			_layout.Controls.Add(_exportToLabel, 0, 0);
			_layout.SetColumnSpan(_exportToLabel, 3);
			AddRow(_toolboxCheckBox, _toolboxPath, 1);
			AddRow(_fileCabinetCheckBox, _fileCabinetPath, 2);
			_createFolderCheckBox.AutoSize = true;
			_createFolderCheckBox.CheckedChanged += Destination_Changed;
			_layout.Controls.Add(_createFolderCheckBox, 1, 3);
			AddRow(_otherCheckBox, _otherPath, 4);
			AddRow(_remoteTimeEntryCheckBox, _remoteTimeEntryPath, 5);
			Controls.Add(_layout);
			// Sets row visibility from the default flags before any caller changes them.
			UpdateRows();
			PerformTranslation();
		}

		public event EventHandler SelectedDestinationsChanged;

		public bool AllowToolBox
		{
			get { return _allowToolBox; }
			set { _allowToolBox = value; UpdateRows(); }
		}

		public bool AllowRemoteTimeEntry
		{
			get { return _allowRemoteTimeEntry; }
			set { _allowRemoteTimeEntry = value; UpdateRows(); }
		}

		/// <summary>Offers only the remote time entry destination, checked (the time entry export screen).</summary>
		public bool TimeEntryOnly
		{
			get { return _timeEntryOnly; }
			// The |= only ever checks the box: setting true checks it, and setting false leaves it
			// as the user had it. UpdateRows then hides every row but the remote time entry one.
			set { _timeEntryOnly = value; _remoteTimeEntryCheckBox.Checked |= value; UpdateRows(); }
		}

		/// <summary>
		/// These getters repeat the visibility rules, so a box left checked in a hidden row does
		/// not count. For example, with TimeEntryOnly true and the toolbox box still checked,
		/// ExportToToolbox is false.
		/// </summary>
		public bool ExportToToolbox { get { return !_timeEntryOnly && _allowToolBox && _toolboxCheckBox.Checked; } }
		public bool ExportToFileCabinet { get { return !_timeEntryOnly && _fileCabinetCheckBox.Checked; } }
		public bool ExportToOther { get { return !_timeEntryOnly && _otherCheckBox.Checked; } }
		public bool ExportTimeEntryData { get { return (_allowRemoteTimeEntry || _timeEntryOnly) && _remoteTimeEntryCheckBox.Checked; } }
		public bool CreateApplicationFolderInFileCabinet { get { return _createFolderCheckBox.Checked; } }
		/// <summary>
		/// Paths are trimmed, and an empty path still yields a destination when its box is checked.
		/// </summary>
		public string ToolboxPath { get { return _toolboxPath.Text.Trim(); } }
		public string FileCabinetPath { get { return _fileCabinetPath.Text.Trim(); } }
		public string OtherPath { get { return _otherPath.Text.Trim(); } }
		public string RemoteTimeEntryPath { get { return _remoteTimeEntryPath.Text.Trim(); } }

		/// <summary>One destination per checked option, in the order toolbox, file cabinet, other, remote time entry.</summary>
		public List<ExportDestination> ExportDestinations
		{
			get
			{
				var list = new List<ExportDestination>();
				if (ExportToToolbox)
				{
					// ApplicationId is the brand text looked up in the current UI culture, the
					// same text PerformTranslation puts on the check box.
					list.Add(new ExportDestination { ApplicationId = BrandManager.GetString("ToolBox_CS", Formatter.CurrentUICulture), Path = ToolboxPath });
				}
				if (ExportToFileCabinet)
				{
					// Only this destination carries the create-folder flag; the other destinations
					// ignore that check box.
					list.Add(new ExportDestination { ApplicationId = BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture),
						Path = FileCabinetPath, CreatApplicationFolder = CreateApplicationFolderInFileCabinet });
				}
				if (ExportToOther)
				{
					list.Add(new ExportDestination { ApplicationId = Strings.Other, Path = OtherPath });
				}
				if (ExportTimeEntryData)
				{
					list.Add(new ExportDestination { ApplicationId = Strings.DisconnectedTimeEntry, Path = RemoteTimeEntryPath });
				}
				return list;
			}
		}

		public void PerformTranslation()
		{
			_exportToLabel.Text = Strings.ExportDestinationControl_ExportTo;
			_toolboxCheckBox.Text = BrandManager.GetString("ToolBox_CS", Formatter.CurrentUICulture);
			_fileCabinetCheckBox.Text = BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture);
			_createFolderCheckBox.Text = Strings.ExportDestinationControl_CreateFCFolder;
			_otherCheckBox.Text = Strings.Other;
			_remoteTimeEntryCheckBox.Text = Strings.DisconnectedTimeEntry;
		}

		protected virtual void OnSelectedDestinationsChanged(EventArgs e)
		{
			if (SelectedDestinationsChanged != null)
			{
				SelectedDestinationsChanged(this, e);
			}
		}

		private void AddRow(CheckBox checkBox, TextBox path, int row)
		{
			// The button keeps its text box in Tag, so one Browse_Click handler serves every row.
			var browse = new Button { Text = Strings.Ellipsis, AutoSize = true, Tag = path };
			checkBox.AutoSize = true;
			path.Dock = DockStyle.Fill;
			// Every check change and every keystroke in a path raises SelectedDestinationsChanged,
			// so listeners see each character typed.
			checkBox.CheckedChanged += Destination_Changed;
			path.TextChanged += Destination_Changed;
			browse.Click += Browse_Click;
			_layout.Controls.Add(checkBox, 0, row);
			_layout.Controls.Add(path, 1, row);
			_layout.Controls.Add(browse, 2, row);
		}

		private void UpdateRows()
		{
			SetRowVisible(1, _allowToolBox && !_timeEntryOnly);
			SetRowVisible(2, !_timeEntryOnly);
			SetRowVisible(3, !_timeEntryOnly);
			SetRowVisible(4, !_timeEntryOnly);
			SetRowVisible(5, _allowRemoteTimeEntry || _timeEntryOnly);
		}

		/// <summary>
		/// Shows or hides whatever sits in each of the row's three cells; empty cells (row 3 has
		/// only column 1) are skipped.
		/// </summary>
		private void SetRowVisible(int row, bool visible)
		{
			for (int column = 0; column < 3; column++)
			{
				var control = _layout.GetControlFromPosition(column, row);
				if (control != null)
				{
					control.Visible = visible;
				}
			}
		}

		private void Browse_Click(object sender, EventArgs e)
		{
			var path = (TextBox)((Control)sender).Tag;
			using (var dialog = new FolderBrowserDialog())
			{
				dialog.Description = Strings.ExportDestinationControl_SelectFolder;
				// The dialog opens on the current path only when that folder exists; otherwise it
				// starts at its own default.
				if (Directory.Exists(path.Text))
				{
					dialog.SelectedPath = path.Text;
				}
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
				{
					// Setting Text fires the box's TextChanged, which raises
					// SelectedDestinationsChanged; Cancel leaves the path as it was.
					path.Text = dialog.SelectedPath;
				}
			}
		}

		private void Destination_Changed(object sender, EventArgs e)
		{
			OnSelectedDestinationsChanged(EventArgs.Empty);
		}
	}
}
