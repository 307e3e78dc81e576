using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Reports.Design
{
	/// <summary>Defines a <see cref="MenuItem"/> that manages printing journal reports.</summary>
	public class PrintJournalMenuItem : MenuItem, ITranslator
	{
		#region Fields

		private PrintJournalManager _printJournalManager = null;
		private List<PrintJournalManager.Item> _reports = null;
		private bool _loadReportsIntoMenuItem = false;
		private IWin32Window _owner = null;

		private readonly MenuItem _previewMenuItem;
		private readonly MenuItem _selectReportMenuItem;
		private readonly MenuItem _reportOptionsMenuItem;

		#endregion

		#region Constructor

		private void InitializeComponent()
		{
			this.Text = string.Empty;
		}

		/// <summary>Initializes a new instance of the <see cref="PrintJournalMenuItem"/> class.</summary>
		public PrintJournalMenuItem()
		{
			InitializeComponent();

			_previewMenuItem = new MenuItem();
			_selectReportMenuItem = new MenuItem();
			_reportOptionsMenuItem = new MenuItem(string.Empty, ReportOptions_Click);
		}

		#endregion

		#region Event Handlers

		protected override void OnPopup(EventArgs e)
		{
			// Report submenu items are built lazily on the first popup after Load, then the flag
			// is cleared so they are not added twice.
			if (_loadReportsIntoMenuItem)
			{
				_loadReportsIntoMenuItem = false;

				foreach (PrintJournalManager.Item item in _reports)
				{
					var menuItem = new MenuItem(item.ReportName)
					{
						Checked = item.IsSelected,
						Tag = item.ReportKey
					};

					menuItem.Click += SelectReport_Click;

					_selectReportMenuItem.MenuItems.Add(menuItem);
				}
			}

			base.OnPopup(e);
		}

		#endregion

		#region ITranslator Members

		/// <summary>Perform translation on all the controls in this instance.</summary>
		public void PerformTranslation()
		{
			_previewMenuItem.Text = DesignStrings.PrintJournalManager_Preview;
			_selectReportMenuItem.Text = DesignStrings.PrintJournalManager_SelectReport;
			_reportOptionsMenuItem.Text = DesignStrings.PrintJournalManager_ReportOptions;

			// Load needs _printJournalManager, so Initialize must have run first.
			Load();
		}

		#endregion

		#region Initialization

		/// <summary>Initializes the instance for the report designated by the specified arguments.</summary>
		/// <param name="reportGuid">The report GUID to use.</param>
		/// <param name="owner">The object that owns this instance.</param>
		/// <param name="previewReport">The event handler for the Preview menu item.</param>
		public void Initialize(Guid reportGuid, IWin32Window owner, EventHandler previewReport)
		{
			if (ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			// Initialize may run only once per instance; a second call throws.
			if (_printJournalManager != null)
			{
				throw new InvalidOperationException();
			}

			_printJournalManager = new PrintJournalManager(reportGuid);
			_owner = owner;

			// The caller's handler is attached, not replaced, so the preview item raises it on
			// every click.
			_previewMenuItem.Click += previewReport;

			MenuItems.AddRange(new MenuItem[] { _previewMenuItem, _selectReportMenuItem, _reportOptionsMenuItem });
		}

		#endregion

		#region Instance Methods

		/// <summary>Creates and initializes the menu items.</summary>
		public void Load()
		{
			// Old submenu items are cleared now, but new ones are only added at the next popup.
			_selectReportMenuItem.MenuItems.Clear();
			_printJournalManager.Reset();

			_reports = _printJournalManager.GetReports();
			_loadReportsIntoMenuItem = true;

			SetVisible(true);
		}

		/// <summary>Determines whether the menu item should be visible.</summary>
		/// <param name="visible"><c>true</c> if the menu item should be visible; <c>false</c> if the menu item should
		/// be invisible.</param>
		public void SetVisible(bool visible)
		{
			// Hidden whenever no reports are loaded, even when true is passed.
			Visible = visible && _reports != null && _reports.Count > 0;
		}

		/// <summary>Gets the <see cref="PrintJournalManager"/> instance.</summary>
		public PrintJournalManager PrintJournalManager => _printJournalManager;

		#endregion

		#region Menu Item Event Handlers

		private void ReportOptions_Click(object sender, EventArgs e)
		{
			_printJournalManager.SetReportOptions(_owner);
		}

		private void SelectReport_Click(object sender, EventArgs e)
		{
			foreach (MenuItem menuItem in _selectReportMenuItem.MenuItems)
			{
				// Exactly one report stays checked; the clicked item's Tag, stored as the report
				// key, becomes the selection.
				menuItem.Checked = (menuItem == sender);
				if (menuItem.Checked)
				{
					_printJournalManager.SelectedReportKey = InvariantCulture.ToInt32(menuItem.Tag);
				}
			}
		}

		#endregion
	}
}
