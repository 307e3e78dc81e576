/*
 * Lets the user pick a directory, and optionally .bdf or .bak files, on the data server through a
 * tree that fills itself as it is opened. OnLoad adds one root node per usable drive letter by
 * calling LoadNodes with forceLoad set. Each directory node gets a "*" placeholder child, and
 * TreeViewBeforeExpand calls LoadNodes again to swap that placeholder for the real listing.
 * ButtonClick turns the selected node's FullPath into the chosen path, which callers read back
 * through Path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.File
{
	public partial class DataServerDirectoryBrowser
	{
		/// <summary>
		/// Drive letters tried in OnLoad, in this order; each becomes a root path from "A:\"
		/// through "Z:\".
		/// </summary>
		private readonly IEnumerable<char> Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		/// <summary>
		/// Stays empty if OK is pressed with no node selected.
		/// </summary>
		private string _path = string.Empty;

		public DataServerDirectoryBrowser(string formTitle, bool showFiles)
		{
			InitializeComponent();
			_formTitle = formTitle;
			_showFiles = showFiles;
		}
		
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			_button1.Text = Strings.OK;
			_button2.Text = Strings.Cancel;
		}

		/// <summary>
		/// Returns false to hide a drive or cancel an expansion. On a local data server, drives
		/// that are not fixed, CD or removable are skipped. Missing or unreadable directories are
		/// skipped, as are ones with no subdirectories and, when files are shown, no files. Returns
		/// true without reloading when nodes already hold more than the placeholder.
		/// </summary>
		private bool LoadNodes(string path, TreeNodeCollection nodes, bool forceLoad)
		{
			var uncName = DBBackupUtility.TranslatePathToUNC(path);

			if (DBBackupUtility.LocalMachineIsDBServer)
			{
				try
				{
					var driveInfo = new DriveInfo(uncName);
					switch (driveInfo.DriveType)
					{
						case DriveType.Fixed:
						case DriveType.CDRom:
						case DriveType.Removable:
							break;

						default:
							return false;
					}
				}
				catch (Exception ex)
				{
					Logger.Warning(ex);
					return false;
				}
			}

			if (forceLoad || (nodes.Count == 1 && string.Equals(nodes[0].Text, "*", StringComparison.OrdinalIgnoreCase)))
			{
				if (!forceLoad)
				{
					// The placeholder is removed before the listing is checked, so a later false
					// leaves the expanded node with no children.
					nodes.Clear();
				}

				var directory = new DirectoryInfo(uncName);

				DirectoryInfo[] directories;
				FileInfo[] files;

				try
				{
					if (directory.Exists)
					{
						files = directory.GetFiles();

						directories = directory.GetDirectories();

						if (directories.Length == 0)
						{
							if (_showFiles)
							{
								files = directory.GetFiles();

								if (files.Length == 0)
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
					}
					else return false;
				}
				catch (UnauthorizedAccessException ex)
				{
					Logger.Warning(ex);

					return false;
				}

				if (forceLoad)
				{
					// A root node titled with the drive path is added only after the drive has
					// proved usable, and the listing goes under it.
					nodes = nodes.Add(path).Nodes;
				}

				if (directories.Length > 0)
				{
					foreach (var _directory in directories)
					{
						TreeNode node = new TreeNode(_directory.Name, 0, 1);

						nodes.Add(node);

						// The placeholder child makes the node show an expand sign, so its
						// contents are loaded on BeforeExpand.
						node.Nodes.Add("*");
					}
				}

				if (_showFiles && files.Length > 0)
				{
					foreach (var _file in files)
					{
						if (_file.Name != null)
						{
							// Only files with these extensions are listed, although any file
							// counts toward the non-empty check above.
							if (_file.Extension.Equals(".bdf", StringComparison.OrdinalIgnoreCase) || _file.Extension.Equals(".bak", StringComparison.OrdinalIgnoreCase))
							{
								TreeNode node = new TreeNode(_file.Name, 2, 2);
								nodes.Add(node);
							}
						}
					}
				}
			}

			return true;
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				// _formTitle is a format string filled with the data source's server name; a
				// failure is logged and the title is left as it was.
				Text = StringFormatter.Format(_formTitle, PracticeSchema.ServiceManager.CurrentSecurityService.GetDataSourceServerName(PracticeSchema.ServiceManager.CurrentAuthorization.DataSourceId));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			try
			{
				foreach (var character in Letters)
				{
					LoadNodes(string.Format(CultureInfo.InvariantCulture, @"{0}:\", character), _treeView1.Nodes, true);
				}
				
				// No drive yielded a node, so the user is told and the dialog reports Cancel.
				if (_treeView1.Nodes.Count == 0)
				{
					NoBrowsingSupported(StringFormatter.Format(Strings.DataServerDirectoryBrowser_NoBrowsing, BrandManager.GetProductName(Formatter.CurrentUICulture)));
				}
			}
			catch (Exception ex)
			{
				Logger.Warning(ex);

				NoBrowsingSupported(StringFormatter.Format(Strings.DataServerDirectoryBrowser_NoDrives, ex.Message));
			}

			base.OnLoad(e);
		}
		private void NoBrowsingSupported(string message)
		{
			MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			DialogResult = DialogResult.Cancel;
		}

		public string Path
		{
			get
			{
				return _path;
			}
		}
		
		private void TreeViewBeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// A root "C:\" with a child "Data" gives FullPath "C:\\Data", which Replace turns into
			// "C:\Data". A false result cancels the expansion.
			e.Cancel = !LoadNodes(e.Node.FullPath.Replace(@":\\", @":\"), e.Node.Nodes, false);
		}
		
		private void ButtonClick(object sender, System.EventArgs e)
		{
			if (_treeView1.SelectedNode != null)
			{
				// Same separator fix as in TreeViewBeforeExpand; with nothing selected, _path
				// keeps its value but the dialog still returns OK.
				_path = _treeView1.SelectedNode.FullPath.Replace(@":\\", @":\");
			}

			DialogResult = DialogResult.OK;
		}
	}
}
