/*
 * Hosts the template import screen: a filter line, a grid and Import/Cancel buttons, with a
 * presenter built in the constructor from this view and an import service. User actions only raise
 * events (LoadData, ImportTemplates, GridFilterChanged, Cancelled), and the view is driven back
 * through properties such as AllowImportTemplates and InImportState. RunLoadData sets up the
 * filter and FilterInfo before the first load. CleanUp clears that setup so the next RunLoadData
 * loads the filter again. A separate feedback window reports import progress and re-enables the
 * view when it raises Done.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
	public partial class ProjectTemplateImportView : UserControl, IProjectTemplateImportView, ITranslator
	{
		private readonly ProjectTemplateImportPresenter _presenter;
		private readonly FilterInfo _filterInfo = new FilterInfo();
		private readonly IImportFeedbackView _importFeedbackView;
		/// <summary>
		/// Holds messages waiting for a box. It is non-empty exactly while ShowInformation is
		/// showing one, which is how re-entrant calls are detected.
		/// </summary>
		private readonly Queue<string> _showInformationQueue = new Queue<string>();
		private bool _filterIsInitialized;
		private const string FilterListName = "Project_Template_Definition";

		private const string FilterSettingsName = "ProjectTemplateDefinition.Import";
		private bool _inImportState;

		public ProjectTemplateImportView()
		{
			InitializeComponent();

			// When this flag is true, neither the feedback view nor the presenter is created, and
			// both fields stay null.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				_importFeedbackView = new ImportFeedbackView();
				_importFeedbackView.Done += ImportFeedbackView_Done;
				_presenter = new ProjectTemplateImportPresenter(this, new ProjectTemplateImportService());
			}
		}

		public event EventHandler Cancelled;
		public event EventHandler LoadData;
		public event EventHandler ImportTemplates;
		public event EventHandler GridFilterChanged;

		public bool AllowImportTemplates
		{
			get { return _importButton.Enabled; }
			set
			{
				_importButton.Enabled = value;
			}
		}

		public FilterInfo FilterInfo
		{
			get { return _filterInfo; }
		}

		public IGridView Grid
		{
			get { return _gridView; }
		}

		public IImportFeedbackView ImportFeedbackView
		{
			get { return _importFeedbackView; }
		}

		public bool InImportState
		{
			get { return _inImportState; }
			set { AssignInImportState(value); }
		}

		public void ShowInformation(string info)
		{
			// A call made while a box is open, for example from a handler that runs during the
			// modal loop, is queued and returns at once; the outer loop shows it after the current
			// box closes.
			if (_showInformationQueue.Count > 0)
			{
				// We don't want a recursion to occur
				_showInformationQueue.Enqueue(info);
				return;
			}

			_showInformationQueue.Enqueue(info);

			// This allows us to process a recursive call as they are enqueued
			while (_showInformationQueue.Count > 0)
			{
				MessageBox.Show(FindForm(),
				                _showInformationQueue.Peek(),
				                BrandManager.GetProductName(Formatter.CurrentUICulture),
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Information);

				// The message is dequeued only after its box closes, so the queue stays non-empty
				// while the box is showing. Example: A is shown, B arrives and is queued, A closes
				// and is removed, then B is shown in the next pass.
				_showInformationQueue.Dequeue();
			}
		}

		public int? PromptForEngagementTemplate()
		{
			using (var form = new ProjectTemplateImportPromptForEngagementForm())
			{
				// Null is returned when the dialog is not confirmed with OK or when no engagement
				// was chosen.
				if (form.ShowDialog(FindForm()) == DialogResult.OK)
				{
					if (form.EngagementKey != null)
						return (int)form.EngagementKey;
				}

				return null;
			}
		}

		public void RunLoadData()
		{
			// The filter must be loaded and FilterInfo seeded before listeners of LoadData read
			// it.
			GuaranteeFilterIsInitialized();
			OnLoadData(EventArgs.Empty);
		}

		public void CleanUp()
		{
			_presenter.CleanUp();
			_filterIsInitialized = false;
			ImportFeedbackView.Reset();
		}

		protected virtual void OnLoadData(EventArgs e)
		{
			if (LoadData != null)
			{
				LoadData(this, e);
			}
		}

		protected virtual void OnImportTemplates(EventArgs e)
		{
			if (ImportTemplates != null)
			{
				ImportTemplates(this, e);
			}
		}

		protected virtual void OnGridFilterChanged(EventArgs e)
		{
			if (GridFilterChanged != null)
			{
				GridFilterChanged(this, e);
			}
		}

		protected virtual void OnCancelled(EventArgs e)
		{
			if (Cancelled != null)
			{
				Cancelled(this, e);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			_filterSingleLine.Select();

			// The feedback window is made an owned form of the hosting form, so it is kept
			// together with that form.
			if (_importFeedbackView != null)
			{
				var form = _importFeedbackView as Form;

				if (ParentForm != null)
				{
					ParentForm.AddOwnedForm(form);
				}
			}

			base.OnLoad(e);
		}

		private void GuaranteeFilterIsInitialized()
		{
			if (_filterIsInitialized)
			{
				return;
			}

			var loadFilterArgs = new LoadFilterArgs
			{
				FilterListName = FilterListName,
				ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
				FilterSettings = new CommonFilterSettings(new CommonGridSettings(FilterSettingsName).Key)
			};

			_filterSingleLine.LoadFilter(loadFilterArgs);

			// FilterInfo is seeded only when the filter is usable; otherwise it keeps its earlier
			// contents until an ApplyFilter event arrives.
			if (_filterSingleLine.IsFilterReadyForUse)
			{
				FilterInfo.ResetInfo(_filterSingleLine.CurrentFilterDataSet, _filterSingleLine.CurrentFilterID);
			}

			_filterIsInitialized = true;
		}

		private void AssignInImportState(bool inImportState)
		{
			// Setting the same value again does nothing, so the panel and the indicator are not
			// toggled twice.
			if (_inImportState == inImportState)
			{
				return;
			}

			_inImportState = inImportState;

			if (inImportState)
			{
				EnableView(false);
				ImportFeedbackView.IndicateImportRunning(true);

				return;
			}

			// Leaving the import state only stops the indicator; the panel stays disabled until
			// the feedback view raises Done.
			ImportFeedbackView.IndicateImportRunning(false);
		}

		private void EnableView(bool enable)
		{
			_viewPanel.Enabled = enable;
		}

		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			// FilterInfo is updated before the event so that handlers of GridFilterChanged see the
			// new filter.
			FilterInfo.ResetInfo(e.FilterDataSet, e.FilterId);

			OnGridFilterChanged(EventArgs.Empty);
		}

		private void ImportButton_Click(object sender, EventArgs e)
		{
			OnImportTemplates(EventArgs.Empty);
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			OnCancelled(EventArgs.Empty);
		}

		private void ImportFeedbackView_Done(object sender, EventArgs e)
		{
			EnableView(true);
		}

		public void PerformTranslation()
		{
			_cancelButton.Text = Resources.Strings.Cancel;
			_importButton.Text = SetupStrings.ProjectTemplateImportView_ImportButtonText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				if (_importFeedbackView != null)
				{
					var form = _importFeedbackView as Form;

					if (form != null)
					{
						// The feedback form is removed and disposed only while the control still
						// has a parent form.
						if (ParentForm != null)
						{
							ParentForm.RemoveOwnedForm(form);
							form.Dispose();
						}
					}
				}

				if (_presenter != null)
				{
					_presenter.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
