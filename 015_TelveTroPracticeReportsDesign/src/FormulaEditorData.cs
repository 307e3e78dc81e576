using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using DataDynamics.ActiveReports;

using JetBrains.Annotations;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TelveTro.Practice.Reports.Design {
    /// <summary>
    /// This class provides storage and manipulation for the formula editor data.
    /// </summary>
    internal class FormulaEditorData {
        /// <summary>
        /// Pending edits; each starts equal to its Original counterpart and is compared to it to
        /// decide what SetNewValues writes.
        /// </summary>
        private string _newDescription;
        private string _newFormula;

        private SummaryFunc? _newSummaryFunction;
        private string _newSummaryGroup;
        private SummaryRunning? _newSummaryRunning;
        private SummaryType? _newSummaryType;

        /// <summary>
        /// Built on first use by ResourceToText and reused for the life of this instance.
        /// </summary>
        private Dictionary<string, string> _resourceToText;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaEditorData"/> class.
        /// </summary>
        internal FormulaEditorData()
            : this(string.Empty, string.Empty) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaEditorData"/> class.
        /// </summary>
        internal FormulaEditorData(string formula)
            : this(string.Empty, formula ?? string.Empty) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaEditorData"/> class.
        /// </summary>
        internal FormulaEditorData(string description, string formula) {
            // Summary settings start as null, so SetNewValues leaves them alone until SetNewData
            // copies them from the panel.
            Initialize(description, formula, default(SummaryFunc?), null, default(SummaryRunning?), default(SummaryType?));
        }

        /// <summary>
        /// Gets the formula description, before the formula editor user makes any changes.
        /// </summary>
        internal string OriginalDescription { get; private set; }
        /// <summary>
        /// Gets the formula text, before the formula editor user makes any changes.
        /// </summary>
        internal string OriginalFormula { get; private set; }

        /// <summary>
        /// Gets the summary function, before the formula editor user makes any changes.
        /// </summary>
        internal SummaryFunc? OriginalSummaryFunction { get; private set; }
        /// <summary>
        /// Gets the summary group, before the formula editor user makes any changes.
        /// </summary>
        internal string OriginalSummaryGroup { get; private set; }
        /// <summary>
        /// Gets the summary running, before the formula editor user makes any changes.
        /// </summary>
        internal SummaryRunning? OriginalSummaryRunning { get; private set; }
        /// <summary>
        /// Gets the summary type, before the formula editor user makes any changes.
        /// </summary>
        internal SummaryType? OriginalSummaryType { get; private set; }

        /// <summary>
        /// Gets the formula text, after the formula editor user makes any changes.
        /// </summary>
        internal string NewFormula { get { return _newFormula; } }

        /// <summary>
        /// Initializes the FormulaEditorData with the specified data.
        /// </summary>
        /// <param name="description">The text box description.</param>
        /// <param name="formula">The text box formula.</param>
        /// <param name="summaryFunction">The summary function.</param>
        /// <param name="summaryGroup">The summary group.</param>
        /// <param name="summaryRunning">The summary running.</param>
        /// <param name="summaryType">The summary type.</param>
        internal void Initialize(string description, string formula, SummaryFunc? summaryFunction, string summaryGroup, SummaryRunning? summaryRunning, SummaryType? summaryType) {
            // Throws before any field changes, so a null description or formula leaves the earlier
            // state intact.
            ValidateParameters(description, formula);

            // Original and new values start equal, so nothing counts as changed until a SetNewData
            // call.
            OriginalDescription = _newDescription = description;
            OriginalFormula = _newFormula = formula;

            OriginalSummaryFunction = _newSummaryFunction = summaryFunction;
            OriginalSummaryGroup = _newSummaryGroup = summaryGroup;
            OriginalSummaryRunning = _newSummaryRunning = summaryRunning;
            OriginalSummaryType = _newSummaryType = summaryType;
        }

        /// <summary>
        /// Discards pending edits; after this SetNewValues writes nothing, because every new value
        /// equals its original.
        /// </summary>
        internal void ResetOriginalData() {
            _newDescription = OriginalDescription;
            _newFormula = OriginalFormula;

            _newSummaryFunction = OriginalSummaryFunction;
            _newSummaryGroup = OriginalSummaryGroup;
            _newSummaryRunning = OriginalSummaryRunning;
            _newSummaryType = OriginalSummaryType;
        }

        /// <summary>
        /// Only description and formula change here; the summary settings keep their pending
        /// values.
        /// </summary>
        internal void SetNewData(string description, string formula) {
            ValidateParameters(description, formula);

            _newDescription = description;
            _newFormula = formula;
        }

        /// <summary>
        /// Sets the new data, from the specified text boxes.
        /// </summary>
        /// <param name="arTextBoxSelections">The current user-selected text box selections.</param>
        /// <param name="formulaEngine">The formula engine.</param>
        /// <param name="summaryPropertyPanel">The formula editor summary property panel.</param>
        internal void SetNewData(List<TextBox> arTextBoxSelections, PracticeReportFormulaEngine formulaEngine, DesignerSummaryPropertyPanel summaryPropertyPanel) {
            // An edited description wins over a derived one; if it was cleared, it falls back to
            // the only selected box's name, or "TextBox" when zero or several are selected.
            if (OriginalDescription != _newDescription) {
                if (_newDescription.Length == 0) {
                    _newDescription = arTextBoxSelections.Count == 1
                        ? arTextBoxSelections[0].Name
                        : "TextBox";
                }
            } else if (OriginalFormula != _newFormula && OriginalDescription.Length > 0 && _newFormula.Length > 0) {
                _newDescription = PracticeFormulaUtility.GetTextBoxText(_newDescription, OriginalFormula, _newFormula, formulaEngine);
            }

            // Summary settings are always taken from the panel, even when they equal the
            // originals.
            _newSummaryFunction = summaryPropertyPanel.Function;
            _newSummaryGroup = summaryPropertyPanel.Group;
            _newSummaryRunning = summaryPropertyPanel.Running;
            _newSummaryType = summaryPropertyPanel.Type;
        }

        /// <summary>
        /// Determines whether the specified text box has no summary properties, after testing if the new data clears the summary properties for a copy of the specified text box.
        /// </summary>
        /// <param name="arTextBox">The text box.</param>
        /// <param name="formulaEngine">The formula engine.</param>
        /// <returns><c>true</c> if the text box has no summary properties, after testing if the new data clears the summary properties for a copy of the specified text box; otherwise, false.</returns>
        internal bool DoesNewDataClearSummaryProperties(TextBox arTextBox, PracticeReportFormulaEngine formulaEngine) {
            // Works on a copy so the test never changes the real text box.
            var textBoxCopy = new TextBox {Text = arTextBox.Text, Tag = arTextBox.Tag};

            textBoxCopy.CopySummaryProperties(arTextBox);
            // Passing the copy as both targets with no report control skips the resource text
            // update.
            SetNewValues(textBoxCopy, null, textBoxCopy, formulaEngine);

            return textBoxCopy.HasNoSummaryProperties();
        }

        /// <summary>
        /// Sets the new values.
        /// </summary>
        /// <param name="arTextBox">The ARTextBox report control.</param>
        /// <param name="csTextBox">The CSTextBox report control.</param>
        /// <param name="formulaEngine">The formula engine.</param>
        internal void SetNewValues(TextBox arTextBox, ReportControl csTextBox, PracticeReportFormulaEngine formulaEngine) {
            // The cast throws if the report control does not hold a TextBox.
            SetNewValues(arTextBox, csTextBox, (TextBox)csTextBox.Control, formulaEngine);
        }

        /// <summary>
        /// Each property is written only when it differs from its original, so untouched settings
        /// keep what the controls already hold.
        /// </summary>
        private void SetNewValues([NotNull]TextBox arTextBox, [CanBeNull]ReportControl csTextBox, [NotNull]TextBox csTextBoxControl, [NotNull]PracticeReportFormulaEngine formulaEngine) {
            if (OriginalDescription != _newDescription) {
                arTextBox.Text = csTextBoxControl.Text = _newDescription;
            }

            if (OriginalFormula != _newFormula) {
                arTextBox.Tag = csTextBoxControl.Tag = _newFormula;

                if (csTextBox != null) {
                    csTextBox.UpdateTextResource(formulaEngine, ResourceToText);
                }
            }

            if (OriginalSummaryFunction != _newSummaryFunction) {
                // Value is read only when the new value differs; a non-null original with a null
                // new value would throw here.
                arTextBox.SummaryFunc = csTextBoxControl.SummaryFunc = _newSummaryFunction.Value;
            }

            if (OriginalSummaryGroup != _newSummaryGroup) {
                arTextBox.SummaryGroup = csTextBoxControl.SummaryGroup = _newSummaryGroup;
            }

            if (OriginalSummaryRunning != _newSummaryRunning) {
                arTextBox.SummaryRunning = csTextBoxControl.SummaryRunning = _newSummaryRunning.Value;
            }

            if (OriginalSummaryType != _newSummaryType) {
                arTextBox.SummaryType = csTextBoxControl.SummaryType = _newSummaryType.Value;
            }

            // The summary check runs after the writes, so it sees the new summary settings against
            // the new formula's data type.
            CustomFormulaDataType? dataType =
                PracticeFormulaUtility.GetFormulaDataType(_newFormula, formulaEngine, false);

            // The report control is cleared only when the text box had invalid settings to clear,
            // which keeps both in step.
            if (arTextBox.ClearInvalidSummaryProperties(dataType)) {
                csTextBoxControl.ClearSummaryProperties();
            }
        }

        private Dictionary<string, string> ResourceToText
        {
            get
            {
                // The resource set is read once; later calls return the same dictionary.
                if (_resourceToText == null) {
                    _resourceToText = ReportUtility.GetResourceSet("Reports.LayoutStrings")
                        .Cast<DictionaryEntry>()
                        .ToDictionary(entry => (string)entry.Key, entry => (string)entry.Value);
                }

                return _resourceToText;
            }
        }

        private static void ValidateParameters(string description, string formula) {
            if (description == null) {
                throw new ArgumentNullException("description");
            }

            if (formula == null) {
                throw new ArgumentNullException("formula");
            }
        }
    }
}
