/*
 * Holds the layout record for one ActiveReports control. XML attributes keep its name, type and
 * formatting settings, and the live ARControl is attached at run time through Control. Every
 * rename, whether from setting Control or Name, passes through OnNameChanged first. OnNameChanged
 * raises NameChanging so a listener such as ReportControlsCollection can veto a clash, then
 * NameChanged so the listener can rekey. Only after that does the record store the new name.
 * Setting Control also infers ControlType from the control's runtime class. SubReportGuid is kept
 * only while ControlType is SubReport. CreateDrillDownClass builds the drill-down helper once per
 * instance from the DrillDownType name.
 */
using DataDynamics.ActiveReports;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using TelveTro.Practice.Reports.Custom;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;
using TextBox=DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region ReportControl

    public class ReportControl
    {
        #region ReportControl Members

        private ARControl _control;
        private ReportControlType _reportControlType;
        /// <summary>
        /// Kept equal to _control.Name whenever a control is attached. Both setters write both
        /// values.
        /// </summary>
        private string _name;
        private string _subReportGuid;

        #endregion ReportControl Members

        #region ReportControl Events

        internal event NameChangingEventHandler NameChanging;
        internal event NameChangedEventHandler NameChanged;

        #endregion ReportControl Events

        #region Constructors
        /// <summary>
        /// Empty strings match the DefaultValue("") attributes, so unset values are omitted from
        /// the XML. TextResource, WizardTag, SubReportGuid and OutputFormatType stay null.
        /// </summary>
        public ReportControl()
        {
            RequiredOption = string.Empty;
            ImagePath = string.Empty;
            ParentReportLink = string.Empty;
            ChildReportLink = string.Empty;
            PrintWhen = string.Empty;
            DrillDownType = string.Empty;
        }

        /// <summary>
        /// Copies settings only: Name, Control, ControlType, WizardTag and DrillDown are not
        /// copied. The new record has no name until one is set, and ReportControlsCollection keys
        /// controls by name.
        /// </summary>
        public ReportControl(ReportControl copy)
        {
            RequiredOption = copy.RequiredOption;
            ImagePath = copy.ImagePath;
            SubReportGuid = copy.SubReportGuid;
            ParentReportLink = copy.ParentReportLink;
            ChildReportLink = copy.ChildReportLink;
            TextResource = copy.TextResource;
            OutputOverride = copy.OutputOverride;
            OutputFormatType = copy.OutputFormatType;
            AlignDecimals = copy.AlignDecimals;
            HideDuplicates = copy.HideDuplicates;
            PrintWhen = copy.PrintWhen;
            SuppressIfLastInGroup = copy.SuppressIfLastInGroup;
            DrillDownType = copy.DrillDownType;
        }
        #endregion Constructors

        #region ReportControl Attributes

        [XmlIgnore]
        public ARControl Control
        {
            get { return _control; }
            set
            {
                // Reassigning the same instance does nothing. value.Name is read first, so a null
                // control throws. If a listener vetoes the name, the control is not attached at
                // all.
                if (_control != value && OnNameChanged(_name, value.Name))
                {
                    _control = value;
                    _name = _control.Name;
                    // The first matching type wins. For example, a Picture sets Image, and any
                    // class not listed falls back to Control.
                    if (_control is TextBox)
                    {
                        _reportControlType = ReportControlType.TextBox;
                    }
                    else if (_control is Line)
                    {
                        _reportControlType = ReportControlType.Line;
                    }
                    else if (_control is SubReport)
                    {
                        _reportControlType = ReportControlType.SubReport;
                    }
                    else if (_control is DataDynamics.ActiveReports.Shape)
                    {
                        _reportControlType = ReportControlType.Shape;
                    }
                    else if (_control is DataDynamics.ActiveReports.Picture)
                    {
                        _reportControlType = ReportControlType.Image;
                    }
                    else if (_control is DataDynamics.ActiveReports.Label)
                    {
                        _reportControlType = ReportControlType.Label;
                    }
                    else if (_control is RichTextBox)
                    {
                        _reportControlType = ReportControlType.RichTextBox;
                    }
                    else if (_control is ChartControl)
                    {
                        _reportControlType = ReportControlType.Chart;
                    }
                    else
                    {
                        _reportControlType = ReportControlType.Control;
                    }
                }
            }
        }

        [XmlAttribute]
        public ReportControlType ControlType
        {
            get { return _reportControlType; }
            set { _reportControlType = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set
            {
                // The events fire while _name still holds the old value.
                // ReportControlsCollection's NameChanged handler relies on this to remove the old
                // key before re-adding under the new one.
                if (_name != value && OnNameChanged(_name, value))
                {
                    _name = value;
                    if (_control != null)
                    {
                        // Mirrors the accepted name onto the attached ActiveReports control so
                        // both stay in step.
                        _control.Name = _name;
                    }
                }
            }
        }

        [XmlAttribute]
        public string WizardTag
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue("")]
        public string RequiredOption
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue("")]
        public string ImagePath
        {
            get;
            set;
        }

        [XmlAttribute]
        public string SubReportGuid
        {
            get { return _subReportGuid; }
            set
            {
                // Values are dropped unless ControlType is already SubReport, so ControlType must
                // be set before the GUID.
                if (ControlType == ReportControlType.SubReport)
                {
                    // Uppercasing makes lower- and upper-case spellings of the same id store as
                    // the same string.
                    _subReportGuid = value == null ? null : value.ToUpperInvariant();
                }
            }
        }

        [XmlAttribute, DefaultValue("")]
        public string ParentReportLink
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue("")]
        public string ChildReportLink
        {
            get;
            set;
        }

        [XmlAttribute]
        public string TextResource
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue(OutputOverride.None)]
        public OutputOverride OutputOverride
        {
            get;
            set;
        }

        /// <summary>
        /// With DefaultValue(null), the attribute is written only when a format type has been set.
        /// </summary>
        [XmlAttribute, DefaultValue(null)]
        public string OutputFormatType
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue(false)]
        public bool AlignDecimals
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue(false)]
        public bool HideDuplicates
        {
            get;
            set;
        }

        [CanBeNull]
        [XmlAttribute, DefaultValue("")]
        public string PrintWhen
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue(0)]
        public int SuppressIfLastInGroup
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue("")]
        public string DrillDownType
        {
            get;
            set;
        }
        #endregion ReportControl Attributes

        #region ReportControl Attributes - Private

        /// <summary>
        /// Set only by CreateDrillDownClass. Being internal, it is not part of the XML.
        /// </summary>
        internal DrillDownBase DrillDown { get; private set; }
        #endregion ReportControl Attributes - Private

        #region Methods

        internal bool HasTextResource
        {
            get
            {
                // An empty string still counts as a text resource, because only null is excluded,
                // and only TextBox controls qualify.
                return ControlType == ReportControlType.TextBox && TextResource != null;
            }
        }

        public void UpdateTextResource(PracticeReportFormulaEngine formulaEngine, Dictionary<string, string> resourceToText)
        {
            CustomReportLayoutUpdater.UpdateTextResource(this, formulaEngine, resourceToText);
        }

        public bool ValidateAlignDecimals(TextBox arTextBox)
        {
            // Decimal alignment is valid only for a right-aligned box whose OutputFormatType is
            // numeric.
            return arTextBox.Alignment == TextAlignment.Right && OutputFormatManager.IsNumericFormatType(OutputFormatType);
        }

        public bool ClearInvalidAlignDecimals(TextBox arTextBox)
        {
            // Returns true only when it actually switched AlignDecimals off. It returns false when
            // the flag was already off or is still valid.
            if (AlignDecimals)
            {
                if (!ValidateAlignDecimals(arTextBox))
                {
                    AlignDecimals = false;
                    return true;
                }
            }
            return false;
        }

        /// <returns><b>True</b> if this TextBox has a new DrillDownClass; otherwise <b>False</b></returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        /// <remarks>
        ///     This TextBox must not be already initialized, and a non-empty DrillDownType must name
        ///     a valid DrillDownClass (throws InvalidOperationException for both cases).
        /// </remarks>
        internal bool CreateDrillDownClass(CustomReport customReport)
        {
            // Checks run in this order: wrong control type throws, an existing drill-down throws,
            // and an empty DrillDownType returns false.
            if (ControlType != ReportControlType.TextBox)
            {
                throw new System.InvalidOperationException(DoNotTranslate.Error_DrillDownIsValidOnlyForTextBoxControls);
            }
            DrillDownBase result = DrillDown;
            if (result != null)
            {
                throw new System.InvalidOperationException(DoNotTranslate.Error_DrillDownIsAlreadyInitialized);
            }
            string drillDownType = DrillDownType;
            // DrillDownType is expected to be non-null. The constructors give it an empty string,
            // and an empty string means no drill-down.
            if (drillDownType.Length == 0)
            {
                return false;
            }
            // Every factory is asked and the loop does not stop early, so when several can create
            // the type, the last one wins.
            foreach (IModuleReportClassFactory reportClassFactory in ReportFactories.Factories)
            {
                if (reportClassFactory.CanCreateDrillDownClass(drillDownType))
                {
                    result = reportClassFactory.CreateDrillDownClass(drillDownType);
                }
            }
            if (result == null)
            {
                throw new System.InvalidOperationException(DoNotTranslate.Error_DrillDownFailedToInitialize);
            }
            // Control must be attached and must be a TextBox for this cast. DrillDown is assigned
            // only after AddFormulas succeeds, so a failure here leaves it null.
            result.AddFormulas(customReport, (TextBox)Control);
            DrillDown = result;
            return true;
        }
        #endregion Methods

        #region Private Methods
        private bool OnNameChanged(string oldName, string newName)
        {
            // An unchanged name is accepted without raising either event.
            if (oldName == newName)
            {
                return true;
            }

            var e = new NameChangingEventArgs(oldName, newName);
            if (NameChanging != null)
            {
                NameChanging(this, e);
            }

            if (!e.Cancel && NameChanged != null)
            {
                NameChanged(this, new NameChangedEventArgs(oldName, newName));
            }

            // Returns whether the rename was accepted. Example: a collection holds "A" and "B".
            // Renaming "B" to "A" is cancelled by the collection, this returns false, and the
            // control keeps "B".
            return !e.Cancel;
        }
        #endregion Private Methods
    }

    #endregion ReportControl
}
