/*
 * Runs a modal dialog that turns an existing UI format pattern into a category choice plus
 * options, shows a live sample, and returns the rebuilt pattern. OnLoad fills one tree with every
 * format-type node, tells node families apart by key length, decodes the incoming pattern through
 * OutputFormatManager and attaches handlers only after the controls hold their start values. Each
 * handler filters the tree to the chosen category and refreshes the sample through GetExample,
 * which can also record _currentFormatType and _currentARMask. Show returns CurrentUIPattern,
 * built from those two fields, only when the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Reports.Design
{
	internal partial class OutputFormatPatternForm : JalsaLiaForm
	{
		#region Constants

		/// <summary>
		/// Sample values for the sample label and tree nodes: the general sample is shown as
		/// literal text, the positive and negative integers feed the numeric renderings, and the
		/// scientific decimal equals 12345.6789.
		/// </summary>
		private const string GeneralExample = "12345";
		private const int NumericExample = 12345;
		private const int NegativeExample = -12345;
		private const int CustomTypeMaxLength = 255;
		private static readonly decimal ScientificExample = 123456789E-4M;
		/// <summary>
		/// Single date used for every date/time rendering; OnLoad also compares its renderings to
		/// drop enum types that would look identical in the tree.
		/// </summary>
		private readonly DateTime DateTimeExample = new DateTime(2001, 9, 17, 14, 28, 56, 112);

		#endregion

		#region Fields

		/// <summary>
		/// Restarted on each edit of the custom pattern; its callback is UpdateCustomExample, and
		/// it is registered in components so Dispose releases it.
		/// </summary>
		private readonly DesignerFormulaEditorForm.ButtonsTimer _customTypeTimer;

		private readonly IContainer components;
		/// <summary>
		/// Culture used for all mask and pattern conversions, taken once so decoding and rebuilding
		/// the pattern use the same one.
		/// </summary>
		private readonly CultureInfo _formatProvider;
		private readonly string _originalUIPattern;
		/// <summary>
		/// Format type and mask of the last rendering made with setCurrentFormatType;
		/// CurrentUIPattern is rebuilt from this pair, and both are null after the General category
		/// is chosen.
		/// </summary>
		private string _currentFormatType;
		private string _currentARMask;

		#endregion

		#region Constructors

		private OutputFormatPatternForm(string originalUIPattern)
		{
			this.InitializeComponent();

			// Decimal places cannot exceed the scale limit of custom fields.
			this._decimalPlacesNumericUpDown.Maximum = CustomField.ScaleColumnDescriptor.MaxValue;
			this._customTypeUltraTextEditor.MaxLength = CustomTypeMaxLength;

			// The container must exist before the timer is built, since the timer is registered
			// with it.
			this.components = new Container();
			this._customTypeTimer = new DesignerFormulaEditorForm.ButtonsTimer(this.components, UpdateCustomExample);

			this._formatProvider = Formatter.CurrentCulture;
			this._originalUIPattern = originalUIPattern;
		}

		#endregion

		#region Overridden Methods

		protected override void Dispose(bool disposing)
		{
			// Releases the timer held by components.
			if(disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// In the designer no tree nodes or handlers are set up.
			if(this.DesignMode)
				return;

			#region Populate Format Types

			// Numeric nodes are keyed "0" (no parentheses) and "1" (parentheses for negatives);
			// their text stays empty until UpdateNumericExample renders -12345 into them.
			this._numericFormatTypeNodeKey = "0";
			this._formatTypeUltraTree.Nodes.Add("0", string.Empty);
			this._formatTypeUltraTree.Nodes.Add("1", string.Empty);

			// One node per OutputFormatDate value, keyed by its name and labelled with the sample
			// date in that format; the first date type and the first time type met become the
			// default selections for those categories.
			foreach(OutputFormatDate outputFormatDate in Enum.GetValues(typeof(OutputFormatDate)))
			{
				string type = outputFormatDate.ToString();
				string example = this.GetExample(this.DateTimeExample, type);

				// A type whose rendering matches an existing node's text is skipped, so only the
				// first of several identical-looking types is offered.
				if(this._formatTypeUltraTree.Nodes.Cast<UltraTreeNode>().Any(node => (node.Text == example)))
					continue;

				if((this._dateFormatTypeNodeKey == null) && OutputFormatManager.IsDateFormatType(type))
					this._dateFormatTypeNodeKey = type;
				if((this._timeFormatTypeNodeKey == null) && OutputFormatManager.IsTimeFormatType(type))
					this._timeFormatTypeNodeKey = type;

				this._formatTypeUltraTree.Nodes.Add(type, example);
			}

			// Preset custom patterns use three-character keys whose first letter marks the family
			// (S scientific, D date, T time); the node text is the pattern itself, so typed text
			// can be matched against it.
			this._customFormatTypeNodeKey = CustomTypeDefaultScientificNodeKey;
			this._formatTypeUltraTree.Nodes.Add(CustomTypeDefaultScientificNodeKey, "0.00E+00");
			this._formatTypeUltraTree.Nodes.Add("S02", "##0.0E+0");
			this._formatTypeUltraTree.Nodes.Add("S03", "##0.0E-0");
			
			this._formatTypeUltraTree.Nodes.Add(CustomTypeDefaultDateNodeKey, "yy");
			this._formatTypeUltraTree.Nodes.Add("D02", "MM");
			this._formatTypeUltraTree.Nodes.Add("D03", "MMM");
			this._formatTypeUltraTree.Nodes.Add("D04", "MMMM");
			this._formatTypeUltraTree.Nodes.Add("D05", "dd");
			this._formatTypeUltraTree.Nodes.Add("D06", "ddd");
			this._formatTypeUltraTree.Nodes.Add("D07", "dddd");
			this._formatTypeUltraTree.Nodes.Add("D08", "dd-MM-yy");
			this._formatTypeUltraTree.Nodes.Add("D09", "dd-MM-yyyy");
			this._formatTypeUltraTree.Nodes.Add("D10", "d-MMM");
			this._formatTypeUltraTree.Nodes.Add("D11", "d-MMM-yy");
			this._formatTypeUltraTree.Nodes.Add("D12", "d-MMM-yyyy");
			this._formatTypeUltraTree.Nodes.Add("D13", "dd-MMM");
			this._formatTypeUltraTree.Nodes.Add("D14", "dd-MMM-yy");
			this._formatTypeUltraTree.Nodes.Add("D15", "dd-MMM-yyyy");

			this._formatTypeUltraTree.Nodes.Add(CustomTypeDefaultTimeNodeKey, "mm:ss");
			this._formatTypeUltraTree.Nodes.Add("T02", "mm:ss.f");
			this._formatTypeUltraTree.Nodes.Add("T03", "mm:ss.fff");
			this._formatTypeUltraTree.Nodes.Add("T04", "d-M-yy H:mm");
			this._formatTypeUltraTree.Nodes.Add("T05", "d-M-yy H:mm:ss");
			this._formatTypeUltraTree.Nodes.Add("T06", "dd-MM-yyyy HH:mm");
			this._formatTypeUltraTree.Nodes.Add("T07", "dd-MM-yyyy HH:mm:ss");

			#endregion

			#region Initialize Output Settings

			var category = OutputFormatCategory.General;
			int decimalPlaces = 2;
			bool useSeparator = true;
			// Numeric info yields category, decimals, separator and the parentheses flag;
			// otherwise the type is tried as date, time or custom, and anything else stays General
			// with 2 places and separators.
			string outputFormatType = OutputFormatManager.GetOutputFormatType(this._formatProvider, this._originalUIPattern);
			Tuple<OutputFormatCategory, int, bool, bool> info = OutputFormatManager.GetNumericFormatInfo(outputFormatType);
			if(info != null)
			{
				category = info.Item1;
				decimalPlaces = info.Item2;
				useSeparator = info.Item3;
				this._numericFormatTypeNodeKey = info.Item4 ? "1" : "0";
			}
			else if(OutputFormatManager.IsDateFormatType(outputFormatType))
			{
				category = OutputFormatCategory.Date;
				this._dateFormatTypeNodeKey = outputFormatType;
			}
			else if(OutputFormatManager.IsTimeFormatType(outputFormatType))
			{
				category = OutputFormatCategory.Time;
				this._timeFormatTypeNodeKey = outputFormatType;
			}
			else if(outputFormatType == "Custom")
			{
				category = OutputFormatCategory.Custom;
				// Only records a matching preset key; the tree selection happens later when the
				// category handler calls UpdateFormatTypeTree.
				this.FindCustomTypeMatch(this._originalUIPattern, false);
				this._customTypeUltraTextEditor.Text = this._originalUIPattern;
			}

			// Values are set before their handlers are attached, so these assignments render no
			// samples before a category is selected.
			this._decimalPlacesNumericUpDown.Value = decimalPlaces;
			this._decimalPlacesNumericUpDown.ValueChanged += DecimalPlacesNumericUpDown_ValueChanged;
			this._useSeparatorCheckBox.Checked = useSeparator;
			this._useSeparatorCheckBox.CheckedChanged += UseSeparatorCheckBox_CheckedChanged;

			this._customTypeUltraTextEditor.TextChanged += CustomTypeUltraTextEditor_TextChanged;
			this._formatTypeUltraTree.AfterSelect += FormatTypeUltraTree_AfterSelect;
			this._categoryListBox.SelectedIndexChanged += CategoryListBox_SelectedIndexChanged;
			// The handler is attached just before this assignment so the change raises
			// CategoryListBox_SelectedIndexChanged, which lays out the controls and selects the
			// stored node for the start category; the index relies on list items following enum
			// order.
			this._categoryListBox.SelectedIndex = (int)category;

			#endregion
		}

		#endregion

		#region Public Methods

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			// The separator checkbox caption shows the culture's actual group separator.
			string numberGroupSeparator = this._formatProvider.NumberFormat.NumberGroupSeparator;

			this.Text = DesignAttributeResourceManager.GetString("DisplayName_OutputFormatPattern", "");

			this._categoryLabel.Text = DesignStrings.OutputFormatPattern_Category;
			this._sampleGroupBox.Text = DesignStrings.OutputFormatPattern_Sample;
			this._generalFormatLabel.Text = DesignStrings.OutputFormatPattern_GeneralFormat;
			this._decimalPlacesLabel.Text = DesignStrings.OutputFormatPattern_DecimalPlaces;
			this._useSeparatorCheckBox.Text = StringFormatter.Format(DesignStrings.OutputFormatPattern_Use1000Separator, numberGroupSeparator);
			this._okButton.Text = Strings.OK;
			this._cancelButton.Text = Strings.Cancel;

			// Categories are listed in enum value order; the Is...OutputFormat properties and
			// GetNumericExample depend on the list index matching the enum value.
			foreach(OutputFormatCategory outputFormatCategory in Enum.GetValues(typeof(OutputFormatCategory)))
				this._categoryListBox.Items.Add(outputFormatCategory.GetEnumDescription(Formatter.CurrentUICulture));

			this.AdjustWidthPerTableLayoutPanels(new List<TableLayoutPanel> { this._tableLayoutPanel }.AsReadOnly());
		}

		internal static string Show(string originalUIPattern)
		{
			// Null means cancelled; otherwise the pattern is rebuilt from the last recorded format
			// type and mask.
			using(var dialog = new OutputFormatPatternForm(originalUIPattern))
				return ((dialog.ShowDialog() != DialogResult.OK) ? null : dialog.CurrentUIPattern);
		}

		#endregion

		#region Properties (Private)

		/// <summary>
		/// Fixed list indexes used below: 0 General, 1 Number, 2 Currency, 3 Date, 4 Time, 5
		/// Percentage, 6 Custom.
		/// </summary>
		private bool IsGeneralOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 0); }
		}
		private bool IsNumberOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 1); }
		}
		private bool IsCurrencyOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 2); }
		}
		private bool IsPercentageOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 5); }
		}
		private bool IsDateOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 3); }
		}
		private bool IsTimeOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 4); }
		}
		private bool IsCustomOutputFormat
		{
			get { return (this._categoryListBox.SelectedIndex == 6); }
		}

		/// <summary>
		/// Percentage counts as numeric for decimals and separator, though its tree is hidden.
		/// </summary>
		private bool IsNumericOutputFormat
		{
			get { return (this.IsNumberOutputFormat || this.IsCurrencyOutputFormat || this.IsPercentageOutputFormat); }
		}
		private string CurrentUIPattern
		{
			get { return OutputFormatManager.GetUIPattern(this._formatProvider, this._currentFormatType, this._currentARMask); }
		}

		#endregion

		#region Event Handlers

		private void CategoryListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool forGeneralFormat = this.IsGeneralOutputFormat;
			bool forNumericFormat = this.IsNumericOutputFormat;
			bool forPercentageFormat = this.IsPercentageOutputFormat;
			bool forCustomFormat = this.IsCustomOutputFormat;

			this._formatTypeLabel.Text = (forNumericFormat ? DesignStrings.OutputFormatPattern_NegativeNumbers : DesignStrings.OutputFormatPattern_Type);
			this._generalFormatLabel.Visible = forGeneralFormat;
			// Rows of hidden controls collapse to zero height through HideControl.
			this.HideControl(this._decimalPlacesLabel, (forGeneralFormat || !forNumericFormat));
			this.HideControl(this._decimalPlacesNumericUpDown, (forGeneralFormat || !forNumericFormat));
			this.HideControl(this._useSeparatorCheckBox, (forGeneralFormat || !forNumericFormat));
			this.HideControl(this._formatTypeLabel, (forGeneralFormat || forPercentageFormat));
			this.HideControl(this._customTypeUltraTextEditor, (forGeneralFormat || !forCustomFormat));
			this.HideControl(this._formatTypeUltraTree, (forGeneralFormat || forPercentageFormat));

			// Must follow the HideControl calls, which set the tree's row to 0 or 24; the tree row
			// then takes the space freed by hidden rows, 48 for the decimal and separator rows and
			// 24 each for the type label and custom editor. Number gives 120 + 0 + 0 + 24 = 144;
			// Custom gives 120 + 48 + 0 + 0 = 168.
			int formatTypeUltraTreeRow = this._tableLayoutPanel.GetRow(this._formatTypeUltraTree);
			this._tableLayoutPanel.LayoutSettings.RowStyles[formatTypeUltraTreeRow].Height =
				120 + (forGeneralFormat || !forNumericFormat ? 48 : 0)
				+ (forGeneralFormat || forPercentageFormat ? 24 : 0)
				+ (forGeneralFormat || !forCustomFormat ? 24 : 0);

			if(forGeneralFormat)
			{
				// With no format type recorded, CurrentUIPattern is built from nulls.
				this.ClearCurrentFormatType();
				this._sampleLabel.Text = GeneralExample;
			}
			else if(forNumericFormat)
			{
				this.UpdateNumericExample();
				this.UpdateFormatTypeTree(this._numericFormatTypeNodeKey, IsNumericFormatTypeNode);
			}
			else if(this.IsDateOutputFormat)
				this.UpdateFormatTypeTree(this._dateFormatTypeNodeKey, IsDateFormatTypeNode);
			else if(this.IsTimeOutputFormat)
				this.UpdateFormatTypeTree(this._timeFormatTypeNodeKey, IsTimeFormatTypeNode);
			else if(forCustomFormat)
			{
				// Coming from a category that recorded a format, the custom view starts from it:
				// the preset family follows the active node (time to T01, date to D01, anything
				// else to S01), and the editor gets the current pattern while TextChanged is
				// detached so the timer is not restarted.
				if(this._currentFormatType != null)
				{
					UltraTreeNode activeNode = this._formatTypeUltraTree.ActiveNode;
					this._customFormatTypeNodeKey = (IsTimeFormatTypeNode(activeNode) ? CustomTypeDefaultTimeNodeKey : (IsDateFormatTypeNode(activeNode) ?  CustomTypeDefaultDateNodeKey : CustomTypeDefaultScientificNodeKey));
					try
					{
						this._customTypeUltraTextEditor.TextChanged -= CustomTypeUltraTextEditor_TextChanged;
						this._customTypeUltraTextEditor.Text = this.CurrentUIPattern;
					}
					finally
					{
						this._customTypeUltraTextEditor.TextChanged += CustomTypeUltraTextEditor_TextChanged;
					}
				}

				// The flag tells FormatTypeUltraTree_AfterSelect, if raised by this selection, to
				// keep a non-empty editor text and only re-render it instead of overwriting it;
				// finally clears the flag even on exception.
				try
				{
					this._customCategoryIsBeingSelected = true;
					this.UpdateFormatTypeTree(this._customFormatTypeNodeKey, IsCustomFormatTypeNode);
				}
				finally
				{
					this._customCategoryIsBeingSelected = false;
				}
			}
		}

		private void DecimalPlacesNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			this.UpdateNumericExample();
		}

		private void UseSeparatorCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateNumericExample();
		}

		private void CustomTypeUltraTextEditor_TextChanged(object sender, System.EventArgs e)
		{
			this._customTypeTimer.Restart();
		}

		private void FormatTypeUltraTree_AfterSelect(object sender, SelectEventArgs e)
		{
			// The node key is stored per category so switching back restores that selection.
			string activeNodeKey = this._formatTypeUltraTree.ActiveNode.Key;

			if(this.IsNumericOutputFormat)
			{
				this._numericFormatTypeNodeKey = activeNodeKey;
				// Only the recorded format changes; node texts and the sample do not depend on
				// which negative style is selected.
				this.UpdateNumericExample(true);
			}
			else if(this.IsDateOutputFormat)
			{
				this._dateFormatTypeNodeKey = activeNodeKey;
				this.UpdateDateTimeExample();
			}
			else if(this.IsTimeOutputFormat)
			{
				this._timeFormatTypeNodeKey = activeNodeKey;
				this.UpdateDateTimeExample();
			}
			else if(this.IsCustomOutputFormat)
			{
				this._customFormatTypeNodeKey = activeNodeKey;
				// During a category switch a non-empty editor keeps its text; a user click
				// replaces it with the preset pattern, which raises TextChanged and so restarts
				// the timer.
				if(this._customCategoryIsBeingSelected && (this._customTypeUltraTextEditor.Text.Length > 0))
					this.UpdateCustomExample();
				else
					this._customTypeUltraTextEditor.Text = this._formatTypeUltraTree.ActiveNode.Text;
			}
		}

		private void OKButton_Click(object sender, EventArgs e)
		{
			bool success = true;
			if(this.IsCustomOutputFormat)
			{
				// Only custom patterns are checked; a FormatException from rendering keeps the
				// dialog open with DialogResult None and focus back in the editor.
				FormatException ex = this.ValidateCustomExample();
				if(ex != null)
				{
					ReportUtility.ShowErrorMessageBox(this, ex.Message);
					this._customTypeUltraTextEditor.Focus();
					success = false;
				}
			}
			this.DialogResult = (success ? DialogResult.OK : DialogResult.None);
		}

		#endregion

		#region Methods (Private)

		/// <summary>
		/// Shown rows get a fixed 24-pixel height whatever their designed style; both controls of
		/// row 2 set the same row.
		/// </summary>
		private void HideControl(Control control, bool hide)
		{
			control.Visible = !hide;
			int row = this._tableLayoutPanel.GetRow(control);
			this._tableLayoutPanel.LayoutSettings.RowStyles[row].Height = (hide ? 0 : 24);
		}

		/// <summary>
		/// The filters passed in are the key-length predicates at the end of the class.
		/// </summary>
		private void UpdateFormatTypeTree(string activeNodeKey, Func<UltraTreeNode, bool> nodeFilter)
		{
			foreach(UltraTreeNode node in this._formatTypeUltraTree.Nodes)
				node.Visible = nodeFilter(node);

			this._formatTypeUltraTree.SetUltraTreeActiveNode(activeNodeKey);
		}
		/// <summary>
		/// Exact, case-sensitive match against preset custom nodes; the first match wins, and
		/// without a match the stored key and selection stay as they were.
		/// </summary>
		private void FindCustomTypeMatch(string customTypeText, bool setActiveNode)
		{
			foreach(UltraTreeNode node in this._formatTypeUltraTree.Nodes)
			{
				if(!IsCustomFormatTypeNode(node) || (node.Text != customTypeText))
					continue;

				this._customFormatTypeNodeKey = node.Key;
				if(setActiveNode)
					this._formatTypeUltraTree.SetUltraTreeActiveNode(node.Key);
				return;
			}
		}
		private void ClearCurrentFormatType()
		{
			this._currentFormatType = null;
			this._currentARMask = null;
		}

		private string GetExample(object outputFormatValue, string outputFormatType, string outputFormat = null, bool setCurrentFormatType = false)
		{
			// The format type is recorded before formatting, so a mask is recorded even when
			// Format then throws. For a mask "0.00" the composite string becomes "{0:0.00}".
			string arMask = OutputFormatManager.GetARMask(this._formatProvider, outputFormatType, outputFormat);
			if(setCurrentFormatType)
			{
				this._currentFormatType = outputFormatType;
				this._currentARMask = arMask;
			}
			return CurrentCulture.Format("{0:" + arMask + "}", outputFormatValue);
		}
		private string GetNumericExample(int outputFormatValue, bool useParenthesesForNegatives, bool setCurrentFormatType = false)
		{
			// The category name comes from casting the list index to the enum.
			string categoryName = ((OutputFormatCategory)this._categoryListBox.SelectedIndex).ToString();
			int decimalPlaces = (int)this._decimalPlacesNumericUpDown.Value;
			bool useSeparator = this._useSeparatorCheckBox.Checked;

			string outputFormatType = OutputFormatManager.GetNumericFormatType(categoryName, decimalPlaces, useSeparator, useParenthesesForNegatives);
			return GetExample(outputFormatValue, outputFormatType, null, setCurrentFormatType);
		}
		private void UpdateNumericExample(bool skipActualExample = false)
		{
			string activeNodeKey = this._numericFormatTypeNodeKey;
			bool forPercentage = this.IsPercentageOutputFormat;
			// Parentheses apply only when node "1" is stored and the category is not Percentage.
			bool useParen = (!forPercentage && (activeNodeKey == "1"));

			// update current format to selected node without updating display
			this.GetNumericExample(0, useParen, true);

			// update display without changing current format
			if(!skipActualExample)
			{
				if(!forPercentage)
				{
					// Percentage hides the tree, so its node texts are left alone; each node shows
					// -12345 in its own negative style, while the sample shows 12345 without
					// parentheses.
					this._formatTypeUltraTree.Nodes["0"].Text = this.GetNumericExample(NegativeExample, false);
					this._formatTypeUltraTree.Nodes["1"].Text = this.GetNumericExample(NegativeExample, true);
				}
				this._sampleLabel.Text = this.GetNumericExample(NumericExample, false);
			}
		}
		private void UpdateDateTimeExample()
		{
			string activeNodeKey = this._formatTypeUltraTree.ActiveNode.Key;
			this._sampleLabel.Text = this.GetExample(this.DateTimeExample, activeNodeKey, null, true);
		}
		private void UpdateCustomExample()
		{
			// When the typed text equals a preset, that preset becomes active; otherwise the
			// active node stays and only decides which sample value is used.
			string typedText = this._customTypeUltraTextEditor.Text;
			if(typedText != this._formatTypeUltraTree.ActiveNode.Text)
				this.FindCustomTypeMatch(typedText, true);
			// The error is dropped here; on failure the sample label keeps its last good text and
			// the error only surfaces in OKButton_Click.
			this.ValidateCustomExample();
		}
		private FormatException ValidateCustomExample()
		{
			string activeNodeKey = this._formatTypeUltraTree.ActiveNode.Key;
			object example = this.DateTimeExample;
			// Keys starting with S render 12345.6789, all others the sample date, so a typed
			// pattern is tried against the value of the active preset family.
			if(StringOrdinal.StartsWith(activeNodeKey, "S"))
				example = ScientificExample;

			try
			{
				this._sampleLabel.Text = this.GetExample(example, "Custom", this._customTypeUltraTextEditor.Text, true);
			}
			catch(FormatException fx)
			{
				return fx;
			}
			return null;
		}

		private static bool IsNumericFormatTypeNode(UltraTreeNode node)
		{
			// Key length decides the family: 1 for the two numeric nodes, 3 for presets, and
			// longer keys checked against OutputFormatManager for date/time enum types.
			return (node.Key.Length == 1);
		}
		private static bool IsDateFormatTypeNode(UltraTreeNode node)
		{
			return ((node.Key.Length > 3) && OutputFormatManager.IsDateFormatType(node.Key));
		}
		private static bool IsTimeFormatTypeNode(UltraTreeNode node)
		{
			return ((node.Key.Length > 3) && OutputFormatManager.IsTimeFormatType(node.Key));
		}
		private static bool IsCustomFormatTypeNode(UltraTreeNode node)
		{
			return (node.Key.Length == 3);
		}

		#endregion
		private const string CustomTypeDefaultScientificNodeKey = "S01";
		private const string CustomTypeDefaultDateNodeKey = "D01";
		private const string CustomTypeDefaultTimeNodeKey = "T01";
		/// <summary>
		/// Same values as the literal numeric node keys used in the code above.
		/// </summary>
		private const string NotParenthesesForNegativesNodeKey = "0";
		private const string UseParenthesesForNegativesNodeKey = "1";
		/// <summary>
		/// Last selected node key per category, restored when that category is shown again.
		/// </summary>
		private string _numericFormatTypeNodeKey;
		private string _dateFormatTypeNodeKey;
		private string _timeFormatTypeNodeKey;
		private string _customFormatTypeNodeKey;
		/// <summary>
		/// True only while the custom category handler selects its preset node.
		/// </summary>
		private bool _customCategoryIsBeingSelected;
	}
}
