/*
 * Runs the chart wizard dialog for a report chart control and extends it with extra controls. The
 * wizard's inner controls are found by checking each parent's exact child count, index, name and
 * type. The constructor resizes the button strip and adds a custom-chart name editor with an add
 * button. When the series page is first added, it also adds chart-setting check boxes, an X-axis
 * label angle box, a preview chart and a formula editor button. Chart options are deserialized
 * from the chart control, changed through those controls and written back as the wizard graph's
 * Tag. After the modal dialog closes, either the custom-chart list is reloaded, or text resources
 * are copied to the chart control and its series names and formulas are checked against the wizard
 * graph.
 */
using TelveTro.Common;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Chart.Graphics;
using DataDynamics.ActiveReports.Chart.Wizard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Security;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Reports.Variables;
using JetBrains.Annotations;
using Alignment = DataDynamics.ActiveReports.Chart.Alignment;
using Backdrop = DataDynamics.ActiveReports.Chart.Graphics.Backdrop;
using Border = DataDynamics.ActiveReports.Chart.Border;
using CheckBox = System.Windows.Forms.CheckBox;
using Label = System.Windows.Forms.Label;
using Line = DataDynamics.ActiveReports.Chart.Graphics.Line;
using LineStyle = DataDynamics.ActiveReports.Chart.Graphics.LineStyle;
using Panel = System.Windows.Forms.Panel;
using TextBox = System.Windows.Forms.TextBox;

namespace TelveTro.Practice.Reports.Design {
	sealed class WizardChartManager : IDisposable {
		/// <summary>
		/// The chart being edited: its graph is handed to the wizard in ShowDialog, and it receives
		/// the serialized options in its Tag when saved.
		/// </summary>
		readonly ChartControl _chartControl;
		/// <summary>
		/// Options parsed once from the chart control; the check boxes and formula editor change
		/// them, and UpdateSharpGraphOptions re-serializes them into the wizard graph's Tag.
		/// </summary>
		readonly ChartControlOptions _chartControlOptions;
		readonly CustomDesigner _designer;
		readonly DesignerFieldSelectionTree _fieldSelectionTree;
		readonly bool _addCustomChart;
		readonly WizardForm _wizardForm;
		/// <summary>
		/// The wizard's own graph; dirty events from it drive title and series renaming and the
		/// mouse-down handler setup.
		/// </summary>
		readonly SharpGraph _sharpGraph;
		readonly Label _stepDescriptionLabel;
		readonly Button _finishButton;
		readonly DesignerFormulaEditorForm.ButtonsTimer _buttonsTimer;
		readonly IContainer components;
		TableLayoutPanel _customChartTableLayoutPanel;
		Label _customChartNameLabel;
		Infragistics.Win.UltraWinEditors.UltraTextEditor _customChartNameEditor;
		Button _customChartAddButton;
		Panel _chartSettingsPanel;
		TableLayoutPanel _chartSettingsTableLayoutPanel;
		CheckBox _chartSettingsUseDescriptionsCheckBox;
		CheckBox _chartSettingsIsPivotedCheckBox;
		Label _chartSettingsXAxisLabelAngleLabel;
		TextBox _chartSettingsXAxisLabelAngleTextBox;
		SharpGraph _chartSettingsSharpGraph;
		TextBox _seriesSettingsNameTextBox;
		Button _seriesSettingsFormulaEditorButton;
		/// <summary>
		/// Title and series counts seen at the previous dirty event, used to detect that an item
		/// was just appended.
		/// </summary>
		int _chartTitlesPreviousCount;
		int _seriesSettingsPreviousCount;
		/// <summary>
		/// The X-axis label font of the wizard graph, so a valid angle typed in the box is applied
		/// to the chart directly.
		/// </summary>
		FontInfo _chartSettingsXAxisLabelFontInfo;
		ListBox _chartType2DListBox;
		/// <summary>
		/// Value passed to every SetGraphMouseDownEventHandler call, and whether dirty events keep
		/// calling HideChartDesignerForm; holding Shift when the series page appears turns it off.
		/// </summary>
		bool _hideChartDesignerForm = true;
		/// <summary>
		/// Set once the one-time pass over axes, walls and legend has run; ShowDialog requires it
		/// after Init.
		/// </summary>
		bool _hidChartDesignerForm;
		bool _isDisposed;
		bool _isDisposing;
		bool _isTesting;

		/// <summary>
		/// Every lookup here throws InvalidOperationException if the wizard layout differs from the
		/// expected counts, indices, names or types, so the dialog is never shown with a partly
		/// adapted form.
		/// </summary>
		WizardChartManager([NotNull] ChartControl chartControl, [NotNull] CustomDesigner designer, [NotNull] DesignerFieldSelectionTree fieldSelectionTree, bool addCustomChart) {
			_chartControl = chartControl;
			_chartControlOptions = ChartControlOptions.Deserialize(chartControl);
			_designer = designer;
			_fieldSelectionTree = fieldSelectionTree;
			_addCustomChart = addCustomChart;
			_wizardForm = new WizardForm();
			_sharpGraph = _wizardForm.SharpGraph();
			var backgroundPanel = GetPanel(_wizardForm, 3, 0, "panelBackground");
			var stepPanel = (Panel) GetControl(backgroundPanel, 1, 0, "pnlStep", typeof(Panel), "#uZ.#AZ");
			_stepDescriptionLabel = GetLabel(GetPanel(stepPanel, 4, 3, "pnlStepTitle"), 1, 0, "labelStepDesc");
			_stepDescriptionLabel.Dock = DockStyle.None;
			// The wider fixed width is not applied for the fr-CA culture.
			if (Formatter.CurrentUICulture.Name != "fr-CA")
				_stepDescriptionLabel.Width = 664; // 582 + 82 s12633
			var stepFormPanel = GetPanel(stepPanel, 4, 2, "panelStepForm");
			// The step panel gets a new child page per wizard step; the handler adapts the type
			// and series pages as they appear.
			stepFormPanel.ControlAdded += StepFormPanel_ControlAdded;
			var stepPanelsPanel = GetPanel(_wizardForm, 3, 2, "panelSteps");
			var stepPagePanel = GetContainerControl(stepPanelsPanel, 2, 0, "panelStepPage");
			var stepTitleDefineSeriesControl = GetControl(stepPagePanel, 6, 3, "stepTitleDefineSeries", typeof(Control), "WizardStepButton");
			stepTitleDefineSeriesControl.SetWizardStepButtonTitleText(DesignStrings.ChartWizard_ChartData);
			var buttonPanel = GetPanel(_wizardForm, 3, 1, "panelButtons");
			var checkBoxAutoRunWizard = GetCheckBox(buttonPanel, 6, 0, "checkBoxAutoRunWizard");
			// Auto-run is switched off and its check box hidden.
			checkBoxAutoRunWizard.Checked = false;
			checkBoxAutoRunWizard.Visible = false;
			// The container must exist before the timer, which is created inside it and calls
			// UpdateButtons.
			components = new Container();
			_buttonsTimer = new DesignerFormulaEditorForm.ButtonsTimer(components, UpdateButtons);
			_finishButton = GetButton(buttonPanel, 6, 4, "buttonFinish");
			// Runs last because it places the custom-chart controls relative to _finishButton and
			// the other strip buttons.
			AddCustomChartControls(buttonPanel);
		}

		public void Dispose() {
			// Repeated or reentrant calls return at once; the finally block marks the object
			// disposed even if one of the Dispose calls throws.
			if (_isDisposed || _isDisposing)
				return;

			try {
				_isDisposing = true;
				_wizardForm.Dispose();
				components.Dispose();
				_buttonsTimer.Dispose();
				_customChartTableLayoutPanel.Dispose();
				_customChartNameLabel.Dispose();
				_customChartNameEditor.Dispose();

				// The chart settings controls are created together with the formula editor button
				// in AddChartDataControls, so a non-null button shows they exist.
				if (_seriesSettingsFormulaEditorButton != null) {
					_chartSettingsPanel.Dispose();
					_chartSettingsTableLayoutPanel.Dispose();
					_chartSettingsUseDescriptionsCheckBox.Dispose();
					_chartSettingsIsPivotedCheckBox.Dispose();
					_chartSettingsXAxisLabelAngleLabel.Dispose();
					_chartSettingsXAxisLabelAngleTextBox.Dispose();
					_chartSettingsSharpGraph.Dispose();
				}

				GC.SuppressFinalize(this);
			}
			finally {
				_isDisposed = true;
				_isDisposing = false;
			}
		}

		bool ShowDialog() {
			// Subscribed before Init so that dirty events raised during Init reach
			// SharpGraph_SetDirtyFired, which runs HideChartDesignerForm and sets
			// _hidChartDesignerForm.
			_sharpGraph.SetDirtyFired += SharpGraph_SetDirtyFired;
			_wizardForm.Init(_chartControl.SharpGraph(), _designer.DesignerHost, null);
			// If Init raised no dirty event, the mouse-down handlers were never set up, and the
			// dialog is not shown.
			if (!_hidChartDesignerForm)
				throw new InvalidOperationException("ChartDesignerForm.Enabled");

			if (!ReferenceEquals(_sharpGraph.ParentHost, _chartControl))
				throw new InvalidOperationException("SharpGraph.ParentHost");

			// The wizard graph starts from the chart's serialized options.
			_sharpGraph.Tag = _chartControl.Tag;

			try {
				// The wizard reads this snapshot of open forms while the dialog is up; the finally
				// block clears it even if ShowDialog throws.
				ChartWizard.OpenForms = Application.OpenForms.Cast<Form>().ToList().AsReadOnly();
				_wizardForm.StartPosition = FormStartPosition.CenterParent;
				if (_wizardForm.ShowDialog(_designer.FindForm()) != DialogResult.OK)
					return false;
			}
			finally {
				ChartWizard.OpenForms = null;
			}

			// A custom chart was already saved by FinishButton_Click while the dialog was open, so
			// only the field tree needs reloading when editing rather than adding.
			if (IsCustomChart) {
				if (!_addCustomChart)
					_fieldSelectionTree.ReloadCustomCharts(true);
			} else {
				PrepareToSaveChart();
				// Series are matched by index, so both graphs must hold the same count; each pair
				// then gets its text resource copied and is checked for equal name and formula.
				if (_chartControl.Series.Count != _sharpGraph.Series.Count)
					throw new InvalidOperationException("ChartControl.Series.Count");

				for (var s = 0; s < _chartControl.Series.Count; ++s) {
					var chartControlSeries = _chartControl.Series[s];
					var sharpGraphSeries = _sharpGraph.Series[s];
					chartControlSeries.SetTextResource(sharpGraphSeries.GetTextResource());
					if (chartControlSeries.Name != sharpGraphSeries.Name)
						throw new InvalidOperationException("ChartControl.Series.Name");

					if (chartControlSeries.GetFormula() != sharpGraphSeries.GetFormula())
						throw new InvalidOperationException("ChartControl.Series.Formula");
				}
			}

			return true;
		}

		bool EditCustomChart(bool addCustomChart) {
			PrepareToSaveChart();
			// Serialized after PrepareToSaveChart so the data carries the updated Tag and adjusted
			// colour palette.
			var serializedData = _sharpGraph.Serialize(); // See CustomDesignerFramework.ReportControlLibraryCtorArgs.CustomChartData s15025
			var success = addCustomChart
				? _fieldSelectionTree.AddCustomChart(_customChartNameEditor.Text, serializedData)
				: _fieldSelectionTree.UpdateCustomChart(_customChartNameEditor.Text, serializedData);

			// On failure (for example, a name the field tree rejects) focus returns to the name
			// editor so the user can change it; FinishButton_Click uses the result to keep the
			// dialog open.
			if (!success)
				_customChartNameEditor.Focus();
			return success;
		}


		void PrepareToSaveChart() {
			// Updates the series, first legend and title text resources for the current UI culture
			// and returns serialized options; the same value becomes the Tag of both the chart
			// control and the wizard graph.
			var serializedData = CustomChartControl.UpdateTextResources(_chartControlOptions, _sharpGraph.Series, _sharpGraph.Legends[0], _sharpGraph.Titles, Formatter.CurrentUICulture);
			_chartControl.Tag = _sharpGraph.Tag = serializedData;
			DesignerControlChart.AdjustSeriesColorPalette(_chartControl.Series);
			DesignerControlChart.AdjustSeriesColorPalette(_sharpGraph.Series);
		}

		[NotNull]
		Button CreateButton() {
			// New buttons come from CreateInstance on the finish button; a result that is not a
			// Button throws.
			var button = _finishButton.CreateInstance() as Button;
			if (button == null)
				throw new InvalidOperationException();

			return button;
		}

		void AddCustomChartControls(Panel buttonPanel) {
			var oldClientSize = _wizardForm.ClientSize;
			// The form grows 26 pixels taller for the name row, and the grown size becomes the
			// minimum so the form cannot shrink below it.
			_wizardForm.ClientSize = new Size(oldClientSize.Width, oldClientSize.Height + 26);
			_wizardForm.MinimumSize = _wizardForm.Size;
			const int Y = 37;
			// Sets the height to Y + 3 = 40 whatever it was before; for example, 30 + (37 - 30 +
			// 3) = 40.
			buttonPanel.Height += Y - buttonPanel.Height + 3;
			var buttonPrev = GetButton(buttonPanel, 6, 3, "buttonPrevStep");
			var buttonNext = GetButton(buttonPanel, 6, 2, "buttonNext");
			var buttonCancel = GetButton(buttonPanel, 6, 5, "buttonCancel");
			// Buttons are laid out right to left: Cancel ends 6 pixels from the panel edge, Finish
			// 8 pixels left of Cancel, Next 24 left of Finish and Previous 8 left of Next.
			SetMainButtonLocation(buttonCancel, buttonPanel.Width - 6);
			SetMainButtonLocation(_finishButton, buttonCancel.Left - 8);
			SetMainButtonLocation(buttonNext, _finishButton.Left - 24);
			SetMainButtonLocation(buttonPrev, buttonNext.Left - 8);
			_customChartTableLayoutPanel = new TableLayoutPanel();
			_customChartNameLabel = new Label();
			_customChartNameEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_customChartAddButton = CreateButton();
			_customChartTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_customChartTableLayoutPanel.AutoSize = true;
			_customChartTableLayoutPanel.ColumnCount = 2;
			_customChartTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_customChartTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_customChartTableLayoutPanel.Controls.Add(_customChartNameLabel, 0, 0);
			_customChartTableLayoutPanel.Controls.Add(_customChartNameEditor, 0, 1);
			_customChartTableLayoutPanel.Controls.Add(_customChartAddButton, 1, 1);
			_customChartTableLayoutPanel.Location = new Point(6, 0);
			_customChartTableLayoutPanel.Margin = new Padding(0);
			_customChartTableLayoutPanel.Name = "_customChartTableLayoutPanel";
			_customChartTableLayoutPanel.RowCount = 2;
			// The two rows, 13 for the label and 24 for the editor, add up to Y, matching the
			// table's height.
			_customChartTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 13F));
			_customChartTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			// The name area ends 24 pixels left of the Previous button because it starts at x = 6
			// and is Left - 30 wide.
			_customChartTableLayoutPanel.Size = new Size(buttonPrev.Left - 6 - 24, Y);
			_customChartTableLayoutPanel.TabIndex = 0;
			_customChartNameLabel.AutoSize = true;
			_customChartNameLabel.Dock = DockStyle.Fill;
			_customChartNameLabel.Margin = new Padding(0);
			_customChartNameLabel.Name = "_customChartNameLabel";
			_customChartNameLabel.TabIndex = 0;
			_customChartNameLabel.Text = DesignStrings.ChartWizard_Description;
			_customChartNameEditor.Dock = DockStyle.Fill;
			_customChartNameEditor.Margin = new Padding(0, 3, 0, 0);
			_customChartNameEditor.MaxLength = 50;
			_customChartNameEditor.Name = "_customChartNameEditor";
			_customChartNameEditor.TabIndex = 1;
			_customChartNameEditor.TextChanged += CustomChartNameEditor_TextChanged;
			_customChartAddButton.AutoSize = true;
			// Stays disabled until the buttons timer calls UpdateButtons with a non-empty name.
			_customChartAddButton.Enabled = false;
			_customChartAddButton.Margin = new Padding(8, 0, 0, 0);
			_customChartAddButton.MinimumSize = buttonCancel.Size;
			_customChartAddButton.Name = "_customChartAddButton";
			_customChartAddButton.TabIndex = 2;
			_customChartAddButton.Text = DesignStrings.ChartWizard_AddCustomChart;
			_customChartAddButton.Click += CustomChartAddButton_Click;
			buttonPanel.Controls.Add(_customChartTableLayoutPanel);

			// For a custom chart the Finish button saves it instead: the add button is hidden, the
			// name is prefilled from the control and Finish waits for a non-empty name.
			if (IsCustomChart) {
				_customChartTableLayoutPanel.SetColumnWidthPerControlWidth(_customChartAddButton);
				_customChartAddButton.Visible = false;
				_customChartNameEditor.Text = _chartControl.Name;
				_finishButton.Enabled = false;
				_finishButton.Click += FinishButton_Click;
			}
		}

		// Adding custom controls to the Page <WizardChartSeriesPage>, ReportView::DesignerFieldSelectionTree::ReportControlSerializedType::Chart d15315
		void AddChartDataControls(TabPage chartDataTabPage, ContainerControl seriesSettingsPanel) {
			// Equals the settings table (two 28-pixel rows, 56) plus the preview graph (112)
			// docked below it.
			const double PanelHeight = 168; // 128 + 56 - 16 s25729
			var seriesSettingsTextBox = GetTextBox(seriesSettingsPanel, 4, 1, "textBoxSeriesName");
			_chartSettingsPanel = new Panel();
			_chartSettingsTableLayoutPanel = new TableLayoutPanel();
			_chartSettingsUseDescriptionsCheckBox = new CheckBox();
			_chartSettingsIsPivotedCheckBox = new CheckBox();
			_chartSettingsXAxisLabelAngleLabel = new Label();
			// The angle box is created through CreateInstance on the wizard's series name text
			// box.
			_chartSettingsXAxisLabelAngleTextBox = (TextBox) seriesSettingsTextBox.CreateInstance();
			// A separate default chart serves only as a preview of the Use descriptions and
			// Pivoted settings.
			_chartSettingsSharpGraph = CustomChartControl.CreateDefaultChart(_designer.FormulaEngine).SharpGraph();
			_chartSettingsPanel.Dock = DockStyle.Top;
			_chartSettingsPanel.Name = "_chartSettingsPanel";
			_chartSettingsPanel.Height = (int) PanelHeight;
			_chartSettingsPanel.TabIndex = 0;
			_chartSettingsPanel.Controls.Add(_chartSettingsTableLayoutPanel);
			_chartSettingsPanel.Controls.Add(_chartSettingsSharpGraph);
			_chartSettingsTableLayoutPanel.AutoSize = true;
			_chartSettingsTableLayoutPanel.ColumnCount = 3;
			_chartSettingsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_chartSettingsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
			_chartSettingsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
			_chartSettingsTableLayoutPanel.Controls.Add(_chartSettingsUseDescriptionsCheckBox, 0, 0);
			_chartSettingsTableLayoutPanel.Controls.Add(_chartSettingsIsPivotedCheckBox, 0, 1);
			_chartSettingsTableLayoutPanel.Controls.Add(_chartSettingsXAxisLabelAngleLabel, 1, 0);
			_chartSettingsTableLayoutPanel.Controls.Add(_chartSettingsXAxisLabelAngleTextBox, 2, 0);
			_chartSettingsTableLayoutPanel.Dock = DockStyle.Fill;
			_chartSettingsTableLayoutPanel.Height = 56;
			_chartSettingsTableLayoutPanel.Margin = new Padding(0);
			_chartSettingsTableLayoutPanel.Name = "_chartSettingsTableLayoutPanel";
			_chartSettingsTableLayoutPanel.RowCount = 2;
			_chartSettingsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			_chartSettingsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			_chartSettingsUseDescriptionsCheckBox.AutoSize = true;
			_chartSettingsUseDescriptionsCheckBox.Checked = _chartControlOptions.UseDescriptions;
			_chartSettingsUseDescriptionsCheckBox.Dock = DockStyle.Fill;
			_chartSettingsUseDescriptionsCheckBox.FlatStyle = FlatStyle.Popup;
			_chartSettingsUseDescriptionsCheckBox.Margin = new Padding(0);
			_chartSettingsUseDescriptionsCheckBox.Name = "_chartSettingsUseDescriptionsCheckBox";
			_chartSettingsUseDescriptionsCheckBox.TabIndex = 0;
			_chartSettingsUseDescriptionsCheckBox.Text = DesignStrings.ChartWizard_UseGroupDescriptions;
			_chartSettingsUseDescriptionsCheckBox.CheckedChanged += ChartSettings_CheckedChanged;
			_chartSettingsIsPivotedCheckBox.AutoSize = true;
			_chartSettingsIsPivotedCheckBox.Checked = _chartControlOptions.IsPivoted;
			_chartSettingsIsPivotedCheckBox.Dock = DockStyle.Fill;
			_chartSettingsIsPivotedCheckBox.FlatStyle = FlatStyle.Popup;
			_chartSettingsIsPivotedCheckBox.Margin = new Padding(0);
			_chartSettingsIsPivotedCheckBox.Name = "_chartSettingsIsPivotedCheckBox";
			_chartSettingsIsPivotedCheckBox.TabIndex = 1;
			_chartSettingsIsPivotedCheckBox.Text = DesignStrings.ChartWizard_ChartIsPivoted;
			_chartSettingsIsPivotedCheckBox.CheckedChanged += ChartSettings_CheckedChanged;
			_chartSettingsXAxisLabelAngleLabel.AutoSize = true;
			_chartSettingsXAxisLabelAngleLabel.Dock = DockStyle.Fill;
			_chartSettingsXAxisLabelAngleLabel.Margin = new Padding(0);
			_chartSettingsXAxisLabelAngleLabel.Name = "_chartSettingsXAxisLabelAngleLabel";
			_chartSettingsXAxisLabelAngleLabel.TabIndex = 2;
			_chartSettingsXAxisLabelAngleLabel.Text = DesignStrings.ChartWizard_XAxisLabelAngle;
			_chartSettingsXAxisLabelAngleLabel.TextAlign = ContentAlignment.MiddleRight;
			_chartSettingsXAxisLabelAngleTextBox.Dock = DockStyle.Fill;
			// Four characters fit the widest accepted value, "-180".
			_chartSettingsXAxisLabelAngleTextBox.MaxLength = 4;
			_chartSettingsXAxisLabelAngleTextBox.Name = "_chartSettingsXAxisLabelAngleTextBox";
			_chartSettingsXAxisLabelAngleTextBox.TabIndex = 3;
			_chartSettingsXAxisLabelAngleTextBox.Leave += ChartSettingsXAxisLabelAngleTextBox_Leave;
			_chartSettingsSharpGraph.Border.Line.Color = Color.Black;
			_chartSettingsSharpGraph.Border.Line.Style = LineStyle.Solid;
			_chartSettingsSharpGraph.Border.Line.Weight = 1;
			_chartSettingsSharpGraph.Dock = DockStyle.Bottom;
			_chartSettingsSharpGraph.Height = 112; // 72 + 40
			_chartSettingsSharpGraph.Legends[0].Border.Line.Weight = 0;
			_chartSettingsSharpGraph.Name = "_chartSettingsSharpGraph";
			_chartSettingsSharpGraph.TabIndex = 4;
			_chartSettingsSharpGraph.TabStop = false;
			// Each default preview series gets two points: with s starting at 1, the first series
			// gets 2 and 4, the second 3 and 6.
			var s = 1;
			var headerId = ReportUtility.GetLayoutStringResource("Header_ID");
			var seriesName1 = StringFormatter.Format("{0}_1", headerId);
			var seriesName2 = StringFormatter.Format("{0}_2", headerId);

			foreach (Series series in _chartSettingsSharpGraph.Series) {
				AddDataPoint(series, seriesName1, ++s);
				AddDataPoint(series, seriesName2, 2 * s);
			}

			// Adds two pivot preview series with three points each; ChartSettings_CheckedChanged
			// shows or hides series by point count.
			AddPivotSeries(seriesName1, 1);
			AddPivotSeries(seriesName2, 2);
			// Called directly to set the preview visibility and write the initial options to the
			// wizard graph's Tag.
			ChartSettings_CheckedChanged(null, new EventArgs());
			chartDataTabPage.Controls.Add(_chartSettingsPanel);
			chartDataTabPage.Text = DesignStrings.ChartWizard_ChartSettings;
			seriesSettingsPanel.Text = DesignStrings.ChartWizard_SeriesSettings;
			seriesSettingsPanel.Dock = DockStyle.Fill;
			var seriesSettingsNameLabel = GetLabel(seriesSettingsPanel, 4, 2, "labelSeriesName");
			_seriesSettingsNameTextBox = seriesSettingsTextBox;
			var seriesSettingsChartTypeLabel = GetLabel(seriesSettingsPanel, 4, 3, "lblSeriesChartType");
			var seriesSettingsChartTypeComboBox = GetComboBox(seriesSettingsPanel, 4, 0, "cboSeriesChartType");
			// Baseline so the first dirty event only renames series appended after this point.
			_seriesSettingsPreviousCount = _sharpGraph.Series.Count;
			_seriesSettingsFormulaEditorButton = CreateButton();
			_seriesSettingsFormulaEditorButton.AutoSize = true;
			_seriesSettingsFormulaEditorButton.Name = "_seriesSettingsFormulaEditorButton";
			_seriesSettingsFormulaEditorButton.TabIndex = 4;
			_seriesSettingsFormulaEditorButton.Text = DesignStrings.ChartWizard_ChartSeriesFormulaEditor;
			_seriesSettingsFormulaEditorButton.Click += SeriesSettingsFormulaEditorButton_Click;
			seriesSettingsPanel.Controls.Add(_seriesSettingsFormulaEditorButton);

			// The handler runs on every paint but repositions controls only while the formula
			// button is still at Top 0, that is until the first placement; the button is centred,
			// for example (300 - 100) / 2 = 100, and sits 4 pixels above the panel bottom.
			chartDataTabPage.Paint += (sender, e) => {
				// These controls are initialized with the necessary anchor imediately before this event executes more than once. s17956
				if (_seriesSettingsFormulaEditorButton.Top != 0)
					return;

				seriesSettingsNameLabel.Top = 29;
				_seriesSettingsNameTextBox.Top = 28;
				seriesSettingsChartTypeLabel.Top = 56;
				seriesSettingsChartTypeComboBox.Top = 54;
				var x = (seriesSettingsPanel.Width - _seriesSettingsFormulaEditorButton.Width) / 2;
				var y = seriesSettingsPanel.Bottom - _seriesSettingsFormulaEditorButton.Height - 4;
				_seriesSettingsFormulaEditorButton.Location = new Point(x, y);
				_seriesSettingsFormulaEditorButton.Anchor = AnchorStyles.Bottom;
				_seriesSettingsNameTextBox.Anchor = AnchorStyles.Top;
				seriesSettingsChartTypeComboBox.Anchor = AnchorStyles.Top;
			};

			// Set the text box margin to center the text relative to the label.
			var margin = (_chartSettingsXAxisLabelAngleLabel.Height - _chartSettingsXAxisLabelAngleTextBox.Height + 1) / 2;
			_chartSettingsXAxisLabelAngleTextBox.Margin = new Padding(4, margin, 0, 0);
			_chartSettingsXAxisLabelFontInfo = _sharpGraph.ChartAreas[0].Axes["AxisX"].LabelFont;
			ChartSettingsXAxisLabelAngleDefaultToCurrentAngle();
		}

		void AddPivotSeries(string groupId, int factor) {
			// Clones the first preview series and names its three points after the first three
			// series in the list, so that list must hold at least three series; pivot series added
			// by an earlier call count.
			var series = (Series) _chartSettingsSharpGraph.Series[0].Clone();
			var oldList = _chartSettingsSharpGraph.Series;
			series.Name = groupId;
			// The first pivot series gets one backdrop colour and the second another; factor 1
			// yields values 2, 3, 4 and factor 2 yields 4, 6, 8.
			series.Backdrop = new Backdrop(factor == 1 ? Color.FromArgb(255, 255, 86, 37) : Color.FromArgb(255, 39, 172, 19));
			series.Points.Clear();
			AddDataPoint(series, oldList[0].Name, 2 * factor);
			AddDataPoint(series, oldList[1].Name, 3 * factor);
			AddDataPoint(series, oldList[2].Name, 4 * factor);
			oldList.Add(series);
		}

		static void AddDataPoint(Series series, string xValue, int yValue) {
			var dataPoint = new DataPoint {XValue = xValue};
			dataPoint.YValues[0] = yValue;
			series.Points.Add(dataPoint);
		}

		void ChartSettingsXAxisLabelAngleDefaultToCurrentAngle() {
			// Detached while the text is rewritten so that setting it does not run validation
			// again; when the box has focus, the caret moves to the end.
			_chartSettingsXAxisLabelAngleTextBox.TextChanged -= ChartSettingsXAxisLabelAngleTextBox_TextChanged;
			_chartSettingsXAxisLabelAngleTextBox.Text = InvariantCulture.ToString(_chartSettingsXAxisLabelFontInfo.Angle, null);
			if (_chartSettingsXAxisLabelAngleTextBox.Focused)
				_chartSettingsXAxisLabelAngleTextBox.SelectionStart = _chartSettingsXAxisLabelAngleTextBox.Text.Length;

			_chartSettingsXAxisLabelAngleTextBox.TextChanged += ChartSettingsXAxisLabelAngleTextBox_TextChanged;
		}

		void HideChartDesignerForm() {
			// Disable the double-click functionality of series, axis, title, and legend since the designer
			// will no longer be shown after double-click. s17641
			foreach (MouseEnabledItem series in _sharpGraph.Series) {
				series.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
			}

			foreach (MouseEnabledItem title in _sharpGraph.Titles) {
				title.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
			}

			if (!_hidChartDesignerForm) {
				// Records the titles that already exist so later dirty events treat only appended
				// titles as new.
				_chartTitlesPreviousCount = _sharpGraph.Titles.Count; // "Title" is created by default, not the wizard.
				var chartArea = _sharpGraph.ChartAreas[0];

				foreach (Axis axis in chartArea.Axes) {
					axis.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				}

				chartArea.WallXZ.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				chartArea.WallXY.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				chartArea.WallYZ.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				var legend = _sharpGraph.Legends[0];
				legend.Header.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				legend.Footer.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				legend.Backdrop.SetGraphMouseDownEventHandler(_hideChartDesignerForm);
				_hidChartDesignerForm = true;
			}
		}

		void UpdateSharpGraphOptions() {
			_sharpGraph.Tag = _chartControlOptions.Serialize();
		}

		void UpdateButtons() {
			// A custom chart saves through Finish, any other chart through the add button; either
			// is enabled only while the name is non-empty.
			var button = IsCustomChart ? _finishButton : _customChartAddButton;
			button.Enabled = _customChartNameEditor.Text.Length > 0;
		}

		bool IsCustomChart {
			// A chart control with no section is treated as a custom chart.
			get { return _chartControl.Section() == null; }
		}

		void CustomChartNameEditor_TextChanged(object sender, EventArgs e) {
			// Restarting the timer delays UpdateButtons.
			_buttonsTimer.Restart();
		}

		void CustomChartAddButton_Click(object sender, EventArgs e) {
			// The save result is not used here; on failure EditCustomChart has already moved focus
			// back to the name editor.
			if (_buttonsTimer.IsButtonEnabled(_customChartAddButton))
				EditCustomChart(true);
		}

		void FinishButton_Click(object sender, EventArgs e) {
			if (_buttonsTimer.IsButtonEnabled(_finishButton) && EditCustomChart(_addCustomChart))
				return;

			// Reached when the button is not enabled or saving failed; resetting the result keeps
			// the modal form open.
			_wizardForm.DialogResult = DialogResult.None;
		}

		void SharpGraph_SetDirtyFired(object sender, EventArgs e) {
			if (_hideChartDesignerForm)
				HideChartDesignerForm();

			if (_wizardForm.Visible) {
				const string DefaultTitleName = "Title"; // Defined in not exported DataDynamics.ActiveReports.Chart.TitleCollection.DefaultItemName.
				var titlesCount = _sharpGraph.Titles.Count;

				// A title counts as new only when the count grew, and it is taken to be the last
				// one.
				if (titlesCount > _chartTitlesPreviousCount) {
					var newTitle = _sharpGraph.Titles[titlesCount - 1];
					if (StringOrdinal.StartsWith(newTitle.Name, DefaultTitleName)) {
						try {
							// The handler is detached while the title is edited so that these
							// changes do not re-enter it; the finally block always reattaches it.
							_sharpGraph.SetDirtyFired -= SharpGraph_SetDirtyFired;
							// The renaming only happens when the localized default differs from
							// "Title".
							if (DefaultTitleName != ReportStrings.ChartControl_DefaultTitleName) {
								object FindMatch(string name) {
									return _sharpGraph.Titles[name];
								}

								// See ChartWizard.ApplyTitles
								var newName = GetNewName(ReportStrings.ChartControl_DefaultTitleName, titlesCount, FindMatch);
								newTitle.Name = newName;
								newTitle.Text = newName;
							}

							newTitle.Border = new Border(new Line(Color.Transparent, 0, LineStyle.None), 0, Color.Black);
							newTitle.Font.Font = new Font("Tahoma", 8F);
							newTitle.Alignment = Alignment.Top;
						}
						finally {
							_sharpGraph.SetDirtyFired += SharpGraph_SetDirtyFired;
						}
					}
				}

				// The baseline is updated even when no title was added, so removed titles do not
				// hide a later addition.
				_chartTitlesPreviousCount = titlesCount;
			}

			// Series tracking starts only after the series page has been built.
			if (_seriesSettingsFormulaEditorButton != null) {
				const string DefaultSeriesName = "Series";
				var seriesCount = _sharpGraph.Series.Count;

				if (seriesCount > _seriesSettingsPreviousCount) {
					var newSeries = _sharpGraph.Series[seriesCount - 1];
					if (StringOrdinal.StartsWith(newSeries.Name, DefaultSeriesName)) {
						try {
							_sharpGraph.SetDirtyFired -= SharpGraph_SetDirtyFired;
							object FindMatch(string name) {
								return _sharpGraph.Series[name];
							}

							// See ChartWizard.ApplySeries
							var newName = GetNewName(ReportStrings.ChartControl_DefaultSeriesName_Amount, seriesCount, FindMatch);
							newSeries.Name = newName;
							newSeries.BorderLine = null;
						}
						finally {
							_sharpGraph.SetDirtyFired += SharpGraph_SetDirtyFired;
						}
					}
				}

				_seriesSettingsPreviousCount = seriesCount;
				// The formula editor needs at least one series, and its click handler throws
				// otherwise.
				_seriesSettingsFormulaEditorButton.Enabled = seriesCount > 0;
			}
		}

		void StepFormPanel_ControlAdded(object sender, ControlEventArgs e) {
			// The cast assumes every page added to the step panel is a UserControl.
			var newControl = (UserControl) e.Control;
			if (newControl.Name != "WizardChartSeriesPage") {
				if (newControl.Name == "WizardChartTypePage") {
					// The type page is adapted once; later visits reuse the list box already
					// found.
					if (_chartType2DListBox == null) {
						// The line "this.comboBoxGroup.SelectedIndexChanged += new System.EventHandler(this.UpdateListBoxItems);" is removed. s18385
						var categoryCombobox = GetComboBox(newControl, 5, 1, "comboBoxGroup");
						categoryCombobox.SelectedIndexChanged += ChartGroupComboBox_SelectedIndexChanged;
						var tabControl3D = GetTabControl(newControl, 5, 2, "tabControl3D");
						_chartType2DListBox = GetListBox(GetTabPage(tabControl3D, 2, 0, "tabPage2D"), 1, 0, "listBoxChartType");
					}
				}

				// In a test run, once a page other than the series page is shown, the wizard is
				// told to move on, and the form closes on the next idle.
				if (_isTesting) {
					_wizardForm.WizardChartSeriesPageTest();
					Application.Idle += CloseDialogForTest;
				}

				return;
			}

			// The series page is adapted only the first time it is added; the step text is set on
			// every visit.
			if (_seriesSettingsFormulaEditorButton == null) {
				// Holding Shift turns off the flag and reapplies it to the current series and
				// titles; later dirty events no longer call HideChartDesignerForm.
				if (ReportUtility.PressingTheShiftKey) {
					_hideChartDesignerForm = false;
					HideChartDesignerForm();
				}

				var tabControl1 = GetTabControl(newControl, 1, 0, "tabControl1");
				var tabPageSeriesSettings = GetTabPage(tabControl1, 2, 0, "tabPageCommon");
				var panelFill = GetPanel(tabPageSeriesSettings, 4, 0, "pnlFill");
				var panelSeries = GetPanel(panelFill, 3, 2, "pnlSeries");
				var panelSeriesDetail = GetContainerControl(panelSeries, 3, 2, "pnlSeriesDetail");
				var tabPagePointData = GetTabPage(tabControl1, 2, 1, "tabPagePointData");
				// The point-data tab and the data source, binding and split controls are removed
				// or hidden, leaving the series settings for the added controls.
				tabControl1.TabPages.Remove(tabPagePointData);
				GetContainerControl(tabPageSeriesSettings, 4, 3, "pnlDataSource").Visible = false;
				GetContainerControl(panelSeries, 3, 0, "panelDataBinding").Visible = false;
				GetLabel(panelSeries, 3, 1, "lblSplit1").Visible = false;

				AddChartDataControls(tabPageSeriesSettings, panelSeriesDetail);
			}

			_stepDescriptionLabel.Text = DesignStrings.ChartWizard_ChartDataInstructions;
		}

		void ChartGroupComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			var comboBox = (ComboBox) sender;
			// Runs once: the handler detaches itself on the first selection change.
			comboBox.SelectedIndexChanged -= ChartGroupComboBox_SelectedIndexChanged;
			_chartType2DListBox.HorizontalScrollbar = true;
			_chartType2DListBox.HorizontalScrollbar = false;
		}

		void ChartSettings_CheckedChanged(object sender, EventArgs e) {
			var isPivoted = _chartSettingsIsPivotedCheckBox.Checked;
			_chartControlOptions.IsPivoted = isPivoted;
			_chartControlOptions.UseDescriptions = _chartSettingsUseDescriptionsCheckBox.Checked;
			UpdateSharpGraphOptions();

			foreach (Series series in _chartSettingsSharpGraph.Series) {
				// Non-pivot preview series have two points and pivot ones three, so this shows
				// exactly one group.
				series.Visible = series.Points.Count == (isPivoted ? 3 : 2);
			}
		}

		void ChartSettingsXAxisLabelAngleTextBox_Leave(object sender, EventArgs e) {
			ChartSettingsXAxisLabelAngleDefaultToCurrentAngle();
		}

		void ChartSettingsXAxisLabelAngleTextBox_TextChanged(object sender, EventArgs e) {
			var textValue = _chartSettingsXAxisLabelAngleTextBox.Text;
			// An empty box or a lone "-" is read as 0, so typing can start with a minus; for
			// example, "-" sets the angle to 0 and Leave later rewrites the box to "0".
			textValue += textValue.Length == 0 || textValue == "-" ? "0" : string.Empty;
			// A minus is accepted only as the first character: "-45" passes, "4-5" fails because
			// its last minus is at index 1.
			if (StringTools.IsNumeric(textValue, "-") && StringOrdinal.LastIndexOf(textValue, "-") <= 0) {
				var angle = InvariantCulture.ToInt32(textValue);
				// Values outside -180 to 180, such as "200", fall through to restoring the current
				// angle and an error message.
				if (-180 <= angle && angle <= 180) {
					_chartSettingsXAxisLabelFontInfo.Angle = angle;
					return;
				}
			}

			ChartSettingsXAxisLabelAngleDefaultToCurrentAngle();
			ReportUtility.ShowErrorMessageBox(_wizardForm, DesignStrings.Error_ChartWizardInvalidAngle);
		}

		void SeriesSettingsFormulaEditorButton_Click(object sender, EventArgs e) {
			if (_sharpGraph.Series.Count == 0)
				throw new InvalidOperationException();

			// Passes the level above the options' current group level.
			var reportControlInfo = new DesignerFormulaEditorForm.ReportControlInfo {
				// Current chart control grouping is already using the OrderByGroupLevel <GroupLevel>. s14560
				ChartControlGroupLevel = _chartControlOptions.GroupLevel + 1
			};

			// The series definition should include the aggregate function and not *after* it. s16156
			FormulaEditorData setDataPoint = null;

			// Each series becomes a text box holding its name and raw formula in Tag; the series
			// whose name matches the series name box is the one opened for editing, or none if no
			// name matches.
			foreach (Series series in _sharpGraph.Series) {
				var formula = series.GetFormula();
				reportControlInfo.TextBoxList.Add(new DataDynamics.ActiveReports.TextBox {
					Name = series.Name,
					Tag = formula
				});

				if (series.Name == _seriesSettingsNameTextBox.Text)
					setDataPoint = new FormulaEditorData(series.Name, formula);
			}

			// <FormulaEngine.GetAutomaticFormula> for details about group level. See InspectGroupLevel's remarks. s15286
			if (!DesignerFormulaEditorForm.Show(FormulaEditType.ChartSeries, setDataPoint, _designer, reportControlInfo))
				return;

			// Replaced with an empty list before the SetFormula calls; its maximum is read
			// afterwards.
			_chartControlOptions.AggregateFunctionGroupLevelList = new List<int>();

			foreach (DataDynamics.ActiveReports.TextBox textBox in reportControlInfo.TextBoxList) {
				// Never store formula with resource tags, see original Tag on previous loop s20961
				var formula = (string) textBox.Tag;
				// Series are looked up by name, so each edited text box must still carry the name
				// of an existing series.
				var series = _sharpGraph.Series[textBox.Name];

				// Set the Series.ValueMembersFormula and ToolTipFormat s14128
				series.SetFormula(formula, _chartControlOptions, _designer.FormulaEngine);
			}

			var groupLevelList = _chartControlOptions.AggregateFunctionGroupLevelList;
			var maxGroupLevel = groupLevelList.Count == 0 ? 0 : groupLevelList.Max();

			if (IsCustomChart)
				_chartControlOptions.GroupLevel = maxGroupLevel == 0 ? 0 : maxGroupLevel - 1;
			else
				_chartControlOptions.InspectGroupLevel(_designer.CustomLayout, maxGroupLevel);

			// Writes the new options into the wizard graph's Tag.
			UpdateSharpGraphOptions();
		}

		void CloseDialogForTest(object sender, EventArgs e) {
			if (!_isTesting)
				throw new InvalidOperationException();

			// Detached first so the form is closed only once per scheduling.
			Application.Idle -= CloseDialogForTest;
			_wizardForm.Close();
		}

		[NotNull]
		static Control GetControl([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName, Type controlType, string derivedType) {
			var controls = parentControl.Controls;
			// The child count must match exactly, so any change in the wizard's layout is caught
			// here.
			if (controls.Count != parentControlsCount)
				throw new InvalidOperationException(controlName + " : invalid count");

			// A negative index becomes the count and then fails the check below, so it never
			// selects a control.
			controlIndex = controlIndex >= 0 ? controlIndex : parentControlsCount;
			if (controlIndex >= parentControlsCount)
				throw new InvalidOperationException(controlName + " : invalid index");

			var controlAtIndex = controls[controlIndex];
			if (controlAtIndex.Name != controlName)
				throw new InvalidOperationException(controlName + " : incorrect name");

			var type = controlAtIndex.GetType();
			// With no derived type name the type must match exactly; otherwise a subclass of the
			// expected type, or a type whose full name ends with the given text, is accepted.
			if (type != controlType && derivedType == null || derivedType != null && !type.IsSubclassOf(controlType) && !StringOrdinal.EndsWith(type.FullName, derivedType))
				throw new InvalidOperationException(controlName + " : incorrect type");

			return controlAtIndex;
		}

		[NotNull]
		static Button GetButton([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (Button) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(Button), "FlatButton");
		}

		[NotNull]
		static CheckBox GetCheckBox([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (CheckBox) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(CheckBox), null);
		}

		[NotNull]
		static ComboBox GetComboBox([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (ComboBox) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(ComboBox), "#uZ.#EZ");
		}

		[NotNull]
		static ContainerControl GetContainerControl([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (ContainerControl) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(ContainerControl), "#uZ.#PZ");
		}

		[NotNull]
		static Label GetLabel([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (Label) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(Label), null);
		}

		[NotNull]
		static ListBox GetListBox([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (ListBox) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(ListBox), "#uZ.#LZ");
		}

		[NotNull]
		static Panel GetPanel([NotNull] Control parentControl, int parentControlsCount, int controlIndex, string controlName) {
			return (Panel) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(Panel), null);
		}

		[NotNull]
		static TabControl GetTabControl([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (TabControl) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(TabControl), "#uZ.#JZ");
		}

		[NotNull]
		static TabPage GetTabPage([NotNull] Control parentControl, int parentControlsCount, int controlIndex, string controlName) {
			return (TabPage) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(TabPage), null);
		}

		[NotNull]
		static TextBox GetTextBox([NotNull] Control parentControl, int parentControlsCount, int controlIndex,
			string controlName) {
			return (TextBox) GetControl(parentControl, parentControlsCount, controlIndex, controlName, typeof(TextBox), "#uZ.#FZ");
		}

		static void SetMainButtonLocation(Button button, int right) {
			// Places the button's right edge at the given x; for example, a 75-pixel button with
			// right 694 goes to left 619, always at top 13.
			button.Location = new Point(right - button.Width, 13); // 23 + 2 - 12 s15630 s18512
		}

		static string GetNewName(string defaultName, int nameEnum, Func<string, object> findMatch) {
			// Appends increasing numbers to the default name until findMatch returns null, then
			// returns that name.
			while (true) {
				var newName = defaultName + InvariantCulture.ToString(nameEnum);
				if (findMatch(newName) == null)
					return newName;

				++nameEnum;
			}
		}

		internal static bool ShowWizardForm([NotNull] ChartControl chartControl, [NotNull] CustomDesigner designer, [NotNull] DesignerFieldSelectionTree fieldSelectionTree,
			bool addCustomChart) {
			// The using block disposes the manager and its wizard form once the dialog returns.
			using (var wizard = new WizardChartManager(chartControl, designer, fieldSelectionTree, addCustomChart)) {
				ChartWizard.CreateGraphStylesFolder();
				return wizard.ShowDialog();
			}
		}

		internal static bool TestWizardForm([NotNull] ChartControl chartControl, [NotNull] CustomDesigner designer) {
			using (var wizard = new WizardChartManager(chartControl, designer, new DesignerFieldSelectionTree(), true)) {
				// Off the developer debug machine the check passes without showing anything.
				if (!PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
					return true;

				wizard._isTesting = true;
				wizard._wizardForm.WindowState = FormWindowState.Minimized;
				wizard.ShowDialog();
				// The test passes when the series page was reached and its controls were added.
				return wizard._seriesSettingsFormulaEditorButton != null;
			}
		}
	}
}
