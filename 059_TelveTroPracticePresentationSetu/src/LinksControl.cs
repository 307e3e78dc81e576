/*
 * This control edits the link groups and links of one record inside a DataSet it does not own.
 * SetDataSource stores the DataSet and key and adds any missing link schema. RefreshData then
 * wraps the non-deleted group rows in _groups, and FillTree turns those models into tree nodes
 * whose Tag holds the model. Each toolbar and tree handler changes the models, calls SetDirty,
 * then rebuilds the tree and button state. LinkedTableName must be set before a non-null
 * SetDataSource. The static ShowDialog instead reads the links from the database and shows them
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using ResourceStrings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Shows the link groups and links (files, folders, web pages, interactions, documents) of one
	/// record of LinkedTableName, read from the [Link_Group] and [Link] tables of the DataSet given
	/// to SetDataSource, and lets the user add, rename, delete and open them. Changes are made in
	/// that DataSet; the owner saves it.
	/// </summary>
	public class LinksControl : UserControl
	{
		private ToolStrip _toolStrip;
		private ToolStripButton _addGroupButton;
		private ToolStripButton _addFilesButton;
		private ToolStripButton _addFolderButton;
		private ToolStripButton _addWebPageButton;
		private ToolStripButton _renameButton;
		private ToolStripButton _deleteButton;
		private TreeView _treeView;

		/// <summary>
		/// These are the models behind the tree, in Sort order. A deleted group is removed from
		/// this list, and FillTree rebuilds every node from it.
		/// </summary>
		private readonly List<LinkGroupModel> _groups = new List<LinkGroupModel>();
		private DataSet _dataSet;
		/// <summary>
		/// A null key means no record is shown: RefreshData lists nothing and UpdateState disables
		/// editing.
		/// </summary>
		private int? _rowKey;
		private string _linkedTableName;
		private bool _readOnly;
		private bool _dimWhenReadOnly;
		private bool _isDirty;

		public LinksControl()
		{
			InitializeComponent();
			UpdateState();
		}

		/// <summary>Occurs when IsDirty changes.</summary>
		public event EventHandler IsDirtyChanged;

		/// <summary>The table whose records own the links (e.g. "Client", "Schedule_Item").</summary>
		[DefaultValue(null)]
		public string LinkedTableName
		{
			get { return _linkedTableName; }
			set { _linkedTableName = value; }
		}

		/// <summary>
		/// Gives, for a key of LinkedTableName, the query of the owning client's ID (used where a link
		/// target lives under the client).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<int, Expression> GetClientIdExpression { get; set; }

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				UpdateState();
			}
		}

		/// <summary>Whether the links are shown greyed while ReadOnly.</summary>
		[DefaultValue(false)]
		public bool DimWhenReadOnly
		{
			get { return _dimWhenReadOnly; }
			set
			{
				_dimWhenReadOnly = value;
				UpdateState();
			}
		}

		/// <summary>Whether the user changed the links since SetDataSource.</summary>
		[Browsable(false)]
		public bool IsDirty
		{
			get { return _isDirty; }
		}

		/// <summary>Whether a shown link group or link has a row error (e.g. after a failed save).</summary>
		[Browsable(false)]
		public bool HasErrors
		{
			get
			{
				foreach (LinkGroupModel group in _groups)
				{
					// Rows of deleted or detached groups are skipped, since those groups are no
					// longer shown.
					if (group.Row.RowState == DataRowState.Deleted || group.Row.RowState == DataRowState.Detached)
						continue;
					if (group.Row.HasErrors || group.Links.Any(link => !string.IsNullOrEmpty(link[nameof(LinkModel.Image)])))
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Shows the links of record <paramref name="rowKey"/> of <paramref name="dataSet"/>; a null
		/// DataSet clears the control.
		/// </summary>
		public void SetDataSource(DataSet dataSet, int? rowKey)
		{
			// A key without a DataSet is refused. A DataSet without a key is allowed; it shows
			// nothing and cannot be edited.
			if (dataSet == null && rowKey.HasValue)
				throw new ArgumentException(ResourceStrings.LinksControl_SetDataSource_A_row_key_can_only_be_provided_with_a_DataSet, "rowKey");
			if (dataSet != null && string.IsNullOrEmpty(_linkedTableName))
				throw new InvalidOperationException(ResourceStrings.LinksControl_SetDataSource_LinkedTableName_error_message);

			_dataSet = dataSet;
			_rowKey = rowKey;
			// When the link tables are missing, their schema is added to the DataSet itself, so
			// AddGroup and AddLink can create rows in it.
			if (_dataSet != null && !LinksControlData.VerifyTablesExists(_dataSet))
				LinksControlData.AddInteractionLinkMissingSchema(_dataSet);
			// A new data source starts clean; IsDirtyChanged fires here only if the control was
			// dirty before.
			SetDirty(false);
			RefreshData();
		}

		/// <summary>Rebuilds the shown groups and links from the DataSet.</summary>
		public void RefreshData()
		{
			_groups.Clear();
			if (_dataSet != null && _rowKey.HasValue)
			{
				// Groups are ordered by Sort, with a null Sort counted as 0. For example, sorts 2,
				// null, 1 give the order null, 1, 2; OrderBy is stable, so equal sorts keep their
				// row order.
				foreach (DataRow row in LinksControlData.GetExistingLinkGroupRows(_dataSet, _linkedTableName, _rowKey.Value)
					.Where(r => r.RowState != DataRowState.Deleted).OrderBy(r => r[(string)LinkGroupEntity.Sort] as int? ?? 0))
				{
					_groups.Add(new LinkGroupModel(row));
				}
			}
			FillTree();
			UpdateState();
		}

		/// <summary>
		/// Shows, in a dialog owned by <paramref name="owner"/>, the links of record
		/// <paramref name="rowKey"/> of <paramref name="linkedTableName"/>, read from the database.
		/// The links can be opened there but not changed.
		/// </summary>
		public static void ShowDialog(string linkedTableName, int rowKey, IWin32Window owner)
		{
			ICommonDataService dataService = ServiceManager.CurrentDataService;
			DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
			// The links are read into a fresh DataSet that only this dialog uses, so nothing read
			// here is saved.
			LinksControlData.Get(dataService, dataSet, linkedTableName, rowKey);

			using (Form form = new Form())
			using (LinksControl linksControl = new LinksControl())
			using (Button closeButton = new Button())
			{
				linksControl.Dock = DockStyle.Fill;
				// LinkedTableName has to be set before SetDataSource, which throws when it is
				// empty. ReadOnly disables editing, but double-clicking still opens links.
				linksControl.LinkedTableName = linkedTableName;
				linksControl.ReadOnly = true;
				linksControl.SetDataSource(dataSet, rowKey);

				closeButton.Text = ResourceStrings.OK;
				// Because it is also the form's CancelButton, Escape and this button both just
				// close the dialog.
				closeButton.DialogResult = DialogResult.Cancel;
				closeButton.Dock = DockStyle.Bottom;

				form.Text = SetupStrings.LinksSetupForm_Title;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ShowInTaskbar = false;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.Size = new Size(420, 360);
				form.CancelButton = closeButton;
				form.Controls.Add(linksControl);
				// The button is added last, so it is docked first at the bottom, and the links
				// control fills the rest.
				form.Controls.Add(closeButton);
				form.ShowDialog(owner);
			}
		}

		private void SetDirty(bool value)
		{
			// The event is raised only on a real change, so repeated edits raise it once until the
			// state is reset.
			if (_isDirty != value)
			{
				_isDirty = value;
				if (IsDirtyChanged != null)
					IsDirtyChanged(this, EventArgs.Empty);
			}
		}

		private void FillTree()
		{
			// BeginUpdate stops the tree redrawing while it is rebuilt; the finally block ensures
			// drawing resumes even if a model throws.
			_treeView.BeginUpdate();
			try
			{
				_treeView.Nodes.Clear();
				foreach (LinkGroupModel group in _groups)
				{
					TreeNode groupNode = new TreeNode(group.Description) { Tag = group };
					foreach (LinkModel link in group.Links)
					{
						groupNode.Nodes.Add(new TreeNode(link.Description)
						{
							Tag = link,
							ToolTipText = link.LinkType == LinkType.Interaction ? ResourceStrings.LinksControl_interaction : link.Target,
							ForeColor = link.Accessible ? _treeView.ForeColor : SystemColors.GrayText
						});
					}
					_treeView.Nodes.Add(groupNode);
				}
				_treeView.ExpandAll();
			}
			finally
			{
				_treeView.EndUpdate();
			}
		}

		private void UpdateState()
		{
			// Editing needs a writable control, a DataSet and a record key; without them all the
			// add buttons and label editing are off.
			bool canEdit = !_readOnly && _dataSet != null && _rowKey.HasValue;
			TreeNode selected = _treeView.SelectedNode;

			_addGroupButton.Enabled = canEdit;
			_addFilesButton.Enabled = canEdit;
			_addFolderButton.Enabled = canEdit;
			_addWebPageButton.Enabled = canEdit;
			// Rename and delete need a selected node; AfterSelect calls UpdateState to keep these
			// in step.
			_renameButton.Enabled = canEdit && selected != null;
			_deleteButton.Enabled = canEdit && selected != null;
			_treeView.LabelEdit = canEdit;

			// The tree is greyed only when ReadOnly and DimWhenReadOnly are both set.
			bool dim = _readOnly && _dimWhenReadOnly;
			_treeView.BackColor = dim ? SystemColors.Control : SystemColors.Window;
		}

		/// <summary>The group of the selected node; a new group is made when there is none.</summary>
		private LinkGroupModel GetTargetGroup()
		{
			TreeNode node = _treeView.SelectedNode;
			if (node != null && node.Tag is LinkModel)
				return ((LinkModel)node.Tag).LinkGroup;
			if (node != null && node.Tag is LinkGroupModel)
				return (LinkGroupModel)node.Tag;
			// With nothing selected, new links go to the first group; when there are no groups at
			// all, a new group is created for them.
			return _groups.Count > 0 ? _groups[0] : AddGroup();
		}

		private LinkGroupModel AddGroup()
		{
			// The owning table must have a table-information key; otherwise a group cannot be tied
			// to the record and this throws.
			int? tableInformationKey = LinksControlData.TryGetTableInformationKey(_linkedTableName);
			if (!tableInformationKey.HasValue)
				throw new InvalidOperationException(ResourceStrings.LinksControl_SetDataSource_LinkedTableName_error_message);

			DataRow row = _dataSet.Tables[PracticeSchemaTables.LinkGroup].NewRow();
			// Sort takes the current group count, so the new group goes last. For example, with 3
			// groups it gets Sort 3.
			row[(string)LinkGroupEntity.Sort] = _groups.Count;
			LinkGroupModel group = new LinkGroupModel(ServiceManager.CurrentDataService, row, tableInformationKey.Value, _rowKey.Value, SetupStrings.LinksControl_NewGroupName);
			_groups.Add(group);
			SetDirty(true);
			return group;
		}

		private void AddLink(LinkGroupModel group, LinkType linkType, string target, string description)
		{
			LinkModel link = new LinkModel(ServiceManager.CurrentDataService, group, linkType, target, description,
				_dataSet.Tables[PracticeSchemaTables.Link].NewRow(), null, null);
			link.MakeDescriptionUnique();
			group.Links.Add(link);
			SetDirty(true);
		}

		private void AddGroupButton_Click(object sender, EventArgs e)
		{
			AddGroup();
			FillTree();
			UpdateState();
		}

		private void AddFilesButton_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, Title = ResourceStrings.LinksControl_Select_files })
			{
				// A cancelled dialog returns before GetTargetGroup, so no empty group is created.
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				LinkGroupModel group = GetTargetGroup();
				// All picked files go into one group, each described by its bare file name. For
				// example, C:\Docs\a.pdf is shown as "a.pdf".
				foreach (string fileName in dialog.FileNames)
					AddLink(group, LinkType.FileSystemFile, fileName, Path.GetFileName(fileName));
			}
			FillTree();
			UpdateState();
		}

		private void AddFolderButton_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = ResourceStrings.LinksControl_Select_Folder })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				string folder = dialog.SelectedPath;
				// Trailing separators are trimmed so the last folder name is found:
				// "C:\Data\Reports\" gives "Reports". A drive root such as "C:\" trims to "C:",
				// which gives an empty name, so the full path is used as the description.
				string name = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
				AddLink(GetTargetGroup(), LinkType.FileSystemFolder, folder, string.IsNullOrEmpty(name) ? folder : name);
			}
			FillTree();
			UpdateState();
		}

		private void AddWebPageButton_Click(object sender, EventArgs e)
		{
			string address = PromptForText(ResourceStrings.LinksControl_Add_Web_Page, string.Empty);
			// Cancel (null), empty or blank input ends the handler without changing anything.
			if (string.IsNullOrWhiteSpace(address))
				return;
			address = address.Trim();
			// The trimmed address is used as both target and description; it is not checked.
			AddLink(GetTargetGroup(), LinkType.Uri, address, address);
			FillTree();
			UpdateState();
		}

		private void RenameButton_Click(object sender, EventArgs e)
		{
			// BeginEdit only takes effect while LabelEdit is on, which UpdateState allows only
			// when editing is possible.
			if (_treeView.SelectedNode != null)
				_treeView.SelectedNode.BeginEdit();
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			TreeNode node = _treeView.SelectedNode;
			if (node == null)
				return;

			LinkModel link = node.Tag as LinkModel;
			LinkGroupModel group = node.Tag as LinkGroupModel;
			string prompt = link != null
				? ResourceStrings.LinksControl_Are_you_sure_you_want_to_remove_link
				: ResourceStrings.LinksControl_delete_link_group_confirmation;
			string caption = link != null ? ResourceStrings.LinksControl_Delete_Link : ResourceStrings.LinksControl_Delete_Group;
			// Answering No leaves the models and the dirty state untouched.
			if (MessageBox.Show(this, prompt, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			if (link != null)
			{
				link.Delete();
			}
			else if (group != null)
			{
				group.Delete();
				// The group is also dropped from _groups, so the rebuilt tree no longer shows it;
				// its row deletion stays in the DataSet.
				_groups.Remove(group);
			}
			SetDirty(true);
			FillTree();
			UpdateState();
		}

		private void TreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// A cancelled or empty edit keeps the old description.
			if (e.Label == null || e.Label.Trim().Length == 0)
			{
				e.CancelEdit = true;
				return;
			}

			string description = e.Label.Trim();
			LinkModel link = e.Node.Tag as LinkModel;
			LinkGroupModel group = e.Node.Tag as LinkGroupModel;
			// Text that matches the current description does not mark the control dirty.
			if (link != null && link.Description != description)
			{
				link.Description = description;
				SetDirty(true);
			}
			else if (group != null && group.Description != description)
			{
				group.Description = description;
				SetDirty(true);
			}
		}

		private void TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			LinkModel link = e.Node.Tag as LinkModel;
			if (link == null)
				return;

			// Only file, folder and web links are opened here; double-clicking any other link type
			// does nothing.
			switch (link.LinkType)
			{
				case LinkType.FileSystemFile:
				case LinkType.FileSystemFolder:
				case LinkType.Uri:
					try
					{
						Process.Start(link.Target);
					}
					catch (Exception ex) when (ex is Win32Exception || ex is FileNotFoundException || ex is InvalidOperationException)
					{
						MessageBox.Show(this, ex.Message, ResourceStrings.LinksControl_Links, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					break;
			}
		}

		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			UpdateState();
		}

		private string PromptForText(string caption, string text)
		{
			using (Form form = new Form())
			using (TextBox textBox = new TextBox())
			using (Button okButton = new Button())
			using (Button cancelButton = new Button())
			{
				textBox.Text = text;
				textBox.SetBounds(12, 12, 360, 20);
				okButton.Text = ResourceStrings.OK;
				okButton.DialogResult = DialogResult.OK;
				okButton.SetBounds(216, 44, 75, 23);
				cancelButton.Text = ResourceStrings.Cancel;
				cancelButton.DialogResult = DialogResult.Cancel;
				cancelButton.SetBounds(297, 44, 75, 23);
				form.Text = caption;
				form.ClientSize = new Size(384, 79);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.AcceptButton = okButton;
				form.CancelButton = cancelButton;
				form.Controls.AddRange(new Control[] { textBox, okButton, cancelButton });
				// The entered text is returned only for OK; Cancel or closing the form returns
				// null.
				return form.ShowDialog(this) == DialogResult.OK ? textBox.Text : null;
			}
		}

		/// <summary>
		/// The tree is added before the tool strip, so the tool strip, docked at the top by
		/// default, is laid out first and the tree fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			_toolStrip = new ToolStrip();
			_addGroupButton = new ToolStripButton();
			_addFilesButton = new ToolStripButton();
			_addFolderButton = new ToolStripButton();
			_addWebPageButton = new ToolStripButton();
			_renameButton = new ToolStripButton();
			_deleteButton = new ToolStripButton();
			_treeView = new TreeView();
			_toolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// _toolStrip
			// 
			_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip.Items.AddRange(new ToolStripItem[] { _addGroupButton, _addFilesButton, _addFolderButton, _addWebPageButton, _renameButton, _deleteButton });
			_toolStrip.Name = "_toolStrip";
			// 
			// buttons
			// 
			_addGroupButton.Name = "_addGroupButton";
			_addGroupButton.Text = ResourceStrings.LinksControl_Add_Group;
			_addGroupButton.Click += AddGroupButton_Click;
			_addFilesButton.Name = "_addFilesButton";
			_addFilesButton.Text = ResourceStrings.LinksControl_Add_Files;
			_addFilesButton.Click += AddFilesButton_Click;
			_addFolderButton.Name = "_addFolderButton";
			_addFolderButton.Text = ResourceStrings.LinksControl_Add_Folder;
			_addFolderButton.Click += AddFolderButton_Click;
			_addWebPageButton.Name = "_addWebPageButton";
			_addWebPageButton.Text = ResourceStrings.LinksControl_Add_Web_Page;
			_addWebPageButton.Click += AddWebPageButton_Click;
			_renameButton.Name = "_renameButton";
			_renameButton.Text = ResourceStrings.LinksControl_Rename_Link;
			_renameButton.Click += RenameButton_Click;
			_deleteButton.Name = "_deleteButton";
			_deleteButton.Text = ResourceStrings.LinksControl_Delete_Link;
			_deleteButton.Click += DeleteButton_Click;
			// 
			// _treeView
			// 
			_treeView.Dock = DockStyle.Fill;
			_treeView.HideSelection = false;
			_treeView.Name = "_treeView";
			_treeView.ShowNodeToolTips = true;
			_treeView.AfterLabelEdit += TreeView_AfterLabelEdit;
			_treeView.AfterSelect += TreeView_AfterSelect;
			_treeView.NodeMouseDoubleClick += TreeView_NodeMouseDoubleClick;
			// 
			// LinksControl
			// 
			Controls.Add(_treeView);
			Controls.Add(_toolStrip);
			Name = "LinksControl";
			Size = new Size(300, 200);
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
