/*
 * Presents a report text box in the layout designer's property grid by wrapping two objects: an
 * ActiveReports TextBox for layout, format and summary settings, and a ReportControl for the
 * application's own settings. Property setters write through to whichever object owns the value
 * and then reconcile dependent settings. Changes to summary function, group, running or type pass
 * through static Validate methods that adjust the related settings. SetSummaryType then applies
 * the type, drops options the formula's data type cannot use, and refreshes the grid. Nested type
 * converters fill the grid's drop-down lists. SummaryConfiguration finds group names by running
 * the ActiveReports SummaryGroupConverter against a minimal context built around the text box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using ReportExtensionMethods = TelveTro.Practice.Reports.ReportExtensionMethods;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerControlTextBox : DesignerControlTextBase
    {
        #region Fields

        /// <summary>
        /// ActiveReports control that owns alignment, output mask, grow and shrink, and all summary
        /// settings.
        /// </summary>
        private readonly TextBox _arTextBox;
        /// <summary>
        /// Application-side control that owns decimal alignment, the output format type, the
        /// override, drill-down and duplicate hiding.
        /// </summary>
        private readonly ReportControl _csTextBox;
        /// <summary>
        /// Computed once at construction and used when the type switches to SubTotal. It is the
        /// box's own group header, or else the first real group; it is null when there are no
        /// groups.
        /// </summary>
        private readonly string _defaultGroup;
        /// <summary>
        /// Cached UI form of the output format. Null means the getter rebuilds it from the culture,
        /// the stored type and the ActiveReports mask.
        /// </summary>
        private string _outputFormatPattern;

        #endregion


        #region Constructors

        internal DesignerControlTextBox(TextBox arTextBox, ReportControl csTextBox, LayoutDesigner layoutDesigner) : base(arTextBox, csTextBox, layoutDesigner)
        {
            _arTextBox = arTextBox;
            _csTextBox = csTextBox;
            _defaultGroup = new SummaryConfiguration(arTextBox).DefaultGroup;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets whether to align each value's decimals to each other.
        /// </summary>
        [DefaultValue(false)]
        [DesignCategory("Category_Appearance"),
         DesignDescription("Description_Appearance_AlignDecimals_TextBox"),
         DesignDisplayName("DisplayName_AlignDecimals")]
        public bool AlignDecimals
        {
            get
            {
                return _csTextBox.AlignDecimals;
            }
            set
            {
                _csTextBox.AlignDecimals = value;
                // Turning decimal alignment on may be rejected by ClearInvalidAlignDecimals. In
                // that case the grid is refreshed so it shows the cleared value.
                ValidateAlignDecimals();
            }
        }

        /// <summary>
        /// Gets or sets the type of text alignment for the control.
        /// </summary>
        [DefaultValue(TextAlignment.Left)]
        [DesignCategory("Category_Appearance"),
         DesignDescription("Description_Appearance_Alignment_TextBox"),
         DesignDisplayName("DisplayName_Alignment")]
        public TextAlignment Alignment
        {
            get
            {
                return _arTextBox.Alignment;
            }
            set
            {
                _arTextBox.Alignment = value;
                // A new alignment can make existing decimal alignment invalid, so it is re-checked
                // here.
                ValidateAlignDecimals();
            }
        }

        /// <summary>
        /// Gets or sets the output format pattern.
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(OutputFormatPatternEditor), typeof(UITypeEditor))]
        [DesignCategory("Category_Appearance"),
         DesignDescription("Description_Appearance_OutputFormatPattern_TextBox"),
         DesignDisplayName("DisplayName_OutputFormatPattern")]
        public string OutputFormatPattern
        {
            get
            {
                // Built lazily and cached until the setter replaces or clears it.
                if (_outputFormatPattern == null)
                {
                    _outputFormatPattern = OutputFormatManager.GetUIPattern(Formatter.CurrentCulture, _csTextBox.OutputFormatType, _arTextBox.OutputFormat);
                }
                return _outputFormatPattern;
            }
            set
            {
                // A one-character pattern is not cached, so the next get rebuilds it from the
                // stored type and mask. Longer patterns are kept exactly as typed.
                _outputFormatPattern = value.Length == 1 ? null : value;

                var culture = Formatter.CurrentCulture;
                // The type is derived from the pattern first because building the ActiveReports
                // mask depends on it.
                var type = OutputFormatManager.GetOutputFormatType(culture, value);
                _arTextBox.OutputFormat = OutputFormatManager.GetARMask(culture, type, value);
                _csTextBox.OutputFormatType = type;
                // Passes false because the grid is refreshed unconditionally just below.
                ValidateAlignDecimals(false);

                _designer.RefreshPropertyGrid();
            }
        }

        /// <summary>
        /// Gets the output format type.
        /// </summary>
        [DefaultValue(null)]
        [DesignCategory("Category_Appearance"),
         DesignDescription("Description_Appearance_OutputFormatType_TextBox"),
         DesignDisplayName("DisplayName_OutputFormatType")]
        public string OutputFormatType
        {
            get
            {
                return _csTextBox.OutputFormatType;
            }
        }

        /// <summary>
        /// Gets or sets the replacement value for none / null values.
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(OutputOverrideConverter))]
        [DesignCategory("Category_Appearance"),
         DesignDescription("Description_Appearance_OutputOverride_TextBox"),
         DesignDisplayName("DisplayName_OutputOverride")]
        public string OutputOverride
        {
            get
            {
                return OutputOverrides.GetDisplay(_csTextBox.OutputOverride);
            }
            set
            {
                _csTextBox.OutputOverride = OutputOverrides.GetValue(value);
            }
        }

        /// <summary>
        /// Gets the evaluated field's output value.
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(DesignerFormulaEditor), typeof(UITypeEditor))]
        [DesignCategory("Category_Appearance"),
         DesignDescription("Description_Appearance_OutputValue_TextBox"),
         DesignDisplayName("DisplayName_OutputValue")]
        public string OutputValue
        {
            get
            {
                // The formula text lives in the ActiveReports box's Tag. SetSummaryType reads it
                // through this property to work out the output data type.
                return (string)_arTextBox.Tag;
            }
        }

        /// <summary>
        /// Gets or sets whether the control's height automatically
        /// grows to fit its contents.
        /// </summary>
        [DefaultValue(true)]
        [DesignCategory("Category_Behavior"),
         DesignDescription("Description_Behavior_CanGrow_Control"),
         DesignDisplayName("DisplayName_CanGrow")]
        public bool CanGrow
        {
            get
            {
                return _arTextBox.CanGrow;
            }
            set
            {
                _arTextBox.CanGrow = value;
            }
        }

        /// <summary>
        /// Indicates whether the control's height automatically shrinks to fit
        /// its contents.
        /// </summary>
        [DefaultValue(false)]
        [DesignCategory("Category_Behavior"),
         DesignDescription("Description_Behavior_CanShrink_Control"),
         DesignDisplayName("DisplayName_CanShrink")]
        public bool CanShrink
        {
            get
            {
                return _arTextBox.CanShrink;
            }
            set
            {
                _arTextBox.CanShrink = value;
            }
        }

        /// <summary>
        /// Gets or sets the drill down access level.
        /// </summary>
        [DefaultValue("")]
        [TypeConverter(typeof(DrillDownTypeConverter))]
        [DesignCategory("Category_Behavior"),
         DesignDescription("Description_Behavior_DrillDownType_TextBox"),
         DesignDisplayName("DisplayName_DrillDownType")]
        public string DrillDownType
        {
            get
            {
                return _csTextBox.DrillDownType;
            }
            set
            {
                _csTextBox.DrillDownType = HandleValueNone(value, false);
            }
        }

        /// <summary>
        /// Gets or sets the summary function type for the textbox's data.
        /// </summary>
        [DefaultValue(SummaryFunc.Sum)]
        [DesignCategory("Category_Summary"),
         DesignDescription("Description_Summary_SummaryFunction_TextBox"),
         DesignDisplayName("DisplayName_SummaryFunction")]
        public SummaryFunc SummaryFunction
        {
            get
            {
                return _arTextBox.SummaryFunc;
            }
            set
            {
                // The previous function is captured before it is overwritten. It is used to decide
                // the type change, and it becomes the fallback if the new function is not valid
                // for a date output.
                var oldFunction = _arTextBox.SummaryFunc;
                _arTextBox.SummaryFunc = value;

                SetSummaryType(ValidateSummaryTypeForFunction(_arTextBox.SummaryType, oldFunction, value, _arTextBox.SummaryGroup), oldFunction);
            }
        }

        /// <summary>
        /// Leaving Sum for another function while the type is None or PageCount promotes the type.
        /// It becomes SubTotal if a group is set, otherwise GrandTotal. Example: Sum to Count, type
        /// None, group "GroupHeader1" gives SubTotal; with a null group it gives GrandTotal. Avg to
        /// Count, or a type already at PageTotal, keeps the type unchanged.
        /// </summary>
        internal static SummaryType ValidateSummaryTypeForFunction(SummaryType summaryType, SummaryFunc oldFunction, SummaryFunc newFunction, string summaryGroup)
        {
            if (oldFunction == SummaryFunc.Sum && newFunction != SummaryFunc.Sum
                && (summaryType == SummaryType.None || summaryType == SummaryType.PageCount))
            {
                return summaryGroup != null ? SummaryType.SubTotal : SummaryType.GrandTotal;
            }
            return summaryType;
        }

        /// <summary>
        /// Gets or sets the name of the group whose data is used as the basis for the summary.
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(DesignerSummaryGroupConverter))]
        [DesignCategory("Category_Summary"),
         DesignDescription("Description_Summary_SummaryGroup_TextBox", "Description_Summary_ReferencingRule_TextBox"),
         DesignDisplayName("DisplayName_SummaryGroup")]
        public string SummaryGroup
        {
            get
            {
                return _arTextBox.SummaryGroup;
            }
            set
            {
                // The old group is captured before the normalized new one is stored, because the
                // type decision compares the two.
                var oldGroup = _arTextBox.SummaryGroup;
                _arTextBox.SummaryGroup = ValidateSummaryGroup(value);

                SetSummaryType(ValidateSummaryTypeForGroup(_arTextBox.SummaryType, oldGroup, _arTextBox.SummaryGroup));
            }
        }

        /// <summary>
        /// PageCount is never changed by group edits. For any other type, clearing a group gives
        /// GrandTotal and adding a group where there was none gives SubTotal. Moving between two
        /// named groups keeps the type. Example: SubTotal with "GroupHeader1" set to null becomes
        /// GrandTotal.
        /// </summary>
        internal static SummaryType ValidateSummaryTypeForGroup(SummaryType summaryType, string oldGroup, string newGroup)
        {
            if (summaryType != SummaryType.PageCount)
            {
                if (oldGroup != null && newGroup == null)
                {
                    return SummaryType.GrandTotal;
                }
                if (oldGroup == null && newGroup != null)
                {
                    return SummaryType.SubTotal;
                }
            }
            return summaryType;
        }

        /// <summary>
        /// Gets or sets the running summary behavior.
        /// </summary>
        [DefaultValue(SummaryRunning.None)]
        [TypeConverter(typeof(DesignerSummaryRunningConverter))]
        [DesignCategory("Category_Summary"),
         DesignDescription("Description_Summary_SummaryRunning_TextBox", "Description_Summary_ReferencingRule_TextBox"),
         DesignDisplayName("DisplayName_SummaryRunning")]
        public SummaryRunning SummaryRunning
        {
            get
            {
                return _arTextBox.SummaryRunning;
            }
            set
            {
                // The old running mode is kept so only the switch away from None is treated
                // specially.
                var oldRunning = _arTextBox.SummaryRunning;
                _arTextBox.SummaryRunning = value;

                SetSummaryType(ValidateSummaryTypeForRunning(_arTextBox.SummaryType, oldRunning, value));
            }
        }

        /// <summary>
        /// Switching running from None to All or Group while the type is None makes the type
        /// GrandTotal. Every other combination keeps the type.
        /// </summary>
        internal static SummaryType ValidateSummaryTypeForRunning(SummaryType summaryType, SummaryRunning oldRunning, SummaryRunning newRunning)
        {
            if (oldRunning == SummaryRunning.None && newRunning != SummaryRunning.None
                && summaryType == SummaryType.None)
            {
                return SummaryType.GrandTotal;
            }
            return summaryType;
        }

        /// <summary>
        /// Gets or sets the summary type for the textbox's data.
        /// </summary>
        [DefaultValue(SummaryType.None)]
        [TypeConverter(typeof(DesignerSummaryTypeConverter))]
        [DesignCategory("Category_Summary"),
         DesignDescription("Description_Summary_SummaryType_TextBox", "Description_Summary_ReferencingRule_TextBox"),
         DesignDisplayName("DisplayName_SummaryType")]
        public SummaryType SummaryType
        {
            get
            {
                return _arTextBox.SummaryType;
            }
            set
            {
                // The old type is read before SetSummaryType overwrites it. Each helper below
                // compares old against new, so function, group and running are adjusted first. The
                // default date fallback of Avg then applies.
                var oldType = _arTextBox.SummaryType;
                _arTextBox.SummaryFunc = ValidateSummaryFunctionForType(_arTextBox.SummaryFunc, oldType, value);
                _arTextBox.SummaryGroup = ValidateSummaryGroupForType(_arTextBox.SummaryGroup, _defaultGroup, oldType, value);
                _arTextBox.SummaryRunning = ValidateSummaryRunningForType(_arTextBox.SummaryRunning, oldType, value);

                SetSummaryType(value);
            }
        }

        /// <summary>
        /// Going back to None from another type, or entering PageCount from another type, resets
        /// the function to Sum. Example: Avg with GrandTotal changed to None gives Sum. Setting the
        /// same type again keeps the function.
        /// </summary>
        internal static SummaryFunc ValidateSummaryFunctionForType(SummaryFunc summaryFunction, SummaryType oldType, SummaryType newType)
        {
            if ((oldType != SummaryType.None && newType == SummaryType.None)
                || (oldType != SummaryType.PageCount && newType == SummaryType.PageCount))
            {
                return SummaryFunc.Sum;
            }
            return summaryFunction;
        }

        /// <summary>
        /// Entering None, PageTotal or GrandTotal from a different type clears the group. Entering
        /// SubTotal from a different type uses the default group. Example: GrandTotal changed to
        /// SubTotal for a box in "GroupFooter1" gets "GroupHeader1". Re-selecting the current type
        /// keeps the existing group.
        /// </summary>
        internal static string ValidateSummaryGroupForType(string summaryGroup, string defaultGroup, SummaryType oldType, SummaryType newType)
        {
            if ((oldType != SummaryType.None && newType == SummaryType.None)
                || (oldType != SummaryType.PageTotal && newType == SummaryType.PageTotal)
                || (oldType != SummaryType.GrandTotal && newType == SummaryType.GrandTotal))
            {
                return null;
            }
            if (oldType != SummaryType.SubTotal && newType == SummaryType.SubTotal)
            {
                return defaultGroup;
            }
            return summaryGroup;
        }

        /// <summary>
        /// Running is reset only when the type returns to None from something else. Other type
        /// changes keep it.
        /// </summary>
        internal static SummaryRunning ValidateSummaryRunningForType(SummaryRunning summaryRunning, SummaryType oldType, SummaryType newType)
        {
            if (oldType != SummaryType.None && newType == SummaryType.None)
            {
                return SummaryRunning.None;
            }
            return summaryRunning;
        }

        /// <summary>
        /// Gets or sets whether this control hides if its value
        /// is duplicated in the prior row.
        /// </summary>
        [DefaultValue(false)]
        [DesignCategory("Category_Suppression"),
         DesignDescription("Description_Suppression_HideDuplicates_TextBox"),
         DesignDisplayName("DisplayName_HideDuplicates")]
        public bool HideDuplicates
        {
            get
            {
                return _csTextBox.HideDuplicates;
            }
            set
            {
                _csTextBox.HideDuplicates = value;
            }
        }

        #endregion


        #region Methods

        internal TextBox GetARTextBox(DesignerFormulaEditor designerFormulaEditor)
        {
            // The box is returned only when an editor instance is supplied, and null is returned
            // otherwise.
            return designerFormulaEditor != null ? _arTextBox : null;
        }

        internal void SetNewValues(FormulaEditorData formulaEditorData)
        {
            // Applies the editor's results to both wrapped controls using the designer's formula
            // engine.
            formulaEditorData.SetNewValues(_arTextBox, _csTextBox, _designer.FormulaEngine);
        }

        internal static string GetSummaryGroup(TextBox arTextBox)
        {
            // Section() and IsGroupHeaderOrFooter are extension methods from the report utilities.
            var section = arTextBox.Section();
            if (section.IsGroupHeaderOrFooter())
            {
                // A footer's name is mapped to its header's name, because summary groups are named
                // by header. Example: "GroupFooter1" becomes "GroupHeader1". Note that Replace
                // changes every "Footer" in the name.
                return section.Name.Replace("Footer", "Header");
            }
            // Boxes outside group sections, such as the detail band, have no implied group.
            return null;
        }

        internal static string ValidateSummaryGroup(string summaryGroup)
        {
            return HandleValueNone(summaryGroup, true);
        }

        #endregion


        #region Private Methods

        private void ValidateAlignDecimals(bool refreshPropertyGrid = true)
        {
            // ClearInvalidAlignDecimals reports whether it changed anything. The grid is refreshed
            // only then, and only if the caller asks.
            if (_csTextBox.ClearInvalidAlignDecimals(_arTextBox))
            {
                if (refreshPropertyGrid)
                {
                    _designer.RefreshPropertyGrid();
                }
            }
        }

        private void SetSummaryType(SummaryType summaryType, SummaryFunc defaultDateSummaryFunction = SummaryFunc.Avg)
        {
            // The type is written first so the date and validity checks below see the new value.
            _arTextBox.SummaryType = summaryType;

            var outputType = PracticeFormulaUtility.GetFormulaDataType(OutputValue, _designer.FormulaEngine, false);

            // For a date-typed output whose current function is not allowed for dates, the
            // fallback function is used. That fallback is Avg, or the previous function when
            // called from the SummaryFunction setter.
            if (outputType == CustomFormulaDataType.Date && !_arTextBox.ValidateSummaryFunctionForDate())
            {
                _arTextBox.SummaryFunc = defaultDateSummaryFunction;
            }

            // Clears summary settings that do not fit the output's data type. The grid is then
            // always refreshed, because several properties may have changed.
            _arTextBox.ClearInvalidSummaryProperties(outputType);
            _designer.RefreshPropertyGrid();
        }

        #endregion


        #region Private Classes


        private class OutputOverrideConverter : DesignerControlTypeConverter
        {
            protected override List<string> GetValues(ITypeDescriptorContext context)
            {
                var designer = GetDesigner(context, "OutputOverride");
                var customReportLayout = designer != null ? designer.CustomLayout : null;
                // Override choices are offered only when a layout is available and its report type
                // is not an invoice or statement. Otherwise null is returned.
                if (customReportLayout != null && !TelveTro.PracticeSchema.TableModules.ReportDefinition.IsInvoiceOrStatement(customReportLayout.ReportType))
                {
                    return OutputOverrides.Descriptions.ToList();
                }
                return null;
            }
        }


        private class DrillDownTypeConverter : DesignerControlTypeConverter
        {
            protected override List<string> GetValues(ITypeDescriptorContext context)
            {
                var designer = GetDesigner(context, "DrillDownType");
                var customReportLayout = designer != null ? designer.CustomLayout : null;
                // Offers None plus the layout's configured drill-down type, but only when the
                // layout defines a non-empty one.
                if (customReportLayout != null && customReportLayout.Options.DrillDownType.Length > 0)
                {
                    return new List<string> { ReportUtility.AngleBrackets_None, customReportLayout.Options.DrillDownType };
                }
                return null;
            }
        }


        /// <summary>
        /// Minimal context so the ActiveReports group converter can run outside a real designer
        /// host. Instance is the ActiveReports control, the container, descriptor and services are
        /// all null, and change notifications do nothing.
        /// </summary>
        private class DesignerControlTextBoxContext : ITypeDescriptorContext, IServiceProvider
        {
            private readonly ARControl _control;

            internal DesignerControlTextBoxContext(ARControl control)
            {
                _control = control;
            }

            /// <summary>
            /// The null-conditional lets a null wrapper produce a context whose Instance is null.
            /// </summary>
            internal DesignerControlTextBoxContext(DesignerControlTextBox control) : this(control?._arTextBox) { }

            public IContainer Container => null;

            public object Instance => _control;

            public PropertyDescriptor PropertyDescriptor => null;

            public void OnComponentChanged() { }

            public bool OnComponentChanging() { return false; }

            public object GetService(Type serviceType) { return null; }
        }


        private class DesignerSummaryGroupConverter : DesignerControlTypeConverter
        {
            /// <summary>
            /// Created on first use and reused for later lookups on the same converter instance.
            /// </summary>
            private DataDynamics.ActiveReports.Design.SummaryGroupConverter _summaryGroupConverter;

            protected override List<string> GetValues(ITypeDescriptorContext context)
            {
                var objArray = DesignerLayout.GetSelections(context);
                if (objArray != null)
                {
                    // Only the first selected object is used. If it is not a text box wrapper,
                    // 'as' yields null and the context wraps a null control.
                    var designerControl = objArray[0] as DesignerControlTextBox;
                    return GetSummaryGroupHeaderNames(new DesignerControlTextBoxContext(designerControl));
                }
                return null;
            }

            internal List<string> GetSummaryGroupHeaderNames(ITypeDescriptorContext context)
            {
                // Stays null when no groups are found, so callers can tell "no groups" apart from
                // a list.
                List<string> list = null;

                if (_summaryGroupConverter == null)
                {
                    _summaryGroupConverter = new DataDynamics.ActiveReports.Design.SummaryGroupConverter();
                }

                TypeConverter.StandardValuesCollection contextContext = null;
                try
                {
                    // If the library throws here, contextContext stays null and the method returns
                    // null, exactly as if there were no groups.
                    contextContext = _summaryGroupConverter.GetStandardValues(context);
                }
                catch (NullReferenceException)
                {
                    // DataDynamics.ActiveReports.Design.SummaryGroupConverter can throw an occasional NullReferenceException here

                    // The summary group list is null if no grouping sections were found
                    // So we can ignore the exception and fall to the null check
                }
                if (contextContext != null)
                {
                    foreach (string group in contextContext)
                    {
                        // The None placeholder is added only once at least one group exists.
                        // Example: groups "GroupHeader1" and "GroupHeader2" give [None,
                        // GroupHeader1, GroupHeader2], so the first real group sits at index 1.
                        if (list == null)
                        {
                            list = new List<string> { ReportUtility.AngleBrackets_None }; // Allow NO GROUP
                        }
                        list.Add(group);
                    }
                }
                return list;
            }
        }


        private class DesignerSummaryRunningConverter : DesignerSummaryGroupDependentConverter
        {
            protected override IList GetList(bool gotGroupings)
            {
                return SummaryConfiguration.GetSummaryRunningList(gotGroupings);
            }

            /// <summary>
            /// Maps the grid's display text back to the enum. Any unrecognized text becomes None.
            /// </summary>
            protected override object GetValue(string value)
            {
                switch (value)
                {
                    case "All":
                        return SummaryRunning.All;

                    case "Group":
                        return SummaryRunning.Group;
                }
                return SummaryRunning.None;
            }
        }


        private class DesignerSummaryTypeConverter : DesignerSummaryGroupDependentConverter
        {
            protected override IList GetList(bool gotGroupings)
            {
                return SummaryConfiguration.GetSummaryTypeList(gotGroupings);
            }

            /// <summary>
            /// Maps the display text to a summary type. Unrecognized text becomes None.
            /// </summary>
            protected override object GetValue(string value)
            {
                switch (value)
                {
                    case "GrandTotal":
                        return SummaryType.GrandTotal;

                    case "SubTotal":
                        return SummaryType.SubTotal;

                    case "PageTotal":
                        return SummaryType.PageTotal;

                    case "PageCount":
                        return SummaryType.PageCount;
                }
                return SummaryType.None;
            }
        }


        /// <summary>
        /// Shared base for the running and type drop-downs. The offered list depends on whether the
        /// report has groupings, and it is exclusive, so free text cannot be entered.
        /// </summary>
        private abstract class DesignerSummaryGroupDependentConverter : TypeConverter
        {
            protected abstract IList GetList(bool gotGroupings);

            protected abstract object GetValue(string value);

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var converter = new DesignerSummaryGroupConverter();
                // A fresh group converter is asked whether standard values are supported, and the
                // answer is treated as whether groupings exist.
                var gotGroupings = converter.GetStandardValuesSupported(context);
                return new StandardValuesCollection(GetList(gotGroupings));
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Only string input reaches here, per CanConvertFrom. The subclass maps it to the
                // enum.
                return GetValue((string)value);
            }
        }


        internal class SummaryConfiguration
        {
            private readonly TextBox _arTextBox;

            internal SummaryConfiguration(TextBox arTextBox)
            {
                _arTextBox = arTextBox;
            }

            private List<string> _summaryGroupHeaderNames;

            /// <summary>
            /// The lookup runs once per SummaryConfiguration instance and is then cached.
            /// </summary>
            private List<string> SummaryGroupHeaderNames
            {
                get
                {
                    if (_summaryGroupHeaderNames == null)
                    {
                        var context = new DesignerControlTextBoxContext(_arTextBox);
                        var converter = new DesignerSummaryGroupConverter();
                        // A null result is replaced with an empty list, so the Count checks work
                        // and the lookup is not repeated.
                        _summaryGroupHeaderNames = converter.GetSummaryGroupHeaderNames(context) ?? new List<string>();
                    }
                    return _summaryGroupHeaderNames;
                }
            }

            internal static List<SummaryFunc> FunctionList => Enum.GetValues(typeof(SummaryFunc)).Cast<SummaryFunc>().ToList();

            /// <summary>
            /// Null when there are no groups. Otherwise index 0 is the None placeholder.
            /// </summary>
            internal List<string> GroupList => SummaryGroupHeaderNames.Count > 0 ? SummaryGroupHeaderNames : null;

            internal List<SummaryRunning> RunningList => GetSummaryRunningList(GroupList != null);

            internal List<SummaryType> TypeList => GetSummaryTypeList(GroupList != null);

            /// <summary>
            /// Example: a box in Detail with groups [None, GroupHeader1] gets "GroupHeader1". With
            /// no groups the result is null.
            /// </summary>
            internal string DefaultGroup => GetSummaryGroup(_arTextBox) ?? GroupList?[1];

            /// <summary>
            /// Group running is offered only when the report has groupings.
            /// </summary>
            internal static List<SummaryRunning> GetSummaryRunningList(bool gotGroupings)
            {
                return !gotGroupings
                    ? new List<SummaryRunning> { SummaryRunning.None, SummaryRunning.All }
                    : new List<SummaryRunning> { SummaryRunning.None, SummaryRunning.All, SummaryRunning.Group };
            }

            /// <summary>
            /// SubTotal is offered only when the report has groupings.
            /// </summary>
            internal static List<SummaryType> GetSummaryTypeList(bool gotGroupings)
            {
                return !gotGroupings
                    ? new List<SummaryType> { SummaryType.None, SummaryType.GrandTotal, SummaryType.PageTotal, SummaryType.PageCount }
                    : new List<SummaryType> { SummaryType.None, SummaryType.GrandTotal, SummaryType.SubTotal, SummaryType.PageTotal, SummaryType.PageCount };
            }
        }

        #endregion
    }
}
